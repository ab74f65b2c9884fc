/*
 * Drives the three wave blocks for one side of the HUD. ResetDisplay blanks them and shows the
 * base slot strengths, RefreshWaveSprite draws a note's waveform and label into one slot, and
 * ShowWaveStrengths labels each slot from a TurnFrequencies result and plays collision, boost or
 * degrade animations. FadeIn and FadeOut set the alpha of every block. HudManager supplies both
 * the sprites and the GameController's slot strengths.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveDisplay : MonoBehaviour
{
    public HudManager hudManager;
    public WaveBlock[] waveBlocks;
    public float fadeOutLevel = 0.5f;

    public void ResetDisplay()
    {
        // One blank sprite is shared by all three blocks.
        var blank = hudManager.GenerateBlankImage();
        // The count is fixed at three, so waveBlocks and slotStrengths need at least three
        // entries, while FadeIn and FadeOut loop over the whole array.
        for (int index = 0; index < 3; index++)
        {
            waveBlocks[index].waveImage.sprite = blank;
            waveBlocks[index].waveNote.text = string.Empty;
            waveBlocks[index].waveAfterimage.text = string.Empty;
            // For example, a slot strength of 0.5 shows "50%".
            waveBlocks[index].wavePercent.text = (hudManager.GameController.slotStrengths[index] * 100f).ToString() + "%";
            waveBlocks[index].PlayAnimation(waveBlocks[index].defaultAnim);
        }
    }

    public void ShowWaveStrengths(TurnFrequencies turnFreq)
    {
        // Checks run in order: zero strength, then Boost, then Degrade, then a plain percentage. A
        // Boost or Degrade slot with zero strength therefore shows "0%".
        for (int index = 0; index < 3; index++)
        {
            if (turnFreq.NoteStrength[index] == 0f)
            {
                waveBlocks[index].wavePercent.text = "0%";

                // A zeroed slot plays a collision animation: the first slot plays collideRight,
                // the last collideLeft, and the middle one collideLeft when the first slot is also
                // zero, otherwise collideRight. For example, strengths [0.5, 0, 0.8] make the
                // middle slot play collideRight.
                if (index == 0)
                {
                    waveBlocks[index].PlayAnimation(waveBlocks[index].collideRightAnim);
                }
                else if (index == 2)
                {
                    waveBlocks[index].PlayAnimation(waveBlocks[index].collideLeftAnim);
                }
                else
                {
                    if (turnFreq.NoteStrength[0] == 0f)
                    {
                        waveBlocks[index].PlayAnimation(waveBlocks[index].collideLeftAnim);
                    }
                    else
                    {
                        waveBlocks[index].PlayAnimation(waveBlocks[index].collideRightAnim);
                    }
                }
            }
            else if (turnFreq.Emotions[index] == EmotionType.Boost)
            {
                // A Boost slot shows BOOST and plays boostAnim on its adjacent slots that still
                // have strength, not on itself. For example, Boost in slot 1 with strengths [0.4,
                // x, 0] animates only slot 0.
                waveBlocks[index].wavePercent.text = "BOOST";

                if (index == 0 && turnFreq.NoteStrength[1] > 0f)
                {
                    waveBlocks[1].PlayAnimation(waveBlocks[1].boostAnim);
                }
                else if (index == 1 )
                {
                    if (turnFreq.NoteStrength[0] > 0f)
                    {
                        waveBlocks[0].PlayAnimation(waveBlocks[0].boostAnim);
                    }

                    if (turnFreq.NoteStrength[2] > 0f)
                    {
                        waveBlocks[2].PlayAnimation(waveBlocks[2].boostAnim);
                    }
                }
                else if (index == 2 && turnFreq.NoteStrength[1] > 0f)
                {
                    waveBlocks[1].PlayAnimation(waveBlocks[1].boostAnim);
                }
            }
            else if (turnFreq.Emotions[index] == EmotionType.Degrade)
            {
                // Degrade mirrors Boost, using degradeAnim on the adjacent slots that still have
                // strength.
                waveBlocks[index].wavePercent.text = "DEGRADE";

                if (index == 0 && turnFreq.NoteStrength[1] > 0f)
                {
                    waveBlocks[1].PlayAnimation(waveBlocks[1].degradeAnim);
                }
                else if (index == 1)
                {
                    if (turnFreq.NoteStrength[0] > 0f)
                    {
                        waveBlocks[0].PlayAnimation(waveBlocks[0].degradeAnim);
                    }

                    if (turnFreq.NoteStrength[2] > 0f)
                    {
                        waveBlocks[2].PlayAnimation(waveBlocks[2].degradeAnim);
                    }
                }
                else if (index == 2 && turnFreq.NoteStrength[1] > 0f)
                {
                    waveBlocks[1].PlayAnimation(waveBlocks[1].degradeAnim);
                }
            }
            else
            {
                // A regular note shows its strength as a percentage; for example, 0.75 gives
                // "75%".
                waveBlocks[index].wavePercent.text = (turnFreq.NoteStrength[index] * 100f).ToString() + "%";
            }
        }
    }

    public void RefreshWaveSprite(int index, string note, double frequency)
    {
        // The note label and its afterimage get the same text, and a new sprite is generated on
        // each call.
        waveBlocks[index].waveNote.text = note;
        waveBlocks[index].waveAfterimage.text = note;
        waveBlocks[index].waveImage.sprite = hudManager.GenerateWaveImage(frequency);
    }

    public void FadeOut()
    {
        for (int index = 0; index < waveBlocks.Length; index++)
        {
            // FadeOut applies fadeOutLevel, 0.5 by default, and FadeIn restores 1.
            waveBlocks[index].SetAlphaFade(fadeOutLevel);
        }
    }

    public void FadeIn()
    {
        for (int index = 0; index < waveBlocks.Length; index++)
        {
            waveBlocks[index].SetAlphaFade(1f);
        }
    }
}
