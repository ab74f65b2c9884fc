/*
 * Loads the scene named in levelName when its UI button is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapButton : MonoBehaviour
{
    public string levelName = "level";

    private void Awake()
    {
    }

    public void ClickButton()
    {
        SceneManager.LoadScene(levelName);
    }
}
