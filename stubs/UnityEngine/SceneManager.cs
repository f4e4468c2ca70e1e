// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene): a scene load destroys the scene's objects and runs the host's builder for that name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;
        public string name => m_Name;
        public int buildIndex => m_Index;
    }

    public static class SceneManager
    {
        private static readonly List<string> names = new List<string>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static Scene active = new Scene { m_Index = -1 };
        private static string pending;

        /// <summary>Host: the builder that makes the scene's objects; the build index is the registration order.</summary>
        public static void RegisterBuilder(string sceneName, Action build)
        {
            if (!names.Contains(sceneName))
            {
                names.Add(sceneName);
            }
            builders[sceneName] = build;
        }
        internal static void Clear() { names.Clear(); builders.Clear(); active = new Scene { m_Index = -1 }; pending = null; }

        public static Scene GetActiveScene() => active;

        /// <summary>The load happens at the end of the current (or next) frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = sceneName;
        }

        /// <summary>End of frame: destroy the scene's objects (not DontDestroyOnLoad ones), run the builder, then wake the new objects.</summary>
        internal static void RunPendingLoad()
        {
            if (pending == null)
            {
                return;
            }
            var name = pending;
            pending = null;
            foreach (var go in EngineLoop.SceneObjects.Where(g => g.transform.parentInternal == null && !g.dontDestroyOnLoad).ToList())
            {
                EngineLoop.DestroyNow(go);
            }
            active = new Scene { m_Name = name, m_Index = names.IndexOf(name) };
            var made = new List<GameObject>();
            var outer = EngineLoop.deferred;
            EngineLoop.deferred = made;
            try { builders[name](); }
            finally { EngineLoop.deferred = outer; }
            EngineLoop.WakeDeferred(made);
        }
    }
}
