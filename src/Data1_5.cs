/*
 * Adds four EnemyArea regions to the inherited area list when the scene starts, so a spawn rule
 * drawing from that list can choose any of them.
 */
using UnityEngine;

public class Data1_5 : SceneData
{
    
    EnemyArea a1 = new EnemyArea(-55d, 7d, -68d, 3d, 10f);
    EnemyArea b1 = new EnemyArea(-40d, -7d, -1d, -1d, 10f);
    EnemyArea b2 = new EnemyArea(-0.5d, -0.5d, -60d, -7d, 10f);
    EnemyArea b3 = new EnemyArea(-20d, -7d, -67d, -67d, 10f);

    // Start is called before the first frame update
    void Start()
    {
        area.Add(a1);
        area.Add(b1);
        area.Add(b2);
        area.Add(b3);
    }
}
