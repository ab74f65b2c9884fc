/*
 * Drives a wave block in Unity UI by switching its Animator between named states and fading its
 * image and texts through their alpha alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveBlock : MonoBehaviour
{
    // attributes
    public Image waveImage;
    public Text waveNote;
    public Text wavePercent;
    public Text waveAfterimage;
    public Image[] fadeImages;
    /// <summary>
    /// Each string names an Animator state that Animator.Play starts.
    /// </summary>
    public string defaultAnim = "DefaultAnim";
    public string collideRightAnim = "CollideRight";
    public string collideLeftAnim = "CollideLeft";
    public string degradeAnim = "DegradeAnim";
    public string boostAnim = "BoostAnim";

    // animator
    private Animator _animator;

    // awake
    private void Awake()
    {
        // Cached once here for ResetAnimation and PlayAnimation, so the Animator must be on this
        // GameObject.
        _animator = GetComponent<Animator>();
    }
    
    // reset animation
    public void ResetAnimation()
    {
        _animator.Play(defaultAnim);
    }

    // play animation
    public void PlayAnimation(string anim)
    {
        _animator.Play(anim);
    }

    // set alpha
    public void SetAlphaFade(float fade)
    {
        // Keeps each RGB and replaces only alpha; waveAfterimage is not faded.
        waveImage.color = new Color(waveImage.color.r, waveImage.color.g, waveImage.color.b, fade);
        waveNote.color = new Color(waveNote.color.r, waveNote.color.g, waveNote.color.b, fade);
        wavePercent.color = new Color(wavePercent.color.r, wavePercent.color.g, wavePercent.color.b, fade);

        for (int i = 0; i < fadeImages.Length; i++)
        {
            // These images get a stronger alpha, e.g. fade 0.5 gives 0.6.
            fadeImages[i].color = new Color(fadeImages[i].color.r, fadeImages[i].color.g, fadeImages[i].color.b, fade * 1.2f);
        }
    }
}
