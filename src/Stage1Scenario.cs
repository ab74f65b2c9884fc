/*
 * Shows stage 1's intro dialogue, but only until EndCombat records stage 1 as completed. The
 * controller's input stays off while the dialogue runs. Space advances each line, and after the
 * last one combat begins with the player's turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage1Scenario : ScenarioEvent
{

    private GameController _controller;

    public override int StageNumber => 1;

    /// <summary>
    /// Runs in place of the controller's first SetState; both branches end in PlayerTurn,
    /// immediately or after the dialogue.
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

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "Hello, sir or madam. May I have some of your unusually useful body fluids?");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "You should take this more seriously. If we upset them before collecting all that we need, they may run us out of town.");
        // The one-frame yield stops the Space press that closed the last line from closing this
        // one too, since GetKeyDown stays true for that whole frame.
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;
        
        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "As quick word of advice, order changes how effective certain notes are which is shown by the percentages.");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.HideText();

        // Turns the controller's input back on before the player's turn is set.
        _controller.IsUpdating = true;
        _controller.SetState(GameController.GameState.PlayerTurn);
    }
}
