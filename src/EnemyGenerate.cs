using UnityEngine;

/// <summary>
/// Base of the stages' spawn rules; it sits beside the stage's SceneData.
/// </summary>
public abstract class EnemyGenerate : MonoBehaviour
{
    public GameObject generate_eff;

    protected SceneData scenedata;
    protected float timer;

    protected virtual void Start()
    {
        scenedata = GetComponent<SceneData>();
    }

    protected abstract void Update();
}
