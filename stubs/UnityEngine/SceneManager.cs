// Stand-in for the Unity engine (not the real engine): scene loading. Scenes are not written, so a
// load destroys what DontDestroyOnLoad does not keep, makes the named scene active and tells the
// host through sceneLoaded, which builds that scene's objects itself.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static Scene active;
        static string pending;
        static AsyncOperation loading;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>As in Unity, the scene changes at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        /// <summary>Progress grows by 0.3 a frame; the frame after it reaches 1 the scene loads.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            loading = new AsyncOperation();
            loadingName = sceneName;
            return loading;
        }

        static string loadingName;

        internal static void Tick()
        {
            if (loading != null)
            {
                if (loading.progress >= 1)
                {
                    AsyncOperation op = loading;
                    loading = null;
                    Load(loadingName);
                    op.isDone = true;
                }
                else loading.progress = Math.Min(1, loading.progress + 0.3f);
            }
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
            }
        }

        static void Load(string name)
        {
            foreach (GameObject go in EngineHost.LiveObjects().Where(g => g.transform.parent == null && !g.keep))
                Object.Destroy(go);
            EngineHost.DestroyDue();
            active = new Scene { name = name };
            Time.LevelLoaded();
            Debug.Log("Scene loaded: " + name);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = default;
            pending = loadingName = null;
            loading = null;
            sceneLoaded = null;
        }
    }
}
