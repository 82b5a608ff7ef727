/*
 * Drives a princess enemy that, while alive, faces the player when standing and, on a randomly
 * timed cycle, runs to a random nearby point and then spawns copies of summonman. Update owns the
 * attack timer and starts HitandRun. HitandRun switches the NavMeshAgent on and the Rigidbody to
 * kinematic for the run, restores both, then chains into Summon. Summon spawns helpers beside her
 * under the same parent, stops once a scene-wide cap is reached, and ends with the base
 * ResetPara_coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Princess : Enemy
{
    protected NavMeshAgent agent;
    public AudioClip[] m_FootstepSounds;
    public AudioClip help;
    private bool if_run;
    private float attack_timer;
    public float run_range = 0.79999995f;
    public float run_time = 2f;
    public GameObject summonman;
    public float summon_range = 2f;
    public float summon_offset = 2f;
    public int sommon_count = 2;
    public int max_summon = 3;
    public GameObject generate_eff;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        agent = this.GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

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
                    // Range with ints excludes the upper bound, so slot 0 is never picked. The
                    // chosen clip is then swapped into slot 0, so the same footstep cannot play
                    // twice in a row. This needs at least two clips.
                    int n = UnityEngine.Random.Range(1, m_FootstepSounds.Length);
                    audio.clip = m_FootstepSounds[n];
                    audio.Play();
                    m_FootstepSounds[n] = m_FootstepSounds[0];
                    m_FootstepSounds[0] = audio.clip;
                }
            }

            if (attack_timer == 0f)
            {
                // Example: a min of 2, a max of 5 and a NextDouble of 0.5 give an interval of 3.5
                // seconds.
                attack_interval = (float)random.NextDouble() * (attack_max_interval - attack_min_interval) + attack_min_interval;
            }
            attack_timer += Time.deltaTime;
            if (attack_timer >= attack_interval)
            {
                attack_timer = 0f;
                StartCoroutine(HitandRun());
            }


            if (animator.GetCurrentAnimatorStateInfo(0).IsName("BowShoot") || animator.GetCurrentAnimatorStateInfo(0).IsName("GrenadeThrow"))
                StartCoroutine(ResetPara_coroutine());

        }

    }

    IEnumerator HitandRun()
    {
        animator.SetFloat("Speed_f", 1f);
        animator.SetInteger("Animation_int", 0);
        if_run = true;
        agent.enabled = true;
        GetComponent<Rigidbody>().isKinematic = true;

        // Each axis is run_range minus up to twice run_range, so it falls in [-run_range,
        // run_range]; for example, run_range 0.8 and NextDouble 0.25 give 0.4.
        Vector3 offset = new Vector3((float)(run_range - random.NextDouble() * run_range * 2),
            0, (float)(run_range - random.NextDouble() * run_range * 2));
        Vector3 dest = new Vector3(gameObject.transform.position.x + offset.x,
            0,
            gameObject.transform.position.z + offset.z);

        gameObject.transform.LookAt(dest);
        agent.SetDestination(dest);

        yield return new WaitForSeconds(run_time * speedfactor);

        animator.SetFloat("Speed_f", 0f);
        GetComponent<Rigidbody>().isKinematic = false;
        if_run = false;
        agent.enabled = false;

        // Summoning starts only after the agent is off and the body is physical again.
        yield return Summon();

    }

    IEnumerator Summon()
    {
        animator.SetInteger("Animation_int", 7);
        audio.PlayOneShot(help);

        yield return new WaitForSeconds(1f);

        for (int n = 0; n < random.Next(1, sommon_count + 1); n++)
        {
            yield return new WaitForSeconds(1f);

            // Unity names prefab instances with a (Clone) suffix, so this counts live helpers by
            // name among Enemy-tagged objects. Reaching max_summon ends the loop early.
            var all_obj = GameObject.FindGameObjectsWithTag("Enemy");
            int count = 0;
            foreach (var obj in all_obj)
                if (obj.name == "SummonMan(Clone)")
                    count++;
            if (count >= max_summon)
                break;

            GameObject monster = GameObject.Instantiate(summonman, gameObject.transform.parent);

            // The sphere point has length summon_offset. Its x and y feed x and z, and each is
            // pushed further out along its own sign by up to summon_range. Example: error.x 1.2,
            // NextDouble 0.5 and summon_range 2 place the helper 2.2 past her x.
            var error = UnityEngine.Random.onUnitSphere * summon_offset;
            Vector3 offset = new Vector3((float)(gameObject.transform.localPosition.x + error.x + Mathf.Sign(error.x) * random.NextDouble() * summon_range),
                0,
                (float)(gameObject.transform.localPosition.z + error.y + Mathf.Sign(error.y) * random.NextDouble() * summon_range));

            monster.transform.localPosition = offset;
            GameObject eff = GameObject.Instantiate(generate_eff);
            eff.transform.SetParent(monster.transform, false);
        }

        yield return ResetPara_coroutine();
    }



}
