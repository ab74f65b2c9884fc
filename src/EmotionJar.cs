/*
 * Shows one fill value on a slider and as a percentage label capped at 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmotionJar : MonoBehaviour
{
    public Slider slider;
    public Text percent;

    public void SetFill(float fill)
    {
        slider.value = fill;
        percent.text = (Mathf.Min(fill, 1f) * 100f).ToString() + "%";
    }
}
