using System;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;

/// <summary>
/// The start: loads a scene on the engine stand-in and feeds it the commands typed on standard
/// input, one a line, as a player's taps, drags, keys and waits.
/// </summary>
public static class Program
{
    public const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        Start(Path.Combine(Directory.GetCurrentDirectory(), "gamedata"), args.Length > 0 ? args[0] : "Game");

        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
            {
                break;
            }
            Run(line);
        }
        if (!EngineHost.QuitRequested)
        {
            Application.Quit();
        }
        return 0;
    }

    /// <summary>
    /// Starts the engine on a data folder with the phone's screen and loads a scene. Tests start
    /// the game the same way.
    /// </summary>
    public static void Start(string dataPath, string scene)
    {
        Directory.CreateDirectory(dataPath);
        EngineHost.Reset(dataPath);
        Screen.SetResolution(1080, 1920, true);
        EngineHost.RegisterScene("Game", GameScene.Build);
        EngineHost.RegisterScene("Samples", SamplesScene.Build);
        EngineHost.LoadScene(scene);
        EngineHost.Step(FrameTime);
    }

    /// <summary>
    /// Runs one command. A tap, pointer, drag, key or mouse command is followed by one frame.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }

        switch (words[0])
        {
            case "click":
                string name = line.Trim().Substring(words[0].Length).Trim();
                Report(EngineHost.Click(name), name);
                break;
            case "enter":
                Report(EngineHost.PointerEnter(words[1]), words[1]);
                break;
            case "exit":
                Report(EngineHost.PointerExit(words[1]), words[1]);
                break;
            case "drag":
                Report(EngineHost.Drag(words[1], Number(words[2]), Number(words[3])), words[1]);
                break;
            case "key":
                EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "mouse":
                EngineHost.Mouse(new Vector2(Number(words[1]), Number(words[2])), Array.IndexOf(new[] { "down", "hold", "up" }, words[3]));
                break;
            case "wait":
                EngineHost.Wait(Number(words[1]));
                return;
            case "scene":
                EngineHost.LoadScene(words[1]);
                break;
            case "screen":
                PrintScreen();
                return;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        EngineHost.Step(FrameTime);
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static void Report(bool handled, string name)
    {
        if (!handled)
        {
            Console.WriteLine("nothing to click named " + name);
        }
    }

    /// <summary>
    /// Every visible text with its object's name, then every visible sprite with its name,
    /// position, width and colour.
    /// </summary>
    public static void PrintScreen()
    {
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
        {
            if (text.enabled && Visible(text) && !string.IsNullOrEmpty(text.text))
            {
                Console.WriteLine("text " + text.name + ": " + text.text);
            }
        }
        foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
        {
            if (text.enabled && Visible(text) && !string.IsNullOrEmpty(text.text))
            {
                Console.WriteLine("text " + text.name + ": " + text.text);
            }
        }
        foreach (SpriteRenderer sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            if (sprite.enabled && Visible(sprite) && sprite.color.a > 0f)
            {
                Vector3 position = sprite.transform.position;
                float width = sprite.sprite == null ? 0f : sprite.sprite.rect.width / sprite.sprite.pixelsPerUnit;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sprite {0} at ({1:0.00}, {2:0.00}) width {3:0.00} colour {4}",
                    sprite.name, position.x, position.y, width * sprite.transform.lossyScale.x, sprite.color));
            }
        }
    }

    /// <summary>
    /// Active, and under no faded-out panel.
    /// </summary>
    private static bool Visible(Component component)
    {
        if (!component.gameObject.activeInHierarchy)
        {
            return false;
        }
        for (Transform t = component.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f)
            {
                return false;
            }
        }
        return true;
    }
}
