/*
 * Holds one turn's three notes, their emotions and strengths and the summed emotion totals;
 * GetTurnFrequencies fills it, and the AI applies it.
 */
using UnityEngine;

public class TurnFrequencies
{
    public FrequencyNote[] Notes;
    public EmotionType[] Emotions;
    public float[] NoteStrength;
    public AudioClip[] customClips;

    public float Happiness;
    public float Anger;
    public float Neutrality;

    public TurnFrequencies()
    {
        Notes = new FrequencyNote[3];
        NoteStrength = new float[3];
        Happiness = 0.0f;
        Anger = 0.0f;
        Neutrality = 0.0f;

        customClips = new AudioClip[3] {null, null, null};
    }
}
