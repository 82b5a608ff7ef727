using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: does the host's part (builds each scene, runs its frames of 1/30 s) and the player's
/// part (aims the AR camera, holds the shoot button, shakes the phone, taps the help pages).
/// Usage: play [scene], the scene one of Scenes.names (default Scene1-1).
/// </summary>
public static class Program
{
    public const float frame = 1f / 30;

    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Scene1-1";
        float cap = scene == "Scene_Video" ? 6 : 300;
        Scenes.Register();
        Host.Load("Scene_Select");
        Open(scene);

        int frames = 0;
        while (frames * frame < cap && !Host.quit)
        {
            PlayerPart(frames % 30 == 0 && frames > 0);
            Host.Step(frame);
            frames++;
            if (Host.scene == "Scene_Select")
            {
                Host.Step(frame);
                break;
            }
            if (frames % 30 == 0)
                Print(frames / 30);
        }

        Console.WriteLine("---- " + Host.scene + " after " + (frames * frame).ToString("F1") + " s" + (Host.quit ? ", quit" : ""));
        ScoreScene select = Host.Find<ScoreScene>();
        if (select != null)
            Console.WriteLine(select.txt.text);
        Console.WriteLine("stored stage " + PlayerPrefs.GetInt("stage") + ", weapon " + PlayerPrefs.GetString("weapon"));
    }

    /// <summary>From the select scene, presses the stage's Goto button, as the player's tap would; other scenes load directly.</summary>
    public static void Open(string scene)
    {
        var button = typeof(ScoreScene).GetMethod("Goto" + scene.Replace("-", "_"));
        if (button != null)
            button.Invoke(Host.Find<ScoreScene>(), null);
        else
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
    }

    /// <summary>What the player (and the art that the project lacks) does before each frame.</summary>
    public static void PlayerPart(bool tap)
    {
        Player player = Host.Find<Player>();
        GameButton button = Host.Find<GameButton>();
        if (player != null && button != null)
        {
            GameObject target = GameObject.FindGameObjectsWithTag("Enemy")
                .Where(e => e.GetComponent<Enemy>().if_alive)
                .OrderBy(e => Vector3.Distance(e.transform.position, player.transform.position))
                .FirstOrDefault();
            if (target != null)
                player.transform.LookAt(target.transform);
            if (!player.if_shoot)
                button.OnPointerDown(new PointerEventData());
            Sensor.linearAcceleration = GameObject.FindWithTag("ExtraCamera") != null ? new Vector3(0, 12, 0) : Vector3.zero;
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                Animate(enemy.GetComponent<Animator>());
        }

        HelpSetting help = Host.Find<HelpSetting>();
        if (help != null && tap)
        {
            if (help.pagetext.text.StartsWith(help.images.Count + " /"))
            {
                Console.WriteLine("tap Menu");
                help.Menu();
            }
            else
            {
                help.Next();
                Console.WriteLine("tap Next: page " + help.pagetext.text);
            }
        }

        // The knights' run clip would move them forward.
        foreach (video_knight knight in Host.FindAll<video_knight>())
            if (knight.GetComponent<Animator>().GetBool("Run"))
                knight.transform.Translate(new Vector3(0, 0, 0.5f * frame));
    }

    /// <summary>
    /// The animator controller's part (art the project lacks): the state that the parameters lead
    /// to, so that the scripts see their attacks' states end.
    /// </summary>
    public static void Animate(Animator animator)
    {
        int weapon = animator.GetInteger("WeaponType_int");
        if (weapon == 11 && animator.GetBool("Shoot_b"))
            animator.Play("BowShoot");
        else if (weapon == 10)
            animator.Play("GrenadeThrow");
        else if (weapon == 12)
            animator.Play(animator.GetInteger("MeleeType_int") == 1 ? "Melee_OneHanded" : "Melee_Stab");
        else
            animator.Play("Idle");
    }

    static void Print(int second)
    {
        GameManager manager = Host.Find<GameManager>();
        if (manager != null)
            Console.WriteLine("[" + second + " s] hp " + manager.hptext.text + " | mission " + manager.missontext.text
                + " | ammo " + manager.ammotext.text + " | score " + GameManager.score_static
                + " | enemies " + GameObject.FindGameObjectsWithTag("Enemy").Length);
        video_cam cam = Host.Find<video_cam>();
        if (cam != null)
            Console.WriteLine("[" + second + " s] camera at z " + cam.transform.position.z.ToString("F3") + " | man's camera "
                + (cam.man.GetComponentInChildren<Camera>().enabled ? "on" : "off") + " | other camera " + (cam.man.cam.activeSelf ? "on" : "off")
                + " | knights " + Host.FindAll<video_knight>().Length);
    }
}
