/*
 * Scripted tutorial for stage 0. It stops the GameController's updates, hides the HUD and runs a
 * coroutine that steps through dialogue lines, each advanced by Space. Midway, the AI chooses
 * three notes, which are shown on the enemy wave display with their strengths and played one by
 * one through the audio generator. The script then brings back the game HUD, explains the controls
 * and hands control back by re-enabling updates and entering the player turn.
 */
using System.Collections;
using UnityEngine;

public class TutorialSequence : ScenarioEvent
{
    private GameController _controller;

    public override int StageNumber => 0;

    public override void ScenarioStart(GameController controller)
    {
        _controller = controller;
        // Updates stay off for the whole script, so the controller's own turn logic does not run
        // until RunTutorial ends.
        _controller.IsUpdating = false;
        _controller.HUD.HideHud();

        StartCoroutine(RunTutorial());
    }

    #region Private Methods

    private IEnumerator RunTutorial()
    {
        var hud = _controller.HUD;
        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Howdy ho Navigator! I am your Personal Assistant AI or PassAI for short. Press SpaceBar to progress speech.");

        // Waiting one frame before polling stops the Space press that advanced the previous line
        // from also skipping this one, because GetKeyDown stays true for the whole frame of the
        // press.
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "Why do you always introduce yourself on new planets? I've known you for ten years!");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Looks like this planet hasn't seen space travel yet, but I am detecting the elements required for us to synthesize the fuel ourselves.");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }


        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "It looks like this creature is a local. Unfortunately, my Universal Translator was damaged so we will need to do this the old fashioned way.");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "Ok.. um... I come in peace?");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.HideText();

        // ChooseTurnFrequencies must return at least three notes. Each is labelled by its ToString
        // text and drawn at its frequency truncated to an int.
        var notes = _controller.ActiveAI.ChooseTurnFrequencies();
        hud.enemyWaveDisplay.RefreshWaveSprite(0, notes[0].ToString(), (int)notes[0]);
        hud.enemyWaveDisplay.RefreshWaveSprite(1, notes[1].ToString(), (int)notes[1]);
        hud.enemyWaveDisplay.RefreshWaveSprite(2, notes[2].ToString(), (int)notes[2]);

        var turnFreq = _controller.GetTurnFrequencies(notes, true);
        hud.enemyWaveDisplay.ShowWaveStrengths(turnFreq);

        // The generator is enabled only for this playback. Each of the three slots plays for
        // notePlayLength seconds before the generator is disabled again.
        _controller.audioGenerator.enabled = true;
        for (int index = 0; index < 3; index++)
        {
            _controller.audioGenerator.PlayerTurnFreq(turnFreq, index);
            // WaitForSeconds uses scaled time, so it relies on timeScale being 1, which HideHud
            // set.
            yield return new WaitForSeconds(_controller.notePlayLength);
        }

        _controller.audioGenerator.enabled = false;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "What was that!?");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Analyzing... These creatures speak in notes. Not only that, but I am detecting traces of the elements that we need coming from his body.");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "It seems that these creatures have an emotional reaction to a sequence of three notes. If we can elicit a specific emotion, I believe they may secrete the elements we require.");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "Ew, really? Well, that seems awfully convenient and gross!");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Initializing Heads-Up Display for Dynamic-Audio Wavelength playback.");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        // UnPauseGame brings back the game HUD one frame later through its coroutine, even though
        // the game was never paused, so the explanations that follow appear alongside it.
        hud.UnPauseGame();

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "The top left of your helmet is a display of the creature's current emotional state. Different frequencies are going to affect him in different ways.");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "When it is your turn, use the Left and Right Arrow keys to adjust frequency and SpaceBar to select. After three have been chosen, I will play them back for you.");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Go ahead and give it a try!");

        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            yield return null;
        }

        hud.speechDisplay.HideText();

        // Control returns here: the controller resumes updating and enters PlayerTurn.
        _controller.IsUpdating = true;
        _controller.SetState(GameController.GameState.PlayerTurn);
    }

    #endregion
}
