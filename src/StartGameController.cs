/*
 * Title screen: Space swaps the menu for the story text and selects its continue button, Escape
 * quits, and StartGame loads the first level scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class StartGameController : MonoBehaviour
{
    public GameObject menu;
    public GameObject storyText;
    public GameObject continueButton;

    public string firstLevelName = "Tutorial";

    private float timer;
    private bool _showingStory;

    public void ShowStory()
    {
        _showingStory = true;
        menu.SetActive(false);
        storyText.SetActive(true);
        EventSystem.current.SetSelectedGameObject(continueButton);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void StartGame()
    {
        SceneManager.LoadScene(firstLevelName);
    }

    private void Update()
    {
        // All input is ignored until one second of scaled time has passed. After that, Escape
        // takes priority over Space in the same frame, and Space works only while the story is not
        // shown.
        if (timer < 1)
        {
            timer += Time.deltaTime;
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitGame();
        }
        else if (!_showingStory && Input.GetKeyDown(KeyCode.Space))
        {
            ShowStory();
        }
    }
}
