// Stand-in for Unity's assets and the components that only show or sound them: Resources, TextAsset,
// Texture2D, Sprite, AudioClip, Material, Mesh, renderers, Animator, ParticleSystem, AudioSource.
// Art and sound are blank placeholders with a name; nothing renders or plays out loud.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        private static readonly string[] _textExtensions = { ".txt", ".csv", ".xml", ".json", ".bytes" };
        private static readonly string[] _imageExtensions = { ".png", ".jpg" };
        private static readonly string[] _soundExtensions = { ".wav", ".ogg", ".mp3" };

        /// <summary>The Resources folder beside the build output.</summary>
        public static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        private static string FindFile(string path, string[] extensions)
        {
            foreach (string ext in extensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>A prefab (a template GameObject, or its component for a component type), text, or a placeholder; null when missing.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = LoadPrefab(path);
                if (prefab != null) return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
                if (type != typeof(Object)) return null;
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string file = FindFile(path, _textExtensions);
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                if (type != typeof(Object)) return null;
            }
            if (type == typeof(Object) || typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
            {
                string file = FindFile(path, _imageExtensions);
                if (file == null) return null;
                if (type == typeof(Sprite)) return new Sprite { name = Path.GetFileName(path) };
                // Every image loads as a 1×1 texture whatever the file's pixel size, whereas
                // Unity's Texture2D reports the image's real width and height.
                return new Texture2D(1, 1) { name = Path.GetFileName(path) };
            }
            if (type == typeof(AudioClip))
            {
                string file = FindFile(path, _soundExtensions);
                return file != null ? new AudioClip { name = Path.GetFileName(path) } : null;
            }
            return null;
        }

        private static GameObject LoadPrefab(string path)
        {
            Object cached;
            if (_loaded.TryGetValue(path, out cached)) return (GameObject)cached;
            string file = FindFile(path, new[] { ".prefab" });
            if (file == null) return null;
            GameObject prefab = AssetLoader.LoadPrefab(file, Path.GetFileName(path));
            _loaded[path] = prefab;
            return prefab;
        }

        /// <summary>Frees nothing: assets here are kept while the player runs.</summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>Frees nothing: assets here are kept while the player runs.</summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public class TextAsset : Object
    {
        private readonly string _text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { _text = text; }

        public string text { get { return _text; } }

        /// <summary>The text, as Unity's TextAsset gives it.</summary>
        public override string ToString() { return _text; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>A blank sprite with a size in world units (its bounds).</summary>
    public class Sprite : Object
    {
        public Vector2 size = Vector2.one;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Bounds bounds
        {
            get { return new Bounds(new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0), new Vector3(size.x, size.y, 0.2f)); }
        }

        /// <summary>
        /// Always null here, unlike Unity, where a sprite's texture is the texture it was cut from.
        /// </summary>
        public Texture2D texture { get { return null; } }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// A fixed one second for every clip, where Unity gives the clip's real length in seconds.
        /// </summary>
        public float length { get { return 1f; } }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null when no shader has
        /// that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Copies shader, colour and main texture but not mainTextureOffset, while Unity's copy
        /// constructor takes every property of the source material.
        /// </summary>
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];

        /// <summary>
        /// Leaves normals untouched, whereas Unity's Mesh.Clear empties all vertex data, normals
        /// included.
        /// </summary>
        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }

        public void RecalculateBounds() { }
    }

    /// <summary>Immediate drawing: there is no renderer, so nothing is drawn.</summary>
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
    }

    public class Renderer : Component
    {
        [SerializeField]
        internal bool _enabled = true;
        [SerializeField]
        private Material _material;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        /// <summary>This renderer's own material instance.</summary>
        public Material material
        {
            get { return _material ?? (_material = new Material((Shader)null)); }
            set { _material = value; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Vector3 s = transform.lossyScale;
                Bounds local = sprite.bounds;
                return new Bounds(transform.position + Vector3.Scale(local.center, s),
                    new Vector3(Math.Abs(local.size.x * s.x), Math.Abs(local.size.y * s.y), local.size.z));
            }
        }
    }

    public class AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>No clips (art): records triggers; the exit trigger of its state calls that state's behaviours' OnStateExit.</summary>
    public class Animator : Behaviour
    {
        /// <summary>The trigger that leaves the state.</summary>
        public string exitTrigger = "";
        /// <summary>The state's StateMachineBehaviour types, by name.</summary>
        public string[] behaviours = new string[0];
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private List<StateMachineBehaviour> _instances;

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
            if (name != exitTrigger) return;
            _triggers.Remove(name);
            if (_instances == null)
            {
                _instances = behaviours.Select(AssetLoader.FindType).Where(t => t != null)
                    .Select(t => (StateMachineBehaviour)Activator.CreateInstance(t)).ToList();
            }
            // OnStateExit runs at once inside SetTrigger, while Unity leaves the state during the
            // Animator's own update.
            foreach (StateMachineBehaviour b in _instances) b.OnStateExit(this, new AnimatorStateInfo(), 0);
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Adds a second key even when one already has that time, whereas Unity's AddKey refuses
        /// such a key and returns -1.
        /// </summary>
        public int AddKey(float time, float value)
        {
            keys = keys.Concat(new[] { new Keyframe(time, value) }).OrderBy(k => k.time).ToArray();
            return Array.FindIndex(keys, k => k.time == time);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>No particles drawn: Play runs for its duration, IsAlive while it runs, Stop ends it.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public float playbackSpeed = 1f;
        private float _startedAt = -1f;
        private bool _stopped = true;
        private SizeOverLifetimeModule _sizeOverLifetime;

        public struct MinMaxCurve
        {
            public float curveMultiplier;
            public AnimationCurve curve;
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; curveMultiplier = 1f; curve = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { curveMultiplier = multiplier; this.curve = curve; constant = 0f; }
        }

        public class SizeOverLifetimeModule
        {
            public bool enabled;
            public MinMaxCurve size;
        }

        public SizeOverLifetimeModule sizeOverLifetime { get { return _sizeOverLifetime ?? (_sizeOverLifetime = new SizeOverLifetimeModule()); } }

        public bool isPlaying { get { return !_stopped && Time.time - _startedAt < duration; } }

        public void Play() { Play(true); }

        /// <summary>
        /// withChildren is ignored, so child systems are not started, unlike Unity.
        /// </summary>
        public void Play(bool withChildren)
        {
            _startedAt = Time.time;
            _stopped = false;
        }

        public void Stop() { Stop(true); }
        /// <summary>
        /// withChildren is ignored, so child systems keep their state, unlike Unity.
        /// </summary>
        public void Stop(bool withChildren) { _stopped = true; }
        /// <summary>
        /// Stops the system, while Unity's Clear only removes the live particles and leaves it
        /// playing.
        /// </summary>
        public void Clear() { _stopped = true; }
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { return isPlaying; }
    }

    /// <summary>Keeps clip, volume, pitch and playing; nothing sounds.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        private bool _playing;

        public bool isPlaying { get { return _playing; } }

        /// <summary>
        /// isPlaying stays true until Stop even when loop is off, whereas Unity turns it false once
        /// a non-looping clip ends.
        /// </summary>
        public void Play() { _playing = clip != null; }
        public void Stop() { _playing = false; }

        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null) Debug.Log("Sound " + oneShot.name);
        }
    }
}
