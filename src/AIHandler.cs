/*
 * Tracks an agent's emotional state as two signed values, Happiness and Anger, and turns that
 * state into an animation, a HUD refresh and the three notes it plays each turn. ApplyTurn adds a
 * turn's scaled happiness and anger, then uses the turn's neutrality to pull each value back
 * toward zero. RefreshEmotionState then sorts the values into a dominant EmotionType and a level
 * for each axis. ChooseTurnFrequencies reads that cached result, so it reflects the state as of
 * the last ApplyTurn or Start. Awake must find the GameController before any refresh, because
 * every refresh calls its HUD.
 */
using UnityEngine;

public class AIHandler : MonoBehaviour
{
    public float startingHappiness = 0f;
    public float startingAnger = 0f;

    /// <summary>
    /// Magnitudes at or below this count as no emotion: this gates both the choice of a non-neutral
    /// CurrentEmotion and the Low level.
    /// </summary>
    public float neutralityLevel = 0.2f;
	/// <summary>
	/// Levels use strict greater-than against these thresholds, while a magnitude of 1 or more is
	/// always Trigger whatever they are; for example, exactly 0.7 is Medium, not High.
	/// </summary>
	public float highEmotionThreshold = 0.7f;
	public float mediumEmotionThreshold = 0.4f;
    /// <summary>
    /// Cross-fade duration passed to Animator.CrossFade; zero or less switches the state instantly
    /// with Play.
    /// </summary>
    public float animTransition = 0.5f;

    public CustomSoundMap[] customMappings;
    public AudioClip victoryAudioClip;
    /// <summary>
    /// Candidate animator states per emotion; their order in the array decides which one
    /// RefreshEmotionState picks.
    /// </summary>
    public EmotionAnimState[] animStates;

    private GameController _gameController;
    private Animator _animator; 

    public EmotionType CurrentEmotion { get; private set; }
    public float Happiness { get; private set; }
    public float Anger { get; private set; }
    public EmotionLevel HappinessLevel { get; private set; }
    public EmotionLevel AngerLevel { get; private set; }

    void Awake()
    {
        // Throws if no object tagged GameController exists, and every RefreshEmotionState call
        // needs this reference.
        _gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        _animator = GetComponent<Animator>();
    }

    void Start()
    {
        Happiness = startingHappiness;
        Anger = startingAnger;

        // Derives the emotion, levels and animation from the starting values before any turn is
        // applied.
        RefreshEmotionState();
    }

    /// <summary>
    /// Adds the scaled happiness and anger first, then applies the scaled neutrality as decay
    /// toward zero on each axis, clamping so that decay never flips a value's sign. Example:
    /// Happiness 0.3, turn Happiness 0.1, Neutrality 0.4 and multiplier 2 give 0.5, then 0.5 - 0.8,
    /// which is clamped to 0.
    /// </summary>
    public void ApplyTurn(TurnFrequencies turnFreq, float multiplier)
    {
        Happiness += (turnFreq.Happiness * multiplier);
        Anger += (turnFreq.Anger * multiplier);

        // Neutrality is scaled here so that the decay uses the same multiplier as the gains.
        turnFreq.Neutrality *= multiplier;

        if (turnFreq.Neutrality != 0)
        {
            // A value of exactly zero matches neither branch and stays zero.
            if (Happiness > 0)
            {
				Happiness -= turnFreq.Neutrality;
                if (Happiness < 0)
                {
                    Happiness = 0;
                }
            }
            else if (Happiness < 0)
            {
                Happiness += turnFreq.Neutrality;
                if (Happiness > 0)
                {
                    Happiness = 0;
                }
            }

            if (Anger > 0)
            {
				Anger -= turnFreq.Neutrality;
                if (Anger < 0)
                {
                    Anger = 0;
                }
            }
            else if (Anger < 0)
            {
                Anger += turnFreq.Neutrality;
                if (Anger > 0)
                {
                    Anger = 0;
                }
            }
        }

        // Recomputes the classification, HUD and animation so that ChooseTurnFrequencies sees the
        // new values.
        RefreshEmotionState();
    }

    /// <summary>
    /// Returns three notes chosen from the current emotion, its level and an optional auxiliary
    /// emotion from the other axis. Each else-if draws a fresh random number, so the chances of the
    /// branches multiply. Only Low, Medium and High are handled: at Trigger level the array comes
    /// back with default entries.
    /// </summary>
    public FrequencyNote[] ChooseTurnFrequencies()
    {
        FrequencyNote[] notes = new FrequencyNote[3];

        EmotionLevel curLevel = EmotionLevel.None;
        EmotionLevel auxLevel = EmotionLevel.None;

        FrequencyNote curEmotion = GameController.GetEmotionNote(CurrentEmotion);
        // The auxiliary note defaults to Neutral and is replaced only when the other axis has at
        // least Low level.
        FrequencyNote auxEmotion = GameController.GetEmotionNote(EmotionType.Neutral);

        bool hasAux = false;

        switch (CurrentEmotion)
        {
            case EmotionType.Fear:
            case EmotionType.Anger:
                curLevel = AngerLevel;

                // Happiness supplies the auxiliary emotion, and its sign chooses Happy or Sad; the
                // mirrored block for the anger axis below picks Anger or Fear.
                if (HappinessLevel > EmotionLevel.None)
                {
                    hasAux = true;
                    auxLevel = HappinessLevel;

                    if (Happiness > 0)
                    {
                        auxEmotion = GameController.GetEmotionNote(EmotionType.Happy);
                    }
                    else
                    {
                        auxEmotion = GameController.GetEmotionNote(EmotionType.Sad);
                    }
                }
                break;
            case EmotionType.Happy:
            case EmotionType.Sad:
                curLevel = HappinessLevel;

                if (AngerLevel > EmotionLevel.None)
                {
                    hasAux = true;
                    auxLevel = AngerLevel;

                    if (Anger > 0)
                    {
                        auxEmotion = GameController.GetEmotionNote(EmotionType.Anger);
                    }
                    else
                    {
                        auxEmotion = GameController.GetEmotionNote(EmotionType.Fear);
                    }
                }
                break;
            // Neutral has no level of its own, so it is treated as Low with no auxiliary emotion
            // and always reaches the Low branch.
            case EmotionType.Neutral:
                curLevel = EmotionLevel.Low;
                auxLevel = EmotionLevel.None;
                hasAux = false;
                break;
        }

        switch (curLevel)
        {
            case EmotionLevel.Low:
                // Your emotion is stronger
                notes[0] = curEmotion;
                // With an auxiliary emotion, about 40% of turns give cur, aux, Degrade. Of the
                // rest, about 30% give cur, opposite, cur. Half of what remains gives Neutral,
                // cur, Neutral. Otherwise the result is cur followed by one random other note
                // twice.
                if ((hasAux) && (Random.Range(0f, 100f) > 60))
                {
                    notes[1] = auxEmotion;
                    notes[2] = GameController.GetEmotionNote(EmotionType.Degrade);
                }
                else if (Random.Range(0f, 100f) > 70)
                {
                    notes[1] = GameController.GetEmotionNote(GameController.GetOppositeEmotion(CurrentEmotion));
                    notes[2] = curEmotion;
                }
                else if (Random.Range(0f, 100f) > 50)
                {
                    notes[0] = GameController.GetEmotionNote(EmotionType.Neutral);
                    notes[1] = curEmotion;
                    notes[2] = notes[0];
                }
                else
                {
                    // GetRandNote excludes curEmotion, so the repeated pair always differs from
                    // the first note.
                    FrequencyNote randNote = GetRandNote(curEmotion);
                    notes[1] = randNote;
                    notes[2] = randNote;
                }
                break;
            case EmotionLevel.Medium:
                // You are comfortable, just more emotional
                notes[0] = curEmotion;
                // Same shape as Low, but the third note returns to curEmotion in every branch. The
                // middle note is tried as aux, then Degrade, then the opposite emotion, and
                // otherwise Neutral.
                if ((hasAux) && (Random.Range(0f, 100f) > 60))
                {
                    notes[1] = auxEmotion;
                    notes[2] = curEmotion;
                }
                else if (Random.Range(0f, 100f) > 70)
                {
                    notes[1] = GameController.GetEmotionNote(EmotionType.Degrade);
                    notes[2] = curEmotion;
                }
                else if (Random.Range(0f, 100f) > 70)
                {
                    notes[1] = GameController.GetEmotionNote(GameController.GetOppositeEmotion(CurrentEmotion));
                    notes[2] = curEmotion;
                }
                else
                {
                    notes[1] = GameController.GetEmotionNote(EmotionType.Neutral);
                    notes[2] = curEmotion;
                }
                break;
            case EmotionLevel.High:
                // Dealing with it best you can
                notes[0] = curEmotion;
                // Boost followed by the auxiliary note needs an auxiliary emotion of at least
                // Medium. A Low auxiliary emotion can only take the second branch, and everything
                // else falls through to cur, Boost, cur.
                if ((hasAux) && (auxLevel > EmotionLevel.Low) && (Random.Range(0f, 100f) > 70))
                {
                    notes[1] = GameController.GetEmotionNote(EmotionType.Boost);
                    notes[2] = auxEmotion;
                }
                else if ((hasAux) && (Random.Range(0f, 100f) > 70))
                {
                    notes[1] = auxEmotion;
                    notes[2] = curEmotion;
                }
                else
                {
                    notes[1] = GameController.GetEmotionNote(EmotionType.Boost);
                    notes[2] = curEmotion;
                }
                break;
        }

        return notes;

    }

    /// <summary>
    /// Linear search that returns the clip of the first mapping for note, or null when none
    /// matches.
    /// </summary>
    public AudioClip GetCustomClip(FrequencyNote note)
    {
        for (int i = 0; i < customMappings.Length; i++)
        {
            if (customMappings[i].note == note)
            {
                return customMappings[i].clip;
            }
        }
        return null;
    }

    /// <summary>
    /// Chooses CurrentEmotion from the axis with the larger magnitude, which must exceed
    /// neutralityLevel; ties go to the happiness axis. Example with the default thresholds:
    /// Happiness 0.5 and Anger -0.8 give Fear, AngerLevel High and HappinessLevel Medium.
    /// </summary>
    private void RefreshEmotionState()
    {
        EmotionLevel curLevel = EmotionLevel.None;

        if ((Mathf.Abs(Happiness) < Mathf.Abs(Anger)) && Mathf.Abs(Anger) > neutralityLevel)
        {
            if (Anger > 0)
                CurrentEmotion = EmotionType.Anger;
            else
                CurrentEmotion = EmotionType.Fear;
        }
        else if (Mathf.Abs(Happiness) > neutralityLevel)
        {
            if (Happiness > 0)
                CurrentEmotion = EmotionType.Happy;
            else
                CurrentEmotion = EmotionType.Sad;
        }
        else
        {
            CurrentEmotion = EmotionType.Neutral;
        }

        if (Mathf.Abs(Happiness) >= 1)
        {
            HappinessLevel = EmotionLevel.Trigger;
        }
        else if (Mathf.Abs(Happiness) > highEmotionThreshold)
        {
            HappinessLevel = EmotionLevel.High;
        }
        else if (Mathf.Abs(Happiness) > mediumEmotionThreshold)
        {
            HappinessLevel = EmotionLevel.Medium;
        }
        else if (Mathf.Abs(Happiness) > neutralityLevel)
        {
            HappinessLevel = EmotionLevel.Low;
        }
        else
        {
            HappinessLevel = EmotionLevel.None;
        }

        if (Mathf.Abs(Anger) >= 1)
        {
            AngerLevel = EmotionLevel.Trigger;
        }
        else if (Mathf.Abs(Anger) > highEmotionThreshold)
        {
            AngerLevel = EmotionLevel.High;
        }
        else if (Mathf.Abs(Anger) > mediumEmotionThreshold)
        {
            AngerLevel = EmotionLevel.Medium;
        }
        else if (Mathf.Abs(Anger) > neutralityLevel)
        {
            AngerLevel = EmotionLevel.Low;
        }
        else
        {
            AngerLevel = EmotionLevel.None;
        }

        // Neutral leaves curLevel at None, so for Neutral only anim entries whose level is None
        // can replace the first match.
        switch (CurrentEmotion)
        {
            case EmotionType.Fear:
            case EmotionType.Anger:
                curLevel = AngerLevel;
                break;
            case EmotionType.Happy:
            case EmotionType.Sad:
                curLevel = HappinessLevel;
                break;
        }

        // The HUD is refreshed on every recalculation, after the new emotion and levels are set.
        _gameController.HUD.RefreshEmotions();

        string chosenAnimState = string.Empty;

        // The first entry matching CurrentEmotion is taken unconditionally as a fallback. A later
        // matching entry replaces it whenever curLevel is at least that entry's emotionLevel, so
        // the last qualifying entry in array order wins. Example: with entries Happy/None then
        // Happy/High at Medium level, the first entry is kept.
        for (int idx = 0; idx < animStates.Length; idx++)
        {
            if (animStates[idx].emotionType == CurrentEmotion)
            {
                if (string.IsNullOrEmpty(chosenAnimState))
                {
                    chosenAnimState = animStates[idx].animState;
                }
                else if (curLevel >= animStates[idx].emotionLevel)
                {
                    chosenAnimState = animStates[idx].animState;                    
                }
            }
        }

        if (!string.IsNullOrEmpty(chosenAnimState))
        {
            if (animTransition > 0)
            {
                // Only layer 0 of the animator is driven here.
                _animator.CrossFade(chosenAnimState, animTransition, 0);
            }
            else
            {
                _animator.Play(chosenAnimState, 0);
            }
        }
        else
        {
            // When no entry matches, the animator stays in its current state and the method only
            // logs.
            Debug.LogError(string.Format("Failed to find state to play for emotion '{0}'", CurrentEmotion.ToString()));
        }
    }

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so 0 to 6 map evenly to A through G
	/// and the default case is never reached.
	/// </summary>
	private FrequencyNote GetRandNote()
	{
		switch (Random.Range(0, 7))
		{
            case 0:
                return FrequencyNote.A;
            case 1:
                return FrequencyNote.B;
            case 2:
                return FrequencyNote.C;
            case 3:
                return FrequencyNote.D;
            case 4:
                return FrequencyNote.E;
            case 5:
                return FrequencyNote.F;
            case 6:
                return FrequencyNote.G;
            default:
                return FrequencyNote.A;
		}
	}

	/// <summary>
	/// Picks from A to G but replaces ignoreNote with the note after it, wrapping G to A, so that
	/// next note is twice as likely. Example: ignoring C gives the outcomes A, B, D, D, E, F, G. A
	/// note outside A to G is never excluded.
	/// </summary>
	private FrequencyNote GetRandNote(FrequencyNote ignoreNote)
	{
		switch (Random.Range(0, 7))
		{
            case 0:
                if (ignoreNote == FrequencyNote.A)
                {
                    return FrequencyNote.B;
                }
                else
                {
                    return FrequencyNote.A;
                }
            case 1:
                if (ignoreNote == FrequencyNote.B)
                {
                    return FrequencyNote.C;
                }
                else
                {
                    return FrequencyNote.B;
                }
            case 2:
                if (ignoreNote == FrequencyNote.C)
                {
                    return FrequencyNote.D;
                }
                else
                {
                    return FrequencyNote.C;
                }
            case 3:
                if (ignoreNote == FrequencyNote.D)
                {
                    return FrequencyNote.E;
                }
                else
                {
                    return FrequencyNote.D;
                }
            case 4:
                if (ignoreNote == FrequencyNote.E)
                {
                    return FrequencyNote.F;
                }
                else
                {
                    return FrequencyNote.E;
                }
            case 5:
                if (ignoreNote == FrequencyNote.F)
                {
                    return FrequencyNote.G;
                }
                else
                {
                    return FrequencyNote.F;
                }
            case 6:
                if (ignoreNote == FrequencyNote.G)
                {
                    return FrequencyNote.A;
                }
                else
                {
                    return FrequencyNote.G;
                }
            default:
                return FrequencyNote.A;
        }
	}

	/// <summary>
	/// Declared in rising order so that comparisons such as &gt; None and &gt;= emotionLevel rank
	/// intensity.
	/// </summary>
	public enum EmotionLevel
	{
		None,
		Low,
		Medium,
		High,
		Trigger
	}

    /// <summary>
    /// Inspector entry that links an animator state name to an emotion and a minimum level.
    /// </summary>
    [System.Serializable]
    public class EmotionAnimState
    {
        public string animState;
        public EmotionLevel emotionLevel;
        public EmotionType emotionType;
    }

    /// <summary>
    /// Inspector entry that maps a note to a replacement clip, looked up by GetCustomClip.
    /// </summary>
    [System.Serializable]
    public class CustomSoundMap
    {
        public FrequencyNote note;
        public AudioClip clip;
    }
}
