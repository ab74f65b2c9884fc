/*
 * Plays the secret ending screen. Awake selects the continue button and fades one set of images
 * and texts from transparent to opaque over about a second. Pressing continue cancels any fade-in
 * still running, disables the button and fades a second set down to transparent. From then on each
 * Escape press spawns a text prefab at a random spot on the final image. Once sixteen have
 * appeared, the next press calls Application.Quit.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SecretEndingController : MonoBehaviour
{
    public Image[] fadeInImages;
    public Text[] fadeInText;
    public Image[] fadeOutImages;
    public Text[] fadeOutText;
    public Image finalImage;
    public GameObject noEscapeTextPrefab;
    public Button continueButton;

    public float randomRangeAmount = 200f;

    private int _escapeCount;
    private bool _showingFinalImage;

    /// <summary>
    /// Handle to the fade-in coroutine so OnContinue can stop it. It is cleared when the fade
    /// finishes or is stopped.
    /// </summary>
    private Coroutine _routine;

    private void Awake()
    {
        EventSystem.current.SetSelectedGameObject(continueButton.gameObject);
        _routine = StartCoroutine(RunFadeIn());
    }

    private void Update()
    {
        if (_showingFinalImage)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The count is checked before it is incremented: presses 1 to 16 see counts 0 to
                // 15 and only spawn text, and the 17th press sees 16 and calls Quit.
                if (_escapeCount > 15)
                {
                    Application.Quit();
                }

                var obj = Instantiate(noEscapeTextPrefab);
                // Parenting to the final image keeps the text on that image. The local offset
                // below is then random within ±randomRangeAmount on x and y, which is ±200 by
                // default.
                obj.transform.SetParent(finalImage.transform);

                obj.transform.localPosition = new Vector3(UnityEngine.Random.Range(-randomRangeAmount, randomRangeAmount), UnityEngine.Random.Range(-randomRangeAmount, randomRangeAmount), 0f);
                _escapeCount++;
            }
        }
    }

    public void OnContinue()
    {
        if (_routine != null)
        {
            StopCoroutine(_routine);
            _routine = null;
        }

        // Disabling the button stops a second click from starting another RunEnding.
        continueButton.interactable = false;
        StartCoroutine(RunEnding());
        // Escape handling turns on as the fade-out starts, not when it ends.
        _showingFinalImage = true;
    }

    private IEnumerator RunFadeIn()
    {
        float alpha = 0f;

        for (int index = 0; index < fadeInImages.Length; index++)
        {
            // Only alpha is zeroed and each element keeps its RGB, so nothing shows at full
            // opacity before the first fade frame.
            fadeInImages[index].color = new Color(fadeInImages[index].color.r, fadeInImages[index].color.g, fadeInImages[index].color.b, 0f);
        }

        for (int index = 0; index < fadeInText.Length; index++)
        {
            fadeInText[index].color = new Color(fadeInText[index].color.r, fadeInText[index].color.g, fadeInText[index].color.b, 0f);
        }

        while (alpha < 1f)
        {
            // Alpha grows by elapsed seconds, so the fade takes about one second at any frame
            // rate; at 60 fps that is about 60 frames.
            alpha += Time.deltaTime * 1f;

            if (alpha < 0f)
            {
                alpha = 0f;
            }

            for (int index = 0; index < fadeInImages.Length; index++)
            {
                fadeInImages[index].color = new Color(fadeInImages[index].color.r, fadeInImages[index].color.g, fadeInImages[index].color.b, alpha);
            }

            for (int index = 0; index < fadeInText.Length; index++)
            {
                fadeInText[index].color = new Color(fadeInText[index].color.r, fadeInText[index].color.g, fadeInText[index].color.b, alpha);
            }

            yield return null;
        }

        _routine = null;
    }

    private IEnumerator RunEnding()
    {
        float alpha = 1f;

        while (alpha > 0f)
        {
            // Alpha falls by elapsed seconds and is clamped so the last frame writes exactly 0,
            // which also ends the loop.
            alpha -= Time.deltaTime * 1f;

            if (alpha < 0f)
            {
                alpha = 0f;
            }

            for (int index = 0; index < fadeOutImages.Length; index++)
            {
                fadeOutImages[index].color = new Color(fadeOutImages[index].color.r, fadeOutImages[index].color.g, fadeOutImages[index].color.b, alpha);
            }

            for (int index = 0; index < fadeOutText.Length; index++)
            {
                fadeOutText[index].color = new Color(fadeOutText[index].color.r, fadeOutText[index].color.g, fadeOutText[index].color.b, alpha);
            }

            yield return null;
        }
    }
}
