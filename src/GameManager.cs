/*
 * Updates the stage HUD each frame and ends the stage on loss or win, setting the static tip and
 * changing to the select scene. Start must run first: it caches the Player, the SceneData on this
 * object and the Canvas texts. The mode string picks the win rule; a win calls RandomUnlock, which
 * updates saved progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Statics outlive scene loads: stagenum holds the index of the stage being played, stagecount
    /// caps the saved stage, and score_static copies the score in score mode.
    /// </summary>
    public static int stagecount = 8, score_static, stagenum;
    public static string tip = string.Empty;

    Player player;
    ArmControllerScript playerweapon;
    SceneData scenedata;
    

    public Text hptext, scoretext, missontext, ammotext, debug;
    public string mode;

    int hp;    

    void Start()
    {
        player = GameObject.FindWithTag("Player").GetComponent<Player>();
        scenedata = GetComponent<SceneData>();
        UIController uicontroller = GameObject.FindWithTag("Canvas").GetComponent<UIController>();
        hptext = uicontroller.hptext;
        scoretext = uicontroller.scoretext;
        missontext = uicontroller.missontext;
        ammotext = uicontroller.ammotext;
    }

    void Update()
    {
        hp = player.hp;
        hptext.text = hp.ToString();
        
        if (hp <= 0)
        {
            tip = "Mission Failed";
            DefaultTrackableEventHandler.ChangeScene("Scene_Select");
        }

        switch (mode) {
            case "wave": 
                // Example: wave 0 with 3 of 5 kills shows "#1 3/5", since the wave number is shown
                // one-based.
                missontext.text = "#" + (scenedata.wave + 1) + " " + scenedata.killed_enemy + "/" + scenedata.wave_enemy[scenedata.wave];                
                // Win only on the last wave index, maxwave - 1, once its kill target is met;
                // earlier waves are advanced by the spawn rules.
                if (scenedata.wave >= scenedata.maxwave - 1 && scenedata.killed_enemy >= scenedata.wave_enemy[scenedata.wave])
                {
                    RandomUnlock();
                    DefaultTrackableEventHandler.ChangeScene("Scene_Select");
                }
                break;
            case "score":
                score_static = player.score;
                break;
            case "boss":
                if (!scenedata.if_bossalive)
                {
                    RandomUnlock();
                    DefaultTrackableEventHandler.ChangeScene("Scene_Select");
                }
                break;
        }

        playerweapon = player.weapon[player.weapon_type].GetComponent<ArmControllerScript>();
        // Melee weapons and those named Bow or Grenade show an infinity sign instead of ammo
        // counts.
        if (playerweapon.MeleeSettings.isMeleeWeapon || player.weapon[player.weapon_type].name == "Bow" || player.weapon[player.weapon_type].name == "Grenade")
        {
            ammotext.text = player.weapon[player.weapon_type].name + " " + '\u221E';
        }
        else
        {
            ammotext.text = player.weapon[player.weapon_type].name + " " + playerweapon.currentAmmo + " / " + playerweapon.ShootSettings.ammo;
        }
    }

    public void ResetScene()
    {
        GameObject[] e = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject g in e)
        {
            Destroy(g);
        }
        
        GameObject[] b = GameObject.FindGameObjectsWithTag("Bullet");
        foreach (GameObject g in b)
        {
            Destroy(g);
        }
    }

    public void RandomUnlock() {
        // Stage defaults to 0 when unsaved; the weapon string holds one '0'/'1' unlock flag per
        // position.
        int curr_stage = PlayerPrefs.GetInt("stage");
        string weapon = PlayerPrefs.GetString("weapon", "11000000000");
        // Only clearing the newest unlocked stage advances it, capped at stagecount: saved 3 with
        // stagenum 3 saves 4, and the tier below then uses 4.
        if (curr_stage < stagecount && stagenum == curr_stage)
        {
            PlayerPrefs.SetInt("stage", ++curr_stage);
        }
        int ran = 0;
        // The stage picks a tier: up to 3 unlocks from positions 2–5, up to 6 from 6–8, else 9–10,
        // as Range's int upper bound is exclusive. The loop runs only while a tier flag is '0' and
        // stops after flipping one.
        if (curr_stage <= 3)
        {
            while (weapon[2] == '0' || weapon[3] == '0' || weapon[4] == '0' || weapon[5] == '0')
            {
                ran = Random.Range(2, 6);
                if (weapon[ran] == '0')
                {
                    weapon = weapon.Substring(0, ran) + '1' + weapon.Substring(ran + 1);
                    break;
                }
            }
            
        }
        else if (curr_stage <= 6)
        {
            while (weapon[6] == '0' || weapon[7] == '0' || weapon[8] == '0')
            {
                ran = Random.Range(6, 9);
                if (weapon[ran] == '0')
                {
                    weapon = weapon.Substring(0, ran) + '1' + weapon.Substring(ran + 1);
                    break;
                }
            }
        }
        else
        {
            while (weapon[9] == '0' || weapon[10] == '0')
            {
                ran = Random.Range(9, 11);
                if (weapon[ran] == '0')
                {
                    if (ran == weapon.Length - 1)
                    {
                        weapon = weapon.Substring(0, ran) + '1';
                    }
                    else
                    {
                        weapon = weapon.Substring(0, ran) + '1' + weapon.Substring(ran + 1);
                    }
                    break;
                }
            }
        }
        PlayerPrefs.SetString("weapon", weapon);
        tip = "Mission Succeed\n";
        // ran stays 0 when the tier was already full, so no weapon is named; otherwise the flipped
        // position also indexes the name list.
        if (ran != 0)
        {
            tip += "New Weapon Unlocked: " + Tips.name[ran];
        }
        
    }
}
