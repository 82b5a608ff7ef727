/*
 * Drives an enemy that waits to spot the player with a raycast. Once it has, it repeatedly
 * vanishes on a random timer, is walked elsewhere by the navmesh, reappears, and then either
 * dances or throws a fan of blade copies. Update owns the timing: attack_timer counts idle time
 * before detection, then the time until the next HitandRun, which chains into Attack and from
 * there into Dance or Blade. HitandRun and Avoid both turn the NavMeshAgent on and make the
 * Rigidbody kinematic for their move, then undo both. Hit lets one hit in three be dodged through
 * Avoid instead of taking damage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// 小丑：动作丰富，攻击方式主要有冲撞和发射飞刃，可以折返
/// </summary>
public class Joker : Enemy
{
    #region 素材参数
    /// <summary>
    /// Enabled only inside HitandRun and Avoid, where it carries the enemy toward the destination
    /// set there.
    /// </summary>
    private NavMeshAgent agent;
    /// <summary>
    /// After-image effect found on a child; Avoid turns it on only for the length of the dodge.
    /// </summary>
    private AfterImageEffects shadow;

    /// <summary>
    /// 传送特效
    /// </summary>
    public GameObject disappear;
    /// <summary>
    /// 飞刃预制体
    /// </summary>
    public GameObject blade;
    /// <summary>
    /// 飞刃音效
    /// </summary>
    public AudioClip blade_throw;
    /// <summary>
    /// 传送音效
    /// </summary>
    public AudioClip teleport;
    #endregion

    #region 可调节的参数
    /// <summary>
    /// 移动时间
    /// </summary>
    public float run_time = 0.5f;
    /// <summary>
    /// 折返时间
    /// </summary>
    public float avoid_time = 0.5f;
    /// <summary>
    /// 扇射飞刃个数
    /// </summary>
    public int childblade = 5;
    /// <summary>
    /// 飞刃之间的偏移角度
    /// </summary>
    public float offsetangle = 5f;
    #endregion

    #region 动作状态
    /// <summary>
    /// 空闲时间
    /// </summary>
    private float attack_timer;
    #endregion

    #region 影响行动的场境变量
    /// <summary>
    /// 移动距离
    /// </summary>
    public float run_range { get { return Enemy_scale * 20; } }
    /// <summary>
    /// 折返距离
    /// </summary>
    public float avoid_range { get { return Enemy_scale * 5; } }
    #endregion

    #region 生命周期
    protected override void Start()
    {
        base.Start();
        #region 素材参数
        // Both components are looked up once here; HitandRun and Avoid use them without further
        // checks.
        agent = GetComponent<NavMeshAgent>();
        shadow = GetComponentInChildren<AfterImageEffects>();
        #endregion

        animator.SetInteger("MeleeType_int", 0);
    }

    protected override void Update()
    {
        base.Update();

        // Until the player is found, the rest of Update is skipped; the scan starts only after
        // attack_timer passes 1 second and then repeats every frame.
        if (!if_find)
        {
            attack_timer += Time.deltaTime;
            if (attack_timer <= 1)
                return;

            // The ray starts 0.02 units along the direction to the player and points straight at
            // the player.
            Ray ray = new Ray(this.gameObject.transform.position + 0.02f * Vector3.Normalize(player.transform.position - this.gameObject.transform.position), Vector3.Normalize(player.transform.position - this.gameObject.transform.position));
            // Only colliders within 10 units count; a miss leaves if_find false and the scan
            // repeats next frame.
            if (Physics.Raycast(ray, out RaycastHit hit, 10))
            {
                // When the player object has no parent, a player 80 degrees or more off the facing
                // direction is ignored, a 160 degree view cone; a parented player is seen from any
                // angle.
                if (player.transform.root == player.transform && Mathf.Abs(Vector3.Angle(this.gameObject.transform.forward, ray.direction)) >= 80)
                    return;

                // The first collider hit must be tagged Player, so anything in between blocks
                // detection.
                if (hit.transform.gameObject.tag == "Player")
                {
                    if_find = true;
                    // Set to 1 rather than 0 so no new interval is drawn this frame; control falls
                    // straight through to the attack branch.
                    attack_timer = 1;
                }
                else
                    return;
            }
            else
                return;
        }

        if (if_alive)
        {
            this.gameObject.transform.LookAt(player.transform);

            // A new interval in [attack_min_interval, attack_max_interval) is drawn only right
            // after a reset to 0; for example, min 2, max 4 and NextDouble 0.5 give 3 seconds.
            if (attack_timer == 0)
                attack_interval = (float)random.NextDouble() * (attack_max_interval - attack_min_interval) + attack_min_interval;
            attack_timer += Time.deltaTime;
            if (attack_timer >= attack_interval)
            {
                attack_timer = 0;
                StartCoroutine(HitandRun());
            }

            // While the base layer is in the Melee_Stab state, a ResetPara_coroutine is started on
            // every frame.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Melee_Stab"))
                StartCoroutine(ResetPara_coroutine());
        }
    }
    #endregion

    #region 行为设定
    /// <summary>
    /// 行为：撤退 -> 攻击/特殊行为
    /// </summary>
    IEnumerator HitandRun()
    {
        animator.SetInteger("Animation_int", 0);

        #region 后撤
        agent.enabled = true;
        this.GetComponent<Rigidbody>().isKinematic = true;
        //瞬移到随机的轨迹方向
        Vector3 direction = new Vector3((float)(run_range - random.NextDouble() * run_range * 2), 0, (float)(run_range - random.NextDouble() * run_range * 2));
        // Each of the x and z offsets falls in (-run_range, run_range]; with Enemy_scale 1,
        // run_range is 20 and NextDouble 0.25 gives 20 - 10 = 10. The target's y is 0, not the
        // current height.
        Vector3 pos = new Vector3(this.gameObject.transform.position.x + direction.x, 0, this.gameObject.transform.position.z + direction.z);
        agent.SetDestination(pos);

        // All child renderers are hidden while the agent walks the enemy, so it seems to teleport.
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            renderer.enabled = false;
        }

        audio.PlayOneShot(teleport);
        // The effect is spawned at the enemy, then moved under the root of its hierarchy so it no
        // longer follows the enemy.
        Instantiate(disappear, this.gameObject.transform).transform.SetParent(transform.root);
        // Wherever the agent has got to after run_time scaled by speedfactor is where the enemy
        // reappears.
        yield return new WaitForSeconds(run_time * speedfactor);

        this.GetComponent<Rigidbody>().isKinematic = false;

        Renderer[] renderers2 = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers2)
        {
            renderer.enabled = true;
        }
        #endregion

        agent.enabled = false;

        #region 攻击
        // A one second pause after reappearing comes before Attack picks a move.
        yield return new WaitForSeconds(1);

        yield return Attack();
        #endregion
    }

    /// <summary>
    /// 攻击
    /// </summary>
    protected override IEnumerator Attack()
    {
        // Next(1, 4) returns 1, 2 or 3, so Dance has a one in three chance and Blade two in three.
        int attackID = random.Next(1, 4);
        if (attackID == 1)  //兴奋：跳舞
            yield return Dance();
        else  //歇斯底里：扇形发射飞刃（不重置动作状态，下一轮通过计时器增加间隔时间）
            yield return Blade();
    }

    /// <summary>
    /// 扇形发射飞刃
    /// </summary>
    IEnumerator Blade()
    {
        animator.SetInteger("Animation_int", 0);
        animator.SetInteger("WeaponType_int", 12);
        // Blades leave 0.5 seconds, scaled by speedfactor, after the throw pose is set.
        yield return new WaitForSeconds(0.5f * speedfactor);
        audio.PlayOneShot(blade_throw);
        for (int i = 0; i < childblade; i++)
        {
            // Each copy is made from the blade template under the template's own parent, and is
            // activated only after EnemyFrom and offset are set. With an even count, such as 4 at
            // 5 degrees, the offsets are -7.5, -2.5, 2.5 and 7.5.
            GameObject bladeobj = Instantiate(blade, blade.transform.parent);
            bladeobj.GetComponent<Blade>().EnemyFrom(this);
            // The fan is centred on the player: five blades at 5 degrees give -10 to 10 degrees.
            bladeobj.GetComponent<Blade>().offset = (i - (childblade - 1) / 2f) * offsetangle;
            bladeobj.SetActive(true);
        }
    }

    /// <summary>
    /// 跳舞，结束后重置动作状态
    /// </summary>
    IEnumerator Dance()
    {
        animator.SetInteger("Animation_int", 4);
        // The dance lasts attack_min_interval scaled by speedfactor before ResetPara_coroutine
        // runs.
        yield return new WaitForSeconds(attack_min_interval * speedfactor);
        StartCoroutine(ResetPara_coroutine());
    }
    #endregion

    #region 受击
    /// <summary>
    /// 行为受击判定
    /// </summary>
    public override void Hit(float damage)
    {
        if (!if_alive)
            return;

        // One hit in three (Next(1, 4) == 1) is dodged through Avoid and does no damage.
        if (random.Next(1, 4) == 1)
            StartCoroutine(Avoid());
        else
        {
            // Damage is truncated to int, so 9.9 removes 9 hp; Hit_Coroutine is started even on
            // the hit that calls Die.
            hp -= (int)damage;
            if (hp <= 0)
                Die();
            StartCoroutine(Hit_Coroutine());
        }
    }

    /// <summary>
    /// 折返
    /// </summary>
    IEnumerator Avoid()
    {
        #region 折返
        agent.enabled = true;
        //瞬移到随机的折返方向
        this.GetComponent<Rigidbody>().isKinematic = true;
        // Integer Random.Range(-1, 1) returns -1 or 0, and Mathf.Sign gives 1 for 0, so each axis
        // is plus or minus avoid_range. The target is one of four diagonal points, for example (5,
        // 0, -5) offset at Enemy_scale 1.
        Vector3 direction = new Vector3(Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * avoid_range, 0, Mathf.Sign(UnityEngine.Random.Range(-1, 1)) * avoid_range);
        Vector3 pos = new Vector3(this.gameObject.transform.position.x + direction.x, 0, this.gameObject.transform.position.z + direction.z);
        agent.SetDestination(pos);

        audio.PlayOneShot(teleport);

        // After-images show only for the avoid_time window scaled by speedfactor.
        shadow._OpenAfterImage = true;
        yield return new WaitForSeconds(avoid_time * speedfactor);

        this.GetComponent<Rigidbody>().isKinematic = false;

        shadow._OpenAfterImage = false;
        #endregion

        agent.enabled = false;
    }
    #endregion
}
