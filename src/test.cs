/*
 * An Enemy that either dodges or takes damage when hit, and attacks with a dance animation or a
 * fanned volley of blade copies. HitandRun hides every renderer, sends the NavMeshAgent to a
 * random nearby point, then shows them again and chains into Attack. Avoid is a shorter diagonal
 * dash with an after-image. Both enable the agent and make the rigidbody kinematic only for the
 * move, then restore them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class test : Enemy {

    private NavMeshAgent agent;
    private AfterImageEffects shadow;

    public float run_range = 0.79999995f;
    public float avoid_range = 0.19999999f;
    public float run_time = 0.5f;
    public float avoid_time = 0.5f;
    public GameObject disappear;
    public GameObject blade;
    public AudioClip blade_throw;
    public AudioClip teleport;

    public int childblade = 5;
    public float offsetangle = 5;
    float attack_timer;

    protected override void Start() {
        base.Start();
        agent = GetComponent<NavMeshAgent>();
        shadow = GetComponentInChildren<AfterImageEffects>();
        animator.SetInteger("MeleeType_int", 0);
    }

    protected override void Update() {
        base.Update();
        animator.SetInteger("Animation_int", 0);
    }

    IEnumerator HitandRun() {

        animator.SetInteger("Animation_int", 0);
        agent.enabled = true;
        GetComponent<Rigidbody>().isKinematic = true;
        //跑向随机位置
        Vector3 diretion = new Vector3((float)(run_range - random.NextDouble() * run_range * 2), 0, (float)(run_range - random.NextDouble() * run_range * 2));
        // The offset above puts each axis in (-run_range, run_range]: with run_range 0.8 and
        // NextDouble 0.25, 0.8 - 0.25 * 1.6 = 0.4. Y is fixed at 0, not kept from the current
        // position.
        Vector3 newposition = new Vector3(gameObject.transform.position.x + diretion.x, 0, gameObject.transform.position.z + diretion.z);
        agent.SetDestination(newposition);

        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers) {
            renderer.enabled = false;
        }
        audio.PlayOneShot(teleport);
        // The effect is spawned at this enemy, then moved under the scene root so it is not tied
        // to the enemy's transform.
        GameObject effect = Instantiate(disappear,gameObject.transform);
        effect.transform.SetParent(transform.root);
        // The enemy stays hidden for run_time scaled by speedfactor while the agent moves it.
        yield return new WaitForSeconds(run_time* speedfactor);
        GetComponent<Rigidbody>().isKinematic = false;
        Renderer[] renderers_1 = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers_1) {
            renderer.enabled = true;
        }
        agent.enabled = false;

        // After a one-second pause the attack runs as part of this coroutine.
        yield return new WaitForSeconds(1);
        yield return Attack();
    }

    protected override IEnumerator Attack() {

        // Next(1, 4) returns 1, 2 or 3, so Dance is picked one time in three and Blade otherwise.
        int random_animation = random.Next(1, 4);
        if(random_animation==1)
            yield return Dance();
        else
            yield return Blade();

    }

    IEnumerator Blade() {
        animator.SetInteger("Animation_int", 0);
        animator.SetInteger("WeaponType_int", 12);
        yield return new WaitForSeconds(0.5f * speedfactor);
        audio.PlayOneShot(blade_throw);
        for (int i = 0; i < childblade; ++i) {
            // Copies are made under the template's parent and activated, so the template is not
            // thrown itself.
            GameObject bladeobj = Instantiate(blade, blade.transform.parent);
            bladeobj.GetComponent<Blade>().EnemyFrom(this);
            // Spread is centred on the middle blade: with 5 blades and 5 degrees the offsets are
            // -10, -5, 0, 5, 10.
            bladeobj.GetComponent<Blade>().offset = (i - (childblade - 1) / 2f) * offsetangle;
            bladeobj.SetActive(true);
        }
    }

    IEnumerator Dance() {
        animator.SetInteger("Animation_int", 4);
      

        // The pause scales with speedfactor before the base reset coroutine is started.
        yield return new WaitForSeconds(attack_min_interval * speedfactor);
        StartCoroutine(ResetPara_coroutine());

    }

    public override void Hit(float damage) {
        if (!if_alive)
            return;

        // One hit in three is dodged with no damage taken.
        if (random.Next(1, 4) == 1) {
            StartCoroutine(Avoid());
        }
        else {
            // The cast truncates, so 2.9 damage removes 2 hp; Hit_Coroutine is started even after
            // Die.
            hp -= (int)damage;
            if (hp <= 0)
                Die();

            StartCoroutine(Hit_Coroutine());
        }

    }

    IEnumerator Avoid() {


        agent.enabled = true;
        GetComponent<Rigidbody>().isKinematic = true;
        //跑向随机位置
        Vector3 diretion = new Vector3(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * avoid_range, 0, Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * avoid_range);
        // Range(-1, 1) on ints gives -1 or 0, and Mathf.Sign maps these to -1 and 1, so each axis
        // moves exactly ±avoid_range: one of four diagonals.
        Vector3 newposition = new Vector3(gameObject.transform.position.x + diretion.x, 0, gameObject.transform.position.z + diretion.z);
        agent.SetDestination(newposition);
        audio.PlayOneShot(teleport);
        // The after-image shows only for the avoid_time dash and is turned off below.
        shadow._OpenAfterImage=true;
        yield return new WaitForSeconds(avoid_time * speedfactor);
        GetComponent<Rigidbody>().isKinematic = false;
        shadow._OpenAfterImage = false;
        agent.enabled = false;


    }
}
