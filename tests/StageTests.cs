/*
 * Drives whole stages the way play does: scene loads, the select scene's buttons, spawn rules,
 * scoring, HUD text and weapon unlocks stored in PlayerPrefs. Spawn-rule tests set SceneData's
 * wave or killed_enemy directly, clear the field and count Enemy-tagged objects by name a frame or
 * two later.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StageTests
{
    static string[] Names() => Game.Tagged("Enemy").Select(e => e.name).ToArray();

    /// <summary>Runs until the rule's next spawn, at most 5 s.</summary>
    static void UntilSpawn()
    {
        // 150 frames of 1/30 s caps the wait at 5 s. The loop stops on the first frame that has
        // any enemy.
        for (int i = 0; i < 150 && Names().Length == 0; i++)
            Game.Run(Program.frame);
    }

    static void Clear()
    {
        foreach (GameObject e in Game.Tagged("Enemy"))
            Object.Destroy(e);
        // Destroy takes effect at the end of a frame, so one frame is run before anything is
        // counted.
        Game.Run(Program.frame);
    }

    /// <summary>Opens a stage from the select scene and plays it, as play/ does, with hp enough to win.</summary>
    static void Play(string stage)
    {
        Game.Load("Scene_Select");
        Program.Open(stage);
        Game.Run(Program.frame);
        // Near-endless hp makes the stage end in a win however long it takes.
        Game.Player.hp = 100000;
        // Runs at most 200 s, one second at a time with the player's part each frame, until the
        // stage returns to the select scene; one more frame lets that scene start.
        for (int i = 0; i < 200 && Host.scene != "Scene_Select"; i++)
            Game.Run(1, true);
        Game.Run(Program.frame);
    }

    [Fact]
    public void Stage1_1_from_the_select_scene_to_mission_succeed_stores_the_next_stage_and_a_weapon()
    {
        Play("Scene1-1");

        Assert.Equal("Scene_Select", Host.scene);
        Assert.StartsWith("Mission Succeed\nNew Weapon Unlocked: ", Host.Find<ScoreScene>().txt.text);
        Assert.Equal(1, PlayerPrefs.GetInt("stage"));
        string weapon = PlayerPrefs.GetString("weapon");
        // Single demands exactly one of slots 2 to 5 set. Blanking it must leave only the first
        // two, so "11010000000" becomes "11000000000".
        int unlocked = Enumerable.Range(2, 4).Single(i => weapon[i] == '1');
        Assert.Equal("11" + new string('0', 9), weapon.Remove(unlocked, 1).Insert(unlocked, "0"));
        Assert.EndsWith(Tips.name[unlocked], GameManager.tip);
    }

    [Fact]
    public void Rule1_2_refills_two_of_type_0_at_one_left_and_waits_for_an_empty_field_in_the_last_wave()
    {
        Game.Load("Scene1-2");
        // 2.9 s and then 0.2 s brackets the first spawn at about 3 s.
        Game.Run(2.9f);
        Assert.Empty(Names());
        Game.Run(0.2f);
        Assert.Equal(new[] { "Knight(Clone)", "Knight(Clone)" }, Names());
        // Losing one of two knights brings two more within two frames.
        Object.Destroy(Game.Tagged("Enemy")[0]);
        Game.Run(2 * Program.frame);
        Assert.Equal(3, Names().Length);

        // In the last wave, a cleared field gets two dark knights, and losing one of them brings
        // no refill.
        Game.Data.wave = 2;
        Clear();
        Game.Run(Program.frame);
        Assert.Equal(new[] { "DarkKnight(Clone)", "DarkKnight(Clone)" }, Names());
        Object.Destroy(Game.Tagged("Enemy")[0]);
        Game.Run(2 * Program.frame);
        Assert.Single(Names());
    }

    [Fact]
    public void Rule1_3_advances_the_wave_at_its_quota_pauses_and_spawns_type_2_then_three_at_once()
    {
        Game.Load("Scene1-3");
        UntilSpawn();
        Assert.All(Names(), n => Assert.Contains(n, new[] { "Joker(Clone)", "Wizard(Clone)" }));
        // The quota of 2 kills advances the wave and resets the count on the next frame.
        Game.Data.killed_enemy = 2;
        Game.Run(Program.frame);
        Assert.Equal((1, 0), (Game.Data.wave, Game.Data.killed_enemy));

        Clear();
        // After the wave change nothing spawns for 2.5 s; by 3.1 s two princesses have appeared.
        Game.Run(2.5f);
        Assert.Empty(Names());
        Game.Run(0.6f);
        Assert.Equal(new[] { "Princess(Clone)", "Princess(Clone)" }, Names());

        Game.Data.wave = 2;
        Clear();
        Game.Run(Program.frame);
        Assert.Equal(3, Names().Length);
    }

    [Fact]
    public void Rule1_4_from_wave_3_refills_two_at_two_left_without_type_0()
    {
        Game.Load("Scene1-4");
        // Wave 3 set before the first spawn: two arrive, none of them a Man, and two more follow
        // within two frames.
        Game.Data.wave = 3;
        UntilSpawn();
        Assert.Equal(2, Names().Length);
        Assert.DoesNotContain("Man(Clone)", Names());
        Game.Run(2 * Program.frame);
        Assert.Equal(4, Names().Length);

        Game.Data.wave = 2;
        foreach (GameObject e in Game.Tagged("Enemy").Skip(1))
            Object.Destroy(e);
        Game.Run(2 * Program.frame);
        Assert.Equal(4, Names().Length);
    }

    [Fact]
    public void Mission_failed_at_hp_0_is_shown_on_the_select_scene()
    {
        Game.Load("Scene_Select");
        Program.Open("Scene1-1");
        Game.Run(Program.frame);
        // Zero hp sends the game back to the select scene within two frames and leaves the stored
        // stage at 0.
        Game.Player.hp = 0;
        Game.Run(2 * Program.frame);
        Assert.Equal("Scene_Select", Host.scene);
        Assert.Equal("Mission Failed", Host.Find<ScoreScene>().txt.text);
        Assert.Equal(0, PlayerPrefs.GetInt("stage"));
    }

    [Fact]
    public void Score_stage_score_static_follows_each_enemy_death()
    {
        Game.Load("Scene1-5");
        Game.Run(3.5f);
        Assert.Equal(0, GameManager.score_static);
        Game.Tagged("Enemy")[0].GetComponent<Enemy>().Die();
        Game.Run(Program.frame);
        Assert.Equal(1, GameManager.score_static);
        Assert.Equal(1, Game.Player.score);
    }

    [Fact]
    public void Boss_stage_clears_when_the_king_dies()
    {
        Play("Scene1-Boss");
        Assert.StartsWith("Mission Succeed", Host.Find<ScoreScene>().txt.text);
    }

    static (int stage, string weapon, string tip) Unlock(int stage, int stagenum, string weapon)
    {
        PlayerPrefs.SetInt("stage", stage);
        if (weapon != null)
            PlayerPrefs.SetString("weapon", weapon);
        GameManager.stagenum = stagenum;
        new GameObject().AddComponent<GameManager>().RandomUnlock();
        return (PlayerPrefs.GetInt("stage"), PlayerPrefs.GetString("weapon"), GameManager.tip);
    }

    [Fact]
    public void RandomUnlock_picks_from_the_band_of_the_stage_and_advances_only_the_furthest_stage()
    {
        Game.Load("Scene_Select");
        var first = Unlock(0, 0, null);
        Assert.StartsWith("11", first.weapon);
        Assert.Equal(1, first.stage);
        Assert.Equal(1, first.weapon.Substring(2, 4).Count(c => c == '1'));

        // From stage 3, exactly one of slots 6 to 8 unlocks, and slots 9 and 10 stay locked.
        var middle = Unlock(3, 3, "11111100000");
        Assert.Equal(4, middle.stage);
        Assert.Equal(1, middle.weapon.Substring(6, 3).Count(c => c == '1'));
        Assert.Equal("00", middle.weapon.Substring(9));

        var last = Unlock(7, 7, "11111111100");
        Assert.Equal(8, last.stage);
        Assert.Equal(1, last.weapon.Substring(9).Count(c => c == '1'));

        // With everything unlocked nothing changes, and the tip names no weapon.
        Assert.Equal((8, "11111111111", "Mission Succeed\n"), Unlock(8, 8, "11111111111"));
        // Replaying stage 1 while stage 2 is the furthest leaves the stored stage at 2.
        Assert.Equal(2, Unlock(2, 1, "11000000000").stage);
    }

    [Fact]
    public void Hud_shows_hp_wave_kills_and_ammo_counted_or_infinite()
    {
        Game.Load("Scene1-1");
        Game.Run(Program.frame);
        GameManager manager = Host.Find<GameManager>();
        Assert.Equal(("100", "#1 0/2", "Pistol 12 / 12"), (manager.hptext.text, manager.missontext.text, manager.ammotext.text));
        // Weapon types 1, 3 and 5 show an infinity sign in place of an ammo count.
        foreach (int melee_or_named in new[] { 1, 3, 5 })
        {
            Game.Player.weapon_type = melee_or_named;
            Game.Run(Program.frame);
            Assert.Equal(Tips.name[melee_or_named] + " \u221E", manager.ammotext.text);
        }
    }

    [Fact]
    public void ResetScene_removes_enemies_and_bullets()
    {
        Game.Load("Scene1-1");
        UntilSpawn();
        // An activated copy of the man's arrow supplies an object tagged Bullet.
        Object.Instantiate(Game.Tagged("Enemy")[0].GetComponent<Man>().arrow).SetActive(true);
        Assert.NotEmpty(Game.Tagged("Bullet"));
        Host.Find<GameManager>().ResetScene();
        Game.Run(Program.frame);
        Assert.Empty(Game.Tagged("Bullet"));
        Assert.Empty(Game.Tagged("Enemy"));
    }

    [Fact]
    public void Shoot_button_held_hits_the_enemy_in_line_spends_and_reloads_ammo_and_released_stops()
    {
        Game.Load("Scene1-1");
        Man man = Game.Spawn<Man>(Scenes.Man(), new Vector3(-10, 8, 10));
        Game.Run(Program.frame);
        Player player = Game.Player;
        player.transform.LookAt(man.transform);
        GameButton button = Host.Find<GameButton>();
        ArmControllerScript pistol = player.weapon[0].GetComponent<ArmControllerScript>();

        // Held for 1 s, the button spends 5 of 12 rounds and brings the man to 50 hp; by 2.6 s the
        // pistol has reloaded and the man is dead.
        button.OnPointerDown(new PointerEventData());
        Game.Run(1);
        Assert.Equal(50, man.hp);
        Assert.Equal(7, pistol.currentAmmo);
        Game.Run(1.6f);
        Assert.Equal(12, pistol.currentAmmo);
        Assert.Equal((0, false), (man.hp, man.if_alive));

        // Once the button is released, firing stops, so the full magazine is untouched a second
        // later.
        button.OnPointerUp(new PointerEventData());
        Game.Run(1);
        Assert.Equal(12, pistol.currentAmmo);
    }

    [Fact]
    public void Select_scene_shows_the_last_tip_and_a_goto_button_loads_its_stage()
    {
        Game.Load("Scene_Select");
        // The tip is set before the select scene's first frame, which shows it.
        GameManager.tip = "Mission Failed";
        Game.Run(Program.frame);
        Assert.Equal("Mission Failed", Host.Find<ScoreScene>().txt.text);
        Host.Find<ScoreScene>().GotoScene1_3();
        Game.Run(Program.frame);
        Assert.Equal(("Scene1-3", 2), (Host.scene, GameManager.stagenum));
    }
}
