/*
 * Shows a line of dialogue with the speaker's portrait by activating its own GameObject. Portraits
 * come from an inspector list of speaker-to-sprite pairs and are looked up only when the display
 * was hidden or the speaker changed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpeechDisplay : MonoBehaviour {

    [Serializable]
    public class SpeakerImageMapping
    {
        public SpeakerCharacters speaker;
        public Sprite spriteImage;
    }

    public enum SpeakerCharacters
    {
        AI,
        Navigator
    }

    public SpeakerImageMapping[] mappings;

    public Image speakerImage;
    public Text speechText;

    private bool _showing;
    private SpeakerCharacters _currentSpeaker;

    public void ShowText(SpeakerCharacters speaker, string text)
    {
        // The lookup is skipped when the same speaker talks again while the display is already
        // visible.
        if (!_showing || _currentSpeaker != speaker)
        {
            SetSpeakerImage(speaker);
        }

        gameObject.SetActive(true);
        _showing = true;
        speechText.text = text;
    }

    public void HideText()
    {
        gameObject.SetActive(false);
        _showing = false;
    }

    private void SetSpeakerImage(SpeakerCharacters speaker)
    {
        _currentSpeaker = speaker;
        // The sprite is cleared first so a speaker with no mapping shows none. If a speaker is
        // listed twice, the first matching entry wins.
        speakerImage.sprite = null;

        for (int index = 0; index < mappings.Length; index++)
        {
            if (mappings[index].speaker == speaker)
            {
                speakerImage.sprite = mappings[index].spriteImage;
                break;
            }
        }
    }

}
