// Plain stand-in of Unity's scene management: scenes are builders the host registers by name; loads happen at the start of a frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        /// <summary>
        /// Only the name is kept here, unlike Unity's Scene, which also has a build index, a path
        /// and a loaded state.
        /// </summary>
        public string name { get; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> s_loading = new List<AsyncOperation>();
        static string s_next;
        static Scene s_active = new Scene("");

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Stand-in only: the builder that creates a scene's objects when it is loaded.</summary>
        public static void RegisterScene(string name, Action build) { s_builders[name] = build; }

        public static Scene GetActiveScene() { return s_active; }

        /// <summary>Loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { s_next = sceneName; }

        /// <summary>Progress climbs to 0.9 over three seconds of real time, then the scene loads once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!s_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not registered.");
                return null;
            }
            AsyncOperation op = new AsyncOperation { m_scene = sceneName };
            s_loading.Add(op);
            return op;
        }

        /// <summary>Stand-in only: loads at once (the host's first scene, tests).</summary>
        public static void LoadSceneNow(string sceneName) { Load(sceneName); }

        internal static void Update()
        {
            if (s_next != null)
            {
                string n = s_next;
                s_next = null;
                Load(n);
            }
            foreach (AsyncOperation op in s_loading.ToArray())
            {
                // Progress rises by a fixed 0.3 per second of EngineLoop.FrameTime and reaches 0.9
                // after three seconds, unlike Unity, where it follows the real loading work.
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f * EngineLoop.FrameTime);
                else if (op.allowSceneActivation)
                {
                    s_loading.Remove(op);
                    Load(op.m_scene);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        internal static void ResetState()
        {
            s_builders.Clear();
            s_loading.Clear();
            s_next = null;
            s_active = new Scene("");
            sceneLoaded = null;
            activeSceneChanged = null;
        }

        static void Load(string name)
        {
            Action build;
            if (!s_builders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
                return;
            }
            Scene old = s_active;
            EngineLoop.UnloadScene();
            s_active = new Scene(name);
            EngineLoop.BuildScene(build);
            // Each load replaces the previous scene and reports LoadSceneMode.Single, because this
            // stub offers no additive load, which Unity has.
            Raise(sceneLoaded, h => ((UnityAction<Scene, LoadSceneMode>)h)(s_active, LoadSceneMode.Single));
            Raise(activeSceneChanged, h => ((UnityAction<Scene, Scene>)h)(old, s_active));
        }

        static void Raise(Delegate handlers, Action<Delegate> call)
        {
            if (handlers == null) return;
            foreach (Delegate h in handlers.GetInvocationList())
            {
                try { call(h); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }
    }
}
