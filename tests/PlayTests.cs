/*
 * Plays level 1 through keys and buttons and checks the resulting equipment, status and scene
 * state: crafting and discarding in the inventory, hunger, eating and death, taking items from a
 * container and into poison jars, drawing and firing the bow, arrows striking and being picked
 * back up, and walking with the bound forward key. Each test starts from its own Game, so counts
 * such as the five arrows in Ammo[0] are the level's starting kit.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
    static Game Inventory()
    {
        return Game.InLevel().Tap(KeyCode.Escape).Run(0.6f).Click("Inventory").Run(0.6f);
    }

    [Fact]
    public void InventoryCraftsArrowsAndDiscardsItemsAndJars()
    {
        var game = Inventory().Slider(1, 3).Slider(3, 2).Click("Create");
        var equip = Game.Get<PlayerEquipment>();
        Assert.Equal(new[] { 8, 5, 7 }, equip.Ammo);
        Assert.Equal(new[] { 7, 1, 1 }, new[] { equip.Items[0], equip.Items[2], equip.Items[3] });
        Assert.Equal(43, equip.CurrentLoad);

        // Items[5] counts berries: discarding 2 leaves 3, and the hunger test eats one to reach 4,
        // so the kit starts with 5.
        game.Click("Berries").Slider(1, 2).Click("Discard");
        Assert.Equal(3, equip.Items[5]);
        game.Click("Empty").Slider(1, 1).Click("Discard");
        Assert.Equal(4, equip.Jars.length);
        Assert.Equal(39, equip.CurrentLoad);
        Assert.True(game.Click("Help").Run(0.1f).Shows("Requirements"));
    }

    [Fact]
    public void HungerDrainsEatingRestoresAndDeathReloadsWithTheKit()
    {
        var game = Game.InLevel().Run(10);
        var hud = Game.Get<HUD>();
        var equip = Game.Get<PlayerEquipment>();
        Assert.InRange(hud.HungerLevel, 98.2f, 98.6f);
        Assert.True(game.Shows(equip.CurrentLoad + "/60"));
        hud.HungerLevel = 50;
        // One F press raises hunger from 50 to 55 and uses one berry.
        game.Tap(KeyCode.F);
        Assert.Equal(55, hud.HungerLevel, 1);
        Assert.Equal(4, equip.Items[5]);

        // Emptying Items[0] first shows that the reload after death restores the kit, back to 10.
        equip.Items[0] = 0;
        hud.MeleeHit(200);
        Assert.True(game.Run(0.5f).Shows("Killed"));
        game.Run(0.7f);
        Assert.Equal("Killed", Game.Get<LevelInfo>().PreviousLevel);
        Assert.True(Game.Get<HUD>().FirstStart);
        Assert.Equal(100, Game.Get<HUD>().HungerLevel);
        Assert.Equal(10, equip.Items[0]);
    }

    [Fact]
    public void ContainerShowsItsTextOpensAndHandsOverItems()
    {
        var game = Game.InLevel().Run(0.6f);
        Assert.True(game.Shows("Wood pile"));
        game.Tap(KeyCode.Mouse1).Run(0.4f);
        var equip = Game.Get<PlayerEquipment>();
        var box = Game.Get<ContainerPickup>();
        int rocks = box.Amounts[0], bones = box.Amounts[1];
        Assert.True(equip.OpenContainer);

        game.Click("Acquire All");
        Assert.Equal(3 + rocks, equip.Items[1]);
        Assert.Equal(0, box.Amounts[0]);
        // Occurrence 2 clicks the second Acquire caption on screen, which is the confirm button of
        // the amount prompt.
        game.Click("Acquire").Run(0.4f).Click("Cancel").Run(0.4f).Click("Acquire", 2);
        Assert.Equal(2, equip.Items[4]);
        game.Click("Acquire").Run(0.4f).Slider(1, 1).Click("Acquire", 2);
        Assert.Equal(3, equip.Items[4]);
        // Taking one more moves exactly one from box slot 1 into Items[4].
        Assert.Equal(bones - 1, box.Amounts[1]);

        game.Run(0.4f).Click("Exit").Run(0.4f);
        Assert.False(equip.OpenContainer);
        game.Hold(KeyCode.Mouse0, 1);
        Assert.Equal(4, equip.Ammo[0]);
    }

    [Fact]
    public void ContainerPoisonFillsJarsOnlyAsFarAsTheyHaveSpace()
    {
        var game = Game.InLevel().Run(0.6f);
        var box = Game.Get<ContainerPickup>();
        box.Amounts[2] = 12;
        game.Tap(KeyCode.Mouse1).Run(0.4f).Click("Poison").Click("Acquire All");
        Assert.True(game.Run(0.1f).Shows("Not enough jar space"));
        game.Click("Acquire").Run(0.4f).Slider(1, 12).Click("Acquire", 2);
        var equip = Game.Get<PlayerEquipment>();
        // The box held 12, but the jars took only 10, leaving 2 behind, whereas Acquire All was
        // refused outright instead of filling the jars partly.
        Assert.Equal(new[] { 0, 15 }, new[] { equip.JarAmounts[0], equip.JarAmounts[1] });
        Assert.Equal(2, box.Amounts[2]);
    }

    [Fact]
    public void BowFiresOnlyAfterAFullDrawAndSpendsFireCharges()
    {
        // Half a second of draw is too short, so no arrow is spawned and Ammo[0] stays at 5.
        var game = Game.InLevel().Hold(KeyCode.Mouse0, 0.5f).Run(0.5f);
        var equip = Game.Get<PlayerEquipment>();
        Assert.Equal(5, equip.Ammo[0]);
        Assert.Null(Engine.Find<Arrow>());

        equip.FireEnabled = true;
        game.Hold(KeyCode.Mouse0, 1);
        Assert.Equal(4, equip.Ammo[0]);
        Assert.Equal(2, equip.JarAmounts[2]);
        Assert.Equal(3, equip.Items[9]);
        Assert.True(Engine.Find<Arrow>().OnFire);
        game.Run(0.1f);
        Assert.Null(GameObject.Find("Flame"));
    }

    [Fact]
    public void ArrowStrikesAnAnimalAndStaysStuckInItsRagdoll()
    {
        var game = Game.InLevel();
        var eup = Game.Get<EupBrain>();
        Engine.Press(KeyCode.Mouse0);
        game.Run(1);
        // The animal is moved into the line of fire while the bow is held drawn, so the release
        // hits it.
        eup.transform.position = new Vector3(0, 0, 8);
        Engine.Release(KeyCode.Mouse0);
        game.Run(0.5f);
        // The EupBrain tests false, as a destroyed Unity object does.
        Assert.False(eup);
        var stuck = GameObject.Find("StickStuckArrow").transform;
        Assert.NotNull(stuck.parent.parent.GetComponent(typeof(DeadAnimal)));
        game.Run(2);
        // Standing 2 units short of the stuck arrow puts it within reach of Mouse1, and picking it
        // up returns it to Ammo[0].
        Game.Get<HUD>().transform.position = new Vector3(0, 0, stuck.position.z - 2);
        game.Run(0.1f).Tap(KeyCode.Mouse1).Run(0.1f);
        Assert.Equal(5, Game.Get<PlayerEquipment>().Ammo[0]);
    }

    [Fact]
    public void ArrowBundleIsPickedUpWhole()
    {
        var game = Game.InLevel();
        Game.Get<HUD>().transform.position = new Vector3(2, 0, -1);
        game.Run(0.1f).Tap(KeyCode.Mouse1).Run(0.1f);
        // Ammo[1] goes from 5 to 10, so the bundle's five arrows arrive in one pickup.
        Assert.Equal(10, Game.Get<PlayerEquipment>().Ammo[1]);
        Assert.Null(GameObject.Find("WoodenBundle"));
        Assert.True(game.Shows("+5 Wooden arrows"));
    }

    [Fact]
    public void PlayerMovesWithTheBoundForwardKey()
    {
        var game = Game.InLevel();
        var player = Game.Get<HUD>().transform;
        game.Hold(KeyCode.W, 1);
        Assert.InRange(player.position.z, 4.5f, 5.5f);

        // Slot 2 is the forward binding; pointing it at I's index moves forward from W to I, and
        // about 5 units per second of hold are expected.
        Game.Get<GameOptions>().PlayerKeys[2] = System.Array.IndexOf(Game.Get<MenuScript>().keyCodes, KeyCode.I);
        game.Hold(KeyCode.W, 1);
        Assert.InRange(player.position.z, 4.5f, 5.5f);
        game.Hold(KeyCode.I, 1);
        Assert.InRange(player.position.z, 9.5f, 10.5f);
    }
}
