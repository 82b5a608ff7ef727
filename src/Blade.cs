using UnityEngine;

/// <summary>
/// A thrown blade: a Bullet whose course is turned by offset degrees about the up axis, so that
/// several make a fan.
/// </summary>
public class Blade : Bullet
{
    public float offset;

    protected override void StartBullet()
    {
        base.StartBullet();
        direction = Quaternion.Euler(0, offset, 0) * direction;
        transform.LookAt(transform.position + direction);
    }
}
