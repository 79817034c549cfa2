/*
 * Checks the world around the player in a running level. It covers animals wandering, fleeing and
 * dying, fire from carcasses and zones, travel between levels with their fades, ambient and
 * one-shot sound, scene pieces tied to the player, and the tutorial. `Travel` turns the player
 * toward a path, takes it and checks where the player arrives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void AnimalsWanderFleeWhenHitAndDieIntoARagdoll()
    {
        var game = Game.InLevel();
        var gooba = Game.Get<GoobaBrain>();
        var start = gooba.transform.position;
        game.Run(2);
        // Left alone for 2 s, the Gooba moves more than half a unit.
        Assert.True(Vector3.Distance(start, gooba.transform.position) > 0.5f);

        // Far from the player, each stands through an idle clip and walks on, the clip looping.
        var brains = new MonoBehaviour[] { Game.Get<EupBrain>(), gooba };
        brains[0].transform.position = new Vector3(40, 0, 40);
        gooba.transform.position = new Vector3(-40, 0, -40);
        var idled = new bool[2];
        var walked = new int[2];
        // Runs at most 1500 frames, until both animals have walked 100 frames in a row after an
        // idle clip.
        for (int i = 0; i < 1500 && walked.Min() < 100; i++)
        {
            game.Run(Game.Frame);
            for (int b = 0; b < 2; b++)
            {
                var anim = brains[b].animation;
                idled[b] |= anim.IsPlaying("Idle1") || anim.IsPlaying("Idle2");
                // Once a count reaches 100 it keeps rising. Before that it counts frames of
                // Walking after any idle, and drops to 0 on any other frame.
                walked[b] = walked[b] >= 100 || idled[b] && anim.IsPlaying("Walking") ? walked[b] + 1 : 0;
            }
        }
        Assert.True(walked.Min() >= 100);
        Game.Hit(gooba, "Leg", 1);
        Assert.Equal(0.5f, gooba.HitPoints);
        // A half-damage leg hit makes the Gooba run.
        Assert.True(gooba.animation.IsPlaying("Running"));
        Game.Hit(gooba, "Body", 1);
        game.Run(0.1f);
        Assert.False(gooba);
        Assert.NotNull(GameObject.Find("GoobaRagdoll"));
    }

    [Fact]
    public void BurningCarcassHurtsThePlayerNearItAndZonesSetAnimalsAlight()
    {
        var game = Game.InLevel();
        var eup = Game.Get<EupBrain>();
        // Setting the Eup alight before the headshot makes its carcass burn.
        eup.FireRange();
        Game.Hit(eup, "Head", 0.1f);
        game.Run(0.1f);
        var carcass = Engine.Find<DeadAnimal>();
        Assert.True(carcass.OnFire);
        var hud = Game.Get<HUD>();
        hud.transform.position = carcass.transform.position - Vector3.forward;
        game.Run(0.6f);
        // One unit from the burning carcass, the player loses 10 hunger in 0.6 s.
        Assert.Equal(90, hud.HungerLevel, 0);

        var gooba = Game.Get<GoobaBrain>();
        Assert.False(gooba.FlameLamp.enabled);
        gooba.transform.position = GameObject.Find("FireZone").transform.position;
        game.Run(0.1f);
        Assert.True(gooba.Flames.particleSystem.isPlaying && gooba.FlameLamp.enabled);
        // After 5 s the sparks are gone, but the fire zone itself stays.
        game.Run(5);
        Assert.Null(GameObject.Find("Sparks"));
        Assert.NotNull(GameObject.Find("FireZone"));
    }

    [Fact]
    public void TravelPointFadesOutAndLoadsTheNextLevel()
    {
        var game = Game.InLevel().Run(1);
        Game.Get<HUD>().transform.rotation = Quaternion.Euler(0, -90, 0);
        // Facing -90 and right-clicking takes the travel point. The next level's name shows during
        // the fade.
        game.Run(0.1f).Tap(KeyCode.Mouse1).Run(0.5f);
        Assert.True(game.Shows("Rocky Mountains"));
        game.Run(0.6f);
        var info = Game.Get<LevelInfo>();
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal("Deep Tree", info.PreviousLevel);
        var hud = Game.Get<HUD>();
        // Arrival is at the first spawn point, and immunity is cleared.
        Assert.Equal(hud.SpawnPoints[0].position, hud.transform.position);
        Assert.False(hud.Immune);

        var loader = new GameObject("Loader").AddComponent<LoadLevel>();
        game.Run(Game.Frame);
        // One frame is run first so the new loader is set up before it is asked to load.
        loader.LoadALevel(4);
        game.Run(Game.Frame);
        Assert.Equal(4, Application.loadedLevel);
        Assert.Equal("Main Menu", loader.CurrentLevel);
        // The loader outlives the level it loaded.
        Assert.True(loader);
    }

    [Fact]
    public void AmbientSoundCrossfadesClipsAndOneShotsRemoveThemselves()
    {
        var game = Game.InLevel();
        var rnd = Game.Get<RndAudio>();
        Assert.True(rnd.aud[0].isPlaying && !rnd.aud[1].isPlaying);
        Assert.True(GameObject.Find("Music").transform.audio.isPlaying);
        Assert.Equal(0.8f, GameObject.Find("Music").transform.audio.volume);
        // After 28.3 s the second ambient clip is playing and the first is fading, at a volume
        // between 0.1 and 0.7.
        game.Run(28.3f);
        Assert.True(rnd.aud[1].isPlaying);
        Assert.InRange(rnd.aud[0].volume, 0.1f, 0.7f);

        Game.Get<HUD>().HitSound(0);
        Assert.NotNull(Engine.Find<AudioSpawn>());
        // A one-shot sound object removes itself within 1.1 s.
        game.Run(1.1f);
        Assert.Null(Engine.Find<AudioSpawn>());

        Game.Get<HUD>().transform.rotation = Quaternion.Euler(0, -90, 0);
        game.Run(0.1f).Tap(KeyCode.Mouse1).Run(0.5f);
        // During the travel fade the music volume falls, reaching 0.2 or less by 0.6 s later. It
        // is back at 0.8 once the new level is in.
        Assert.InRange(GameObject.Find("Music").transform.audio.volume, 0.2f, 0.6f);
        game.Run(0.6f);
        Assert.InRange(GameObject.Find("Music").transform.audio.volume, 0, 0.2f);
        game.Run(1);
        Assert.Equal(0.8f, GameObject.Find("Music").transform.audio.volume);
    }

    [Fact]
    public void ScenePiecesFollowThePlayerAndTheSpawnPointsShowTheirIcons()
    {
        var game = Game.InLevel();
        var player = Game.Get<HUD>().transform;
        // The shadow sits 5 below the player, to three decimals.
        Assert.Equal(player.position.y - 5, GameObject.Find("Shadow").transform.position.y, 3);
        Assert.Equal(2800, GameObject.Find("Water").transform.renderer.material.renderQueue);
        player.position = GameObject.Find("MeshZone").transform.position;
        game.Run(0.1f);
        Assert.True(GameObject.Find("Near").transform.renderer.enabled);
        Assert.False(GameObject.Find("Far").transform.renderer.enabled);
        // Each spawn point draws its icon, at depth -2 in screen space.
        Assert.Contains(Engine.screen, e => e.text.StartsWith("SoulSurvivor_icon.png (0.00, 0.00, -2.00)"));
    }

    /// <summary>Turns the player to a path, takes it and checks the arrival at the entrance from the level left.</summary>
    static void Travel(Game game, float yaw, string level)
    {
        Game.Get<HUD>().transform.rotation = Quaternion.Euler(0, yaw, 0);
        Assert.True(game.Run(0.1f).Shows("To " + level));
        // Two seconds cover the fade and the load.
        game.Tap(KeyCode.Mouse1).Run(2);
        var hud = Game.Get<HUD>();
        Assert.Equal(level, Game.Get<LevelInfo>().CurrentLevel);
        Assert.Equal(hud.SpawnPoints[0].position, hud.transform.position);
    }

    [Fact]
    public void TravelPathsLeadFromRockyMountainsIntoTheCavernAndOnToTheGreatPassage()
    {
        var game = Game.InLevel();
        Travel(game, -90, "Rocky Mountains");
        Travel(game, 90, "Cavern");
        // On arrival in the Cavern, only the first two of its meshes are shown.
        Assert.Equal(new[] { true, true, false, false }, Game.Get<Cavern>().RMesh.Select(m => m.enabled));
        Travel(game, 180, "Great Passage");
    }

    [Fact]
    public void TutorialNamesTheBoundKeysWaitsForTheShotAndEndsWithPlay()
    {
        var game = Game.InLevel(play: false);
        // Slot 2 of the player's keys is bound to I, so the tutorial's move hint must name I.
        Game.Get<GameOptions>().PlayerKeys[2] = System.Array.IndexOf(Game.Get<MenuScript>().keyCodes, KeyCode.I);
        game.Click("Tutorial").Run(0.1f);
        var tutorial = Game.Get<Tutorial>();
        Assert.True(game.Shows("Move with I, A, S and D."));
        game.Run(10.1f);
        Assert.Equal(2, tutorial.TutorialSection);
        game.Run(10);
        // Section 2 waits for a shot however long it runs. Holding fire moves it to 3.
        Assert.Equal(2, tutorial.TutorialSection);
        game.Hold(KeyCode.Mouse0, 1);
        Assert.Equal(3, tutorial.TutorialSection);

        // Jumps to section 11 to reach the tutorial's end without playing it through.
        tutorial.TutorialSection = 11;
        game.Tap(KeyCode.Escape).Run(0.6f).Click("Inventory").Run(11.1f);
        Assert.True(game.Shows("You are ready. Choose Menu, then Play."));
        // `Items[0]` is emptied so the check after Play shows that starting play restores it to
        // 10.
        Game.Get<PlayerEquipment>().Items[0] = 0;
        game.Click("Menu").Run(0.6f).Click("Play").Run(1.1f);
        Assert.Equal("Tutorial", Game.Get<LevelInfo>().PreviousLevel);
        Assert.False(Game.Get<HUD>().TutorialMode);
        Assert.Equal(10, Game.Get<PlayerEquipment>().Items[0]);
    }
}
