// Stand-in for UnityEngine (misc): Color, Color32, Debug, Time, Application, Screen, SystemInfo, LayerMask, inspector attributes.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
        public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    [Serializable]
    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Logged lines are printed.</summary>
        private static void Write(LogType t, object m)
        {
            string s = m == null ? "Null" : m.ToString();
            // Messages go to standard output, prefixed with the log type unless it is Log, instead
            // of to Unity's console and log file.
            Console.WriteLine(t == LogType.Log ? s : t + ": " + s);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Time
    {
        internal static double timeD, unscaledTimeD;
        public static float time => (float)timeD;
        public static float timeScale { get; set; } = 1f;
        /// <summary>One frame is one fixed step: deltaTime == fixedDeltaTime * timeScale.</summary>
        public static float deltaTime => EngineLoop.FrameTime * timeScale;
        public static float unscaledDeltaTime => EngineLoop.FrameTime;
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            unscaledTimeD += EngineLoop.FrameTime;
            timeD += EngineLoop.FrameTime * timeScale;
            frameCount++;
        }
        internal static void Reset() { timeD = unscaledTimeD = 0; timeScale = 1; frameCount = 0; }
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }
    public enum ThreadPriority { Normal = 2, High = 4 }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>True once Quit() was called; the host ends its loop.</summary>
        public static bool quitRequested { get; internal set; }
        public static void Quit()
        {
            quitRequested = true;
            EngineLoop.Broadcast("OnApplicationQuit", null);
        }
        [Obsolete] public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// Settable here with a 1920 by 1080 default, while Unity's width and height are read-only
        /// and report the real screen.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string here, while Unity returns an identifier of the actual device.
        /// </summary>
        public static string deviceUniqueIdentifier => "local-device-0001";
    }

    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        [SerializeField] private int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
        /// <summary>Only the built-in layers have names here; others give -1.</summary>
        public static int NameToLayer(string name) => name == "" ? -1 : Array.IndexOf(builtin, name);
    }

    // Inspector attributes: no behaviour outside the editor, except SerializeField (read by Instantiate/JsonUtility).
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These constructors discard their arguments, whereas Unity's attributes keep them in public
    /// fields such as header, height, min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
    /// <summary>AddComponent adds the named components first when missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

// Namespaces the game imports without using a member of them.
namespace UnityEngine.AI
{
    public class NavMeshAgent : UnityEngine.Behaviour { }
}
namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser { }
}
