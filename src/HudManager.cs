/*
 * Switches the level HUD between hidden, in-game, paused and finished panels, and sets
 * Time.timeScale to match so that pausing freezes game time. It also provides the button handlers
 * for resume, restart, quit and returning to the map. It reads the GameController found by tag in
 * Awake, both to split the AI's signed anger and happiness across paired sliders and to name the
 * map scene. It also renders waveform sprites for WaveDisplay from SineAudioGenerator samples
 * drawn over a blank pixel buffer that Awake builds, so GenerateWaveImage and GenerateBlankImage
 * rely on Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class HudManager : MonoBehaviour
{
    #region Inspector Variables
    public GameObject gameHudParent;
    public GameObject pauseHudParent;
    public GameObject finishHudParent;
    public GameObject successButton;
    public GameObject defaultPausedButton;
    public SpeechDisplay speechDisplay;
    public WaveDisplay playerWaveDisplay;
    public WaveDisplay enemyWaveDisplay;

    public Image finishWaveImage;

    public Text finishWaveNote;
    public Text finishResultText;

    public Slider happySlider;
    public Slider sadSlider;
    public Slider angrySlider;
    public Slider fearSlider;

    public Color waveformColor = Color.green;
    public int waveImageWidth = 450;
    public int waveImageHeight = 150;
    public int sampleSize = 2048;
    #endregion

    #region Public Properties
    public CurrentStateType CurrentState { get; private set; }
    public GameController GameController { get; private set; }
    #endregion

    /// <summary>
    /// Sized in Awake to waveImageWidth × waveImageHeight. Its default Color entries are all zero,
    /// which is transparent black, and it is reused to clear every new texture.
    /// </summary>
    private Color[] _blank;

    public enum CurrentStateType
    {
        Hidden,
        GameHud,
        PauseHud,
        FinishHud
    }

    #region Private Methods

    private void Awake()
    {
        // The scene needs an object tagged GameController that carries a GameController component.
        // SetState runs before _blank exists, which is fine because SetState never reads it.
        GameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        SetState(CurrentStateType.GameHud);

        _blank = new Color[waveImageWidth * waveImageHeight];
    }

    /// <summary>
    /// Each state sets all three panel parents explicitly, so the result never depends on the
    /// previous state. Only PauseHud sets timeScale to 0; every other state restores it to 1.
    /// </summary>
    private void SetState(CurrentStateType type)
    {
        CurrentState = type;

        switch (type)
        {
            case CurrentStateType.Hidden:
                {
                    Time.timeScale = 1;
                    gameHudParent.SetActive(false);
                    pauseHudParent.SetActive(false);
                    finishHudParent.SetActive(false);
                    break;
                }

            case CurrentStateType.FinishHud:
                {
                    Time.timeScale = 1;
                    gameHudParent.SetActive(false);
                    pauseHudParent.SetActive(false);
                    finishHudParent.SetActive(true);
                    break;
                }

            case CurrentStateType.GameHud:
                {
                    Time.timeScale = 1;
                    gameHudParent.SetActive(true);
                    pauseHudParent.SetActive(false);
                    finishHudParent.SetActive(false);
                    break;
                }

            case CurrentStateType.PauseHud:
                {
                    Time.timeScale = 0;
                    gameHudParent.SetActive(false);
                    pauseHudParent.SetActive(true);
                    finishHudParent.SetActive(false);

                    // Clearing the selection before choosing the default pause button makes
                    // keyboard or gamepad navigation start from that button while paused.
                    EventSystem.current.SetSelectedGameObject(null);
                    EventSystem.current.SetSelectedGameObject(defaultPausedButton);
                    break;
                }
        }
    }

    #endregion

    #region Public Methods

    public void HideHud()
    {
        SetState(CurrentStateType.Hidden);
    }

    public void PauseGame()
    {
        SetState(CurrentStateType.PauseHud);
    }

    public void UnPauseGame()
    {
        // The return to GameHud happens on a later frame, from the coroutine, not during this
        // call.
        StartCoroutine(DelayContinue());
    }

    private System.Collections.IEnumerator DelayContinue()
    {
        // Waiting on null resumes on the next frame even while timeScale is 0, so resuming from
        // pause still works.
        yield return null;
        SetState(CurrentStateType.GameHud);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void RestartLevel()
    {
        // Reloads the current scene by name. DataManager keeps its values because it is a plain
        // static object, not part of the scene.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ShowFinish()
    {
        SetState(CurrentStateType.FinishHud);
        // Selection is set after the panel switch so navigation starts on the success button.
        EventSystem.current.SetSelectedGameObject(successButton);
    }

    public void LoadMapScene()
    {
        SceneManager.LoadScene(GameController.mapScene);
    }

    public void RefreshEmotions()
    {
        // ActiveAI must be non-null. The null checks below guard only the sliders.
        var ai = GameController.ActiveAI;

        if (angrySlider != null && fearSlider != null)
        {
            // Anger is one signed axis shared by two sliders: a positive value goes to the angry
            // slider and a negative value goes to fear as its magnitude, with the other slider
            // zeroed. For example, Anger -0.3 gives fear 0.3 and angry 0, and zero gives 0 on
            // both.
            if (ai.Anger >= 0)
            {
                angrySlider.value = Mathf.Abs(ai.Anger);
                fearSlider.value = 0;
            }
            else
            {
                fearSlider.value = Mathf.Abs(ai.Anger);
                angrySlider.value = 0;
            }
        }

        if (happySlider != null && sadSlider != null)
        {
            // Happiness uses the same split. For example, 0.4 gives happy 0.4 and sad 0, while
            // -0.4 gives sad 0.4 and happy 0.
            if (ai.Happiness >= 0)
            {
                happySlider.value = Mathf.Abs(ai.Happiness);
                sadSlider.value = 0;
            }
            else
            {
                sadSlider.value = Mathf.Abs(ai.Happiness);
                happySlider.value = 0;
            }
        }
    }

    public Sprite GenerateWaveImage(double frequency)
    {
        double phase = 0;

        var texture = new Texture2D(waveImageWidth, waveImageHeight);
        texture.SetPixels(_blank);

        var samples = new float[sampleSize];
        SineAudioGenerator.GenerateSample(samples, 2, frequency, 0.5, ref phase);

        // Each sample lights one pixel: x spreads the samples evenly across the width, and y maps
        // the range -1..1 onto 0..height. With width 450, height 150 and 2048 samples, sample 1024
        // lands at x 225, and a sample value of 0 lands at y 75. About 4.5 samples share each
        // column.
        for (int i = 0; i < samples.Length; i++)
        {
            texture.SetPixel((waveImageWidth * i) / samples.Length, (int)(waveImageHeight  * (samples[i] + 1f) / 2f), waveformColor);
        }

        // Apply uploads the pixel edits to the texture. Without it the sprite would not show the
        // drawn wave.
        texture.Apply();
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Builds the same blank canvas with no waveform; WaveDisplay.ResetDisplay uses it to clear its
    /// slots.
    /// </summary>
    public Sprite GenerateBlankImage()
    {
        var texture = new Texture2D(waveImageWidth, waveImageHeight);
        texture.SetPixels(_blank);

        texture.Apply();
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    #endregion
}
