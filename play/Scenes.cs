/*
 * Builds each scene of the game in code. Register hands Host one builder per scene name, and each
 * builder makes that scene's objects through Make, wires their fields and passes templates to
 * Host.Prefab. The wave, score and boss stages share Player, Hud and StageParent. They keep their
 * state on one object tagged SceneData, which carries the stage data, GameManager and, except in
 * the boss stage, a spawn rule. Most enemy builders start from Body, then add shots through Shot,
 * sounds through Clip and hit points through Stats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The data that Unity's scene files would hold, in the plainest form: one builder a scene, and the
/// prefabs they use. Art is blank: plain objects and empty clips.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each of these nine names is paired with a builder in Register, in the same spelling.
    /// </summary>
    public static readonly string[] names =
    {
        "Scene_Select", "Scene1-1", "Scene1-2", "Scene1-3", "Scene1-4", "Scene1-5", "Scene1-Boss", "Scene_Help", "Scene_Video"
    };

    public static void Register()
    {
        Host.Register("Scene_Select", Select);
        // The lambdas delay building the enemy templates until Host runs the builder, rather than
        // at registration. The wave array holds one count per wave, and Stage sets maxwave to its
        // length, here 3.
        Host.Register("Scene1-1", () => Stage<Data1_1, GenerateRule1_1>("wave", new[] { 2, 2, 2 }, Man(), Woman()));
        Host.Register("Scene1-2", () => Stage<Data1_2, GenerateRule1_2>("wave", new[] { 2, 2, 2 }, Knight(), DarkKnight()));
        Host.Register("Scene1-3", () => Stage<Data1_3, GenerateRule1_3>("wave", new[] { 2, 2, 3 }, Joker(), Wizard(), Princess()));
        Host.Register("Scene1-4", () => Stage<Data1_4, GenerateRule1_4>("wave", new[] { 2, 2, 3, 2 }, Man(), Knight(), Wizard(), Joker()));
        // This stage reuses the fourth stage's spawn rule in "score" mode, and its four counts
        // make maxwave 4.
        Host.Register("Scene1-5", () => Stage<Data1_5, GenerateRule1_4>("score", new[] { 3, 3, 3, 100 }, Test(), SummonMan(), Woman(), DarkKnight(), Man()));
        Host.Register("Scene1-Boss", Boss);
        Host.Register("Scene_Help", Help);
        Host.Register("Scene_Video", Video);
    }

    // ---- scenes ----

    static void Select()
    {
        // Program.Open finds the ScoreScene on this canvas and invokes its Goto method for the
        // requested stage, so the select scene must hold one.
        GameObject canvas = Make("Canvas", null, "Canvas");
        // Program prints this text at the end of a run.
        canvas.AddComponent<ScoreScene>().txt = Make("Text", canvas.transform).AddComponent<Text>();
    }

    /// <summary>A wave or score stage: its data, rule and GameManager on the "SceneData" object.</summary>
    public static SceneData Stage<TData, TRule>(string mode, int[] wave_enemy, params GameObject[] enemies)
        where TData : SceneData, new() where TRule : EnemyGenerate, new()
    {
        // The player comes first because Hud hands it to the shoot button.
        Player player = Player();
        Hud(player);
        // Enemy.Die_Coroutine finds this object by its SceneData tag to count a kill, so the tag
        // must stay.
        GameObject data = Make("SceneData", null, "SceneData");
        SceneData scenedata = data.AddComponent<TData>();
        // The params array is copied into a new list, so exactly these prefabs make up the stage's
        // enemy list.
        scenedata.enemy = new List<GameObject>(enemies);
        scenedata.enemy_parent = StageParent();
        scenedata.wave_enemy = wave_enemy;
        scenedata.maxwave = wave_enemy.Length;
        // The rule sits on the same object as the data because EnemyGenerate.Start takes its
        // SceneData with GetComponent. TData derives from SceneData, so that lookup finds it.
        data.AddComponent<TRule>().generate_eff = Prefab(Make("GenerateEffect"));
        data.AddComponent<GameManager>().mode = mode;
        return scenedata;
    }

    static void Boss()
    {
        Player player = Player();
        Hud(player);
        GameObject data = Make("SceneData", null, "SceneData");
        // The boss stage uses a plain SceneData with no spawn rule and no wave counts, and maxwave
        // is left at zero.
        data.AddComponent<SceneData>().enemy_parent = StageParent();
        data.AddComponent<GameManager>().mode = "boss";
        // With worldPositionStays false the king keeps its unit local scale. Its world scale, and
        // with it Enemy_scale, therefore becomes the stage's 0.05.
        King().transform.SetParent(data.GetComponent<SceneData>().enemy_parent.transform, false);
    }

    static void Help()
    {
        // The help scene gets the player camera but no HUD or stage.
        Player();
        GameObject help = Make("Help");
        HelpSetting setting = help.AddComponent<HelpSetting>();
        // There are three pages. Program taps Menu once the page text starts with "3 /", and taps
        // Next before that.
        setting.images = new List<Sprite> { new Sprite(), new Sprite(), new Sprite() };
        setting.show = Make("Image", help.transform).AddComponent<Image>();
        setting.pagetext = Make("PageText", help.transform).AddComponent<Text>();
    }

    static void Video()
    {
        GameObject cam = Make("VideoCamera");
        cam.AddComponent<Camera>();
        GameObject man = Make("VideoMan");
        man.transform.position = new Vector3(0, 0, 1);
        man.AddComponent<Animator>();
        video_man video = man.AddComponent<video_man>();
        Make("ManCamera", man.transform).AddComponent<Camera>();
        video.cam = Make("OtherCamera");
        video.cam.AddComponent<Camera>();
        // The other camera starts off, and Program reports through activeSelf whether it has been
        // switched on.
        video.cam.SetActive(false);
        video.blood = Make("Blood", man.transform, "Untagged", false);
        cam.AddComponent<video_cam>().man = video;
        // There is one knight per wait, three in all, and each knight takes its wait in order.
        float[] waits = { 0.5f, 1f, 1.5f };
        for (int i = 0; i < waits.Length; i++)
        {
            GameObject knight = Make("VideoKnight" + i);
            // With no parent, the local position is the world one: i = 0, 1 and 2 give (-1, 0,
            // -1), (0, 0, -1.5) and (1, 0, -2), a diagonal line that steps back.
            knight.transform.localPosition = new Vector3(i - 1, 0, -1 - i * 0.5f);
            knight.AddComponent<Animator>();
            knight.AddComponent<video_knight>().wait = waits[i];
        }
    }

    // ---- the player, the HUD and the stage ----

    /// <summary>The AR camera: tag Player, a box, one weapon object a name of Tips.</summary>
    static Player Player()
    {
        GameObject go = Make("ARCamera", null, "Player");
        go.transform.position = new Vector3(0, 1, 3.5f);
        go.transform.LookAt(new Vector3(-0.75f, 0.4f, 1));
        go.AddComponent<Camera>();
        go.AddComponent<FrameRateSettings>();
        // Player.Update casts its ray from this object's position, which lies inside this box.
        // Physics.Raycast skips a box that holds the ray's origin, so the player never hits
        // itself.
        go.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        Player player = go.AddComponent<Player>();
        // There is one weapon object per name in Tips.name, eleven in all, each named after its
        // weapon.
        player.weapon = new GameObject[Tips.name.Length];
        // Magazine sizes follow Tips.name order, so both arrays must keep the same length. A zero
        // marks a melee weapon, here Knife and Axe.
        int[] magazine = { 12, 0, 6, 1, 30, 1, 30, 0, 5, 1, 100 };
        for (int i = 0; i < Tips.name.Length; i++)
        {
            player.weapon[i] = Make(Tips.name[i], go.transform);
            ArmControllerScript arm = player.weapon[i].AddComponent<ArmControllerScript>();
            // Melee weapons spend no ammo in Player.Update. A gun fires currentAmmo shots, and
            // then one shot's turn goes to refilling it to ShootSettings.ammo, so the Pistol fires
            // 12 times before each reload.
            arm.MeleeSettings.isMeleeWeapon = magazine[i] == 0;
            arm.currentAmmo = arm.ShootSettings.ammo = magazine[i];
        }
        return player;
    }

    static void Hud(Player player)
    {
        // UIController holds the HUD texts on a canvas tagged Canvas, like the one in the select
        // scene.
        GameObject canvas = Make("Canvas", null, "Canvas");
        UIController ui = canvas.AddComponent<UIController>();
        ui.hptext = Make("HP", canvas.transform).AddComponent<Text>();
        ui.scoretext = Make("Score", canvas.transform).AddComponent<Text>();
        ui.missontext = Make("Mission", canvas.transform).AddComponent<Text>();
        ui.ammotext = Make("Ammo", canvas.transform).AddComponent<Text>();
        // Program presses this button before any frame in which the player is not shooting.
        Make("ShootButton", canvas.transform).AddComponent<GameButton>().player = player;
    }

    /// <summary>The table-top stage that the enemies stand on, at a twentieth of their size.</summary>
    static GameObject StageParent()
    {
        GameObject stage = Make("Stage");
        // Enemies placed here with a unit local scale end at 0.05 world scale, which is what
        // Enemy_scale then reads.
        stage.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        return stage;
    }

    // ---- enemy prefabs ----

    public static GameObject Man()
    {
        GameObject go = Body("Man");
        // The prefab is registered only after Archer has filled every field.
        Archer(go.AddComponent<Man>(), go);
        return Prefab(go);
    }

    public static GameObject SummonMan()
    {
        GameObject go = Body("SummonMan");
        Archer(go.AddComponent<SummonMan>(), go);
        return Prefab(go);
    }

    public static GameObject Woman()
    {
        GameObject go = Body("Woman");
        Agent(go, 0.5f);
        Woman woman = go.AddComponent<Woman>();
        Archer(woman, go);
        woman.m_FootstepSounds = Steps();
        return Prefab(go);
    }

    /// <summary>Man, Woman and SummonMan carry the same bow, arrow and grenade.</summary>
    static void Archer(dynamic man, GameObject go)
    {
        man.bow = Make("BowProp", go.transform, "Untagged", false);
        // Given a parent, Shot makes the template inactive, so the grenade and the arrow sit
        // hidden under the body.
        man.grenade = Shot<Bullet>("Grenade", go.transform, 1.5f, 10);
        man.arrow = Shot<Bullet>("Arrow", go.transform, 2, 5);
        man.bow_shoot = Clip("bow_shoot");
        man.grenade_throw = Clip("grenade_throw");
        Stats(man, 100);
    }

    public static GameObject Knight()
    {
        GameObject go = Body("Knight");
        Knight knight = go.AddComponent<Knight>();
        knight.sword = Make("Sword", go.transform, "Untagged", false);
        knight.slash = Slash();
        knight.swordclip = Clip("sword");
        // This object is tagged ExtraCamera. While any object with that tag exists, Program feeds
        // the sensor an upward acceleration of 12, the phone shake.
        GameObject extracam = Make("ExtraCamera", null, "ExtraCamera");
        extracam.AddComponent<Camera>();
        knight.extracam = Prefab(extracam);
        Stats(knight, 120);
        return Prefab(go);
    }

    public static GameObject DarkKnight()
    {
        GameObject go = Body("DarkKnight");
        Agent(go, 0.5f);
        DarkKnight knight = go.AddComponent<DarkKnight>();
        // This sword is active from the start, unlike the Knight's. The idle shield is active, and
        // the attack shield is not.
        knight.sword = Make("Sword", go.transform);
        knight.slash = Slash();
        knight.sheild_idle = Make("ShieldIdle", go.transform);
        knight.sheild_attack = Make("ShieldAttack", go.transform, "Untagged", false);
        knight.swordclip = Clip("sword");
        knight.m_FootstepSounds = Steps();
        Stats(knight, 150);
        return Prefab(go);
    }

    public static GameObject Joker()
    {
        return BladeThrower<Joker>("Joker", 120);
    }

    public static GameObject Test()
    {
        return BladeThrower<test>("test", 50);
    }

    /// <summary>Joker and test carry the same blades, after-image and teleport.</summary>
    static GameObject BladeThrower<T>(string name, int hp) where T : Enemy, new()
    {
        GameObject go = Body(name);
        // The blade throwers and the wizard move at 3, and the walkers at 0.5.
        Agent(go, 3);
        Make("Shadow", go.transform).AddComponent<AfterImageEffects>();
        // This is dynamic because disappear, blade, blade_throw and teleport are not members of
        // Enemy, so both Joker and test must declare them.
        dynamic enemy = go.AddComponent<T>();
        enemy.disappear = Prefab(Make("Disappear"));
        enemy.blade = Shot<Blade>("Blade", go.transform, 2, 2);
        enemy.blade_throw = Clip("blade_throw");
        enemy.teleport = Clip("teleport");
        Stats(enemy, hp);
        return Prefab(go);
    }

    public static GameObject Wizard()
    {
        GameObject go = Body("Wizard");
        Agent(go, 3);
        Wizard wizard = go.AddComponent<Wizard>();
        wizard.disappear = Prefab(Make("Disappear"));
        wizard.Fireball = Shot<Fireball>("Fireball", go.transform, 1.5f, 8);
        GameObject sheild = Make("MagicShield");
        sheild.AddComponent<BoxCollider>().size = new Vector3(20, 20, 2);
        wizard.magicsheild = Prefab(sheild);
        wizard.Fireball_throw = Clip("fireball");
        wizard.sheild_open = Clip("shield");
        wizard.teleport = Clip("teleport");
        Stats(wizard, 120);
        return Prefab(go);
    }

    public static GameObject Princess()
    {
        GameObject go = Body("Princess");
        Agent(go, 0.5f);
        Princess princess = go.AddComponent<Princess>();
        princess.m_FootstepSounds = Steps();
        princess.help = Clip("help");
        // The princess keeps her own SummonMan template, separate from the one that Scene1-5
        // lists.
        princess.summonman = SummonMan();
        princess.generate_eff = Prefab(Make("GenerateEffect"));
        Stats(princess, 120);
        return Prefab(go);
    }

    /// <summary>The boss, in the scene, its model hidden until it appears; its box is on bodyint.</summary>
    public static GameObject King()
    {
        // The boss is built straight into the scene, neither from Body nor through Prefab, and
        // Boss then parents it under the stage.
        GameObject go = Make("King", null, "Enemy");
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<Rigidbody>();
        King king = go.AddComponent<King>();
        king.model = Make("Model", go.transform, "Untagged", false);
        king.model.AddComponent<Renderer>();
        // The King's box is on this child rather than on the root. Player's ray still reaches the
        // King, because Player.Update looks the enemy up with GetComponentInParent.
        king.bodyint = Make("Body", go.transform);
        king.bodyint.AddComponent<BoxCollider>().size = new Vector3(2, 4, 2);
        king.knight = Knight();
        king.laugh = Clip("laugh");
        king.laugh2 = Clip("laugh2");
        king.battle = Clip("battle");
        GameObject field = Make("KingField");
        Make("Light", field.transform).AddComponent<Light>();
        // The dissolve object is tagged Bullet and has a trigger box 2 units on a side, raised 2
        // above the field's origin.
        GameObject dissolve = Make("Dissolve", field.transform, "Bullet");
        dissolve.transform.localPosition = new Vector3(0, 2, 0);
        dissolve.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(0, -1, 0), new Vector3(0, 1, 0), new Vector3(1, 0, 0) } };
        dissolve.AddComponent<Renderer>();
        BoxCollider box = dissolve.AddComponent<BoxCollider>();
        box.size = new Vector3(2, 2, 2);
        box.isTrigger = true;
        dissolve.AddComponent<DissolveObject>();
        king.kingfield = Prefab(field);
        Stats(king, 300);
        // The King is returned without Prefab, unlike the other enemy builders, because it lives
        // in the scene.
        return go;
    }

    // ---- parts ----

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        // Every GameObject in this class passes through here, and its tag is set before SetActive
        // and parenting.
        var go = new GameObject(name) { tag = tag };
        go.SetActive(active);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Prefab(GameObject go)
    {
        return Host.Prefab(go);
    }

    static AudioClip Clip(string name)
    {
        // The clip's length stays 0, so AudioSource.Play sets its end to the current time and
        // isPlaying is false at once. Any code that waits for the sound ends without delay.
        return new AudioClip { name = name };
    }

    static AudioClip[] Steps()
    {
        return new[] { Clip("step1"), Clip("step2"), Clip("step3") };
    }

    /// <summary>An enemy's body: tag Enemy, Animator, AudioSource, Rigidbody, a blank renderer and a box round its centre.</summary>
    static GameObject Body(string name)
    {
        GameObject go = Make(name, null, "Enemy");
        go.AddComponent<Renderer>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<Rigidbody>();
        // The box is a 2-unit cube on the centre. At the stage's 0.05 scale its half size is 2 ×
        // 0.05 / 2 = 0.05 in each axis.
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        return go;
    }

    static void Agent(GameObject go, float speed)
    {
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        agent.speed = speed;
        // The agent is left disabled, so it does not move the body until something enables it.
        agent.enabled = false;
    }

    static void Stats(Enemy enemy, int hp)
    {
        enemy.hp = hp;
        // Every enemy gets a clip named "down", which Enemy.Die_Coroutine plays on death.
        enemy.down = Clip("down");
    }

    /// <summary>A projectile template: an inactive child, tag Bullet, with a trigger box.</summary>
    static GameObject Shot<T>(string name, Transform parent, float speed, float damage) where T : Bullet, new()
    {
        // A shot is active only when it has no parent. Templates under a body start hidden, while
        // Slash, made without a parent, is active when it reaches Prefab.
        GameObject go = Make(name, parent, "Bullet", parent == null);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        T bullet = go.AddComponent<T>();
        bullet.speed = speed;
        bullet.damage = damage;
        // The flight distance is six units, past Bullet's default of 5. At the arrow's speed of 2,
        // a shot flies for 3 s, 90 frames of 1/30 s, before it destroys itself.
        bullet.fly_distance = 6;
        return go;
    }

    static GameObject Slash()
    {
        // Each call makes a separate template, so the Knight and the DarkKnight each get their own
        // slash prefab.
        return Prefab(Shot<Bullet>("Slash", null, 1.5f, 10));
    }
}
