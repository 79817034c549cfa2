// The start: does the engine's part. Builds the scenes, runs the frame loop at 50 frames per
// second and reads the player's input from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the game without a window: commands from standard input press and release keys, set axes
/// and sliders, click on-screen buttons and advance time in fixed frames, and the loop stops when
/// input ends or the game quits.
/// </summary>
public static class Start
{
    /// <summary>
    /// Seconds per frame. A wait becomes whole frames with it, so "wait 1" runs 1 / 0.02 = 50
    /// frames.
    /// </summary>
    const float Frame = 0.02f;

    public static void Main(string[] args)
    {
        Application.dataPath = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
        Screen.SetResolution(1024, 768, true);
        Screen.resolutions = new[] { Res(800, 600), Res(1024, 768), Res(1280, 720), Res(1920, 1080) };
        Scenes.Register();
        Application.LoadLevel(0);
        // LoadLevel only marks level 0 as pending, so the first pass runs one frame before any
        // input is read. At the end of that frame the menu scene is built and "level 0 loaded:
        // Main Menu" is printed.
        string line = "wait 0.02";
        do
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # do nothing. Here continue jumps to the loop
            // condition, which reads the next line.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            string rest = string.Join(" ", words.Skip(1));
            // A command that sets frames to 0 takes effect without time passing, so several keys
            // or axes can be set before the next wait.
            int frames = 1;
            switch (words[0])
            {
                case "wait": frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame); break;
                case "press": Engine.Press(Key(rest)); frames = 0; break;
                case "release": Engine.Release(Key(rest)); frames = 0; break;
                case "tap": Engine.Press(Key(rest)); break;
                // An axis name may contain spaces. The last word is the value, so "axis Mouse X
                // 0.5" sets "Mouse X" to 0.5.
                case "axis": Engine.SetAxis(string.Join(" ", words.Skip(1).SkipLast(1)), Number(words.Last())); frames = 0; break;
                case "slider": Engine.SetSlider(int.Parse(words[1]), Number(words[2])); break;
                case "click":
                    int n = 1;
                    // A trailing number picks the nth button with that caption, unless the whole
                    // text is itself a caption on screen. "click Acquire 2" with no "Acquire 2"
                    // entry clicks the second "Acquire".
                    if (!Engine.screen.Any(e => e.text == rest) && words.Length > 2 && int.TryParse(words.Last(), out int k))
                    {
                        n = k;
                        rest = string.Join(" ", words.Skip(1).SkipLast(1));
                    }
                    Engine.Click(rest.Trim('"'), n);
                    break;
                case "show":
                    foreach (var e in Engine.screen) Console.WriteLine(e);
                    foreach (var a in Engine.FindAll<AudioSource>().Where(a => a.isPlaying))
                        Console.WriteLine("sound " + a.clip.name + " from " + a.name + " at volume " + a.volume.ToString("0.00", CultureInfo.InvariantCulture));
                    frames = 0;
                    break;
                default: Console.WriteLine("unknown command: " + line); frames = 0; break;
            }
            for (int i = 0; i < frames && !Engine.quit; i++)
            {
                bool loaded = Engine.Step(Frame);
                // A tap runs one frame, so the key is held for exactly that frame and GetKeyDown
                // sees it once.
                if (words[0] == "tap") Engine.Release(Key(rest));
                if (loaded) Console.WriteLine("level " + Application.loadedLevel + " loaded: " + Scenes.Levels[Application.loadedLevel]);
            }
            if (Engine.quit) { Console.WriteLine("game quit"); return; }
        } while ((line = Console.ReadLine()) != null);
    }

    static Resolution Res(int w, int h) { return new Resolution { width = w, height = h }; }
    /// <summary>
    /// Key names ignore case, so "escape" gives KeyCode.Escape. Enum.Parse throws on a name that is
    /// not a KeyCode.
    /// </summary>
    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
