using UnityEngine;

public class Data1_4 : SceneData
{

    /// <summary>
    /// The only spawn area for this stage.
    /// </summary>
    private EnemyArea a1 = new EnemyArea(-52d, 0d, 0d, 48d, 15f);

    // Start is called before the first frame update
    void Start()
    {
        // Must be added before the generate rule indexes area.
        area.Add(a1);
    }
}
