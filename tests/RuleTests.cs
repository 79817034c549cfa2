/*
 * Plays the rules of jars, crafting, poison, sprint, menus, animals and arrows through a scripted
 * game. Each test starts a game with `new Game()` or `Game.InLevel`, then drives it by chaining
 * `Tap`, `Hold`, `Click`, `Slider` and `Run` (seconds of game time). It fetches live components
 * through `Game.Get` and `Engine.Find` and checks their public fields. Destroyed Unity objects are
 * checked through their bool conversion, which turns false once an object is gone.
 */
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void JarsCountTwoSpacesFillPartFilledFirstAndKnowTheirContents()
    {
        new Game();
        var equip = Game.Get<PlayerEquipment>();
        // The load is 50 before any jar is added. It is 52 once the added jar is filled, so the
        // added jar counts as two.
        Assert.Equal(50, equip.LoadCalc());
        // The added jar holds 2 of type 1. It lands at index 5, as the cast of `Jars[5]` below
        // shows.
        equip.Jars.Add(new[] { 1, 2 });
        Assert.Equal(5, equip.returnLowestJarAmount(1));
        // 3 more fit in the part-filled jar (5 − 2), plus 5 for each of the two other places of
        // type 1.
        Assert.Equal(3 + 2 * 5, equip.RemainingJarSpace(1));
        // Part-filled jars take first: 3 of the 4 top the new jar up to 5, and the 1 left starts
        // jar 0.
        equip.FillJars(1, 4);
        Assert.Equal(new[] { 1, 5 }, (int[])equip.Jars[5]);
        Assert.Equal(new[] { 1, 1 }, (int[])equip.Jars[0]);
        Assert.Equal(new[] { 1, 11, 3, 8 }, equip.JarAmounts);
        Assert.Equal(52, equip.LoadCalc());
        // Antidote is looked up at index 3 of `JarAmounts`. Unknown names and "Empty" both give
        // -1.
        Assert.Equal(3, equip.FindJarType("Antidote"));
        Assert.Equal(-1, equip.FindJarType("Wood"));
        Assert.Equal(-1, equip.FindJarType("Empty"));
    }

    [Fact]
    public void CraftingKeepsToTheQuiverAndSharesTheWood()
    {
        // Escape opens the menu and Inventory opens crafting. The 0.6 s waits let each screen come
        // up before it is clicked.
        var game = Game.InLevel().Tap(KeyCode.Escape).Run(0.6f).Click("Inventory").Run(0.6f);
        var equip = Game.Get<PlayerEquipment>();
        // Setting slider 1 to 9 and creating leaves 10 in `Ammo[0]` and 5 in `Items[0]`.
        game.Slider(1, 9).Click("Create");
        Assert.Equal(10, equip.Ammo[0]);
        Assert.Equal(5, equip.Items[0]);

        equip.Ammo = new[] { 0, 0, 0 };
        // With only 6 of `Items[0]`, both requests draw on it. They leave 1 arrow, a sixth jar and
        // none of the item.
        equip.Items[0] = 6;
        game.Slider(1, 4).Slider(4, 1).Click("Create");
        Assert.Equal(1, equip.Ammo[0]);
        Assert.Equal(0, equip.Items[0]);
        Assert.Equal(6, equip.Jars.length);

        // With the other two counts alike, raising any one still keeps to the six free places.
        foreach (var order in new[] { new[] { 2, 3, 1 }, new[] { 1, 3, 2 }, new[] { 1, 2, 3 } })
        {
            // 14 arrows already held leave 6 free places of a quiver that holds 20 in total.
            equip.Ammo = new[] { 0, 0, 14 };
            equip.Items = new[] { 20, 3, 3, 3, 2, 5, 0, 0, 0, 4, 10 };
            // Sliders 2 and 3 together ask for more than 6. The total is still expected to stop at
            // exactly 20.
            game.Slider(order[0], 2).Slider(order[1], 2).Slider(order[2], 3).Click("Create");
            Assert.Equal(20, equip.Ammo[0] + equip.Ammo[1] + equip.Ammo[2]);
        }
    }

    [Fact]
    public void PoisonSpeedsHungerUntilItEndsImmunityBlocksItAndFireWaits()
    {
        var game = Game.InLevel().Run(1);
        var hud = Game.Get<HUD>();
        hud.Poisoned();
        float before = hud.HungerLevel;
        game.Run(1);
        // A second of poison takes about 1.2–1.36 hunger.
        Assert.InRange(before - hud.HungerLevel, 1.2f, 1.36f);
        game.Run(25);
        // After 25 more seconds the poison has run out and `poisoned` is back to 1.
        Assert.Equal(1, hud.poisoned);

        hud.Immune = true;
        game.Run(1.5f);
        // While `Immune` is set, a new poisoning leaves `poisoned` at 1.
        hud.Poisoned();
        Assert.Equal(1, hud.poisoned);
        before = hud.HungerLevel;
        // The two burns together cost exactly 10 hunger, with nothing lost to time between them.
        hud.Flamed();
        hud.Flamed();
        Assert.Equal(before - 10, hud.HungerLevel);

        var equip = Game.Get<PlayerEquipment>();
        equip.AddMessage("hello", Time.time);
        // A message added at the current time shows at once. It is gone after 5 s, and the list is
        // emptied with it.
        Assert.True(game.Run(0.1f).Shows("hello"));
        Assert.False(game.Run(5).Shows("hello"));
        Assert.Equal(0, equip.EquipMessages.length);
    }

    [Fact]
    public void SprintDrainsTheMeterRaisesHungerAndRefills()
    {
        var game = Game.InLevel();
        var hud = Game.Get<HUD>();
        Engine.Press(KeyCode.LeftShift);
        // Shift alone does not sprint: the rate stays 1 and the meter full.
        game.Run(1);
        Assert.Equal(1, hud.SprintingRate);
        Assert.Equal(100, hud.SprintMeter);
        Engine.Press(KeyCode.W);
        game.Run(1);
        // With W held as well, the rate is 3 and about 20 of the meter is used in a second.
        Assert.Equal(3, hud.SprintingRate);
        Assert.InRange(hud.SprintMeter, 79, 81);
        Engine.Release(KeyCode.LeftShift);
        Engine.Release(KeyCode.W);
        // One frame after release the rate is back to 1. The next 2.1 s refill the meter from
        // about 80 to 100.
        game.Run(Game.Frame);
        Assert.Equal(1, hud.SprintingRate);
        game.Run(2.1f);
        Assert.Equal(100, hud.SprintMeter);
        Assert.True(hud.SprintEtme > hud.SprintStme);
    }

    [Fact]
    public void AntidoteSpendsAChargeEndsThePoisonAndMakesThePlayerImmune()
    {
        var game = Game.InLevel().Run(1);
        var hud = Game.Get<HUD>();
        hud.Poisoned();
        // E uses the antidote at once, with no time run.
        game.Tap(KeyCode.E);
        Assert.Equal(1, hud.poisoned);
        Assert.True(hud.Immune);
        // Index 3 is the antidote slot. 7 means one charge was spent from the 8 held at the start.
        Assert.Equal(7, Game.Get<PlayerEquipment>().JarAmounts[3]);
    }

    [Fact]
    public void EscapeClosesAContainerFirstAndLeavesWhatTheMenuOrALevelChangeIsDoing()
    {
        // `play: false` starts on the menu screen.
        var game = Game.InLevel(play: false).Tap(KeyCode.Escape).Run(0.6f);
        var hud = Game.Get<HUD>();
        Assert.True(hud.MenuScreenActive);
        // Escape pressed while Play is loading the level does not bring the menu back.
        game.Click("Play").Tap(KeyCode.Escape).Run(0.6f);
        Assert.False(hud.MenuScreenActive);
        // Right-click opens a container in front of the player.
        game.Tap(KeyCode.Mouse1).Run(0.4f);
        var equip = Game.Get<PlayerEquipment>();
        Assert.True(equip.OpenContainer);
        // The first Escape closes the container only. The next one opens the menu.
        game.Tap(KeyCode.Escape).Run(0.4f);
        Assert.False(equip.OpenContainer);
        Assert.False(hud.MenuScreenActive);
        game.Tap(KeyCode.Escape);
        Assert.True(hud.MenuScreenActive);
        // After the menu closes, holding fire for a second shoots, and `Ammo[0]` ends at 4.
        game.Tap(KeyCode.Escape).Run(0.6f).Hold(KeyCode.Mouse0, 1);
        Assert.False(hud.MenuScreenActive);
        Assert.Equal(4, equip.Ammo[0]);

        // Escape after picking the "w" control leaves the menu open, with `ActiveControl` at 2.
        game.Tap(KeyCode.Escape).Run(0.6f).Click("Options").Run(0.6f).Click("Control").Click("w").Tap(KeyCode.Escape);
        Assert.True(hud.MenuScreenActive);
        Assert.Equal(2, Game.Get<MenuScript>().ActiveControl);
        // After choosing 1280x720, saving and waiting 15.1 s, the screen width is still 1024.
        game.Tap(KeyCode.I).Click("Display").Click("1280x720").Click("Save").Tap(KeyCode.Escape).Run(15.1f);
        Assert.True(hud.MenuScreenActive);
        Assert.Equal(1024, Screen.width);

        game.Click("Cancel").Run(0.6f).Click("Continue").Run(0.6f);
        hud.transform.rotation = Quaternion.Euler(0, -90, 0);
        // Facing -90 and right-clicking takes the travel path. Escape during that level change
        // leaves the menu closed.
        game.Run(0.1f).Tap(KeyCode.Mouse1).Tap(KeyCode.Escape);
        Assert.False(hud.MenuScreenActive);
    }

    [Fact]
    public void EnhancementCyclesThroughWhatTheJarsHoldAndArrowKeysChooseAmmo()
    {
        var game = Game.InLevel();
        var equip = Game.Get<PlayerEquipment>();
        game.Tap(KeyCode.Tab);
        Assert.Equal(1, equip.EquippedJar);
        game.Tap(KeyCode.Tab);
        Assert.Equal(2, equip.EquippedJar);
        game.Tap(KeyCode.Tab);
        // Tab steps the equipped jar 1, 2, then wraps to 0.
        Assert.Equal(0, equip.EquippedJar);
        equip.JarAmounts[1] = 0;
        game.Tap(KeyCode.Tab);
        // An empty type is skipped: from 0, Tab goes past type 1 to 2.
        Assert.Equal(2, equip.EquippedJar);
        game.Tap(KeyCode.Alpha3);
        Assert.Equal(2, equip.EquippedAmmo);
    }

    /// <summary>
    /// Reads the public `HitPoints` field by reflection, because each animal's brain is a different
    /// type. The cast expects a float.
    /// </summary>
    static float HitPoints(MonoBehaviour brain) { return (float)brain.GetType().GetField("HitPoints").GetValue(brain); }

    [Theory]
    [InlineData("Eup")]
    [InlineData("Gooba")]
    [InlineData("Reemen")]
    [InlineData("Meloch")]
    public void BodyPartsScaleDamageAndAHeadshotKills(string name)
    {
        var game = Game.InLevel();
        // The brain type is named after the animal and resolved in the Program assembly.
        var brain = (MonoBehaviour)GameObject.Find(name).transform.GetComponent(System.Type.GetType(name + "Brain, Program"));
        Game.Hit(brain, "Leg", 1);
        // A leg hit halves the damage: 1 leaves 0.5.
        Assert.Equal(0.5f, HitPoints(brain));
        Game.Hit(brain, "Body", 0.25f);
        // A body hit counts in full: 0.25 from 0.5 leaves 0.25.
        Assert.Equal(0.25f, HitPoints(brain));
        Game.Hit(brain, "Head", 0.01f);
        // A headshot of 0.01 kills. After 0.1 s the brain is destroyed and a ragdoll named after
        // the animal stands in its place.
        game.Run(0.1f);
        Assert.False(brain);
        Assert.NotNull(GameObject.Find(name + "Ragdoll"));
    }

    [Theory]
    [InlineData("Eup")]
    [InlineData("Gooba")]
    [InlineData("Meloch")]
    public void PoisonWearsAnAnimalDown(string name)
    {
        var game = Game.InLevel();
        var brain = (MonoBehaviour)GameObject.Find(name).transform.GetComponent(System.Type.GetType(name + "Brain, Program"));
        // Reemen is left out of this case.
        brain.SendMessage("PoisonRange");
        game.Run(2.5f);
        // Poison takes about half the hit points in 2.5 s, and the animal is dead after 5.1 s.
        Assert.InRange(HitPoints(brain), 0.45f, 0.55f);
        game.Run(2.6f);
        Assert.False(brain);
    }

    [Fact]
    public void AnimalsTurnAwayFromAnObstacleAndSlowFromARunToAWalk()
    {
        var game = Game.InLevel();
        var eup = Game.Get<EupBrain>();
        var meloch = Game.Get<MelochBrain>();
        // As a chase's avoidance leaves it when it ends through the side check.
        meloch.AttackAvoidRot = false;
        foreach (MonoBehaviour brain in new MonoBehaviour[] { eup, meloch })
        {
            // The two animals are placed far apart, so each meets only its own rock.
            brain.transform.position = new Vector3(-40, 0, brain == eup ? -40 : 40);
            brain.transform.rotation = Quaternion.identity;
            // The rock sits ahead and to the left, so avoiding it turns the animal right, to a yaw
            // of 5 to 90 degrees.
            new GameObject("Rock").AddComponent<SphereCollider>().transform.position = brain.transform.position + new Vector3(-1, 1.6f, 4);
        }
        game.Run(0.5f);
        Assert.InRange(eup.transform.rotation.eulerAngles.y, 5, 90);
        Assert.InRange(meloch.transform.rotation.eulerAngles.y, 5, 90);

        Game.Hit(eup, "Leg", 0.1f);
        // Waits at most 500 frames for the fleeing Eup to slow to a walk.
        for (int i = 0; i < 500 && !eup.animation.IsPlaying("Walking"); i++) game.Run(Game.Frame);
        game.Run(1.5f);
        var from = eup.transform.position;
        game.Run(0.5f);
        // Walking covers about 1 unit a second, so 0.4–0.6 in half a second.
        Assert.InRange(Vector3.Distance(from, eup.transform.position), 0.4f, 0.6f);
    }

    [Fact]
    public void ReemenLeavesToxinThatPoisonsAndMelochAttacksWhenHit()
    {
        var game = Game.InLevel().Run(1);
        var hud = Game.Get<HUD>();
        var reemen = Game.Get<ReemenBrain>();
        reemen.transform.position = new Vector3(3, 0, 0);
        // Hitting the Reemen leaves toxin at once. Standing 3 units from it for 1.5 s poisons the
        // player to 8.
        Game.Hit(reemen, "Leg", 0.1f);
        Assert.NotNull(Engine.Find<ReemenToxin>());
        game.Run(1.5f);
        Assert.Equal(8, hud.poisoned);

        hud.poisoned = 1;
        // Poison is ended and immunity set, so only the Meloch's attack can cost more than 4
        // hunger in 3 s.
        hud.Immune = true;
        float before = hud.HungerLevel;
        var meloch = Game.Get<MelochBrain>();
        meloch.transform.position = new Vector3(0, 0, 3);
        Game.Hit(meloch, "Leg", 0.1f);
        game.Run(3);
        Assert.True(hud.HungerLevel < before - 4);
    }

    [Fact]
    public void ArrowBundleIsTakenInPartWhenTheQuiverIsNearlyFull()
    {
        var game = Game.InLevel();
        var equip = Game.Get<PlayerEquipment>();
        // 8 + 5 + 5 = 18 arrows leave 2 free places in a 20-arrow quiver.
        equip.Ammo = new[] { 8, 5, 5 };
        Game.Get<HUD>().transform.position = new Vector3(2, 0, -1);
        game.Run(0.1f).Tap(KeyCode.Mouse1).Run(0.1f);
        // Only 2 of the bundle are taken, from 5 to 7 in `Ammo[1]`, and 3 stay on the ground.
        Assert.Equal(7, equip.Ammo[1]);
        Assert.Equal(3, Engine.Find<ArrowPickup>().Amount);
        Assert.True(game.Shows("+2 Wooden arrows"));
        game.Run(0.5f).Tap(KeyCode.Mouse1).Run(0.1f);
        // With the quiver full, a second pick-up takes nothing and says so.
        Assert.True(game.Shows("Quiver is full"));
        Assert.Equal(3, Engine.Find<ArrowPickup>().Amount);
    }

    [Fact]
    public void BurningStuckArrowHurtsThePlayerAndSetsAnimalsAlightUntilItsTimeRunsOut()
    {
        var game = Game.InLevel().Run(1);
        var hud = Game.Get<HUD>();
        Game.Get<PlayerEquipment>().FireEnabled = true;
        // This yaw aims the shot at a tree, where the arrow sticks under the tree as parent.
        hud.transform.rotation = Quaternion.Euler(0, -146.3f, 0);
        game.Hold(KeyCode.Mouse0, 1).Run(0.3f);
        var arrow = (ArrowPickup)GameObject.Find("StickStuckArrow").GetComponent(typeof(ArrowPickup));
        Assert.Equal("Tree", arrow.transform.parent.name);
        hud.transform.position = arrow.transform.position + Vector3.forward;
        game.Run(0.1f);
        // Standing one unit from the burning arrow costs 10 hunger within 0.1 s.
        Assert.Equal(90, hud.HungerLevel, 0);

        var gooba = Game.Get<GoobaBrain>();
        gooba.transform.position = arrow.transform.position;
        game.Run(0.1f);
        Assert.True(gooba.Flames.particleSystem.isPlaying);
        gooba.transform.position = new Vector3(60, 0, 60);
        game.Run(10);
        float after = hud.HungerLevel;
        game.Run(2);
        // After 10 s the arrow's flames are gone, and the player next to it loses no more hunger.
        Assert.Equal(after, hud.HungerLevel, 0);
        Assert.False(arrow.Flames);
    }

    [Fact]
    public void ArrowTrackEndsTheOldestArrowAndGrowsAndShrinks()
    {
        var game = Game.InLevel();
        var track = Game.Get<ArrowTrack>();
        var stuck = ((Arrow)Game.Get<Arm>().ArrowsP[0].GetComponent(typeof(Arrow))).ArrowP;
        var arrows = new Transform[6];
        for (int i = 0; i < 6; i++) arrows[i] = (Transform)Object.Instantiate(stuck, Vector3.zero, Quaternion.identity);
        // With room for 2, the third arrow ends the first.
        track.ResetMaxOnScreen(2);
        for (int i = 0; i < 3; i++) track.NewArrow(arrows[i]);
        track.ResetMaxOnScreen(4);
        for (int i = 3; i < 6; i++) track.NewArrow(arrows[i]);
        game.Run(Game.Frame);
        // Destruction takes effect at the end of the frame. The first and third clones are gone,
        // and the other four remain.
        Assert.Equal(new[] { false, true, false, true, true, true }, System.Array.ConvertAll(arrows, a => (bool)a));
    }
}
