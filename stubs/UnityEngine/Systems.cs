// Stand-in for Unity's engine services that the scripts call: Time, Input, Screen, Application,
// PlayerPrefs, Debug, SystemInfo, Camera, attributes, scene management and Analytics. No device,
// window or renderer: the console player feeds input and prints the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        private static float _timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime = 0.02f;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * _timeScale;
            time += deltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>What the device pressed this frame; the player sets it, Input reads it, the frame's end clears it.</summary>
    public static class Input
    {
        private static readonly HashSet<string> _buttonsDown = new HashSet<string>();
        private static readonly HashSet<string> _buttonsUp = new HashSet<string>();
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static Touch[] _touches = new Touch[0];

        /// <summary>The player presses a button for the coming frame.</summary>
        public static void PressButton(string name) { _buttonsDown.Add(name); }

        /// <summary>The player presses a key for the coming frame.</summary>
        public static void PressKey(KeyCode key) { _keysDown.Add(key); }

        /// <summary>The player's fingers for the coming frame.</summary>
        public static void SetTouches(params Touch[] touches) { _touches = touches; }

        /// <summary>A button pressed this frame is released in the next one.</summary>
        internal static void EndFrame()
        {
            _buttonsUp.Clear();
            _buttonsUp.UnionWith(_buttonsDown);
            _buttonsDown.Clear();
            _keysDown.Clear();
            _touches = _touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }

        public static bool GetButtonDown(string name) { return _buttonsDown.Contains(name); }
        /// <summary>
        /// True only in the frame the button was pressed, unlike Unity, where GetButton stays true
        /// for as long as the button is held.
        /// </summary>
        public static bool GetButton(string name) { return _buttonsDown.Contains(name); }
        public static bool GetButtonUp(string name) { return _buttonsUp.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
        /// <summary>
        /// Likewise true only in the frame of the press, unlike Unity's GetKey, which stays true
        /// while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return _keysDown.Contains(key); }

        public static bool GetKeyDown(string name)
        {
            KeyCode key;
            return Enum.TryParse(name, true, out key) && _keysDown.Contains(key);
        }

        /// <summary>Unity's default axes: Horizontal and Vertical from the arrow keys.</summary>
        public static float GetAxis(string name)
        {
            // The value jumps straight to -1, 0 or 1 from the arrow keys alone, and an unknown
            // axis gives 0. In Unity the default axes also read other keys and ease toward the
            // value, and an axis that is not set up throws.
            if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            if (name == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
            return 0f;
        }

        public static Touch[] touches { get { return _touches.ToArray(); } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        /// <summary>The first finger stands for the mouse, as Unity simulates it on a phone.</summary>
        public static Vector3 mousePosition { get { return _touches.Length > 0 ? (Vector3)_touches[0].position : Vector3.zero; } }

        public static bool GetMouseButton(int button) { return button == 0 && _touches.Length > 0; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _touches.Any(t => t.phase == TouchPhase.Began); }

        public static void ResetInputAxes()
        {
            _buttonsDown.Clear();
            _keysDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 here, unlike Unity, where width and height are the current window's
        /// size in pixels; Camera's aspect and projections below rest on these numbers.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-player");
                }
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        /// <summary>
        /// A fixed string here, unlike Unity, which gives the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        /// <summary>
        /// Only logs the link, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string deviceName { get { return "Console Player"; } }
        /// <summary>
        /// Always Handheld here, whatever machine runs it, unlike Unity, which reports the actual
        /// kind of device.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    /// <summary>PlayerPrefs.txt under persistentDataPath, one key a line: key TAB i|f|s TAB value.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return _values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length < 3) continue;
                    string value = string.Join("\t", parts.Skip(2));
                    switch (parts[1])
                    {
                        case "i": _values[parts[0]] = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "f": _values[parts[0]] = float.Parse(value, CultureInfo.InvariantCulture); break;
                        default: _values[parts[0]] = value; break;
                    }
                }
                return _values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string kind = pair.Value is int ? "i" : (pair.Value is float ? "f" : "s");
                text.Append(pair.Key).Append('\t').Append(kind).Append('\t')
                    .Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, text.ToString());
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message, Object context) { LogError(message); }

        /// <summary>Nothing draws here: there is no renderer.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    /// <summary>Editor gizmos: nothing draws here, there is no renderer or editor.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    /// <summary>The player runs every static method so marked once, at its start.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
    }

    public static class LayerMask
    {
        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(_names, layerName); }
    }

    /// <summary>An orthographic camera: projections from orthographicSize and aspect; nothing renders.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * halfW, c.y + (p.y / Screen.height * 2f - 1f) * halfH, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(((p.x - c.x) / halfW + 1f) / 2f * Screen.width, ((p.y - c.y) / halfH + 1f) / 2f * Screen.height, p.z - c.z);
        }
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    /// <summary>Logs each custom event with its parameters; no network.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string parameters = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics " + customEventName + (parameters.Length > 0 ? " {" + parameters + "}" : ""));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
    }
}
