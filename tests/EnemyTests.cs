/*
 * Each test builds a fresh scene with Game.Load or Game.Arena and places one enemy prefab with
 * Game.Spawn. It then either waits for the enemy's own behaviour or forces one named move through
 * Game.Move, advances time with Game.Run and asserts on the enemy, the player and the scene's
 * counters. Waits are often split into one run just short of a timing and one just past it, so the
 * test pins when something happens and not only that it happens. Setting attack_interval to 100
 * keeps an enemy's own attack cycle quiet, so only the forced move acts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each enemy from play/'s prefabs, one at a time on stage 1-1's stage, in front of the player.</summary>
public class EnemyTests
{
    /// <summary>Local to the stage: the world point (0, 1, 2), 1.5 in front of the player.</summary>
    static readonly Vector3 front = new Vector3(0, 20, 40);

    /// <summary>
    /// Counts objects tagged Enemy or Bullet by exact name, so projectiles and summoned enemies,
    /// which Instantiate names with a "(Clone)" suffix, are counted the same way.
    /// </summary>
    static int Named(string name) => Game.Tagged("Enemy").Concat(Game.Tagged("Bullet")).Count(g => g.name == name);

    [Fact]
    public void Man_sees_the_player_his_shots_hurt_and_his_death_adds_a_point_and_a_kill()
    {
        Game.Arena();
        Man man = Game.Spawn<Man>(Scenes.Man(), front);
        // 1.2 s gives the man time to spot the player in front of him, and the further 4 s lets
        // his shots land.
        Game.Run(1.2f);
        Assert.True(man.if_find);
        Game.Run(4);
        Assert.True(Game.Player.hp < 100);

        man.Hit(1000);
        // Score and if_alive change at the moment of the hit, while the kill counter follows
        // later.
        Assert.Equal((1, false), (Game.Player.score, man.if_alive));
        // Running 2.9 s and then 0.2 s brackets the delay: the kill is not yet counted at 2.9 s
        // but is by 3.1 s, when the object is also gone.
        Game.Run(2.9f);
        Assert.Equal(0, Game.Data.killed_enemy);
        Game.Run(0.2f);
        Assert.Equal(1, Game.Data.killed_enemy);
        // A destroyed Unity object compares equal to null, so this checks that the enemy was
        // removed.
        Assert.True(man == null);
    }

    [Fact]
    public void Enemies_that_cannot_see_the_player_within_10_units_neither_turn_to_nor_attack_him()
    {
        foreach (GameObject prefab in new[] { Scenes.Man(), Scenes.Woman(), Scenes.Knight(), Scenes.DarkKnight(), Scenes.Joker(), Scenes.Wizard(), Scenes.SummonMan() })
        {
            // Each prefab gets its own fresh arena, so one enemy's run cannot affect the next.
            Game.Arena();
            Enemy enemy = Game.Spawn<Enemy>(prefab, new Vector3(240, 20, 70));
            Vector3 position = enemy.transform.position, forward = enemy.transform.forward;
            Game.Run(2);
            // The tuple checks in one assertion that the enemy neither found the player, nor
            // moved, nor turned.
            Assert.Equal((false, position, forward), (enemy.if_find, enemy.transform.position, enemy.transform.forward));
        }
    }

    [Fact]
    public void Woman_runs_then_shoots_or_throws()
    {
        Game.Arena();
        Woman woman = Game.Spawn<Woman>(Scenes.Woman(), front);
        Vector3 start = woman.transform.position;
        Game.Run(4);
        Assert.NotEqual(start, woman.transform.position);
        Game.Run(4);
        Assert.True(Game.Player.hp < 100);
    }

    [Fact]
    public void Knight_sword_wave_flies_at_the_player()
    {
        Game.Arena();
        Knight knight = Game.Spawn<Knight>(Scenes.Knight(), front);
        // Calls the private Swordwave method by reflection and starts it as a coroutine, skipping
        // the random choice.
        Game.Move(knight, "Swordwave");
        Game.Run(0.8f);
        // Within 0.8 s exactly one sword wave exists, and a second later it has taken 10 of the
        // player's 100 hp.
        Assert.Equal(1, Named("Slash(Clone)"));
        Game.Run(1);
        Assert.Equal(90, Game.Player.hp);
    }

    /// <summary>A knight that leaps at the player from a local position, and attacks no other way.</summary>
    static Knight Leap(Vector3 local)
    {
        Game.Arena();
        Knight knight = Game.Spawn<Knight>(Scenes.Knight(), local);
        knight.attack_interval = 100;
        Game.Move(knight, "Fly");
        return knight;
    }

    [Fact]
    public void Knight_leap_hangs_on_strikes_every_2_s_and_falls_when_the_phone_is_shaken_past_25()
    {
        Knight knight = Leap(front);
        Game.Run(3.5f);
        // After the leap the original knight is destroyed, and a Knight hangs under the
        // ExtraCamera object, having found the player but no longer alive.
        GameObject extracam = GameObject.FindWithTag("ExtraCamera");
        Knight hanging = extracam.GetComponentInChildren<Knight>();
        Assert.True(knight == null);
        Assert.Equal((true, false), (hanging.if_find, hanging.if_alive));

        Game.Run(5.5f);
        // 9 s into the leap the player is at 80 hp, two strikes of 10.
        Assert.Equal(80, Game.Player.hp);
        // A shake of 4 on y leaves the knight hanging, while 12 makes it fall, which removes the
        // ExtraCamera object and counts one kill.
        Sensor.linearAcceleration = new Vector3(0, 4, 0);
        Game.Run(2);
        Assert.True(extracam != null);
        Sensor.linearAcceleration = new Vector3(0, 12, 0);
        Game.Run(5.5f);
        Assert.True(extracam == null);
        Assert.Equal(1, Game.Data.killed_enemy);
    }

    [Fact]
    public void Knight_leap_that_misses_ends_after_10_s_and_counts_as_a_kill()
    {
        // From this side position the leap does not land on the player.
        Knight knight = Leap(new Vector3(-30, 8, 0));
        // 10.8 s and then 0.4 s brackets the end of the missed leap.
        Game.Run(10.8f);
        Assert.True(knight != null);
        Game.Run(0.4f);
        Assert.True(knight == null);
        Assert.Null(GameObject.FindWithTag("ExtraCamera"));
        Assert.Equal(1, Game.Data.killed_enemy);
    }

    [Fact]
    public void DarkKnight_dashes_then_slashes_with_the_shields_swapped()
    {
        Game.Arena();
        DarkKnight knight = Game.Spawn<DarkKnight>(Scenes.DarkKnight(), front);
        knight.attack_interval = 100;
        // Puts the animator into the one-handed melee state before the dash starts.
        knight.GetComponent<Animator>().Play("Melee_OneHanded");
        Vector3 start = knight.transform.position;
        Game.Move(knight, "HitAndRun");
        Game.Run(2);
        Assert.NotEqual(start, knight.transform.position);
        // The idle shield shows during the dash at 2 s, the attack shield replaces it by 3.1 s,
        // and one slash exists by 3.8 s.
        Assert.True(knight.sheild_idle.activeSelf);
        Game.Run(1.1f);
        Assert.Equal((true, false), (knight.sheild_attack.activeSelf, knight.sheild_idle.activeSelf));
        Game.Run(0.7f);
        Assert.Equal(1, Named("Slash(Clone)"));
    }

    static King Appeared()
    {
        Game.Load("Scene1-Boss");
        King king = Host.Find<King>();
        // Steps one frame at a time, at most 150 frames, until the model turns on. The king is
        // returned either way, so a king that never appears fails the caller's own assertions.
        for (int i = 0; i < 150 && !king.model.activeSelf; i++)
            Game.Run(Program.frame);
        return king;
    }

    [Fact]
    public void King_appears_at_one_of_four_places_and_escapes_after_150_damage_in_a_visit()
    {
        King king = Appeared();
        var places = new[] { new Vector3(0, 8.46f, -8.71f), new Vector3(0, 0, 0.5f), new Vector3(11.59f, 8.46f, 2.48f), new Vector3(-11.59f, 8.46f, 2.48f) };
        Assert.Contains(king.transform.localPosition, places);
        Assert.True(king.bodyint.activeSelf);

        // 100 damage leaves the body object on. Another 60 takes the visit's total to 160, past
        // 150, and turns it off at once.
        king.Hit(100);
        Game.Run(Program.frame);
        Assert.True(king.bodyint.activeSelf);
        king.Hit(60);
        Assert.False(king.bodyint.activeSelf);
        Game.Run(1.1f);
        Assert.False(king.model.activeSelf);
        // Checked 1.1 s later, once the model is hidden, hp still reflects the 160 damage taken.
        Assert.Equal(140, king.hp);
    }

    [Fact]
    public void King_that_dies_in_the_wait_before_an_attack_makes_no_attack()
    {
        King king = Appeared();
        // Killed before its first attack, the king leaves the attack integer at 0 and summons no
        // knights.
        king.Hit(1000);
        Game.Run(2.5f);
        Assert.Equal(0, king.GetComponent<Animator>().GetInteger("Animation_int"));
        Assert.Equal(0, Named("Knight(Clone)"));
    }

    [Fact]
    public void King_sneers_and_escapes_summons_two_knights_and_casts_its_field()
    {
        King king = Appeared();
        Game.Move(king, "Sneer");
        // The body stays on through 2.9 s of sneering and is off by 3.4 s, with the run speed set
        // to 0.5 for the escape.
        Game.Run(2.9f);
        Assert.True(king.bodyint.activeSelf);
        Game.Run(0.5f);
        Assert.Equal((false, 0.5f), (king.bodyint.activeSelf, king.GetComponent<Animator>().GetFloat("Speed_f")));

        int knights = Named("Knight(Clone)");
        Game.Move(king, "Summon");
        // Summon creates its two knights before its first yield, so they are counted without
        // running a frame.
        Assert.Equal(knights + 2, Named("Knight(Clone)"));
        Game.Move(king, "KingField");
        Game.Run(Program.frame);
        Assert.NotNull(Host.Find<DissolveObject>());
    }

    [Fact]
    public void Joker_teleports_throws_a_fan_of_five_blades_and_dodges_a_third_of_hits()
    {
        Game.Arena();
        Joker joker = Game.Spawn<Joker>(Scenes.Joker(), front);
        joker.attack_interval = 100;
        Vector3 start = joker.transform.position;
        Game.Move(joker, "HitandRun");
        // One frame after the teleport starts, the joker is hidden and a Disappear effect sits
        // under its root.
        Game.Run(Program.frame);
        Assert.False(joker.GetComponent<Renderer>().enabled);
        Assert.Contains(joker.transform.root.GetComponentsInChildren<Transform>(), t => t.name == "Disappear(Clone)");
        Game.Run(0.5f);
        Assert.True(joker.GetComponent<Renderer>().enabled);
        Assert.NotEqual(start, joker.transform.position);

        Game.Move(joker, "Blade");
        Game.Run(0.6f);
        // Sorted, the five blades' offsets fan from -10 to 10 in steps of 5.
        Assert.Equal(new float[] { -10, -5, 0, 5, 10 }, Host.FindAll<Blade>().Select(b => b.offset).OrderBy(o => o));

        int hp = joker.hp;
        for (int i = 0; i < 30; i++)
            joker.Hit(1);
        // 30 hits of 1 must cost between 1 and 29 hp, so at least one hit was dodged and at least
        // one landed.
        Assert.InRange(joker.hp, hp - 29, hp - 1);
        Assert.True(joker.GetComponentInChildren<AfterImageEffects>()._OpenAfterImage);
    }

    [Fact]
    public void Wizard_teleports_casts_a_fireball_and_raises_a_shield_that_stops_shots()
    {
        Game.Arena();
        Wizard wizard = Game.Spawn<Wizard>(Scenes.Wizard(), front);
        wizard.attack_interval = 100;
        Vector3 start = wizard.transform.position;
        Game.Move(wizard, "HitandRun");
        // No frame has run yet, so the hiding happens before the teleport's first yield.
        Assert.False(wizard.GetComponent<Renderer>().enabled);
        Game.Run(0.6f);
        Assert.True(wizard.GetComponent<Renderer>().enabled);
        Assert.NotEqual(start, wizard.transform.position);
        // Spawn runs a frame, which lets this destroy take effect before the second wizard acts.
        Object.Destroy(wizard.gameObject);

        wizard = Game.Spawn<Wizard>(Scenes.Wizard(), front);
        wizard.attack_interval = 100;
        int hp = Game.Player.hp;
        Game.Move(wizard, "Fire");
        Game.Run(0.6f);
        // The damage is read from the fireball while it is in flight, and the player must lose
        // exactly that much once it lands.
        int damage = (int)Host.Find<Fireball>().damage;
        Game.Run(1);
        Assert.Equal(hp - damage, Game.Player.hp);

        Game.Move(wizard, "Sheild");
        Game.Run(1.1f);
        Game.Player.transform.LookAt(wizard.transform);
        Game.Player.if_shoot = true;
        Game.Run(0.5f);
        // The raised shield holds the wizard's hp at 120 against 0.5 s of fire; 3 s later the
        // crouch has ended and shots get through.
        Assert.Equal(120, wizard.hp);
        Game.Run(3);
        Assert.False(wizard.GetComponent<Animator>().GetBool("Crouch_b"));
        Assert.True(wizard.hp < 120);
    }

    [Fact]
    public void Princess_runs_then_summons_never_more_than_max_summon()
    {
        Game.Arena();
        // Enough hp for the player to outlast 40 s of summons.
        Game.Player.hp = 100000;
        Princess princess = Game.Spawn<Princess>(Scenes.Princess(), new Vector3(-10, 8, 10));
        Vector3 start = princess.transform.position;
        int most = 0;
        for (int i = 0; i < 40; i++)
        {
            Game.Run(1);
            // Keeping the highest count sampled each second checks both that the cap is reached
            // and that no sample went over it.
            most = System.Math.Max(most, Named("SummonMan(Clone)"));
        }
        Assert.NotEqual(start, princess.transform.position);
        Assert.Equal(princess.max_summon, most);
    }

    [Fact]
    public void SummonMan_shoots_or_throws_and_his_death_counts_no_kill()
    {
        Game.Arena();
        SummonMan man = Game.Spawn<SummonMan>(Scenes.SummonMan(), front);
        Game.Run(5);
        Assert.True(Game.Player.hp < 100);
        man.Hit(1000);
        Game.Run(3.1f);
        Assert.True(man == null);
        // The death raises the score but leaves killed_enemy at 0.
        Assert.Equal((1, 0), (Game.Player.score, Game.Data.killed_enemy));
    }

    [Fact]
    public void Test_enemy_sidesteps_a_third_of_hits_with_the_after_image_on_and_can_be_killed()
    {
        Game.Arena();
        test enemy = Game.Spawn<test>(Scenes.Test(), front);
        Vector3 start = enemy.transform.position;
        for (int i = 0; i < 30; i++)
            enemy.Hit(1);
        // From 50 hp, 30 hits of 1 must leave between 21 and 49.
        Assert.InRange(enemy.hp, 50 - 29, 50 - 1);
        AfterImageEffects shadow = enemy.GetComponentInChildren<AfterImageEffects>();
        Assert.True(shadow._OpenAfterImage);
        // The sidestep has moved the enemy by 0.3 s, and the after-image is off again by 0.6 s.
        Game.Run(0.3f);
        Assert.NotEqual(start, enemy.transform.position);
        Game.Run(0.3f);
        Assert.False(shadow._OpenAfterImage);
        for (int i = 0; i < 30; i++)
            enemy.Hit(100);
        Assert.False(enemy.if_alive);
    }

    [Fact]
    public void DissolveObject_dissolves_in_dims_its_light_then_flies_straight_back_after_2_5_s_and_hurts_the_player()
    {
        Game.Load("Scene1-Boss");
        King king = Host.Find<King>();
        // The king is deactivated so that only the field placed by hand acts.
        king.gameObject.SetActive(false);
        GameObject field = Object.Instantiate(king.kingfield, king.transform.parent);
        field.transform.localPosition = new Vector3(-60, 18, 70);
        field.transform.localRotation = Quaternion.Euler(0, -90, 0);
        Game.Run(1);
        DissolveObject dissolve = field.GetComponentInChildren<DissolveObject>();
        // Read 1 s in, part way through the effect, so both the dissolve and the dimming must be
        // under way.
        float threshold = dissolve.GetComponent<Renderer>().material.floats["_Threshold"];
        Assert.InRange(threshold, 0.4f, 0.6f);
        Assert.InRange(field.GetComponentInChildren<Light>().intensity, 0.75f, 0.85f);
        Game.Run(1.4f);
        // At 2.4 s the object has reached this world point with the player untouched; by 3.1 s it
        // has hit for 20 and been destroyed.
        Assert.Equal(new Vector3(-3, 1, 3.5f), dissolve.transform.position);
        Assert.Equal(100, Game.Player.hp);
        Game.Run(0.7f);
        Assert.Equal(80, Game.Player.hp);
        Assert.True(dissolve == null);
    }
}
