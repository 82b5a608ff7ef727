using UnityEngine;

public class Data1_1 : SceneData
{
    
    /// <summary>
    /// The only spawn area for this stage.
    /// </summary>
    EnemyArea a1 = new EnemyArea(-30d, 0d, 0d, 35d, 8f);

    // Start is called before the first frame update
    void Start()
    {
        // The generate rule indexes area, so it needs an entry before the first spawn.
        area.Add(a1);
    }
}
