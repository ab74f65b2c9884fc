/*
 * Plays stage 2's intro conversation on each visit until the stage is marked completed. During it
 * the controller ignores input, so Space only advances the lines. Afterwards control returns to
 * the controller in PlayerTurn, and on later visits combat starts immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage2Scenario : ScenarioEvent
{

    private GameController _controller;

    public override int StageNumber => 2;

    /// <summary>
    /// Keeps the controller so the coroutine can reach its HUD and hand control back at the end.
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

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "Hey PassAI, did you notice that some of these notes seem to interact with the surrounding notes?");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Yes, I have Navigator.");
        // Yields a frame before polling, or the press that advanced the previous line would count
        // again at once.
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "Have you also noticed that we seem to keep speaking in a strange manner as if there is somebody attempting to interpret our words?");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;
        
        hud.speechDisplay.ShowText(SpeechDisplay.SpeakerCharacters.AI, "Welcome to my life every day.");
        yield return null;
        while (!Input.GetKeyDown(KeyCode.Space))
            yield return null;

        hud.speechDisplay.HideText();

        // Both steps are needed: with IsUpdating still false, Update would never read input during
        // PlayerTurn.
        _controller.IsUpdating = true;
        _controller.SetState(GameController.GameState.PlayerTurn);
    }
}
