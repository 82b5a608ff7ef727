using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Woman : Enemy {
	protected NavMeshAgent agent;
	public float run_time = 2;
	public float run_range { get { return Enemy_scale *20; }}
	public GameObject grenade, bow, arrow;
	public AudioClip bow_shoot, grenade_throw;
	public AudioClip[] m_FootstepSounds;
	bool if_run;
	float attack_timer;
	protected override void Start() {
		base.Start();
		agent=GetComponent<NavMeshAgent>();
	}
	protected override void Update() {
		base.Update();
		if(!if_find){
			// wait for 1 second before first attack
			attack_timer+=Time.deltaTime;
			if(attack_timer<=1) return;
			// front of enemy not player but will sense means find enemy
			Ray ray=new Ray(gameObject.transform.position+0.02f*Vector3.Normalize(player.transform.position-gameObject.transform.position), Vector3.Normalize(player.transform.position-gameObject.transform.position));
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit,10)){
				if(hit.transform.gameObject.tag=="Player"){
					// if player is VR, head rotation should be restricted
					if(player.transform.root==player.transform && Mathf.Abs(Vector3.Angle(gameObject.transform.forward,ray.direction))>=80)
						return;
					if_find=true;
					// Starting at 1 rather than 0 keeps the current attack_interval for the first
					// cycle instead of drawing a new one.
					attack_timer=1;
				}	//find player, start attack.
				else return;	//can not see player
			}
			else return;
		}
		if(if_alive){
			if(!if_run)
				gameObject.transform.LookAt(player.transform);
			else {
				//run_sound
				if(!audio.isPlaying){
					// Index 0 is never drawn; it holds the clip just played, so no footstep plays
					// twice in a row. Needs at least two clips.
					int n=Random.Range(1, m_FootstepSounds.Length);
					audio.clip=m_FootstepSounds[n];
					audio.Play();
					//swap clip[n] with clip[0]
					m_FootstepSounds[n]=m_FootstepSounds[0];
					m_FootstepSounds[0]=audio.clip;
				}
			}

			// calcate when to attack
			if(attack_timer==0)
				attack_interval=(float)(random.NextDouble()*(attack_max_interval-attack_min_interval)+attack_min_interval);
			attack_timer+=Time.deltaTime;
			if(attack_timer>=attack_interval){
				// Zero makes the next frame draw a fresh random interval.
				attack_timer=0;
				StartCoroutine(HitandRun());
			}

			if(animator.GetCurrentAnimatorStateInfo(0).IsName("BowShoot")||animator.GetCurrentAnimatorStateInfo(0).IsName("GrenadeThrow"))
				StartCoroutine(ResetPara_coroutine()); //make sure After attack(bow/grenade), reset parameter active in ResetPara_time

			if(animator.GetInteger("WeaponType_int")==0)	//if state is punch when all animation in Attack is done
				if(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")){
					bow.SetActive(false);
					grenade.SetActive(false);
				}
		}
	}
	// different attack
	protected override IEnumerator Attack() {
		// two ways: shoot bow; throw grenade
		switch(random.Next(1,3)){
			case 1:
			yield return Bow();
			break;
			case 2:
			yield return Grenade();
			break;
			default:
			break;
		}
	}
	IEnumerator Bow() {
		// after this, will shoot
		animator.SetInteger("Animation_int",0);
		animator.SetInteger("WeaponType_int", 11);
		bow.SetActive(true);
		//make bullet
		GameObject bullet=Instantiate(arrow,arrow.transform.parent);
		bullet.SetActive(true);
		bullet.GetComponent<Bullet>().EnemyFrom(this);
		// speedfactor seconds after animator, bow will shoot
		yield return new WaitForSeconds(speedfactor);
		animator.SetBool("Reload_b", true);
		animator.SetBool("Shoot_b", true);
		audio.clip=bow_shoot;
		audio.Play();
	}
	IEnumerator Grenade() {
		animator.SetInteger("Animation_int",0);
		GameObject bullet=Instantiate(grenade, grenade.transform.parent);
		bullet.SetActive(true);
		bullet.GetComponent<Bullet>().EnemyFrom(this);
		yield return new WaitForSeconds(speedfactor);

		animator.SetInteger("WeaponType_int",10);
		audio.clip=grenade_throw;
		audio.Play();
	}
	IEnumerator HitandRun() {
		animator.SetFloat("Speed_f",1);
		animator.SetInteger("Animation_int", 0);
		if_run=true;
		agent.enabled=true;
		// Kinematic while the agent drives movement, so physics forces do not also move her.
		// Restored after the run.
		GetComponent<Rigidbody>().isKinematic=true;

		// Each axis offset lies in (-run_range, run_range]. With Enemy_scale 0.5 that is up to 10
		// units either way. Height is set to 0.
		Vector3 posvec=new Vector3((float)(run_range-random.NextDouble()*run_range*2),0,(float)(run_range-random.NextDouble()*run_range*2));
		Vector3 dest=new Vector3(gameObject.transform.position.x+posvec.x, 0, gameObject.transform.position.z+posvec.z);
		gameObject.transform.LookAt(dest);
		agent.SetDestination(dest);

		// Run length scales with speedfactor, e.g. 2 × 1.5 = 3 seconds.
		yield return new WaitForSeconds(run_time*speedfactor);
		animator.SetFloat("Speed_f",0);

		GetComponent<Rigidbody>().isKinematic=false;
		if_run=false;
		agent.enabled=false;

		yield return Attack();
	}
}
