using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every enemy: finds the player at Start, takes hits, and on death adds a point to the
/// player's score and a kill to the stage's SceneData.
/// </summary>
public class Enemy : MonoBehaviour
{
    public int hp = 100;
    public bool if_find = false;
    public bool if_alive = true;
    public float attack_interval = 3f;
    public float attack_min_interval = 2f;
    public float attack_max_interval = 4f;
    public float speedfactor = 1f;
    public float resetinterval = 1f;
    public AudioClip down;

    protected GameObject player;
    protected System.Random random = new System.Random();
    protected Animator animator;
    protected AudioSource audio;

    /// <summary>
    /// The enemy's world scale, so that distances follow the size of the tracked stage.
    /// </summary>
    public float Enemy_scale { get { return transform.lossyScale.x; } }

    protected virtual void Start()
    {
        player = GameObject.FindWithTag("Player");
        animator = GetComponent<Animator>();
        audio = GetComponent<AudioSource>();
    }

    protected virtual void Update()
    {
    }

    protected virtual IEnumerator Attack()
    {
        yield break;
    }

    public virtual void Hit(float damage)
    {
        if (!if_alive)
            return;

        hp -= (int)damage;
        if (hp <= 0)
            Die();
        StartCoroutine(Hit_Coroutine());
    }

    public void Die()
    {
        player.GetComponent<Player>().score += 1;
        StartCoroutine(Die_Coroutine());
    }

    protected virtual IEnumerator Die_Coroutine()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        var colliders = gameObject.GetComponentsInChildren<BoxCollider>();
        foreach (var col in colliders)
        {
            col.enabled = false;
        }
        if_alive = false;

        animator.SetInteger("Animation_int", 0);
        animator.SetBool("Death_b", true);
        audio.clip = down;
        audio.Play();

        yield return new WaitForSeconds(3f * speedfactor);

        GameObject.FindWithTag("SceneData").GetComponent<SceneData>().killed_enemy += 1;
        Destroy(gameObject);
    }

    /// <summary>
    /// A hit enemy has found the player.
    /// </summary>
    protected IEnumerator Hit_Coroutine()
    {
        if_find = true;
        yield break;
    }

    protected IEnumerator ResetPara_coroutine()
    {
        yield return new WaitForSeconds(resetinterval * speedfactor);
        animator.SetInteger("Animation_int", 0);
        animator.SetInteger("WeaponType_int", 0);
        animator.SetBool("Shoot_b", false);
        animator.SetBool("Reload_b", false);
    }
}
