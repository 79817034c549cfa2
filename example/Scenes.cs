// The engine's part: builds the objects of each scene and wires them as the game's scripts expect.
// Skins, textures and clips are blank placeholders.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds every scene by hand. Index 0 is the main menu. Every other index gets the same level
/// layout, differing only in its travel paths and in the extra Cavern object.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Maps build index to level name. Its length sets how many level scenes Register adds. Program
    /// also uses it to print the name of each level that loads.
    /// </summary>
    public static string[] Levels = { "Main Menu", "Deep Tree", "Rocky Mountains", "Canyon", "Oasis", "Cavern", "Great Passage" };

    /// <summary>Each level's travel paths, by build index, as HUD.Awake's spawn rules pair the levels.</summary>
    static readonly int[][] Paths = { null, new[] { 2, 3 }, new[] { 1, 3, 5 }, new[] { 2, 1, 4 }, new[] { 3 }, new[] { 2, 6 }, new[] { 5 } };
    /// <summary>Where the paths stand: left of, behind and right of the spawn points, each reached from all three.</summary>
    static readonly Vector3[] PathPlaces = { new Vector3(-2.6f, 1.6f, -1), new Vector3(0, 1.6f, -4.3f), new Vector3(3.2f, 1.6f, -1) };

    /// <summary>
    /// Registers a builder per build index. Engine.Step runs the builder after clearing the old
    /// scene whenever a level load is pending.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, MainMenuScene);
        for (int i = 1; i < Levels.Length; i++)
        {
            // Copied into a local so each lambda keeps its own index. The shared loop variable
            // would read 7 after the loop ends, and Paths[7] does not exist.
            int index = i;
            Engine.RegisterScene(index, () => Level(index));
        }
    }

    /// <summary>
    /// The object is parented before its position is set, so x, y and z are relative to the parent
    /// when one is given, and world positions otherwise.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, int layer = 0)
    {
        var g = new GameObject(name) { layer = layer };
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static Texture2D Tex(string name) { return new Texture2D(64, 64) { name = name }; }
    /// <summary>
    /// A clip with only a name and a length, one second unless given. The ambient clips and the
    /// music use longer lengths.
    /// </summary>
    static AudioClip Clip(string name, float length = 1) { return new AudioClip { name = name, length = length }; }

    /// <summary>
    /// Adds the sphere collider first and then the component T, returning T so the caller can set
    /// its fields in one expression. With T as ParticleSystem this is just a collider plus a
    /// particle system.
    /// </summary>
    static T Sphere<T>(GameObject g, float radius, bool trigger = false) where T : Component, new()
    {
        var c = g.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Every clip added here gets the same length, for example 0.3 s for both ArmUp and ArmDown.
    /// </summary>
    static Animation Anim(GameObject g, float length, params string[] clips)
    {
        var a = g.AddComponent<Animation>();
        foreach (var c in clips) a.AddClip(new AnimationClip { length = length }, c);
        return a;
    }

    /// <summary>A lamp that the scripts light when something burns.</summary>
    static Light Lamp(GameObject g)
    {
        var lamp = g.AddComponent<Light>();
        lamp.enabled = false;
        return lamp;
    }

    /// <summary>
    /// Gives the object a sound clip named after it (for example "Flames sound") and a particle
    /// system. The particle system is returned.
    /// </summary>
    static ParticleSystem Effect(GameObject g)
    {
        g.AddComponent<AudioSource>().clip = Clip(g.name + " sound");
        return g.AddComponent<ParticleSystem>();
    }

    /// <summary>Sets fields that the brains share by name.</summary>
    static void Set(object target, string field, object value)
    {
        // Lets one method fill fields that have the same name on brain types with no common base
        // class. GetField returns null when no public instance field has that name, and the call
        // then throws NullReferenceException. A value of the wrong type makes SetValue throw.
        target.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
    }

    static void MainMenuScene()
    {
        // PlayerControls finds this object by the "GameController" tag and takes PlayerEquipment
        // and GameOptions from it. Level scenes build no controller of their own, so the level
        // scripts rely on this one.
        var controller = Obj("Controller");
        controller.tag = "GameController";
        controller.AddComponent<PlayerEquipment>();
        var opts = controller.AddComponent<GameOptions>();
        var info = controller.AddComponent<LevelInfo>();
        info.Skin = new GUISkin();
        info.Title = Tex("Title");
        var menu = Obj("IntroCamera").AddComponent<MainMenu>();
        menu.MenuSkin = new GUISkin();
        menu.StartupBackground = Tex("StartupBackground");
        menu.Logo = Tex("Logo");
        menu.DevelopedBy = Tex("DevelopedBy");
        opts.IntroCam = menu;
    }

    static void Level(int index)
    {
        // The player is on layer 8. Interactable objects use layer 16, living animal roots layer
        // 11 and animal body parts layer 10.
        var player = Obj("Player", layer: 8);
        player.tag = "Player";
        player.AddComponent<CharacterController>();
        player.AddComponent<AudioSource>();
        var hud = player.AddComponent<HUD>();
        var menu = player.AddComponent<MenuScript>();
        player.AddComponent<Tutorial>();
        var arm = player.AddComponent<Arm>();
        player.AddComponent<ArrowTrack>();
        player.AddComponent<PlayerControls>();
        // The camera sits at eye height as a child of the player. PlayerControls yaws the player
        // and tilts only this camera's local rotation for pitch.
        var cam = Obj("Camera", player.transform, 0, 1.6f, 0);
        hud.cam = cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        var armObj = Obj("Arm", cam.transform);
        Anim(armObj, 0.3f, "ArmUp", "ArmDown");
        var bowSpawn = Obj("BowSpawn", armObj.transform, 0, -0.1f, 0.5f);
        // Turns the spawn point 90 degrees about X.
        bowSpawn.transform.localRotation = Quaternion.Euler(90, 0, 0);
        Obj("Shadow", player.transform).AddComponent<ProjectorLook>();

        hud.HUDskin = new GUISkin();
        hud.iconSkin = new GUISkin();
        hud.inflictAudio = new[] { Clip("Burn"), Clip("Poisoned"), Clip("Eating") };
        hud.AudioSpawnClips = new[] { Clip("Hit"), Clip("Bite") };
        var spawner = Obj("AudioSpawn");
        spawner.AddComponent<AudioSource>();
        spawner.AddComponent<AudioSpawn>();
        // The spawner becomes a template outside the scene. HUD is given the transform to clone
        // sounds from.
        hud.AudioSpawner = Engine.Prefab(spawner);
        var spawns = Obj("SpawnPoints");
        hud.SpawnPoints = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Three spawn points lie under one root at z = -2, -1 and 0, in front of the paths
            // that PathPlaces puts behind and beside them.
            var point = Obj("Spawn" + i, spawns.transform, 0, 0, i - 2);
            point.AddComponent<GizmoScript>();
            hud.SpawnPoints[i] = point.transform;
        }
        menu.menuSkin = new GUISkin();
        menu.TitleTex = Tex("MenuTitle");
        menu.VersionTex = Tex("Version");

        arm.Bow = Bow();
        arm.BowSpawn = bowSpawn.transform;
        arm.g = armObj.transform;
        arm.Woosh = Clip("Woosh");
        string[] kinds = { "Stick", "Wooden", "Metal" };
        arm.ArrowsT = new Transform[3];
        arm.ArrowsP = new Transform[3];
        // Index i is the ammo type: 0 stick, 1 wooden, 2 metal, the same order as the quiver in
        // PlayerEquipment. Each flying-arrow template carries the stuck-arrow template it leaves
        // behind, worth one arrow of its type.
        for (int i = 0; i < 3; i++)
        {
            arm.ArrowsT[i] = NockedArrow(kinds[i]);
            arm.ArrowsP[i] = FlyingArrow(kinds[i], StuckArrow(kinds[i], i, 1, null));
        }

        var audioParent = Obj("AudioParent");
        var rnd = audioParent.AddComponent<RndAudio>();
        rnd.Fade = true;
        rnd.Clips = new[] { Clip("Wind", 30), Clip("Birds", 30) };
        rnd.aud = new[] { Obj("Ambient1", audioParent.transform).AddComponent<AudioSource>(), Obj("Ambient2", audioParent.transform).AddComponent<AudioSource>() };
        var music = Obj("Music", audioParent.transform);
        var musicSource = music.AddComponent<AudioSource>();
        musicSource.clip = Clip("Music", 120);
        musicSource.Play();
        music.AddComponent<VolSet>().Fade = true;

        // The wood pile stands 2.5 units ahead on the interactable layer, with a sphere collider
        // of radius 0.5 for looking at it.
        var container = Obj("Container", null, 0, 1.6f, 2.5f, 16);
        Sphere<InteractScript>(container, 0.5f).HUDtext = "Wood pile";
        container.AddComponent<ContainerPickup>().Types = new[] { 1, 4, 6 };

        var bundleRoot = Obj("Bundle", null, 2, 1.6f, 1);
        // With a parent given, the bundle stays in the scene instead of becoming a template. It
        // gives five wooden arrows (type 1) when picked up.
        StuckArrow("Wooden", 1, 5, bundleRoot.transform);

        // Path i stands at PathPlaces[i], so a level with three paths uses all three places. Deep
        // Tree (index 1) leads to Rocky Mountains on the left and Canyon behind. Paths[0] is null,
        // but Level is never built for index 0.
        for (int i = 0; i < Paths[index].Length; i++)
        {
            Vector3 place = PathPlaces[i];
            var travel = Obj("Path", null, place.x, place.y, place.z, 16);
            Sphere<InteractScript>(travel, 1.1f).HUDtext = "To " + Levels[Paths[index][i]];
            travel.AddComponent<LoadNewLevel>().LevelToLoad = Paths[index][i];
        }

        // Off the line behind the spawn points, where a path may stand.
        Obj("Tree", null, -4, 1.5f, -6).AddComponent<SphereCollider>().radius = 0.6f;

        // Each animal stands at its own spot, from (0, 12) to Meloch at (0, 25). Animal returns
        // the brain so type-specific fields can be set afterwards, as for the Reemen's toxin here.
        Animal<EupBrain>("Eup", 0, 12);
        Animal<GoobaBrain>("Gooba", -10, 8);
        Set(Animal<ReemenBrain>("Reemen", 10, 8), "toxin", Toxin());
        var meloch = Animal<MelochBrain>("Meloch", 0, 25);
        meloch.AttackAnims = new[] { "Attacking_Bite", "Attacking_LR", "Attacking_UD" };
        // Meloch's attack clips go on the same Animation that Animal added, each lasting 1.2 s.
        foreach (var a in meloch.AttackAnims) meloch.animation.AddClip(new AnimationClip { length = 1.2f }, a);

        var fire = Obj("FireZone", null, -30, 0, 40);
        // A trigger of radius 2 marked as fire, placed far from the spawn points at (-30, 0, 40).
        Sphere<ParticleSystemLookUp>(fire, 2, true).Fire = true;
        fire.AddComponent<ParticleSystem>().Play();
        var sparks = Obj("Sparks", fire.transform);
        var sparkSystem = sparks.AddComponent<ParticleSystem>();
        // The sparks play once and do not loop. KillParticleSystem sits beside them.
        sparkSystem.loop = false;
        sparkSystem.Play();
        sparks.AddComponent<KillParticleSystem>();

        var zone = Obj("MeshZone", null, 6, 0, -6);
        var trigger = Sphere<MeshTrigger>(zone, 2, true);
        // RMesh and Enable pair up by index: "Near" goes with true and "Far" with false.
        trigger.RMesh = new[] { Obj("Near", zone.transform).AddComponent<MeshRenderer>(), Obj("Far", zone.transform).AddComponent<MeshRenderer>() };
        trigger.Enable = new[] { true, false };
        Obj("Water").AddComponent<MeshRenderer>().gameObject.AddComponent<MatQueue>();

        // Only the level named Cavern (index 5) gets the Cavern object with its four meshes.
        if (Levels[index] == "Cavern")
        {
            var cavern = Obj("Cavern").AddComponent<Cavern>();
            cavern.RMesh = new MeshRenderer[4];
            for (int i = 0; i < 4; i++) cavern.RMesh[i] = Obj("CavernMesh" + i, cavern.transform).AddComponent<MeshRenderer>();
        }
    }

    /// <summary>
    /// The bow template carries its own bend and straighten clips of 0.3 s each.
    /// </summary>
    static Transform Bow()
    {
        var bow = Obj("Bow");
        Anim(bow, 0.3f, "BowBend", "BowStraight");
        return Engine.Prefab(bow);
    }

    /// <summary>
    /// The arrow shown on the bow. It has a flame effect and a lamp that starts dark, each as its
    /// own child.
    /// </summary>
    static Transform NockedArrow(string kind)
    {
        var arrow = Obj(kind + "NockedArrow");
        arrow.AddComponent<AudioSource>();
        var bowArrow = arrow.AddComponent<BowArrow>();
        bowArrow.Flame = Obj("Flame", arrow.transform).transform;
        bowArrow.Flame.gameObject.AddComponent<ParticleSystem>();
        bowArrow.Flame.gameObject.AddComponent<KillParticleSystem>();
        var lamp = Obj("Lamp", arrow.transform);
        lamp.AddComponent<AudioSource>();
        bowArrow.fireLamp = Lamp(lamp);
        return Engine.Prefab(arrow);
    }

    /// <summary>
    /// The arrow in flight. It has a Rigidbody and three trails, of which only the first starts
    /// enabled.
    /// </summary>
    static Transform FlyingArrow(string kind, Transform stuck)
    {
        var arrow = Obj(kind + "Arrow");
        arrow.AddComponent<Rigidbody>();
        var script = arrow.AddComponent<Arrow>();
        script.ArrowP = stuck;
        script.Trails = new TrailRenderer[3];
        for (int i = 0; i < 3; i++) script.Trails[i] = Obj("Trail" + i, arrow.transform).AddComponent<TrailRenderer>();
        script.Trails[1].enabled = script.Trails[2].enabled = false;
        return Engine.Prefab(arrow);
    }

    /// <summary>A stuck arrow (a prefab when parent is null) or a bundle lying in the level.</summary>
    static Transform StuckArrow(string kind, int type, int amount, Transform parent)
    {
        // The name and the return value both depend on parent: null gives "...StuckArrow" as a
        // template, otherwise "...Bundle" left in the scene. Either way the object is on layer 16,
        // so it can be looked at.
        var arrow = Obj(kind + (parent == null ? "StuckArrow" : "Bundle"), parent, layer: 16);
        Sphere<InteractScript>(arrow, 0.3f).HUDtext = kind + " arrows";
        arrow.AddComponent<AudioSource>();
        var pickup = arrow.AddComponent<ArrowPickup>();
        pickup.audioClips = new[] { Clip("Fire"), Clip("Poison"), Clip("Thud"), Clip("Flesh") };
        pickup.Type = type;
        pickup.Amount = amount;
        pickup.collectMessage = " " + kind + " arrows";
        var flames = Obj("Flames", arrow.transform);
        // Fire and poison each get their own child with a trigger of radius 1, a particle system
        // and a ParticleSystemLookUp flagged for that effect. The fire child also holds the
        // pickup's dark lamp.
        Sphere<ParticleSystem>(flames, 1, true);
        flames.AddComponent<AudioSource>();
        flames.AddComponent<ParticleSystemLookUp>().Fire = true;
        pickup.Flames = flames.transform;
        pickup.FireLamp = Lamp(flames);
        var smoke = Obj("PoisonSmoke", arrow.transform);
        Sphere<ParticleSystem>(smoke, 1, true);
        smoke.AddComponent<AudioSource>();
        smoke.AddComponent<ParticleSystemLookUp>().Poison = true;
        pickup.PoisonSmoke = smoke.transform;
        return parent == null ? Engine.Prefab(arrow) : arrow.transform;
    }

    /// <summary>
    /// The template the Reemen's brain receives as "toxin". It has a trigger collider, an emitter
    /// and a sound.
    /// </summary>
    static Transform Toxin()
    {
        var toxin = Obj("Toxin");
        toxin.AddComponent<SphereCollider>().isTrigger = true;
        toxin.AddComponent<ParticleEmitter>();
        toxin.AddComponent<AudioSource>();
        toxin.AddComponent<ReemenToxin>();
        return Engine.Prefab(toxin);
    }

    /// <summary>Body parts shared by the living animal and its ragdoll, in the same order; kinematic, so a
    /// carcass stays where the animal fell.</summary>
    static GameObject Body(string name, float x, float z, bool ragdoll)
    {
        // The ragdoll sits on layer 0 and the living root on layer 11. Their parts use layer 10 in
        // both.
        var root = Obj(name, null, x, 0, z, ragdoll ? 0 : 11);
        string[] parts = { "Head", "Body", "Leg" };
        float[] heights = { 1.6f, 1.1f, 0.5f }, radii = { 0.35f, 0.5f, 0.3f };
        for (int i = 0; i < parts.Length; i++)
        {
            // Parts stand at heights 1.6, 1.1 and 0.5 with radii 0.35, 0.5 and 0.3. Only the head
            // is moved 0.4 forward.
            var part = Obj(parts[i], root.transform, 0, heights[i], i == 0 ? 0.4f : 0, 10);
            part.AddComponent<SphereCollider>().radius = radii[i];
            part.AddComponent<Rigidbody>().isKinematic = true;
        }
        return root;
    }

    static T Animal<T>(string name, float x, float z) where T : MonoBehaviour, new()
    {
        // The ragdoll is built at the origin and turned into a template, so its place comes from
        // whoever clones it.
        var rag = Body(name + "Ragdoll", 0, 0, true);
        rag.AddComponent<DeadAnimal>().rootBone = rag.transform;

        var root = Body(name, x, z, false);
        root.AddComponent<CharacterController>();
        root.AddComponent<AudioSource>().clip = Clip(name + " call");
        var brain = root.AddComponent<T>();
        Anim(root, 1.5f, "Walking", "Standing", "Running", "Idle1", "Idle2");
        Set(brain, "Rag", Engine.Prefab(rag));
        // Each MinMax pair is a low and a high value: standing 2 to 4, walking 3 to 6, running 3
        // to 5, rotating 3 to 6.
        Set(brain, "standingMinMax", new[] { 2f, 4f });
        Set(brain, "walkingMinMax", new[] { 3f, 6f });
        Set(brain, "runningMinMax", new[] { 3f, 5f });
        Set(brain, "rotatingMinMax", new[] { 3f, 6f });
        Set(brain, "Anims", new[] { "Idle1", "Idle2" });
        // multiHit and multiHitPerc pair up by index, Body with 1 and Leg with 0.5. These names
        // and headShot match the part names that Body creates.
        Set(brain, "multiHit", new[] { "Body", "Leg" });
        Set(brain, "multiHitPerc", new[] { 1f, 0.5f });
        Set(brain, "headShot", "Head");
        var flames = Obj("Flames", root.transform);
        Effect(flames);
        Set(brain, "Flames", flames.transform);
        Set(brain, "FlameLamp", Lamp(flames));
        var smoke = Obj("PoisonSmoke", root.transform);
        Effect(smoke);
        Set(brain, "PoisonSmoke", smoke.transform);
        return brain;
    }
}
