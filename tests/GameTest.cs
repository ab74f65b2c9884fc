using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine and DataManager, the start's scene builders, and a player's
/// hands (keys, clicks, seconds of frames).
/// </summary>
public abstract class GameTest
{
    static GameTest()
    {
        Scenes.RegisterAll();
    }

    protected GameTest()
    {
        var data = DataManager.Instance;
        data.GameCompleted = false;
        data.SecretEndingComing = false;
        data.CompletedLevels.Clear();
        data.AngryJuiceLevel = data.FearJuiceLevel = data.HappyJuiceLevel = data.SadJuiceLevel = 0f;
        EngineLoop.Reset();
    }

    protected static DataManager Data => DataManager.Instance;

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameController Controller => Get<GameController>("GameController");

    protected static AIHandler Ai => Get<AIHandler>("Enemy");

    protected static string Selected => UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.name;

    /// <summary>Loads a scene as the engine does and runs its first frame (Starts included).</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.Frame();
        EngineLoop.Frame();
    }

    protected static void Press(KeyCode key, float thenSeconds = 0f)
    {
        EngineLoop.Frame(key);
        EngineLoop.Run(thenSeconds);
    }

    protected static void Keys(params KeyCode[] keys)
    {
        foreach (var key in keys)
        {
            Press(key);
        }
    }

    protected static void Click(string button)
    {
        EngineLoop.Frame(KeyCode.None, button);
    }

    protected static GameObject Find(string name)
    {
        return EngineLoop.Objects.FirstOrDefault(o => o.name == name);
    }

    protected static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    protected static string Text(string name)
    {
        return Get<Text>(name).text;
    }

    protected static bool Shown(string name)
    {
        return Find(name) != null && Find(name).activeInHierarchy;
    }

    protected static TurnFrequencies Turn(float happiness, float anger, float neutrality = 0f)
    {
        return new TurnFrequencies { Happiness = happiness, Anger = anger, Neutrality = neutrality };
    }

    /// <summary>A duel stage that was won before, so that it starts on the player's turn.</summary>
    protected static void LoadWonStage(int stage = 1)
    {
        Data.CompletedLevels.Add(stage);
        Load("Stage" + stage);
    }
}
