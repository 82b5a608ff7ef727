using UnityEngine;

/// <summary>
/// A spawn area in the enemy parent's space: x in [x1, x2], z in [z1, z2], at height y.
/// </summary>
public class EnemyArea
{
    private double x1, x2, z1, z2;
    private float y;

    public EnemyArea(double x1, double x2, double z1, double z2, float y)
    {
        this.x1 = x1;
        this.x2 = x2;
        this.z1 = z1;
        this.z2 = z2;
        this.y = y;
    }

    public Vector3 RandomPos()
    {
        return new Vector3(Random.Range((float)x1, (float)x2), y, Random.Range((float)z1, (float)z2));
    }
}
