/*
 * Plays stage 6's four-line intro on visits before the stage has been won, with the controller's
 * input disabled so key presses only move the dialogue along. When the final line is dismissed,
 * the speech box hides and combat begins with the player's turn. Later visits start the player's
 * turn immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage6Scenario : ScenarioEvent
{

    private GameController _controller;

    public override int StageNumber => 6;

    /// <summary>
    /// Stores the controller for RunScenario, which needs its HUD and must restart it.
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

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "Poor little guy! He could really use a cup of hot cocoa!");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "My scans indicate that they are highly allergic to cocoa leaves.");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "Oh, I guess that is why he is so sad.");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Yes, it has nothing to do with this rain in the middle of a sunny day. Oh, and the strange man trying to steal his juices.");
        // GetKeyDown is still true in the frame that advanced the previous line, so the loop only
        // starts polling a frame later.
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.HideText();

        // Input comes back first so the newly entered PlayerTurn reads keys.
        _controller.IsUpdating = true;
        _controller.SetState(GameController.GameState.PlayerTurn);
    }
}
