// Stand-in for the Unity engine (not the real engine): time, logging, the application, the screen,
// input a host sets, and plain rendering and audio components that only keep their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }
        internal static void LevelLoaded() => timeSinceLevelLoad = 0;
        internal static void Reset() { time = unscaledTime = deltaTime = timeSinceLevelLoad = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        /// <summary>
        /// Writes to standard output with a "Warning: " prefix in the text, where Unity keeps the
        /// message as is and marks its log type; the context overloads drop the context object.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        static string dataPath;
        /// <summary>Where the save goes; by default ~/.local/share/MonsterCity, and a host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MonsterCity");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }
        /// <summary>
        /// Settable and Android by default, where Unity's is read-only and reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
    }

    public struct Resolution { public int width, height; }

    /// <summary>The device screen; a host may set its size and safe area.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static Rect safeArea { get; set; } = new Rect(0, 0, 1920, 1080);
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public enum KeyCode { None, E, R, LeftShift }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public TouchPhase phase; public Vector2 position, deltaPosition; }

    /// <summary>Keys, axes and touches as a host sets them.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetTouches(params Touch[] current) => touches = current;
        internal static void Reset() { keys.Clear(); axes.Clear(); touches = new Touch[0]; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        /// <summary>
        /// Unity takes the first enabled camera tagged MainCamera; this checks only the object's
        /// activity and tag, not the component's enabled flag.
        /// </summary>
        public static Camera main => EngineHost.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
        public static Color ambientLight { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var f in source.floats) floats[f.Key] = f.Value;
            foreach (var c in source.colors) colors[c.Key] = c.Value;
        }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color v) ? v : default;
    }

    /// <summary>Like Unity, material and materials hand out this renderer's own copies of the
    /// shared materials on first use.</summary>
    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        bool instanced;
        public Material[] materials
        {
            get
            {
                if (!instanced) { sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray(); instanced = true; }
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class AudioClip : Object
    {
        /// <summary>
        /// Only the name is kept; Unity uses the length, channel and frequency arguments to size
        /// the clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    /// <summary>There is no sound device: a source records what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public int oneShotCount;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => oneShotCount++;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
