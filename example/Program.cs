using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads GameScene and plays it from commands typed one a line until input ends.
/// </summary>
public static class Program
{
    const string Help =
        "Commands, one a line:\n" +
        "  LeftArrow | RightArrow | LeftArrow RightArrow   press keys together for one frame (blue, red, both for doors)\n" +
        "  D S T M U Return ...                          other keys (skip cinematic, slow motion, screenshot, ...)\n" +
        "  tap X Y        touch the screen at pixel X, Y (1080x1920, y from the bottom; bottom fifth: left blue, right red)\n" +
        "  click NAME     press a UI button (an unknown name lists the buttons)\n" +
        "  wait SECONDS   let time run\n" +
        "  screen         print what is on screen\n" +
        "Try: click play, wait 6, screen, then the next enemy's colour and wait 0.6, again and again.";

    public static void Main()
    {
        // Saved progress (PlayerPrefs) lives in ninja-data under the user's local application data
        // folder (~/.local/share on Linux), so it lasts from one start to the next.
        Host.Reset(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "ninja-data"));
        Host.RegisterScene("GameScene", GameScene.Build);
        Host.LoadScene("GameScene");
        // The loading screen closes a second after the player signs in; let it, so the start
        // screen and its play button are up when the first command comes.
        Host.Wait(1.5f);
        Console.WriteLine(Help);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            Console.WriteLine("> " + line);
            Run(line);
        }
    }

    static void Run(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "screen":
                Console.WriteLine(Host.ScreenText());
                return;
            case "wait":
                if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    Host.Wait(seconds);
                else
                    Console.WriteLine("wait needs seconds, e.g. wait 0.5");
                return;
            case "tap":
                if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                {
                    Host.Tap(x, y);
                    Host.Frame();
                }
                else
                    Console.WriteLine("tap needs a pixel, e.g. tap 200 100");
                return;
            case "click":
                string name = line.Substring(5).Trim();
                if (Host.Click(name))
                    Host.Frame();
                else
                    Console.WriteLine("no button '" + name + "'; buttons now: " + string.Join(", ", Host.ButtonNames()));
                return;
            case "help":
                Console.WriteLine(Help);
                return;
        }

        var keys = new List<KeyCode>();
        foreach (string word in words)
        {
            if (!Enum.TryParse(word, true, out KeyCode key) || int.TryParse(word, out _))
            {
                Console.WriteLine("unknown command '" + line + "'; type help");
                return;
            }
            keys.Add(key);
        }
        Host.PressKeys(keys.ToArray());
        Host.Frame();
    }
}
