// EngineHost: the few members that the host program (example/ or a test) needs and Unity lacks:
// step frames, set input, register scene builders, reset. Part of the engine stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The real duration of one frame, in seconds.</summary>
        public static float FrameStep
        {
            get { return Time.FrameStep; }
            set { Time.FrameStep = value; }
        }

        /// <summary>The builder creates the scene's objects when SceneManager loads the scene.</summary>
        public static void RegisterScene(string sceneName, Action builder) { SceneBuilders[sceneName] = builder; }

        public static void Step() { Runtime.Step(); }

        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++) Runtime.Step();
        }

        /// <summary>Runs frames for this many seconds of real (unscaled) time.</summary>
        public static void RunSeconds(float seconds) { Frames(Mathf.CeilToInt(seconds / Time.FrameStep - 0.001f)); }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held && Input.Held.Add(key)) Input.Down.Add(key);
            if (!held && Input.Held.Remove(key)) Input.Up.Add(key);
        }

        /// <summary>Characters typed before the next frame ends.</summary>
        public static void Type(string text) { Input.inputString += text; }

        public static void SetAxis(string axisName, float value) { Input.Axes[axisName] = value; }

        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }

        /// <summary>The player quits: every behaviour gets OnApplicationQuit.</summary>
        public static void Quit()
        {
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>()) Messages.Send(behaviour, "OnApplicationQuit");
        }

        /// <summary>
        /// Destroys every object and clears time, input, scenes and loaded resources; the random
        /// generator starts again from the same seed.
        /// </summary>
        public static void Reset()
        {
            Runtime.Reset();
            Time.Reset();
            Random.InitState(0);
            Input.Held.Clear();
            Input.EndFrame();
            Input.Axes.Clear();
            SceneManagement.SceneManager.Reset();
            SceneBuilders.Clear();
            Resources.Cache.Clear();
            Physics.Reset();
            PlayerPrefs.Reload();
            QuitRequested = false;
        }
    }
}
