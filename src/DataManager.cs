/*
 * Holds progress shared across scene loads in one instance created when the type initializes. It
 * stores completed level numbers, the four juice levels and the two ending flags.
 */
using System.Collections.Generic;

public class DataManager
{
    private static DataManager _instance = new DataManager();

    public static DataManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool GameCompleted;
    public bool SecretEndingComing;
    public List<int> CompletedLevels;
    public float FearJuiceLevel;
    public float HappyJuiceLevel;
    public float SadJuiceLevel;
    public float AngryJuiceLevel;

    /// <summary>
    /// The constructor is private, so Instance is the only copy. The juice levels start at their
    /// default of zero.
    /// </summary>
    private DataManager()
    {
        CompletedLevels = new List<int>();
        GameCompleted = false;
        SecretEndingComing = false;
    }
}
