using UnityEngine;

/// <summary>
/// The AR camera. While the shoot button holds if_shoot, it fires the current weapon along its
/// forward at a steady rate.
/// </summary>
public class Player : MonoBehaviour
{
    public int hp = 100;
    public int score;
    public GameObject[] weapon;
    public int weapon_type;
    public bool if_shoot;

    private float shoot_interval = 0.2f;
    private float shoot_damage = 10f;
    private float shoot_range = 20f;
    private float shoot_timer;

    void Update()
    {
        shoot_timer += Time.deltaTime;
        if (!if_shoot || shoot_timer < shoot_interval)
            return;
        shoot_timer = 0;

        // A gun spends a round a shot; an empty one reloads instead of firing.
        ArmControllerScript arm = weapon[weapon_type].GetComponent<ArmControllerScript>();
        if (!arm.MeleeSettings.isMeleeWeapon)
        {
            if (arm.currentAmmo <= 0)
            {
                arm.currentAmmo = arm.ShootSettings.ammo;
                return;
            }
            arm.currentAmmo--;
        }

        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out hit, shoot_range))
        {
            Enemy enemy = hit.transform.GetComponentInParent<Enemy>();
            if (enemy != null)
                enemy.Hit(shoot_damage);
        }
    }

    public void Hit(float damage)
    {
        hp -= (int)damage;
    }
}
