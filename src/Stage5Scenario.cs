/*
 * Stage 5's intro: three lines of dialogue, each closed with Space, shown only while stage 5 is
 * not yet completed. Controller input is held off until the lines end, and then the player's turn
 * begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage5Scenario : ScenarioEvent
{

    private GameController _controller;

    public override int StageNumber => 5;

    /// <summary>
    /// A completed stage goes straight to the player's turn with input left as Start set it.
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

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Navigator, this unusually spontaneous dust cloud seems to be messing with my emotion readouts.");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "That's OK, I don't need the readouts! In fact, Emotionless Readouts is my middle name!");
        yield return null;
        // Waiting one frame keeps the same key-down frame from advancing two lines at once.
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "That didn't make any sense.");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.HideText();

        // Restores input and starts combat with the player.
        _controller.IsUpdating = true;
        _controller.SetState(GameController.GameState.PlayerTurn);
    }
}
