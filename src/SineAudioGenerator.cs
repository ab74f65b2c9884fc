/*
 * Plays one note of a turn through the attached AudioSource, either as a custom clip or as a
 * generated sine tone. PlayerTurnFreq picks the source and toggles this component, since
 * OnAudioFilterRead only writes the tone while the component is enabled.
 */
using UnityEngine;
using System;

public class SineAudioGenerator : MonoBehaviour
{
    private const double SAMPLING_FREQ = 48000.0;

    public float pitchAdjust = 2.0f;
    public double gain = 0.05;

    private AudioSource _source;
    private double _frequency = 440.0;
    private double _phase;

    void Awake()
    {
        _source = GetComponent<AudioSource>();
    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        GenerateSample(data, channels, _frequency * pitchAdjust, gain, ref _phase);
    }

    public void PlayerTurnFreq(TurnFrequencies turnFreq, int index)
    {
        if (_source.isPlaying)
        {
            _source.Stop();
        }

        if(turnFreq.customClips[index] != null)
        {
            enabled = false;
            _source.clip = turnFreq.customClips[index];
        }
        else
        {
            _source.clip = null;
            _frequency = (int)turnFreq.Notes[index];
            enabled = true;
        }
        
        _source.Play();
    }

    public static void GenerateSample(float[] data, int channels, double freq, double gain, ref double phase)
    {
        // With the default pitchAdjust of 2, this step equals 2π·f/48000, so a note of 440
        // produces 440 cycles per 48000 samples. The rate is fixed at 48000 whatever the actual
        // output rate is.
        double phaseStep = freq * Math.PI / SAMPLING_FREQ;
        for (var i = 0; i < data.Length; i += channels)
        {
            phase += phaseStep;

            data[i] = (float)(gain * Math.Sin(phase));

            if (channels == 2)
            {
                data[i + 1] = data[i];
            }

            if (phase > (Math.PI * 2))
            {
                phase = 0;
            }
        }
    }
}
