/// <summary>
/// The weapons' names, in the order of the flags of the stored weapon string.
/// </summary>
public static class Tips
{
    public static readonly string[] name =
    {
        "Pistol", "Knife", "Shotgun", "Bow", "SMG", "Grenade", "Rifle", "Axe", "Sniper", "Launcher", "Minigun"
    };
}
