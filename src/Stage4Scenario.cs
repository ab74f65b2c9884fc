/*
 * Runs stage 4's two-line intro on uncompleted visits, with the controller paused. After the last
 * line it restores input and starts PlayerTurn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage4Scenario : ScenarioEvent
{

    private GameController _controller;

    public override int StageNumber => 4;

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

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "This Goop looks like he just saw a ghost!");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Hmm well I understand his confusion, you could stand to get more sun.");
        // Skips the frame in which the prior line was dismissed, so one press cannot close two
        // lines.
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.HideText();

        // Input must be back on for PlayerTurn to poll keys.
        _controller.IsUpdating = true;
        _controller.SetState(GameController.GameState.PlayerTurn);
    }
}
