/*
 * Runs the level map. Awake checks the juice levels and ending flags in DataManager and may
 * redirect to the win or secret-ending scene. Start then fills the four emotion jars, dims
 * completed level buttons and selects the first unfinished one. Escape toggles a pause menu that
 * remembers the prior UI selection and restores it on close, without touching Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MapManager : MonoBehaviour
{
    public GameObject pauseMenu;
    public GameObject defaultPauseSelection;

    public EmotionJar angerText;
    public EmotionJar fearText;
    public EmotionJar happyText;
    public EmotionJar sadText;
    public Button[] levelButtons;

    private bool _inPause;
    private GameObject _previousSelection;

    public string winScene = "WinScene";
    public string secretEnding = "SecretEnding";
    public Color completedColor = new Color(0.8f, 0.8f, 0.8f, 0.6f);

    private void Awake()
    {
        DataManager data = DataManager.Instance;

        // Routing runs on every map load. If all four juice levels reach 1 before GameCompleted is
        // set, the win scene loads. The first map load after GameCompleted is set only arms
        // SecretEndingComing, and the next map load goes to the secret ending. GameCompleted is
        // never set here.
        if (!data.GameCompleted && data.AngryJuiceLevel >= 1f && data.FearJuiceLevel >= 1f && data.HappyJuiceLevel >= 1f && data.SadJuiceLevel >= 1f)
        {
            SceneManager.LoadScene(winScene);
        }
        else if (data.GameCompleted && !data.SecretEndingComing)
        {
            data.SecretEndingComing = true;
        }
        else if (data.SecretEndingComing)
        {
            SceneManager.LoadScene(secretEnding);
        }
    }

    // Use this for initialization
    void Start () {
        angerText.SetFill(DataManager.Instance.AngryJuiceLevel);
        fearText.SetFill(DataManager.Instance.FearJuiceLevel);
        happyText.SetFill(DataManager.Instance.HappyJuiceLevel);
        sadText.SetFill(DataManager.Instance.SadJuiceLevel);

        bool isSelected = false;
        // The button at array index i stands for level number i+1 in CompletedLevels, so
        // levelButtons[0] is level 1. Completed buttons only get the faded normal colour and stay
        // clickable.
        for (int index = 0; index < levelButtons.Length; index++)
        {
            if (DataManager.Instance.CompletedLevels.Contains(index + 1))
            {
                var colors = levelButtons[index].colors;
                colors.normalColor = completedColor;
                levelButtons[index].colors = colors;
            }
            else
            {
                // Only the first unfinished button receives focus.
                if (!isSelected)
                {
                    EventSystem.current.SetSelectedGameObject(levelButtons[index].gameObject);
                    isSelected = true;
                }
            }
        }

        // If every level is done, focus falls back to the first button, so levelButtons needs at
        // least one entry.
        if (!isSelected)
        {
            EventSystem.current.SetSelectedGameObject(levelButtons[0].gameObject);
        }
	}

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_inPause)
            {
                HidePauseMenu();
            }
            else
            {
                ShowPauseMenu();
            }
        }
    }

    public void ShowPauseMenu()
    {
        _inPause = true;
        pauseMenu.SetActive(true);
        // The current selection is saved here so HidePauseMenu can return focus to it.
        _previousSelection = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(defaultPauseSelection);
    }

    public void HidePauseMenu()
    {
        _inPause = false;
        pauseMenu.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(_previousSelection);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
