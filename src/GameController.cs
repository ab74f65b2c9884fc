/*
 * Runs one turn-based encounter in which the player and the AI opponent take turns. Each side
 * composes three notes, which are scored into a TurnFrequencies, played through the sine generator
 * and then applied to the AI. SetState is the only place the phase changes: it resets the per-turn
 * note selection, swaps which wave display is shown and, for EnemyTurn and Ending, starts the
 * coroutine that drives that phase. Player input is polled in Update only during PlayerTurn, while
 * enemy turns, playback and the ending run as chained coroutines that each call SetState to move
 * on. Every played turn is queued in order so the victory screen can replay the whole exchange.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public enum GameState {PlayerTurn, PlayPlayer, EnemyTurn, PlayEnemy, Ending};

    public string mapScene = "MapScene";
    public string playerWinAnim = "astronautReact";

    /// <summary>
    /// Base strength every note starts with before order effects; with 0.1 and a first-slot
    /// multiplier of 1.3, a plain note in slot 0 scores 0.13.
    /// </summary>
    public float noteStrength = 0.1f;
    /// <summary>
    /// Scale passed to ApplyTurn for the AI's own turns, where player turns pass 1.0.
    /// </summary>
    public float enemyNoteMutiplier = 0.2f;

    /// <summary>
    /// Multipliers a Boost (F) or Degrade (G) note applies to the strengths of its neighbouring
    /// slots; the modifier note itself adds to no emotion total.
    /// </summary>
    public float boostStrength = 1.1f;
    public float degradeStrength = 0.9f;
    /// <summary>
    /// Per-slot multipliers read as x, y, z through the Vector3 indexer for slots 0 to 2, applied
    /// only to notes that are neither cancelled duplicates nor modifiers.
    /// </summary>
    public Vector3 slotStrengths = new Vector3(1.3f, 1.2f, 1.1f);

    /// <summary>
    /// Seconds each note sounds, both in turn playback and in the end-of-combat replay.
    /// </summary>
    public float notePlayLength = 0.5f;

    /// <summary>
    /// Juice added to the stored level on a win with the matching emotion; the result text shows it
    /// times 100, so 0.5 reads as 50 oz.
    /// </summary>
    public float joyVictoryJuice = 0.5f;
    public float angerVictoryJuice = 0.5f;
    public float sadVictoryJuice = 0.5f;
    public float fearVictoryJuice = 0.5f;

    public ScenarioEvent scenario;
    public SineAudioGenerator audioGenerator;
    public AudioSource menuAudio;
    public AudioClip switchFreqClip;
    public AudioClip selectFreqClip;
    protected GameState _currentState;
    /// <summary>
    /// Every played turn, appended in play order by PlaybackTurn and replayed first to last by
    /// EndCombat; nothing in this class removes entries.
    /// </summary>
    protected LinkedList<TurnFrequencies> _frequencyStack;
    /// <summary>
    /// Notes the player has locked in this turn; SetState replaces it with a fresh array, so a
    /// TurnFrequencies built from the previous array keeps its notes.
    /// </summary>
    protected FrequencyNote[] _chosenNotes;
    protected FrequencyNote _currentNoteChoice;
    protected Animator _navigatorAnimator;
    /// <summary>
    /// Slot from 0 to 2 the player is choosing; reaching 3 ends the selection.
    /// </summary>
    protected int _currentNoteIndex;
    /// <summary>
    /// Position 0 to 6 on the note wheel, wrapping at both ends and turned into A to G by
    /// GetNoteFrequency.
    /// </summary>
    protected int _noteIncrementor;

    public HudManager HUD { get; private set; }
    public AIHandler ActiveAI { get; private set; }
    /// <summary>
    /// When false, Update ignores all input; scenario dialogue clears it so Space presses there do
    /// not pick notes.
    /// </summary>
    public bool IsUpdating { get; set; }

    /// <summary>
    /// Finds the HUD, AI and player animator by tag, so each tag must be on an object carrying that
    /// component before Start runs.
    /// </summary>
    private void Awake()
    {
        HUD = GameObject.FindGameObjectWithTag("Hud").GetComponent<HudManager>();
        ActiveAI = GameObject.FindGameObjectWithTag("Enemy").GetComponent<AIHandler>();
        _navigatorAnimator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
        _frequencyStack = new LinkedList<TurnFrequencies>();
    }

    /// <summary>
    /// A scenario decides when PlayerTurn begins; without one, the player's turn starts at once.
    /// </summary>
    private void Start()
    {
        IsUpdating = true;
        HUD.enemyWaveDisplay.ResetDisplay();
        HUD.playerWaveDisplay.ResetDisplay();
        if (scenario != null)
        {
            scenario.ScenarioStart(this);
        }
        else
        {
            SetState(GameState.PlayerTurn);
        }
    }

    /// <summary>
    /// Only PlayerTurn needs per-frame polling; every other phase advances from coroutines.
    /// </summary>
    private void Update()
    {
        if (IsUpdating && _currentState != GameState.Ending)
        {
            switch (_currentState)
            {
                case GameState.PlayerTurn:
                    PlayerTurn();
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the selection state on every call, including the Play states: an empty three-note
    /// array, choice A, slot 0 and wheel position 0.
    /// </summary>
    public void SetState(GameState newState)
    {
        _currentState = newState;
        _chosenNotes = new FrequencyNote[3];
        _currentNoteChoice = FrequencyNote.A;
        _currentNoteIndex = 0;
        _noteIncrementor = 0;
        // Only the two turn states swap displays; the Play states leave the wave strengths just
        // shown on the playing side visible.
        if (_currentState != GameState.PlayEnemy && _currentState != GameState.PlayPlayer)
        {
            switch (_currentState)
            {
                case GameState.EnemyTurn:
                    HUD.enemyWaveDisplay.ResetDisplay();
                    HUD.enemyWaveDisplay.FadeIn();
                    HUD.playerWaveDisplay.FadeOut();
                    break;
                case GameState.PlayerTurn:
                    HUD.playerWaveDisplay.ResetDisplay();
                    HUD.playerWaveDisplay.RefreshWaveSprite(_currentNoteIndex, _currentNoteChoice.ToString(), (int)_currentNoteChoice);
                    HUD.playerWaveDisplay.FadeIn();
                    HUD.enemyWaveDisplay.FadeOut();
                    break;
            }
        }

        // PlayPlayer and PlayEnemy start nothing here; their caller starts PlaybackTurn right
        // after this call.
        if (_currentState == GameState.Ending)
        {
            StartCoroutine(EndCombat());
        }
        else if (_currentState == GameState.EnemyTurn)
        {
            StartCoroutine(EnemyTurn());
        }
    }

    /// <summary>
    /// During PlayerTurn, Escape toggles pause; only while the game HUD is up do the arrows cycle
    /// the note and Space commits it to the next slot.
    /// </summary>
    private void PlayerTurn()
    {
        bool choiceUpdated = false;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch(HUD.CurrentState)
            {
                case HudManager.CurrentStateType.GameHud:
                    HUD.PauseGame();
                    break;
                case HudManager.CurrentStateType.PauseHud:
                    HUD.UnPauseGame();
                    break;
            }
        }
        else if (HUD.CurrentState == HudManager.CurrentStateType.GameHud)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                _noteIncrementor++;
                // Right wraps past G back to A, and Left wraps A to G, so pressing Left at 0 gives
                // 6.
                if (_noteIncrementor > 6)
                {
                    _noteIncrementor = 0;
                }
                choiceUpdated = true;
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                _noteIncrementor--;
                if (_noteIncrementor < 0)
                {
                    _noteIncrementor = 6;
                }
                choiceUpdated = true;
            }

            if (choiceUpdated)
            {
                // Stopping first restarts the click even if the previous one is still sounding.
                menuAudio.Stop();
                menuAudio.clip = switchFreqClip;
                menuAudio.Play();
                _currentNoteChoice = GetNoteFrequency(_noteIncrementor);
                HUD.playerWaveDisplay.RefreshWaveSprite(_currentNoteIndex, _currentNoteChoice.ToString(), (int)_currentNoteChoice);
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                _chosenNotes[_currentNoteIndex] = _currentNoteChoice;
                _currentNoteIndex++;
                menuAudio.Stop();
                menuAudio.clip = selectFreqClip;
                menuAudio.Play();

                // After the third note comes scoring and the strengths display, then SetState
                // before PlaybackTurn, because playback reads _currentState later to tell whose
                // turn it scored.
                if (_currentNoteIndex == 3)
                {
                    TurnFrequencies turnChoices = GetTurnFrequencies(_chosenNotes, false);
                    
                    HUD.playerWaveDisplay.ShowWaveStrengths(turnChoices);
                    SetState(GameState.PlayPlayer);
                    StartCoroutine(PlaybackTurn(turnChoices));
                }
                else
                {
                    // Each new slot starts again from A.
                    _noteIncrementor = 0;
                    _currentNoteChoice = FrequencyNote.A;
                    HUD.playerWaveDisplay.RefreshWaveSprite(_currentNoteIndex, _currentNoteChoice.ToString(), (int)_currentNoteChoice);
                }
            }
        }
    }

    /// <summary>
    /// Scores three notes in slot order. Adjacent equal notes cancel, Boost and Degrade scale their
    /// neighbours, and other notes get their slot multiplier. The strengths are then summed onto
    /// Anger minus Fear, Happiness minus Sadness, and Neutrality. For example, with A, A, B, slots
    /// 0 and 1 are zeroed and slot 2 (Sad) scores 0.1 × 1.1 = 0.11, so Happiness is −0.11 and Anger
    /// is 0. When isAlien is set, the AI's own clip for each note is also fetched.
    /// </summary>
    public TurnFrequencies GetTurnFrequencies(FrequencyNote[] notes, bool isAlien)
    {
        TurnFrequencies toReturn = new TurnFrequencies();
        EmotionType[] emotions = new EmotionType[3];

        float[] noteStrengths = new float[] { noteStrength, noteStrength, noteStrength };

        for (int i = 0; i < 3; i++)
        {
            emotions[i] = GetNoteEmotion(notes[i]);
        }

        for (int i = 0; i < 3; i++)
        {
            // Only the pairs (0,1) and (1,2) are tested; when the first pair matches, both are
            // zeroed and the loop jumps to slot 2, so (1,2) goes unchecked. With A, A, A, slot 2
            // still scores 0.11 Anger.
            if ((i == 0 && notes[0] == notes[1]) 
                || (i == 1 && notes[1] == notes[2]))
            {
                noteStrengths[i] = 0.0f;
                noteStrengths[i+1] = 0.0f;
                i = i+1;
            }
            else if(emotions[i] == EmotionType.Boost 
                || emotions[i] == EmotionType.Degrade)
            {
                
                float strengthMod = boostStrength;
                if (emotions[i] == EmotionType.Degrade)
                {
                    strengthMod = degradeStrength;
                }

                // A modifier in slot 1 scales both ends, while its own strength stays at the base.
                // With F, A, B, slot 1 becomes 0.1 × 1.1 × 1.2 = 0.132 Anger and slot 2 becomes
                // 0.11, giving Anger 0.132 and Happiness −0.11.
                switch (i)
                {
                    case 0: noteStrengths[i+1] *= strengthMod;
                        break;
                    case 1:
                        noteStrengths[i-1] *= strengthMod;
                        noteStrengths[i+1] *= strengthMod;
                        break;
                    case 2: noteStrengths[i - 1] *= strengthMod;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                noteStrengths[i] *= slotStrengths[i];
            }
        }

        // The caller's array is stored by reference, not copied.
        toReturn.Notes = notes;
        toReturn.Emotions = emotions;
        toReturn.NoteStrength = noteStrengths;

        // Fear counts as negative Anger and Sad as negative Happiness; Boost and Degrade add to
        // nothing.
        for (int i = 0; i < 3; i++)
        {
            switch (emotions[i])
            {
                case EmotionType.Anger:
                    toReturn.Anger += noteStrengths[i];
                    break;
                case EmotionType.Fear:
                    toReturn.Anger -= noteStrengths[i];
                    break;
                case EmotionType.Happy:
                    toReturn.Happiness += noteStrengths[i];
                    break;
                case EmotionType.Sad:
                    toReturn.Happiness -= noteStrengths[i];
                    break;
                case EmotionType.Neutral:
                    toReturn.Neutrality += noteStrengths[i];
                    break;
                default:
                    break;
            }
        }

        if (isAlien)
        {
            for (int i = 0; i < 3; i++)
            {
                toReturn.customClips[i] = ActiveAI.GetCustomClip(notes[i]);
            }
        }

        return toReturn;
    }

    /// <summary>
    /// Fixed note-to-emotion table, and GetEmotionNote is its inverse for the seven notes; unknown
    /// values fall back to Anger.
    /// </summary>
    public static EmotionType GetNoteEmotion(FrequencyNote note)
    {
        switch (note)
        {
            case FrequencyNote.A: return EmotionType.Anger;
            case FrequencyNote.B: return EmotionType.Sad;
            case FrequencyNote.C: return EmotionType.Fear;
            case FrequencyNote.D: return EmotionType.Happy;
            case FrequencyNote.E: return EmotionType.Neutral;
            case FrequencyNote.F: return EmotionType.Boost;
            case FrequencyNote.G: return EmotionType.Degrade;
            default: return EmotionType.Anger;
        }
    }

    /// <summary>
    /// Pairs Anger with Fear, Happy with Sad and Boost with Degrade; Neutral and any other value
    /// give Anger.
    /// </summary>
    public static EmotionType GetOppositeEmotion(EmotionType emotion)
    {
        switch(emotion)
        {
            case EmotionType.Anger: return EmotionType.Fear;
            case EmotionType.Fear: return EmotionType.Anger;
            case EmotionType.Happy: return EmotionType.Sad;
            case EmotionType.Sad: return EmotionType.Happy;
            case EmotionType.Boost: return EmotionType.Degrade;
            case EmotionType.Degrade: return EmotionType.Boost;
            default: return EmotionType.Anger;
        }
    }

    public static FrequencyNote GetEmotionNote(EmotionType emotion)
    {
        switch(emotion)
        {
            case EmotionType.Anger: return FrequencyNote.A;
            case EmotionType.Sad: return FrequencyNote.B;
            case EmotionType.Fear: return FrequencyNote.C;
            case EmotionType.Happy: return FrequencyNote.D;
            case EmotionType.Neutral: return FrequencyNote.E;
            case EmotionType.Boost: return FrequencyNote.F;
            case EmotionType.Degrade: return FrequencyNote.G;
            default: return FrequencyNote.A;
        }
    }

    /// <summary>
    /// Maps wheel positions 0 to 6 onto A to G; any other value logs a warning and returns A.
    /// </summary>
    public static FrequencyNote GetNoteFrequency(int noteIndex)
    {
        switch (noteIndex)
        {
            case 0: return FrequencyNote.A;
            case 1: return FrequencyNote.B;
            case 2: return FrequencyNote.C;
            case 3: return FrequencyNote.D;
            case 4: return FrequencyNote.E;
            case 5: return FrequencyNote.F;
            case 6: return FrequencyNote.G;
            default: Debug.LogWarning("Pitch selected out of range"); return FrequencyNote.A;
        }
    }

    /// <summary>
    /// The AI picks its three notes, which are revealed one per 0.4 s with a click. They are then
    /// scored with the AI's own clips and handed to PlaybackTurn the same way the player's turn is.
    /// </summary>
    private IEnumerator EnemyTurn()
    {
        FrequencyNote[] chosenNote = ActiveAI.ChooseTurnFrequencies();
        
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < 3; i++)
        {
            HUD.enemyWaveDisplay.RefreshWaveSprite(i, chosenNote[i].ToString(), (int)chosenNote[i]);
            menuAudio.Stop();
            menuAudio.clip = selectFreqClip;
            menuAudio.Play();

            yield return new WaitForSeconds(0.4f);
        }

        TurnFrequencies turnChoices = GetTurnFrequencies(chosenNote, true);

        HUD.enemyWaveDisplay.ShowWaveStrengths(turnChoices);
        SetState(GameState.PlayEnemy);
        StartCoroutine(PlaybackTurn(turnChoices));
    }

    /// <summary>
    /// Records the turn, plays its three notes, pauses, applies the turn to the AI and picks the
    /// next phase. That phase is Ending once anger or happiness reaches Trigger, otherwise the
    /// other side's turn. Whose turn it was comes from _currentState, so the caller must set
    /// PlayPlayer or PlayEnemy first.
    /// </summary>
    private IEnumerator PlaybackTurn(TurnFrequencies turnFreq)
    {
        _frequencyStack.AddLast(turnFreq);
        audioGenerator.enabled = true;
        for (int i = 0; i < 3; i++)
        {
            audioGenerator.PlayerTurnFreq(turnFreq, i);
            yield return new WaitForSeconds(notePlayLength);
        }
        audioGenerator.enabled = false;
        
        yield return new WaitForSeconds(0.5f);

        if (_currentState == GameState.PlayPlayer)
        {
            ActiveAI.ApplyTurn(turnFreq, 1.0f);

            if (ActiveAI.AngerLevel == AIHandler.EmotionLevel.Trigger ||
                ActiveAI.HappinessLevel == AIHandler.EmotionLevel.Trigger)
            {
                SetState(GameState.Ending);
            }
            else
            {
                SetState(GameState.EnemyTurn);
            }
        }
        else
        {
            ActiveAI.ApplyTurn(turnFreq, enemyNoteMutiplier);

            if (ActiveAI.AngerLevel == AIHandler.EmotionLevel.Trigger 
                || ActiveAI.HappinessLevel == AIHandler.EmotionLevel.Trigger)
            {
                SetState(GameState.Ending);
            }
            else
            {
                SetState(GameState.PlayerTurn);
            }
        }
    }

    /// <summary>
    /// Plays the AI's victory clip and the player's win animation, waits for the clip to end,
    /// records the stage as completed and pays out juice for the AI's final emotion. It then shows
    /// the finish screen and replays every recorded turn note by note.
    /// </summary>
    private IEnumerator EndCombat()
    {
        if(menuAudio.isPlaying)
        {
            menuAudio.Stop();
        }
        menuAudio.clip = ActiveAI.victoryAudioClip;
        menuAudio.Play();
        _navigatorAnimator.Play(playerWinAnim);

        // Polled each frame rather than timed, so the wait follows the clip's real length.
        while(menuAudio.isPlaying)
        {
            yield return null;
        }

        // The Contains check keeps each stage number in the list only once; this entry is what
        // makes a scenario skip its dialogue next time.
        if (scenario != null
            && !DataManager.Instance.CompletedLevels.Contains(scenario.StageNumber))
        {
            DataManager.Instance.CompletedLevels.Add(scenario.StageNumber);
        }

        // Only Anger, Fear, Happy and Sad pay out; for any other emotion the result text is left
        // as it was.
        switch (ActiveAI.CurrentEmotion)
        {
            case EmotionType.Anger:
                // Only a level already at 1.0 or more blocks the payout, so 0.9 still receives the
                // full 0.5 and becomes 1.4.
                if(DataManager.Instance.AngryJuiceLevel >= 1.0f)
                {
                    HUD.finishResultText.text = "Anger Juice is already at maximum capacity, nothing was collected!";
                }
                else
                {
                    HUD.finishResultText.text = "Collected " + (angerVictoryJuice * 100.0f).ToString() + " oz of Anger Juice!";
                    DataManager.Instance.AngryJuiceLevel += angerVictoryJuice;
                }

                break;
            case EmotionType.Fear:
                if (DataManager.Instance.FearJuiceLevel >= 1.0f)
                {
                    HUD.finishResultText.text = "Fear Juice is already at maximum capacity, nothing was collected!";
                }
                else
                {
                    HUD.finishResultText.text = "Collected " + (fearVictoryJuice * 100.0f).ToString() + " oz of Fear Juice!";
                    DataManager.Instance.FearJuiceLevel += fearVictoryJuice;
                }
                break;
            case EmotionType.Happy:
                if (DataManager.Instance.HappyJuiceLevel >= 1.0f)
                {
                    HUD.finishResultText.text = "Joy Juice is already at maximum capacity, nothing was collected!";
                }
                else
                {
                    HUD.finishResultText.text = "Collected " + (joyVictoryJuice * 100.0f).ToString() + " oz of Joy Juice!";
                    DataManager.Instance.HappyJuiceLevel += joyVictoryJuice;
                }
                break;
            case EmotionType.Sad:
                if (DataManager.Instance.SadJuiceLevel >= 1.0f)
                {
                    HUD.finishResultText.text = "Sad Juice is already at maximum capacity, nothing was collected!";
                }
                else
                {
                    HUD.finishResultText.text = "Collected " + (sadVictoryJuice * 100.0f).ToString() + " oz of Sad Juice!";
                    DataManager.Instance.SadJuiceLevel += sadVictoryJuice;
                }
                break;
        }

        HUD.ShowFinish();
        audioGenerator.enabled = true;
        // Walks the turns in play order, holding each note for notePlayLength while its wave and
        // name are shown.
        for (LinkedListNode<TurnFrequencies> toPlay = _frequencyStack.First; toPlay != null; toPlay = toPlay.Next)
        {
            
            for (int i = 0; i < 3; i++)
            {
                audioGenerator.PlayerTurnFreq(toPlay.Value, i);
                HUD.finishWaveImage.sprite = HUD.GenerateWaveImage((int)toPlay.Value.Notes[i]);
                HUD.finishWaveNote.text = toPlay.Value.Notes[i].ToString();
                yield return new WaitForSeconds(notePlayLength);
            }
        }
        HUD.finishWaveImage.sprite = HUD.GenerateBlankImage();
        HUD.finishWaveNote.text = string.Empty;

        audioGenerator.enabled = false;
        
    }
}
