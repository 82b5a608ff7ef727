/*
 * Runs a boss that, on a random timer, appears at one of four fixed local poses and pauses two
 * seconds. It then taunts, spawns a field or summons two knights, after which it walks off and
 * hides its model. Update draws the interval and calls Appear, ShowModel and Attack in that order,
 * and every move inside Attack ends by starting Escape. Update shares if_escape with Escape: while
 * it is set, Update drifts the boss forward and its timer does not advance. Damage taken during
 * the current appearance is summed in count, which Appear resets; reaching 150 forces an early
 * Escape. On death the scene's SceneData is told the boss is gone.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 皇帝：不会主动攻击，会在四个方向轮换出现
/// </summary>
public class King : Enemy
{
    #region 素材参数
    /// <summary>
    /// 结界预制体
    /// </summary>
    public GameObject kingfield;
    /// <summary>
    /// 骑士预制体
    /// </summary>
    public GameObject knight;
    /// <summary>
    /// 模型
    /// </summary>
    public GameObject model;
    /// <summary>
    /// 内建身体
    /// </summary>
    public GameObject bodyint;
    /// <summary>
    ///嘲讽音效
    /// </summary>
    public AudioClip laugh;
    /// <summary>
    /// 嘲讽2音效
    /// </summary>
    public AudioClip laugh2;
    /// <summary>
    /// 出场音效
    /// </summary>
    public AudioClip battle;
    /// <summary>
    /// 自身碰撞体集合
    /// </summary>
    private BoxCollider[] colliderlist;
    #endregion

    #region 关卡配置
    /// <summary>
    /// 出现位置的编号（1~4）
    /// </summary>
    private int standposition;
    #endregion

    #region 可调节的参数
    /// <summary>
    /// 位置1
    /// </summary>
    private Vector3 pos1 = new Vector3(0, 8.46f, -8.71f);
    /// <summary>
    /// 位置1的角度
    /// </summary>
    private Vector3 rot1 = new Vector3(0, 180, 0);
    /// <summary>
    /// 位置2
    /// </summary>
    private Vector3 pos2 = new Vector3(0, 0, 0.5f);
    /// <summary>
    /// 位置2的角度
    /// </summary>
    private Vector3 rot2 = new Vector3(0, 0, 0);
    /// <summary>
    /// 位置3
    /// </summary>
    private Vector3 pos3 = new Vector3(11.59f, 8.46f, 2.48f);
    /// <summary>
    /// 位置3的角度
    /// </summary>
    private Vector3 rot3 = new Vector3(0, 90, 0);
    /// <summary>
    /// 位置4
    /// </summary>
    private Vector3 pos4 = new Vector3(-11.59f, 8.46f, 2.48f);
    /// <summary>
    /// 位置4的角度
    /// </summary>
    private Vector3 rot4 = new Vector3(0, -90, 0);
    #endregion

    #region 动作状态
    /// <summary>
    /// 待机时间
    /// </summary>
    private float attack_timer;
    #endregion

    #region 影响行动的场境变量
    /// <summary>
    /// 受击数量
    /// </summary>
    private float count;
    /// <summary>
    /// 是否逃跑中
    /// </summary>
    private bool if_escape;
    #endregion

    #region 生命周期
    protected override void Start()
    {
        base.Start();
        // Every BoxCollider on this object and its children, gathered once.
        colliderlist = GetComponentsInChildren<BoxCollider>();
        // Starts on Animation_int 1 or 2, with bodyint hidden until the first ShowModel.
        animator.SetInteger("Animation_int", random.Next(1, 3));
        bodyint.SetActive(false);
    }

    protected override void Update()
    {
        base.Update();

        if (if_alive)
        {
            if (if_escape)
            {
                // Escape has already turned the boss around, so this moves it 0.001 units per
                // frame away from where it faced; the distance covered depends on frame rate.
                transform.position += transform.forward * 0.001f;
                return;
            }

            // Same interval draw as the Joker: a value in [attack_min_interval,
            // attack_max_interval) right after each reset.
            if (attack_timer == 0)
                attack_interval = (float)random.NextDouble() * (attack_max_interval - attack_min_interval) + attack_min_interval;
            attack_timer += Time.deltaTime;
            if (attack_timer >= attack_interval)
            {
                attack_timer = 0;
                // Appear must come first: Summon reads standposition and KingField copies the pose
                // Appear sets.
                Appear();
                ShowModel();
                StartCoroutine(Attack());
            }
        }
    }
    #endregion

    #region 行为设定
    /// <summary>
    /// 攻击
    /// </summary>
    protected override IEnumerator Attack()
    {
        // A fixed 2 second wait, not scaled by speedfactor.
        yield return new WaitForSeconds(2);

        // A king that died during the wait attacks no more.
        if (!if_alive)
            yield break;

        // Next(1, 4) gives 1, 2 or 3, an equal chance for Sneer, KingField and Summon.
        int attackID = random.Next(1, 4);
        if (attackID == 1)  //起手式：嘲讽（嘲讽后会撤退）
            yield return Sneer();
        else if (attackID == 2) //起手式：法阵
            yield return KingField();
        else    //起手式：召唤（出现一堆骑士攻击）
            yield return Summon();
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

        hp -= (int)damage;
        // count takes the untruncated damage while hp loses only the integer part; for example,
        // three hits of 50.5 lower hp by 150 and bring count to 151.5.
        count += damage;
        // Die is called, but Hit_Coroutine still starts for the killing hit.
        if (hp <= 0)
            Die();
        // Once count passes 150, a hit starts an Escape unless one is already under way.
        if (count >= 150 && !if_escape)
            StartCoroutine(Escape());
        StartCoroutine(Hit_Coroutine());
    }

    /// <summary>
    /// 死亡
    /// </summary>
    protected override IEnumerator Die_Coroutine()
    {
        #region 死亡
        // Colliders are switched off and if_alive is cleared at the start, so Hit and Update stop
        // acting on the dying boss.
        this.GetComponent<Rigidbody>().isKinematic = true;
        BoxCollider[] colliders = this.gameObject.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider collider in colliders)
        {
            collider.enabled = false;
        }
        if_alive = false;
        animator.SetInteger("Animation_int", 0);
        animator.SetBool("Death_b", true);

        // Plays the inherited down clip.
        audio.clip = down;
        audio.Play();
        // Waits 3 seconds, scaled by speedfactor, for the death animation.
        yield return new WaitForSeconds(3 * speedfactor);     //播放死亡动画
        #endregion

        // Needs an object tagged SceneData carrying a SceneData component; if_bossalive is cleared
        // before the boss object is destroyed.
        GameObject.FindWithTag("SceneData").GetComponent<SceneData>().if_bossalive = false;
        Destroy(this.gameObject);
    }
    #endregion

    #region 退场方式
    /// <summary>
    /// 嘲讽后撤退
    /// </summary>
    IEnumerator Sneer()
    {
        animator.SetInteger("Animation_int", random.Next(1, 3));
        audio.PlayOneShot(laugh);
        // Sneer holds 3 seconds, KingField 8 and Summon 3 before each starts Escape.
        yield return new WaitForSeconds(3);
        StartCoroutine(Escape());
    }

    /// <summary>
    /// 放任皇帝出现技能
    /// </summary>
    IEnumerator KingField()
    {
        audio.PlayOneShot(laugh2);
        animator.SetInteger("Animation_int", random.Next(1, 3));
        // The field is created under the boss's parent at the boss's local pose, so it stays
        // behind when the boss moves on.
        GameObject kingfieldobj = Instantiate(kingfield, transform.parent);
        kingfieldobj.transform.localPosition = transform.localPosition;
        kingfieldobj.transform.localRotation = transform.localRotation;
        yield return new WaitForSeconds(8);
        StartCoroutine(Escape());
    }

    /// <summary>
    /// 放任皇帝召唤技能
    /// </summary>
    IEnumerator Summon()
    {
        audio.PlayOneShot(battle);
        animator.SetInteger("Animation_int", random.Next(1, 3));
        // Positions 1 and 2 face along z, so the knights stand 2.5 units to either side on x;
        // positions 3 and 4 face along x, so they go to either side on z.
        if (standposition == 1 || standposition == 2)
        {
            GameObject knightobj1 = Instantiate(knight, transform.parent);
            GameObject knightobj2 = Instantiate(knight, transform.parent);
            knightobj1.transform.localPosition = transform.localPosition + new Vector3(2.5f, 0, 0);
            knightobj2.transform.localPosition = transform.localPosition + new Vector3(-2.5f, 0, 0);
        }
        else
        {
            GameObject knightobj1 = Instantiate(knight, transform.parent);
            GameObject knightobj2 = Instantiate(knight, transform.parent);
            knightobj1.transform.localPosition = transform.localPosition + new Vector3(0, 0, 2.5f);
            knightobj2.transform.localPosition = transform.localPosition + new Vector3(0, 0, -2.5f);
        }
        yield return new WaitForSeconds(3);
        StartCoroutine(Escape());
    }

    /// <summary>
    /// 从一个位置消失
    /// </summary>
    IEnumerator Escape()
    {
        // Speed_f 0.5 plays a walk while Update drifts the boss; it goes back to 0 once the model
        // is hidden.
        animator.SetFloat("Speed_f", 0.5f);
        animator.SetInteger("Animation_int", 0);
        // Turns around: LookAt takes a world point, so the point one unit behind the king.
        transform.LookAt(transform.position - transform.forward);
        // bodyint is hidden at once, while the model stays visible through the one second walk.
        bodyint.SetActive(false);
        if_escape = true;
        yield return new WaitForSeconds(1);
        // After one second the boss vanishes, and clearing if_escape lets Update resume counting
        // toward the next appearance.
        model.SetActive(false);
        animator.SetFloat("Speed_f", 0);
        if_escape = false;
    }

    /// <summary>
    /// 从随机方向进场
    /// </summary>
    private void Appear()
    {
        // Next(1, 5) gives 1 to 4, each pose equally likely; resetting count in every case makes
        // the 150 threshold in Hit apply per appearance.
        switch (random.Next(1, 5))
        {
            case 1:
                transform.localPosition = pos1;
                transform.localRotation = Quaternion.Euler(rot1.x, rot1.y, rot1.z);
                standposition = 1;
                count = 0;
                break;
            case 2:
                transform.localPosition = pos2;
                transform.localRotation = Quaternion.Euler(rot2.x, rot2.y, rot2.z);
                standposition = 2;
                count = 0;
                break;
            case 3:
                transform.localPosition = pos3;
                transform.localRotation = Quaternion.Euler(rot3.x, rot3.y, rot3.z);
                standposition = 3;
                count = 0;
                break;
            case 4:
                transform.localPosition = pos4;
                transform.localRotation = Quaternion.Euler(rot4.x, rot4.y, rot4.z);
                standposition = 4;
                count = 0;
                break;
        }
    }

    /// <summary>
    /// 显示模型
    /// </summary>
    private void ShowModel()
    {
        // Both parts are turned on here; Escape hides them again in two steps, bodyint first and
        // the model a second later.
        model.SetActive(true);
        bodyint.SetActive(true);
    }

    /// <summary>
    /// 隐藏模型
    /// </summary>
    private void OffModel()
    {
        model.SetActive(false);
        bodyint.SetActive(true);
    }
    #endregion
}
