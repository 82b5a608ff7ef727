// Stand-in for the weapon asset: the ammunition and melee settings that the game reads.
using UnityEngine;

public class ArmControllerScript : MonoBehaviour
{
    public class shootSettings
    {
        /// <summary>Magazine size.</summary>
        public int ammo = 30;
    }

    public class meleeSettings
    {
        public bool isMeleeWeapon;
    }

    public int currentAmmo = 30;
    public shootSettings ShootSettings = new shootSettings();
    public meleeSettings MeleeSettings = new meleeSettings();
}
