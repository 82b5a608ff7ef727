// Stand-in for the Vuforia AR camera SDK: the started callbacks and the recommended frame rate.
using System;
using System.Collections.Generic;

namespace Vuforia
{
    public class VuforiaARController
    {
        public static VuforiaARController Instance { get; internal set; } = new VuforiaARController();
        readonly List<Action> started = new List<Action>();

        /// <summary>The callback runs on the first frame after it is registered.</summary>
        public void RegisterVuforiaStartedCallback(Action callback) => started.Add(callback);

        internal void RunStarted()
        {
            Action[] now = started.ToArray();
            started.Clear();
            foreach (Action callback in now) callback();
        }
    }

    public class VuforiaRenderer
    {
        public static VuforiaRenderer Instance { get; internal set; } = new VuforiaRenderer();
        /// <summary>The device's frame rate, a setting.</summary>
        public int device_fps = 60;

        public int GetRecommendedFps() => device_fps;
    }
}
