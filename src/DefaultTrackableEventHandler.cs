using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Vuforia's trackable event handler; the game uses it to change scenes.
/// </summary>
public class DefaultTrackableEventHandler : MonoBehaviour
{
    public static void ChangeScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
