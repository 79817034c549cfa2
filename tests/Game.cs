/*
 * Sets up a clean game the way startup does and drives it frame by frame for the tests: the
 * constructor resets the engine, fixes the random seed, makes a fresh data folder with an optional
 * Config.ini, sets the screen, registers the scenes and loads level 0. Every helper then advances
 * the engine in fixed 0.02-second frames through Run, which fails the test if the engine logged
 * any error. Input helpers press, step, release and then run one more frame, so both the pressed
 * and the released state each get a frame.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the start does: the example's scenes and the stand-in's frame loop.</summary>
public class Game
{
    public const float Frame = 0.02f;
    /// <summary>
    /// A new folder per Game keeps one test's Config.ini from reaching another.
    /// </summary>
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>The main menu, with the startup dialog unless a Config.ini says otherwise.</summary>
    public Game(string config = null, string dataPath = null)
    {
        Engine.Reset();
        UnityEngine.Random.seed = 7;
        Directory.CreateDirectory(Data);
        if (config != null) File.WriteAllText(ConfigPath, config);
        // ConfigPath still names the file in Data even when dataPath points the game elsewhere.
        Application.dataPath = dataPath ?? Data;
        Screen.SetResolution(1024, 768, true);
        Screen.resolutions = new[] { new Resolution { width = 800, height = 600 }, new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 } };
        Scenes.Register();
        Application.LoadLevel(0);
        Run(Frame);
    }

    public string ConfigPath { get { return Path.Combine(Data, "Config.ini"); } }

    /// <summary>Straight into level 1 through LevelInfo, past the first-start menu.</summary>
    public static Game InLevel(bool play = true)
    {
        var game = new Game();
        Get<LevelInfo>().LoadALevel(1);
        game.Run(0.7f);
        if (play) game.Click("Play").Run(0.6f);
        return game;
    }

    public Game Run(float seconds)
    {
        // The frame count is the rounded ratio, so 0.7 seconds gives 35 steps; errors are checked
        // only after all of them.
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Engine.Step(Frame);
        Assert.Empty(Engine.errors);
        return this;
    }

    public Game Tap(KeyCode key)
    {
        Engine.Press(key);
        Engine.Step(Frame);
        Engine.Release(key);
        return Run(Frame);
    }

    public Game Hold(KeyCode key, float seconds)
    {
        Engine.Press(key);
        Run(seconds);
        Engine.Release(key);
        return Run(Frame);
    }

    public Game Click(string caption, int occurrence = 1)
    {
        Engine.Click(caption, occurrence);
        return Run(Frame);
    }

    public Game Slider(int number, float value)
    {
        Engine.SetSlider(number, value);
        return Run(Frame);
    }

    public bool Shows(string text) { return Engine.screen.Any(e => e.text == text); }
    public static T Get<T>(string name = null) where T : Component
    {
        if (name == null) return Engine.Find<T>();
        var go = GameObject.Find(name);
        return go == null ? null : (T)go.GetComponent(typeof(T));
    }

    public static Transform Part(Component root, string name)
    {
        // First throws when no transform below root has that name.
        return root.GetComponentsInChildren(typeof(Transform)).Cast<Transform>().First(t => t.name == name);
    }

    /// <summary>The messages a striking arrow sends, in its order.</summary>
    public static void Hit(Component animal, string part, float damage)
    {
        // The new arrow and the struck part travel together in ArrowAdd, sent before the velocity
        // and the damage.
        Transform p = Part(animal, part), arrow = new GameObject("arrow").transform;
        p.SendMessageUpwards("ArrowAdd", new[] { arrow, p }, SendMessageOptions.DontRequireReceiver);
        p.SendMessageUpwards("ArrowVel", Vector3.forward, SendMessageOptions.DontRequireReceiver);
        p.SendMessageUpwards("BeenHit", damage, SendMessageOptions.DontRequireReceiver);
    }
}
