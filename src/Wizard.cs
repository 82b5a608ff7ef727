/*
 * Controls a teleporting caster enemy. After it spots the player, using a one-second warm-up and a
 * 10-unit line-of-sight ray, it repeatedly vanishes, is moved by a NavMeshAgent to a random nearby
 * point, reappears, and then either raises a shield toward the player or throws a fireball. Update
 * owns the timer and starts HitandRun, which hides the renderers during the move and chains into
 * Attack. Sheild sets Crouch_b, which Update reads to stop turning toward the player. Hit
 * truncates damage to whole hit points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Wizard : Enemy
{
    private NavMeshAgent agent;
    public GameObject disappear;
    public GameObject Fireball;
    public GameObject magicsheild;

    public AudioClip Fireball_throw;
    public AudioClip sheild_open;
    public AudioClip teleport;
    private float attack_timer;

    public float run_range
    {
        // The range scales with Enemy_scale; for example, a scale of 0.05 gives a run_range of 1
        // unit on each axis.
        get { return Enemy_scale * 20f; }
    }
    public float run_time = 0.5f;
    public float sheildtime = 3f;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        agent = this.GetComponent<NavMeshAgent>();
        animator.SetInteger("MeleeType_int", 0);
    }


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

            Ray ray = new Ray(gameObject.transform.position
                + 0.02f * Vector3.Normalize(player.transform.position - gameObject.transform.position),
                Vector3.Normalize(player.transform.position - gameObject.transform.position));

            if (Physics.Raycast(ray, out RaycastHit hit, 10f))
            {

                if (hit.transform.gameObject.tag == "Player")
                {


                    if (!(Mathf.Abs(Vector3.Angle(gameObject.transform.forward, ray.direction)) < 80f ||
                    (player.transform.root != player.transform)))
                    {
                        return;
                    }


                    if_find = true;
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
            // While Crouch_b is set during a shield, the wizard keeps its current facing.
            if (!(animator.GetBool("Crouch_b")))
                gameObject.transform.LookAt(player.transform);

            if (attack_timer == 0f)
            {
                attack_interval = (float)random.NextDouble() * (attack_max_interval - attack_min_interval) + attack_min_interval;
            }
            attack_timer += Time.deltaTime;
            if (attack_timer >= attack_interval)
            {
                attack_timer = 0f;
                StartCoroutine(HitandRun());
            }

            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Melee_Stab"))
                StartCoroutine(ResetPara_coroutine());
        }

    }

    IEnumerator HitandRun()
    {
        animator.SetInteger("Animation_int", 0);
        agent.enabled = true;
        GetComponent<Rigidbody>().isKinematic = true;

        Vector3 offset = new Vector3((float)(run_range - random.NextDouble() * run_range * 2),
            0, (float)(run_range - random.NextDouble() * run_range * 2));
        Vector3 dest = new Vector3(gameObject.transform.position.x + offset.x,
            0,
            gameObject.transform.position.z + offset.z);

        agent.SetDestination(dest);

        // Every child renderer is hidden, so the wizard is unseen while the agent moves it.
        var renderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (var renderer_n in renderers)
        {
            renderer_n.enabled = false;
        }

        audio.PlayOneShot(teleport);
        var eff = Instantiate(disappear, gameObject.transform);
        // Reparenting to the scene root keeps the effect's world position, so the effect stays
        // where the wizard vanished.
        eff.transform.SetParent(transform.root);

        yield return new WaitForSeconds(run_time* speedfactor);

        GetComponent<Rigidbody>().isKinematic = false;
        var renderers_back = gameObject.GetComponentsInChildren<Renderer>();
        foreach (var renderer_n in renderers_back)
        {
            renderer_n.enabled = true;
        }
        // Renderers, body physics and the agent are restored after run_time scaled by speedfactor.
        // A further one-second pause comes before the attack.
        agent.enabled = false;

        yield return new WaitForSeconds(1f);

        yield return Attack();

    }


    protected override IEnumerator Attack()
    {
        // Values run from 1 to 3: 1 gives the shield, and 2 and 3 give the fireball, so fireballs
        // come about twice as often.
        var type = random.Next(1, 4);

        switch (type)
        {
            case 1:
                yield return Sheild();
                break;

            case 2:
            case 3:
                yield return Fire();
                break;
        }

    }

    IEnumerator Fire()
    {
        animator.SetInteger("Animation_int", 0);
        animator.SetInteger("WeaponType_int", 12);


        // The fireball clone appears only after this cast delay and is tied to this enemy before
        // it is activated.
        yield return new WaitForSeconds(0.5f*speedfactor);

        audio.PlayOneShot(Fireball_throw);

        GameObject bullet = Instantiate(Fireball, Fireball.transform.parent);
        bullet.GetComponent<Fireball>().EnemyFrom(this);
        bullet.SetActive(true);
    }

    IEnumerator Sheild()
    {
        animator.SetBool("Crouch_b", true);
        yield return new WaitForSeconds(1f);

        GameObject sheild_temp = GameObject.Instantiate(magicsheild, gameObject.transform.parent);
        // The shield is placed 5 units along the world direction to the player, added to the
        // wizard's parent-local position.
        sheild_temp.transform.localPosition = gameObject.transform.localPosition
            + 5*Vector3.Normalize(-gameObject.transform.position
            + player.transform.position);
        sheild_temp.transform.LookAt(player.transform);

        yield return new WaitForSeconds( sheildtime);

        // The null check covers a shield already destroyed elsewhere, since destroyed Unity
        // objects compare equal to null.
        if(sheild_temp != null)
            Destroy(sheild_temp);

        animator.SetBool("Crouch_b", false);
    }

    public override void Hit(float damage)
    {
        if(!if_alive)
            return;

        // Damage is truncated, so 2.7 removes 2 hp. Hit_Coroutine still starts on the killing hit,
        // and hits after death are ignored.
        hp -= (int)damage;
        if (hp <= 0)
        {
            Die();
        }
        StartCoroutine(Hit_Coroutine());
    }
}
