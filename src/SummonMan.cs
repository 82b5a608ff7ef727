/*
 * Controls a ranged enemy that stays passive until it spots the player, then faces them and, at
 * random intervals, shoots an arrow or throws a grenade. Update checks line of sight every frame
 * once a one-second warm-up has passed, then drives the attack timer. Attack picks one of two
 * coroutines. Each clones a hidden projectile template, ties it to this enemy through EnemyFrom,
 * and sets animation and sound after a delay. Die_Coroutine turns off collisions and removes the
 * body later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SummonMan : Enemy
{
    public GameObject grenade;
    public GameObject bow;
    public GameObject arrow;
    public AudioClip bow_shoot;
    public AudioClip grenade_throw;
    private float attack_timer;

    protected override void Update()
    {
        base.Update();

        if (!if_find)
        {
            attack_timer += Time.deltaTime;
            if (attack_timer <= 1f)
            {
                return;
            }

            // The ray starts 0.02 units toward the player and reaches 10 units, so any nearer
            // non-player hit blocks sight.
            Ray ray = new Ray(gameObject.transform.position
                + 0.02f * Vector3.Normalize(player.transform.position - gameObject.transform.position),
                Vector3.Normalize(player.transform.position - gameObject.transform.position));

            if (Physics.Raycast(ray, out RaycastHit hit, 10f))
            {
                if (hit.transform.gameObject.tag == "Player")
                {

                    // Detection needs the player within 80 degrees of this enemy's forward, unless
                    // the player's transform has a parent, in which case any angle counts.
                    if (!(Mathf.Abs(Vector3.Angle(gameObject.transform.forward, ray.direction)) < 80f ||
                    (player.transform.root != player.transform)))
                    {
                        return;
                    }


                    if_find = true;
                    // Setting 1 rather than 0 skips drawing a new interval, so the first attack
                    // waits for whatever attack_interval already holds.
                    attack_timer = 1f;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        if (if_alive)
        {
            gameObject.transform.LookAt(player.transform);

            if (attack_timer == 0f)
            {
                attack_interval = (float)random.NextDouble() * (attack_max_interval - attack_min_interval) + attack_min_interval;
            }
            attack_timer += Time.deltaTime;
            if (attack_timer >= attack_interval)
            {
                attack_timer = 0f;
                StartCoroutine(Attack());
            }

            if (animator.GetCurrentAnimatorStateInfo(0).IsName("BowShoot") || animator.GetCurrentAnimatorStateInfo(0).IsName("GrenadeThrow"))
                StartCoroutine(ResetPara_coroutine());

            // Bow and grenade props are hidden only once the animator is back at Idle with weapon
            // type 0.
            if (animator.GetInteger("WeaponType_int") == 0)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    bow.SetActive(false);
                    grenade.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 攻击
    /// </summary>
    protected override IEnumerator Attack()
    {
        // Next with bounds 1 and 3 yields 1 or 2, choosing bow or grenade.
        var type = random.Next(1, 3);

        switch (type)
        {
            case 1:
                yield return Bow();
                break;
            case 2:
                yield return Grenade();
                break;
        }
    }

    IEnumerator Bow()
    {
        animator.SetInteger("Animation_int", 0);
        animator.SetInteger("WeaponType_int", 11);
        bow.SetActive(true);

        // The template is cloned beside itself under the same parent and activated, which leaves
        // the template untouched for later shots.
        GameObject bullet = Instantiate(arrow, arrow.transform.parent);
        bullet.SetActive(true);
        bullet.GetComponent<Bullet>().EnemyFrom(this);

        yield return new WaitForSeconds(1*speedfactor);

        animator.SetBool("Reload_b", true);
        animator.SetBool("Shoot_b", true);

        audio.clip = bow_shoot;
        audio.Play();
    }

    IEnumerator Grenade()
    {
        animator.SetInteger("Animation_int", 0);
        GameObject bullet = Instantiate(grenade, grenade.transform.parent);
        bullet.SetActive(true);
        bullet.GetComponent<Bullet>().EnemyFrom(this);

        yield return new WaitForSeconds(1* speedfactor);

        animator.SetInteger("WeaponType_int", 10);
        audio.clip = grenade_throw;
        audio.Play();
    }

    protected override IEnumerator Die_Coroutine()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        // Child box colliders are switched off so the body no longer collides. Setting if_alive to
        // false stops the attack logic in Update.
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

        yield return new WaitForSeconds(3f* speedfactor);

        Destroy(gameObject);
    }

}
