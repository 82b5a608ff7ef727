/*
 * Once Vuforia has started, sets Unity's target frame rate to the renderer's recommended rate,
 * logging and assigning it only when the current target differs; Start registers that callback.
 */
using Vuforia;

public class FrameRateSettings : UnityEngine.MonoBehaviour
{
    #region UNITY_MONOBEHAVIOUR_METHODS

    void Start()
    {
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
    }

    #endregion // UNITY_MONOBEHAVIOUR_METHODS

    #region PRIVATE_METHODS

    void OnVuforiaStarted()
    {
        int recFPS = VuforiaRenderer.Instance.GetRecommendedFps();
        if (UnityEngine.Application.targetFrameRate != recFPS)
        {
            UnityEngine.Debug.Log("Setting frame rate to " + recFPS + "fps");
            UnityEngine.Application.targetFrameRate = recFPS;
        }
    }

    #endregion // PRIVATE_METHODS
}
