using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads scenes as play/ builds them and runs their frames.</summary>
static class Game
{
    static bool registered;

    /// <summary>A new install on the given scene, loaded at once.</summary>
    public static void Load(string scene)
    {
        if (!registered)
            Scenes.Register();
        registered = true;
        Host.Reset();
        PlayerPrefs.DeleteAll();
        GameManager.tip = string.Empty;
        GameManager.stagenum = GameManager.score_static = 0;
        Sensor.linearAcceleration = Vector3.zero;
        Host.Load(scene);
    }

    /// <summary>Stage 1-1 with its spawn rule off, for one enemy at a time.</summary>
    public static void Arena()
    {
        Load("Scene1-1");
        Host.Find<GenerateRule1_1>().enabled = false;
    }

    /// <summary>Runs frames of 1/30 s for the given game time, the player's part first when asked.</summary>
    public static void Run(float seconds, bool player = false)
    {
        for (int i = 0; i < Math.Round(seconds * 30); i++)
        {
            if (player)
                Program.PlayerPart(false);
            Host.Step(Program.frame);
        }
    }

    public static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    public static Player Player => Host.Find<Player>();
    public static SceneData Data => Host.Find<SceneData>();

    /// <summary>An enemy from play/'s prefab, placed on the stage at a local position.</summary>
    public static T Spawn<T>(GameObject prefab, Vector3 local) where T : Enemy
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab, Data.enemy_parent.transform);
        go.transform.localPosition = local;
        Run(Program.frame);
        return go.GetComponent<T>();
    }

    /// <summary>Starts one of an enemy's own moves, as its random choice would.</summary>
    public static void Move(MonoBehaviour enemy, string move)
    {
        var routine = (System.Collections.IEnumerator)enemy.GetType().GetMethod(move, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(enemy, null);
        enemy.StartCoroutine(routine);
    }
}
