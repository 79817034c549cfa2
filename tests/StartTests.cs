/*
 * Runs the README's sample session through the program's real entry point and checks the printed
 * output and the game state it leaves. The session is the indented lines that follow "A sample
 * session". They are fed in as console input while console output is captured and restored
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void ReadmeSessionPlaysShootsTheEupAndLootsTheContainer()
    {
        var readme = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "README.md"));
        var session = readme.SkipWhile(l => !l.StartsWith("A sample session")).Where(l => l.StartsWith("    ")).Select(l => l.Trim());
        // A `Game` is made only to obtain the data folder. `Engine.Reset` then clears its state so
        // `Start.Main` begins fresh.
        var data = new Game().Data;
        Engine.Reset();
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetIn(new StringReader(string.Join("\n", session)));
        Console.SetOut(output);
        try { Start.Main(new[] { data }); }
        finally { Console.SetOut(stdout); }
        string text = output.ToString();
        Assert.Contains("level 1 loaded: Deep Tree", text);
        Assert.Contains("Button \"Play\"", text);
        Assert.Contains("Button \"Acquire All\"", text);
        Assert.Contains("Label \"+", text);
        // The session must leave a saved Config.ini in the data folder.
        Assert.True(File.Exists(Path.Combine(data, "Config.ini")));
        Assert.Null(Engine.Find<EupBrain>());
        Assert.Equal(4, Engine.Find<PlayerEquipment>().Ammo[0]);
    }
}
