using UnityEngine;

/// <summary>
/// EmotionType.cs
/// Description: All the emotionType used in this game
/// </summary>

public enum EmotionType
{
    Happy,
    Sad,
    Fear,
    Anger,
    Neutral,
    Boost,
    Degrade
}

public enum FrequencyNote
{
    /// <summary>
    /// Values are whole hertz, rounded from the frequencies noted beside them.
    /// </summary>
    A = 440, 		// 440.00 Hz
    B = 494,		// 493.88 Hz
    /// <summary>
    /// These are from the octave above A, so C to G sit above A and B in pitch.
    /// </summary>
    C = 524,		// 523.25 Hz
    D = 588,		// 587.33 Hz
    E = 660,		// 659.26 Hz
    F = 698,		// 698.46 Hz
    G = 784,		// 784.00 Hz
}
