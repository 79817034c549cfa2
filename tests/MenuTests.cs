/*
 * Checks the menus end to end on fresh games: the startup dialog and the Config.ini it writes,
 * reading, defaulting and rewriting that file, the title fade into level 1, what carries over
 * between levels, and the in-game menu with its options. Config builds a file of 14 fixed entries
 * followed by one entry per key index, 28 in all; entry 7 is the volume, entry 10 the
 * anti-aliasing setting, and key slot n lands on entry 14 + n.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    public static string Config(int show = 1, int w = 1024, int h = 768, int windowed = 0, string vol = "0.8", int aa = 0, string keys = null)
    {
        keys = keys ?? "85 67 89 70 108 6 109 72 71 97 2 49 50 51";
        return string.Join("\n", new[] { "Sovereign version 1.3", show.ToString(), w.ToString(), h.ToString(), windowed.ToString(), "640", "480", vol, "1", "2", aa.ToString(), "0.81", "9", "0" }.Concat(keys.Split(' '))) + "\n";
    }

    static string[] Lines(Game game) { return File.ReadAllLines(game.ConfigPath); }

    [Fact]
    public void StartupDialogSavesTheWindowedSizeAndQuitEnds()
    {
        var game = new Game().Run(0.1f);
        Assert.True(game.Shows("1920x1080") || game.Shows("1280x720"));
        game.Click("Windowed").Click("1366x768").Click("Startup Dialog").Click("Save");
        var lines = Lines(game);
        // Entry 1 is the startup-dialog flag, entry 4 the windowed flag, and entries 5 and 6 the
        // windowed size, which Config fills with 640 and 480.
        Assert.Equal(new[] { "0", "1", "1366", "768" }, new[] { lines[1], lines[4], lines[5], lines[6] });
        Assert.Equal(1366, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.True(game.Run(0.1f).Shows("Logo"));

        new Game().Run(0.1f).Click("Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SettingsFileIsReadAndApplied()
    {
        // The third key index, 77, lands in PlayerKeys[2].
        var game = new Game(Config(show: 0, w: 1280, h: 720, vol: "0.3", keys: "85 67 77 70 108 6 109 72 71 97 2 49 50 51"));
        var opts = Game.Get<GameOptions>();
        Assert.Equal(0.3f, opts.Vol);
        Assert.Equal(77, opts.PlayerKeys[2]);
        Assert.False(Game.Get<MainMenu>().StartupDiag);
        Assert.False(Screen.showCursor);
        Assert.Equal(1280, Screen.width);

        // Written where the decimal separator is a comma, the file still reads back.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        // The finally restores the invariant culture even if construction throws, so later tests
        // do not run under the comma culture.
        try { game = new Game(); } finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
        // With no config given, the game writes its defaults, so entries 7 and 11 are the volume
        // and the 0.81 entry as written under the comma culture.
        Assert.Equal(new[] { "0.8", "0.81" }, new[] { Lines(game)[7], Lines(game)[11] });

        // A folder that cannot be written: the dialog still comes up, and Save still closes it.
        game = new Game(dataPath: Path.Combine(game.Data, "missing")).Run(0.1f);
        Assert.True(Screen.showCursor);
        Assert.True(game.Click("Save").Run(0.1f).Shows("Logo"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("Sovereign version 1.2\n1\n")]
    [InlineData("Sovereign version 1.3\n1\n1024\n768\n0\n640\n480\n0.5\n1\n2\n0\n0.81\n9\n0\n85\n67\n")]
    [InlineData("Sovereign version 1.3\n1\nwide\n")]
    public void SettingsFileMissingWrongOrShortIsRewrittenInFull(string config)
    {
        // The cases are no file, an older version header, a file cut off after two key indexes,
        // and a non-numeric width; each must come back as 28 entries with the default keys.
        var game = new Game(config);
        var lines = Lines(game);
        Assert.Equal("Sovereign version 1.3", lines[0]);
        Assert.Equal(28, lines.Length);
        Assert.Equal(new[] { 85, 67, 89, 70, 108, 6, 109, 72, 71, 97, 2, 49, 50, 51 }, Game.Get<GameOptions>().PlayerKeys);
    }

    [Fact]
    public void TitleFadesAndLoadsTheFirstLevel()
    {
        var game = new Game(Config(show: 0, aa: 2)).Run(0.1f);
        Assert.True(game.Shows("Logo"));
        // At 0.1 + 5.2 seconds the menu scene is still loaded; by 6.5 seconds level 1 is.
        game.Run(5.2f);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.Equal(0, Application.loadedLevel);
        game.Run(1.2f);
        var info = Game.Get<LevelInfo>();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("Deep Tree", info.CurrentLevel);
        Assert.Equal("Main Menu", info.PreviousLevel);
    }

    [Fact]
    public void LevelEntryPlacesThePlayerCarriesStatusAndOpensTheFirstStartMenu()
    {
        var game = Game.InLevel(play: false);
        var hud = Game.Get<HUD>();
        Assert.True(hud.FirstStart);
        Assert.True(game.Shows("Play") && game.Shows("Tutorial"));
        // Coming from the main menu, the player stands at spawn point 2; after the level-to-level
        // load below, the player stands at spawn point 0.
        Assert.Equal(hud.SpawnPoints[2].position, hud.transform.position);

        var equip = Game.Get<PlayerEquipment>();
        game.Click("Play").Run(0.6f);
        hud.Poisoned();
        hud.HungerLevel = 60;
        hud.Immune = true;
        hud.ImmuneTme = 4;
        // The status set just above must survive the load to level 2 that this starts.
        hud.setLoadLevel(2);
        game.Run(1.1f);
        var next = Game.Get<HUD>();
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(8, next.poisoned);
        Assert.Equal(60, next.HungerLevel, 0);
        Assert.InRange(next.ImmuneTme, 4f, 4.5f);
        Assert.False(next.FirstStart);
        Assert.Equal(next.SpawnPoints[0].position, next.transform.position);
        Assert.Equal(1, equip.Poisoned);
    }

    [Fact]
    public void InGameMenuOpensWithEscapeAndLeadsToInventoryContinueAndLeave()
    {
        var game = Game.InLevel();
        var hud = Game.Get<HUD>();
        game.Tap(KeyCode.Escape).Run(0.6f);
        Assert.True(hud.MenuScreenActive);
        Assert.True(game.Shows("Continue") && !game.Shows("Tutorial"));
        game.Click("Inventory").Run(0.6f);
        Assert.True(game.Shows("Quiver  15/20"));
        game.Click("Menu").Run(0.6f).Click("Options").Run(0.6f);
        Assert.True(game.Shows("Ambient Volume"));
        game.Click("Cancel").Run(0.6f).Click("Continue").Run(0.6f);
        Assert.False(hud.MenuScreenActive);
        // Holding fire for a second after Continue shoots one arrow, taking Ammo[0] from 5 to 4,
        // which shows that firing works again once the menu closes.
        game.Hold(KeyCode.Mouse0, 1);
        Assert.Equal(4, Game.Get<PlayerEquipment>().Ammo[0]);
        game.Tap(KeyCode.Escape).Run(0.6f).Click("Leave");
        Assert.True(Engine.quit);
    }

    static Game Options(string tab)
    {
        var game = Game.InLevel().Tap(KeyCode.Escape).Run(0.6f).Click("Options").Run(0.6f);
        // A null tab stays on the page Options opens with.
        return tab == null ? game : game.Click(tab);
    }

    [Fact]
    public void OptionsChangeAmbientVolumeLiveAndCancelRestoresIt()
    {
        var game = Options(null).Slider(1, 0.2f);
        var opts = Game.Get<GameOptions>();
        Assert.Equal(0.2f, opts.Vol);
        // The Music object's audio source follows the slider at once, before any Save.
        Assert.Equal(0.2f, GameObject.Find("Music").transform.audio.volume);
        game.Click("Default");
        Assert.Equal(0.8f, GameObject.Find("Music").transform.audio.volume);
        game.Slider(1, 0.2f).Click("Cancel");
        Assert.Equal(0.8f, opts.Vol);
        Assert.Equal(0.8f, GameObject.Find("Music").transform.audio.volume);
    }

    [Fact]
    public void OptionsResolutionNeedsAcceptingWithinFifteenSeconds()
    {
        var game = Options("Display").Click("1280x720").Click("Save").Run(0.1f);
        Assert.True(game.Shows("Accept changes?"));
        Assert.Equal(1280, Screen.width);
        // When the prompt is left unanswered for more than 15 seconds, it closes and the width
        // returns to 1024.
        game.Run(15.1f);
        Assert.Equal(1024, Screen.width);
        Assert.False(game.Shows("Accept changes?"));

        game.Click("1280x720").Click("Save").Run(1.3f).Click("Yes");
        // cRes indexes Screen.resolutions as set in Game: 0 is 800x600, 1 is 1024x768 and 2 is
        // 1280x720.
        Assert.Equal(2, Game.Get<GameOptions>().cRes);
        Assert.Equal("1280", File.ReadAllLines(game.ConfigPath)[2]);
    }

    [Fact]
    public void OptionsRebindAKeyRejectingOneAlreadyUsedAndSave()
    {
        var game = Options("Control").Click("w");
        // S is already bound, so control 2 keeps waiting for a key.
        game.Tap(KeyCode.S);
        Assert.Equal(2, Game.Get<MenuScript>().ActiveControl);
        game.Tap(KeyCode.I).Click("Save");
        var opts = Game.Get<GameOptions>();
        // PlayerKeys holds indexes into keyCodes, not key codes; slot 2 is written to entry 16,
        // which is the 14 fixed entries plus 2.
        Assert.Equal(KeyCode.I, Game.Get<MenuScript>().keyCodes[opts.PlayerKeys[2]]);
        Assert.Equal(opts.PlayerKeys[2].ToString(), File.ReadAllLines(game.ConfigPath)[16]);
    }
}
