// The start: builds the scenes in code, runs the frame loop in simulated time and turns typed
// commands into keyboard and mouse input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The fixed simulated step, about 0.0167 seconds, that every Wait advances by.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        // "--data PATH" sets the data path, and any other argument becomes the scene name, with
        // the last one winning. A trailing "--data" with no value falls to the else branch and is
        // taken as the scene name.
        string scene = "splash";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) EngineHost.dataPath = args[++i];
            else scene = args[i];
        }
        Scenes.RegisterAll();
        EngineHost.LoadScene(scene);
        // Advances one frame so the loaded scene runs before the first command is read.
        Wait(FrameTime);
        Run(Console.In, Console.Out);
        Shutdown();
        return 0;
    }

    public static void Shutdown()
    {
        PlayerPrefs.Save();
        EngineHost.Reset();
    }

    /// Reads commands one a line until `quit`, the end of input, or the game quitting.
    public static void Run(System.IO.TextReader input, System.IO.TextWriter output)
    {
        string line;
        // quitRequested is checked before each read, so a quit raised by the game stops the loop
        // without consuming another line.
        while (!EngineHost.quitRequested && (line = input.ReadLine()) != null)
        {
            if (!Execute(line, output)) break;
        }
    }

    /// Runs one command; false when it asks to quit.
    public static bool Execute(string line, System.IO.TextWriter output)
    {
        // Splits on spaces and tabs, dropping empty words, so a blank line does nothing.
        string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "key":
                if (words.Length < 2 || !Enum.TryParse(words[1], true, out KeyCode key)) { output.WriteLine("unknown key"); break; }
                // The hold defaults to 0.1 seconds and is never shorter than one frame, so "key
                // Space 0" still holds for 1/60 second. The extra frame after release lets the
                // game see the key go up.
                float hold = words.Length > 2 ? Number(words[2]) : 0.1f;
                EngineHost.SetKey(key, true);
                Wait(Math.Max(hold, FrameTime));
                EngineHost.SetKey(key, false);
                Wait(FrameTime);
                break;
            case "hold":
            case "release":
                if (words.Length < 2 || !Enum.TryParse(words[1], true, out KeyCode held)) { output.WriteLine("unknown key"); break; }
                // Only changes the key's state, so a key that is held stays down across later
                // commands until it is released.
                EngineHost.SetKey(held, words[0] == "hold");
                Wait(FrameTime);
                break;
            case "mouse":
                if (words.Length < 3) { output.WriteLine("usage: mouse DX DY"); break; }
                EngineHost.MoveMouse(Number(words[1]), Number(words[2]));
                Wait(FrameTime);
                break;
            case "click":
                EngineHost.SetKey(KeyCode.Mouse0, true);
                Wait(FrameTime);
                EngineHost.SetKey(KeyCode.Mouse0, false);
                Wait(FrameTime);
                break;
            case "wait":
                Wait(words.Length > 1 ? Number(words[1]) : 1f);
                break;
            case "scene":
                if (words.Length > 1) EngineHost.LoadScene(words[1]);
                break;
            case "screen":
                foreach (string l in EngineHost.Describe()) output.WriteLine(l);
                foreach (string l in Scenes.Describe()) output.WriteLine(l);
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("commands: key NAME [seconds] | hold NAME | release NAME | mouse DX DY | click | wait SECONDS | scene NAME | screen | quit");
                break;
        }
        return true;
    }

    public static void Wait(float seconds) { EngineHost.Run(seconds, FrameTime); }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same under any locale. float.Parse
    /// throws on text that is not a number.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
