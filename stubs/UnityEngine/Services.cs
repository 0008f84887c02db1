// Stand-in for UnityEngine's services and scene components: Application, Debug, PlayerPrefs, JsonUtility, Camera, Light, Renderer, RenderSettings, QualitySettings, Animator, AudioSource; plus Umeng, Bugly and the Android bridge (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.Rendering;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsEditor
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXEditor : RuntimePlatform.LinuxEditor;
        /// <summary>
        /// Fixed at true. Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Fixed value. Unity reports the device's actual connection state, including NotReachable
        /// when offline.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "BlackHole");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static SystemLanguage systemLanguage
        {
            get
            {
                string n = CultureInfo.CurrentUICulture.Name;
                // Unity can return any of many SystemLanguage values. Here every non-Chinese UI
                // culture reads as English. Chinese cultures are split by region or script between
                // ChineseTraditional and ChineseSimplified, and Chinese itself is never returned.
                if (!n.StartsWith("zh")) return SystemLanguage.English;
                return n.Contains("TW") || n.Contains("HK") || n.Contains("MO") || n.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        static void Write(string prefix, object message)
        {
            if (unityLogger.logEnabled) Console.Error.WriteLine(prefix + (message ?? "Null"));
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("[warning] ", message);
        public static void LogError(object message) => Write("[error] ", message);
        /// <summary>
        /// Does nothing. Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
    }

    public static class PlayerPrefs
    {
        internal sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        internal static Store prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Prefs => prefs ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        public static void SetString(string key, string value)
        {
            Prefs.ints.Remove(key);
            Prefs.strings[key] = value;
            // Writes the whole store to disk on every SetString. Unity keeps changes in memory
            // until Save or quit.
            Save();
        }
        public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } },
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
        };

        // Unity's rules: public and [SerializeField] fields only (no properties), missing JSON fields keep the constructor's values
        static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (FieldInfo f in Serialization.Fields(info.Type).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)))
            {
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
            if (info.CreateObject == null && (info.Type.IsValueType || info.Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null))
                info.CreateObject = () => Activator.CreateInstance(info.Type, true);
        }

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }

    public class Camera : Behaviour
    {
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((l.x / (l.z * tanHalf * aspect) + 1f) * 0.5f, (l.y / (l.z * tanHalf) + 1f) * 0.5f, l.z);
        }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        [field: SerializeField] public LightShadows shadows { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        bool instanced;
        [field: SerializeField] public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material[] sharedMaterials
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                return m_Materials.ToArray();
            }
            set => m_Materials = value.ToArray();
        }
        public Material[] materials
        {
            get
            {
                if (!instanced) m_Materials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
                instanced = true;
                return m_Materials.ToArray();
            }
            set { m_Materials = value.ToArray(); instanced = true; }
        }
        public Material material { get => materials[0]; set => materials = new[] { value }; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    }

    public class Animator : Behaviour
    {
        // Stand-in only: the state last played, for the host and tests to read.
        [field: SerializeField] public string CurrentState { get; set; } = "";
        /// <summary>
        /// Only records the state name, which CrossFade also does. Unlike Unity, no animation is
        /// evaluated and the transform is never moved.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => CurrentState = stateName;
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => CurrentState = stateName;
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets a flag. Unlike Unity, no sound is produced and isPlaying stays true past the
        /// clip's end.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject() { }
        public AndroidJavaObject(string className, params object[] args) => throw NotHere();
        internal static Exception NotHere() => new NotSupportedException("The Android Java bridge is not available here.");
        public void Call(string methodName, params object[] args) => throw NotHere();
        public T Call<T>(string methodName, params object[] args) => throw NotHere();
        public void CallStatic(string methodName, params object[] args) => throw NotHere();
        public T CallStatic<T>(string methodName, params object[] args) => throw NotHere();
        public T GetStatic<T>(string fieldName) => throw NotHere();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw NotHere();
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId) => Console.WriteLine("[umeng] " + eventId);
        public static void Event(string eventId, string label) => Console.WriteLine($"[umeng] {eventId} {label}");
    }
}

public static class BuglyAgent
{
    /// <summary>
    /// Empty: no exception handler is installed.
    /// </summary>
    public static void EnableExceptionHandler() { }
}
