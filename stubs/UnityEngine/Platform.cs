// Stand-in for Unity's platform services: Application, Screen, SystemInfo, Time, Input, Debug, PlayerPrefs, Resources, JsonUtility, attributes and UnityException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        private static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "EmpirePenguins");

        // Host-settable: the folder the save file and PlayerPrefs live in.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set
            {
                s_PersistentDataPath = value;
                PlayerPrefs.Reload();
            }
        }

        // Host-settable.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string version
        {
            // Fixed value, whereas Unity returns the version set in the player settings.
            get { return "1.0"; }
        }

        public static string productName
        {
            // Fixed value, whereas Unity returns the product name from the player settings.
            get { return "Empire Penguins"; }
        }

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only writes the address to the console, whereas Unity opens it with the system's
        /// handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Write("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only writes a line to the console; unlike Unity, the program keeps running.
        /// </summary>
        public static void Quit()
        {
            Debug.Write("Application.Quit");
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        // Host-settable.
        public static int width { get; set; } = 1080;

        // Host-settable.
        public static int height { get; set; } = 1920;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Every property gives a fixed string, whereas Unity reports the device actually running the
    /// program.
    /// </summary>
    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return "Android OS 9 / API-28 (PPR1.180610.011)"; }
        }

        public static string deviceModel
        {
            get { return "Google Pixel 2"; }
        }

        public static string graphicsDeviceVendor
        {
            get { return "Qualcomm"; }
        }

        public static string graphicsDeviceName
        {
            get { return "Adreno (TM) 540"; }
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Ignores superSize and writes no image file, unlike Unity, which saves a screenshot under
        /// filename.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            Debug.Write("ScreenCapture.CaptureScreenshot: " + filename);
        }
    }

    // Clocks advanced only by the host's frames.
    public static class Time
    {
        internal static float s_DeltaTime;
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static int s_FrameCount;

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        internal static void Advance(float deltaTime)
        {
            s_FrameCount++;
            s_DeltaTime = deltaTime;
            s_Time += deltaTime;
            s_UnscaledTime += deltaTime;
        }

        internal static void Clear()
        {
            s_FrameCount = 0;
            s_DeltaTime = 0f;
            s_Time = 0;
            s_UnscaledTime = 0;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    // What is pressed is set by the host for one frame and cleared after it; the mouse position is kept.
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static readonly HashSet<int> s_MouseButtons = new HashSet<int>();
        private static Touch[] s_Touches = new Touch[0];

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_MouseButtons.Contains(button);
        }

        public static Vector3 mousePosition { get; set; }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        // Host API.
        public static void PressKey(KeyCode key)
        {
            s_Keys.Add(key);
        }

        // Host API.
        public static void PressMouseButton(int button)
        {
            s_MouseButtons.Add(button);
        }

        // Host API.
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        internal static void EndFrame()
        {
            s_Keys.Clear();
            s_MouseButtons.Clear();
            s_Touches = new Touch[0];
        }

        internal static void Clear()
        {
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        private static readonly object s_Lock = new object();

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        /// <summary>
        /// Writes to the console exactly as Log does, whereas Unity records the message with the
        /// error log type.
        /// </summary>
        public static void LogError(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        internal static void Write(string line)
        {
            lock (s_Lock)
            {
                Console.WriteLine(line);
            }
        }
    }

    // Kept in PlayerPrefs.json in Application.persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly object s_Lock = new object();
        private static Store s_Store;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Prefs
        {
            get
            {
                if (s_Store == null)
                {
                    string path = FilePath;
                    s_Store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return s_Store;
            }
        }

        internal static void Reload()
        {
            lock (s_Lock)
            {
                s_Store = null;
            }
        }

        private static void Write()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
            {
                int value;
                return Prefs.ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock)
            {
                Prefs.strings.Remove(key);
                Prefs.ints[key] = value;
                Write();
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock)
            {
                string value;
                return Prefs.strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock)
            {
                Prefs.ints.Remove(key);
                Prefs.strings[key] = value;
                Write();
            }
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                return Prefs.ints.ContainsKey(key) || Prefs.strings.ContainsKey(key);
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                s_Store = new Store();
                Write();
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                Write();
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        internal TextAsset(string name, string text)
        {
            this.name = name;
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }

        public override string ToString()
        {
            return m_Text;
        }
    }

    // Reads text assets from the "Resources" folder beside the running program.
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any type that TextAsset cannot be assigned to gives null here, whereas Unity can
            // also load other asset types such as textures and prefabs.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string basePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path);
            foreach (string extension in new[] { ".json", ".txt", "" })
            {
                string file = basePath + extension;
                if (File.Exists(file))
                {
                    return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
                }
            }
            return null;
        }
    }

    // Newtonsoft.Json reading only the fields Unity serializes (public or [SerializeField]); properties are ignored.
    public static class JsonUtility
    {
        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, unlike Unity, whose attribute keeps it in a public header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Both limits are dropped, unlike Unity, whose attribute keeps them in public min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, unlike Unity, whose attribute keeps it in a public tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
