using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage's state, on the "SceneData"-tagged object beside GameManager and the generate rule.
/// </summary>
public class SceneData : MonoBehaviour
{
    public List<EnemyArea> area = new List<EnemyArea>();
    public List<GameObject> enemy = new List<GameObject>();
    public GameObject enemy_parent;
    public int wave;
    public int killed_enemy;
    public int maxwave;
    public int[] wave_enemy;
    public bool if_bossalive = true;
}
