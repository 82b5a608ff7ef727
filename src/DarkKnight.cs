/*
 * Drives a melee enemy that stays idle until a raycast sees the player, then faces the player and
 * attacks at random intervals. Each attack either slashes in place or dashes to a random nearby
 * spot before slashing. Update does the detection, the per-frame facing or footstep sound, and the
 * attack countdown. attack_timer serves first as the detection delay and then as the attack
 * countdown, and if_run tells Update when HitAndRun is dashing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class DarkKnight : Enemy
{
    protected NavMeshAgent agent =null;
    public GameObject slash = null;
    public GameObject sword = null;
    public float run_range = 0.79999995f;
    public float run_time = 2.0f;
    public GameObject sheild_idle = null;
    public GameObject sheild_attack = null;
    public AudioClip swordclip = null;
    public AudioClip[] m_FootstepSounds;
    /// <summary>
    /// True only while HitAndRun is moving the knight; Update then plays footsteps instead of
    /// turning toward the player.
    /// </summary>
    private bool if_run;
    private float attack_timer = 0f;
    private float speed = 0.5f;


    protected override void Start()
    {
        base.Start();
        agent = GetComponent<NavMeshAgent>();
        animator.SetInteger("MeleeType_int", 1);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        
        //AI
        if (!if_find)
        {
            attack_timer += Time.deltaTime;
            // Once the timer passes 1 second it keeps growing, so every later frame casts a ray
            // until the player is found.
            if (attack_timer <= 1.0f)
                return;
           
            // The origin is moved 0.02 units toward the player, and the ray points at the player.
            Ray ray = new Ray(gameObject.transform.position + 0.02f * Vector3.Normalize(player.transform.position - gameObject.transform.position), Vector3.Normalize(player.transform.position - gameObject.transform.position));
            RaycastHit hit;

            if (Physics.Raycast(ray,out hit,10f))
            {
                if (hit.transform.gameObject.tag == "Player")
                {
                    // An unparented player only counts when within 80 degrees of the knight's
                    // forward direction.
                    if (player.transform.root == player.transform && Mathf.Abs(Vector3.Angle(gameObject.transform.forward, ray.direction)) >= 80f)
                        return;
                    if_find = true;
                    // Starting at 1 rather than 0 skips the roll at the zero check below, so the
                    // first attack uses the existing attack_interval.
                    attack_timer = 1.0f;
                }
                else return;
            }
            else return;

        }

        if (if_alive)
        {
            if (!if_run)
            {
                gameObject.transform.LookAt(player.transform);

            }
            else
            {
                if (!audio.isPlaying)
                {                    
                     // The upper bound is exclusive, so n is 1 to Length-1, and swapping the
                     // played clip into slot 0 keeps it from playing twice in a row.
                     int n = Random.Range(1, m_FootstepSounds.Length);
                     audio.clip = m_FootstepSounds[n];
                     audio.Play();
                     m_FootstepSounds[n] = m_FootstepSounds[0];
                     m_FootstepSounds[0] = audio.clip;                
                }
            }

            // Only true right after a reset, and it rolls an interval uniformly between min and
            // max, e.g. 2 + 0.25*(4-2) = 2.5 seconds.
            if (attack_timer == 0) attack_interval = (float)random.NextDouble() * (attack_max_interval - attack_min_interval) + attack_min_interval;
            attack_timer += Time.deltaTime;
            if (attack_timer >= attack_interval)
            {
                attack_timer = 0;
                StartCoroutine(Attack());
            }

            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Melee_OneHanded"))
            {
                StartCoroutine(ResetPara_coroutine());                        
            }
            else
            {
                if (sheild_attack != null)
                    sheild_attack.SetActive(false);

                if (sheild_idle != null)
                    sheild_idle.SetActive(true);
            }
        }
    }

    protected override IEnumerator Attack()
    {
        // The exclusive upper bound gives only 1 or 2, so default is never reached.
        switch (random.Next(1, 3))
        {
            case 1:
                yield return StartCoroutine(HitAndRun());
                break;
            case 2:
                yield return StartCoroutine(Swordwave());
                break;
            default:
                break;
        }
    }

    private IEnumerator Swordwave()
    {
        if (sheild_attack != null)
            sheild_attack.SetActive(true);

        if(sheild_idle != null)
            sheild_idle.SetActive(false);

        animator.SetInteger("Animation_int", 0);
        animator.SetInteger("WeaponType_int", 12);
        audio.clip = swordclip;
        audio.Play();
        // Waiting before spawning times the slash to the swing and scales with speedfactor.
        yield return new WaitForSeconds(0.7f*speedfactor);
        GameObject CurSlash = Instantiate(slash, sword.transform.parent);
        CurSlash.GetComponentInChildren<Bullet>().EnemyFrom(this);
    }

    private IEnumerator HitAndRun()
    {
        animator.SetFloat("Speed_f", 1f);
        animator.SetInteger("Animation_int", 0);
        if_run = true;
        agent.enabled = true;
        // The body stays kinematic while the NavMeshAgent moves it, and physics is restored after
        // the run.
        GetComponent<Rigidbody>().isKinematic = true;
        // Each axis is run_range minus up to twice run_range, so it lies within ±run_range, e.g.
        // 0.8 - 0.25*1.6 = 0.4.
        Vector3 pos_offset = new Vector3((float)(run_range-random.NextDouble()* run_range*2), 0f, (float)(run_range - random.NextDouble() * run_range * 2));
        Vector3 target = new Vector3(gameObject.transform.position.x + pos_offset.x, 0.0f, gameObject.transform.position.z + pos_offset.z);
        gameObject.transform.LookAt(target);
        agent.SetDestination(target);
        yield return new WaitForSeconds(run_time*speedfactor);
        animator.SetFloat("Speed_f", 0f);
        GetComponent<Rigidbody>().isKinematic = false;
        if_run = false;
        agent.enabled = false;
        yield return new WaitForSeconds(resetinterval*speedfactor);
        // A dash therefore always ends in a sword wave after resetinterval.
        yield return StartCoroutine(Swordwave());
    }
}
