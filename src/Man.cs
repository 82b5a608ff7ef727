/*
 * Drives a ranged enemy that uses the same ray-based detection as the knight, then attacks at
 * random intervals with a bow shot or a grenade throw. Each attack spawns a projectile from a
 * template object, links the projectile to this enemy and starts an animation. Once the animator
 * is back in Idle with no weapon type set, the bow and grenade props are hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Man : Enemy
{
    public GameObject grenade;
    public GameObject bow;
    public GameObject arrow;
    public AudioClip bow_shoot;
    public AudioClip grenade_throw;

    private float attack_timer = 0;

    protected override void Update()
    {
        base.Update();

        if (!if_find)
        {
            attack_timer += Time.deltaTime;
            // Detection waits until more than 1 s has accumulated and returns early until the
            // player is seen within 10 units and inside 80 degrees of facing.
            if (attack_timer <= 1) return;
            Ray ray = new Ray(gameObject.transform.position + 0.02f * Vector3.Normalize(player.transform.position - gameObject.transform.position), Vector3.Normalize(player.transform.position - gameObject.transform.position));
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 10))
            {
                if (hit.transform.gameObject.tag == "Player")
                {
                    if (player.transform.root == player.transform && Mathf.Abs(Vector3.Angle(gameObject.transform.forward, ray.direction)) >= 80)
                        return;
                    if_find = true;
                    // Setting the timer to 1 skips drawing a new interval, so the first attack
                    // after spotting uses the current attack_interval.
                    attack_timer = 1;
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

            if (attack_timer == 0)
            {
                // For example, a minimum of 1, a maximum of 3 and NextDouble returning 0.25 give
                // an interval of 1.5 s.
                attack_interval = (float)random.NextDouble() * (attack_max_interval - attack_min_interval) + attack_min_interval;
            }
            attack_timer += Time.deltaTime;
            if (attack_timer >= attack_interval)
            {
                attack_timer = 0;
                StartCoroutine(Attack());
            }
            // This starts on every frame that either attack state is playing.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("BowShoot") || animator.GetCurrentAnimatorStateInfo(0).IsName("GrenadeThrow"))
                StartCoroutine(ResetPara_coroutine());

            // The props are hidden only when the weapon type is 0 and the Idle state is playing.
            if (animator.GetInteger("WeaponType_int") == 0)
            {
                if(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    bow.SetActive(false);
                    grenade.SetActive(false);
                }
            }
        }    
    }

    protected override IEnumerator Attack()
    {
        // Next(1, 3) yields 1 or 2, giving equal odds for the bow and the grenade.
        int attack_type = random.Next(1, 3);
        switch (attack_type)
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
        // The arrow clone is placed under the template's parent and activated at once; the
        // template itself stays in the scene for later shots.
        GameObject _arrow = Instantiate(arrow, arrow.transform.parent);
        _arrow.SetActive(true);
        _arrow.GetComponent<Bullet>().EnemyFrom(this);
        // The shoot flags and sound follow speedfactor seconds after the arrow appears.
        yield return new WaitForSeconds(speedfactor);
        animator.SetBool("Reload_b", true);
        animator.SetBool("Shoot_b", true);
        
        audio.clip = bow_shoot;
        audio.Play();
    }

    IEnumerator Grenade()
    {
        animator.SetInteger("Animation_int", 0);
        // The grenade is spawned before the throw animation, which starts only after a
        // speedfactor-second wait.
        GameObject _grenade = Instantiate(grenade, grenade.transform.parent);
        _grenade.SetActive(true);
        _grenade.GetComponent<Bullet>().EnemyFrom(this);

        yield return new WaitForSeconds(speedfactor);
        animator.SetInteger("WeaponType_int", 10);

        audio.clip = grenade_throw;
        audio.Play();
    }
}
