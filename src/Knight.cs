/*
 * Drives a melee enemy that waits until a ray shows it the player, then attacks at random
 * intervals with either a sword wave or a leap. During a leap, its colliders become triggers and
 * it rides an anchor object that iTween moves. If the leaping knight touches the player, it spawns
 * a camera rig holding a scaled copy of itself marked as hanging, and the leaping knight is
 * destroyed. The hanging copy strikes the player every hang_interval seconds until enough device
 * acceleration builds up; it then plays its death and removes the rig.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Knight : Enemy
{
    public GameObject slash;
    public GameObject sword;
    public AudioClip swordclip;

    public GameObject extracam;

    private float fly_distance = 5;
    private float destroytime = 10;
    private float speed = 0.5f;

    private int hang_damage = 10;

    private float dishang_count; //距离王国骑士的hang击打的积累 当累积超过某个值时 挂起的王国骑士就会被处理掉
    private float dishang_max = 25; //最大积累速度 超过这个值就会去掉挂起的王国骑士
    private float accelerate_threshold = 5; // 赋予值可以调整 立即让hang击打短的设备不累加 暂定5

    /// <summary>
    /// Two local poses under the camera rig; Hang picks one of them at random for the hanging copy.
    /// </summary>
    private Vector3 hang_pos2 = new Vector3(-4.210001f, -4.42f, 8.320002f);
    private Vector3 hang_rot2 = new Vector3(-12.9f, -203.232f, 28.78f);
    private Vector3 hang_pos1 = new Vector3(0.5700004f, 5.15f, 11.49f);
    private Vector3 hang_rot1 = new Vector3(-1.4f, -183.026f, 186.38f);
    /// <summary>
    /// Seconds between strikes while hanging, measured with attack_timer.
    /// </summary>
    private float hang_interval = 2;

    //用于区分是否是挂上来的
    private bool if_hang = false;

    /// <summary>
    /// Shared by detection, attack pacing and hanging strikes; a value of exactly 0 tells Update to
    /// draw a new attack interval.
    /// </summary>
    private float attack_timer = 0;
    // The leap's anchor, removed with the knight.
    private GameObject anchor;

    protected override void Start()
    {
        base.Start();
        animator.SetInteger("MeleeType_int", 1);
    }

    protected override void Update()
    {
        base.Update();
        
        // Detection only begins after more than 1 s has accumulated, and every miss returns before
        // any attack logic runs.
        if(!if_find)
        {
            attack_timer += Time.deltaTime;
            if (attack_timer <= 1) return;
            // The ray starts 0.02 units toward the player from the knight's position and aims at
            // the player, with a reach of 10 units.
            Ray ray = new Ray(gameObject.transform.position + 0.02f * Vector3.Normalize(player.transform.position - gameObject.transform.position), Vector3.Normalize(player.transform.position - gameObject.transform.position));
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, 10))
            {
                if(hit.transform.gameObject.tag == "Player")
                {
                    // When the player has no parent, a player at 80 degrees or more from the
                    // knight's facing is not spotted, so this works as a field-of-view limit.
                    if (player.transform.root == player.transform && Mathf.Abs(Vector3.Angle(gameObject.transform.forward, ray.direction)) >= 80)
                        return;
                    if_find = true;
                    // A new interval is drawn only when the timer is 0, so the first attack after
                    // spotting uses whatever attack_interval already holds.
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
                // For example, with a minimum of 2, a maximum of 4 and NextDouble returning 0.5,
                // the interval is 0.5 * 2 + 2 = 3 s.
                attack_interval = (float)random.NextDouble() * (attack_max_interval - attack_min_interval) + attack_min_interval;
            }
            attack_timer += Time.deltaTime;
            if (attack_timer >= attack_interval)
            {
                attack_timer = 0;
                StartCoroutine(Attack());
            }
            
            if(animator.GetCurrentAnimatorStateInfo(0).IsName("Melee_OneHanded"))
            {
                // This is started on every frame that the melee state is playing, so several of
                // these coroutines can overlap.
                StartCoroutine(ResetPara_coroutine());
            }
        }

        if (if_hang)
        {
            animator.SetInteger("Animation_int", 0);

            Vector3 acceleration = Sensor.linearAcceleration;
            //判断过载加速度补偿作用
            if (acceleration.magnitude > accelerate_threshold)
            {
                // Only acceleration above the threshold counts, weighted by frame time; a steady
                // magnitude of 10 adds 10 per second, so it passes 25 after about 2.5 s.
                dishang_count += Time.deltaTime * Sensor.linearAcceleration.magnitude;
            }

            if(dishang_count > dishang_max)
            {
                // HangDie_Coroutine clears if_hang before its first wait, so this branch stops and
                // the death starts only once.
                HangDie();
            }

            if(attack_timer >= hang_interval)
            {
                // The sword is shown here before each hanging strike.
                sword.SetActive(true);
                StartCoroutine(HangAttack());
                attack_timer = 0;
            }
            attack_timer += Time.deltaTime;
        }
    }

    protected override IEnumerator Attack()
    {
        // Next(1, 3) returns 1 or 2, so each attack is picked with equal chance.
        int attack_type = random.Next(1, 3);
        switch(attack_type)
        {
            case 1:
                yield return Swordwave();
                break;
            case 2:
                yield return Fly();
                break;
        }
    }

    IEnumerator Swordwave()
    {
        animator.SetInteger("Animation_int", 0);
        animator.SetInteger("WeaponType_int", 12);
        
        audio.clip = swordclip;
        audio.Play();
        
        yield return new WaitForSeconds(0.7f * speedfactor);
        // The slash is parented where the sword's parent is.
        GameObject slashobj = Instantiate(slash, sword.transform.parent);
        slashobj.GetComponentInChildren<Bullet>().EnemyFrom(this);
    }

    IEnumerator Fly()
    {
        //animation
        if_alive = false;
        // The knight is kinematic and its colliders become triggers during the leap, so touching
        // the player raises OnTriggerEnter instead of a physical collision.
        GetComponent<Rigidbody>().isKinematic = true;
        BoxCollider[] boxsarr = GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < boxsarr.Length; i++)
        {
            boxsarr[i].isTrigger = true;
        }
        animator.SetInteger("Animation_int", 0);
        animator.SetFloat("Speed_f", 1f);
        animator.SetBool("Jump_b", true);
        animator.speed = 0.5f;
        // This is the unit direction toward the player scaled by fly_distance; a direction of (0,
        // 0, 1) gives (0, 0, 5).
        Vector3 targetpos = fly_distance * Vector3.Normalize(player.transform.position - this.gameObject.transform.position);
        anchor = new GameObject();
        anchor.transform.position = this.gameObject.transform.position;
        anchor.transform.rotation = this.gameObject.transform.rotation;
        // The knight keeps its world pose as a child of the anchor, so moving the anchor carries
        // the knight along.
        this.gameObject.transform.SetParent(anchor.transform, true);
        yield return new WaitForSeconds(1f * speedfactor);
        iTween.MoveTo(anchor, iTween.Hash("position", targetpos, "speed", speed, "easetype", "linear", "looktarget", targetpos));
        StartCoroutine(FlyEnd());
    }

    IEnumerator FlyEnd()
    {
        // A leap that never reaches the player counts as a kill after destroytime seconds;
        // destroying the knight earlier also stops this coroutine.
        yield return new WaitForSeconds(destroytime);
        GameObject.FindWithTag("SceneData").GetComponent<SceneData>().killed_enemy += 1;
        Destroy(this.gameObject);
        Destroy(anchor);
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Hang either damages the player or clones this knight into a hanging copy, and the
            // copy outlives the destroy below.
            Hang();
            // The flying original is removed with its anchor; the hanging copy made in Hang takes
            // over.
            Destroy(gameObject);
            Destroy(anchor);
        }
    }

    IEnumerator HangAttack()
    {
        animator.SetInteger("WeaponType_int", 12);
        yield return new WaitForSeconds(0.8f);
        player.GetComponent<Player>().Hit(hang_damage);
        animator.SetInteger("WeaponType_int", 0);
    }

    void Hang()
    {
        // When a rig is already present, a second knight that lands only deals hang_damage and
        // does not hang.
        if(GameObject.FindWithTag("ExtraCamera") != null)
        {
            player.GetComponent<Player>().Hit(hang_damage);
        }
        else
        {
            GameObject EC = Instantiate(extracam);
            // The clone is a child of the rig, so the hang poses below are local to the camera.
            GameObject knightobj = Instantiate(this.gameObject, EC.transform);
            // Only the copy is marked as hanging, which switches its Update to the hanging branch.
            knightobj.GetComponent<Knight>().if_hang = true;
            knightobj.GetComponent<Rigidbody>().isKinematic = true;
            BoxCollider[] boxsarr = knightobj.GetComponentsInChildren<BoxCollider>();
            for (int i = 0; i < boxsarr.Length; i++)
            {
                boxsarr[i].enabled = false;
            }
            knightobj.layer = 9;
            // The true argument also includes inactive children, so the whole clone moves to layer
            // 9.
            Transform[] TransformArr = knightobj.GetComponentsInChildren<Transform>(true);
            foreach(Transform t in TransformArr)
            {
                t.gameObject.layer = 9;
            }
            knightobj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            switch(random.Next(1, 3))
            {
                case 1:
                    knightobj.transform.localPosition = hang_pos1;
                    knightobj.transform.localRotation = Quaternion.Euler(hang_rot1);
                    break;
                case 2:
                    knightobj.transform.localPosition = hang_pos2;
                    knightobj.transform.localRotation = Quaternion.Euler(hang_rot2);
                    break;
            }
            
        }
    }

    public void HangDie()
    {
        StartCoroutine(HangDie_Coroutine());
    }

    protected IEnumerator HangDie_Coroutine()
    {
        if_hang = false;
        GetComponent<Rigidbody>().isKinematic = false;
        animator.SetInteger("Animation_int", 0);
        animator.SetBool("Death_b", true);
        audio.clip = down;
        audio.Play();
        yield return new WaitForSeconds(3 * speedfactor);
        GameObject.FindWithTag("SceneData").GetComponent<SceneData>().killed_enemy += 1;
        // Destroying the parent rig also removes this knight, since the knight is the rig's child.
        Destroy(this.gameObject.transform.parent.gameObject);
    }
}
