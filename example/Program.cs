using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: plays the part of the engine's player. It loads Title, reads one command a line
/// (space, left, right, escape, return, click NAME, wait SECONDS), runs 6 seconds of frames after
/// each (or the seconds given) and prints the screen. --wav FILE writes the run's audio at exit.
/// </summary>
public static class Program
{
    private const float SecondsPerCommand = 6f;

    public static void Main(string[] args)
    {
        int wavIndex = Array.IndexOf(args, "--wav");
        Scenes.RegisterAll();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
        EngineLoop.Run(SecondsPerCommand);
        PrintScreen();

        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            float seconds = SecondsPerCommand;
            switch (words[0])
            {
                case "space": EngineLoop.Frame(KeyCode.Space); break;
                case "left": EngineLoop.Frame(KeyCode.LeftArrow); break;
                case "right": EngineLoop.Frame(KeyCode.RightArrow); break;
                case "escape": EngineLoop.Frame(KeyCode.Escape); break;
                case "return": EngineLoop.Frame(KeyCode.Return); break;
                case "click" when words.Length == 2: EngineLoop.Frame(KeyCode.None, words[1]); break;
                case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
                    break;
                default:
                    Console.WriteLine("commands: space, left, right, escape, return, click NAME, wait SECONDS");
                    continue;
            }
            EngineLoop.Run(words[0] == "wait" ? seconds : seconds - EngineLoop.FrameTime);
            PrintScreen();
        }

        if (EngineLoop.QuitRequested)
        {
            Console.WriteLine("(the game quit)");
        }
        if (wavIndex >= 0 && wavIndex + 1 < args.Length)
        {
            EngineLoop.WriteWav(args[wavIndex + 1]);
        }
    }

    /// <summary>The scene's name, then what it shows: texts, sliders, buttons, animator states, the selection.</summary>
    public static void PrintScreen()
    {
        Console.WriteLine("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ==");
        foreach (var obj in EngineLoop.Objects.Where(o => o.activeInHierarchy))
        {
            var text = obj.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0 && text.color.a > 0f)
            {
                Console.WriteLine(obj.name + ": " + text.text);
            }
            var slider = obj.GetComponent<Slider>();
            if (slider != null)
            {
                Console.WriteLine(obj.name + ": " + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
            }
            var button = obj.GetComponent<Button>();
            if (button != null)
            {
                Console.WriteLine("[" + obj.name + "]" + (button.colors.normalColor.Equals(Color.white) ? "" : " greyed"));
            }
            var animator = obj.GetComponent<Animator>();
            if (animator != null && animator.stateName != null)
            {
                Console.WriteLine(obj.name + " plays " + animator.stateName);
            }
        }
        var selected = EventSystem.current?.currentSelectedGameObject;
        Console.WriteLine("selected: " + (selected == null ? "none" : selected.name));
        Console.WriteLine();
    }
}
