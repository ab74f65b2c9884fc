/*
 * Stage 3's version of the intro scene: it plays three lines, each dismissed with Space, with
 * controller input paused. It is shown only while stage 3 is missing from the completed levels,
 * and then starts the player's turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage3Scenario : ScenarioEvent
{

    private GameController _controller;

    public override int StageNumber => 3;

    /// <summary>
    /// Once stage 3 has been won, the dialogue is skipped.
    /// </summary>
    public override void ScenarioStart(GameController controller)
    {
        _controller = controller;
        if (!DataManager.Instance.CompletedLevels.Contains(StageNumber))
        {
            _controller.IsUpdating = false;
            StartCoroutine(RunScenario());
        }
        else
        {
            _controller.SetState(GameController.GameState.PlayerTurn);
        }
    }

    private IEnumerator RunScenario()
    {
        var hud = _controller.HUD;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "This guy doesn't seem too happy to see us!");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Your a complete stranger from another world running around and collecting secretions from his species.");
        // A press from the previous line is still down this frame, hence the yield before polling.
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "When you put it like that, I guess I can understand why he doesn't like me.");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.HideText();

        // Hands input back, then opens the player's first turn.
        _controller.IsUpdating = true;
        _controller.SetState(GameController.GameState.PlayerTurn);
    }
}
