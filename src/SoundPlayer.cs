using UnityEngine;

/// <summary>
/// SoundPlayer.cs: Audio Sound Player
/// Description: The sound player class to hook up sound to any game event
/// </summary>

public class SoundPlayer : MonoBehaviour
{
    public AudioSource source;
    public AudioClip clip;

    /// <summary>
    /// PlaySound: this function will play sound
    /// </summary>
    public void PlaySound()
    {
        // Stopping first restarts the clip from the beginning instead of ignoring repeat calls.
        if(source.isPlaying)
        {
            source.Stop();
        }
        // The clip is assigned on every call, so changing clip at runtime takes effect on the next
        // play.
        source.clip = clip;
        source.Play();
    }
}
