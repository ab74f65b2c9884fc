/*
 * Marks the game completed, hides the listed texts and images, then fades them in after a delay.
 * Awake zeroes each alpha so nothing shows before Start launches the coroutine, which waits delay
 * seconds, makes the finish button the current selection, and raises alpha until fully opaque. The
 * public handlers load the map scene by name or quit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
public class WinSceneManager : MonoBehaviour
{
    public GameObject finishButton;
    public Text[] fadeText;
    public Image[] fadeImages;

    public string MapScene = "MapScene";
    public float delay = 5.0f;

    void Awake()
    {
        DataManager.Instance.GameCompleted = true;

        for (int i = 0; i < fadeText.Length; i++)
        {
            fadeText[i].color = new Color(fadeText[i].color.r, fadeText[i].color.g, fadeText[i].color.b, 0.0f);
        }

        for (int i = 0; i < fadeImages.Length; i++)
        {
            fadeImages[i].color = new Color(fadeImages[i].color.r, fadeImages[i].color.g, fadeImages[i].color.b, 0.0f);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(FadeInAfterDelay());
    }

    public void LoadMapScene()
    {
        SceneManager.LoadScene(MapScene);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    IEnumerator FadeInAfterDelay()
    {
        float alpha = 0.0f;
        yield return new WaitForSeconds(delay);
        EventSystem.current.SetSelectedGameObject(finishButton);
        while (alpha < 1.0f)
        {
            // Alpha rises by 1.0 per second of frame time, so the fade lasts about one second at
            // any frame rate.
            alpha += 1.0f * Time.deltaTime;
            // Clamping leaves the last frame at exactly full opacity and ends the loop.
            if (alpha >= 1.0f)
            {
                alpha = 1.0f;
            }
            for (int i = 0; i < fadeText.Length; i++)
            {
                fadeText[i].color = new Color(fadeText[i].color.r, fadeText[i].color.g, fadeText[i].color.b, alpha);
            }

            for (int i = 0; i < fadeImages.Length; i++)
            {
                fadeImages[i].color = new Color(fadeImages[i].color.r, fadeImages[i].color.g, fadeImages[i].color.b, alpha);
            }
            yield return null;
        }
    }
}
