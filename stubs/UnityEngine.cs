// Stand-in for the Unity engine's core (namespace UnityEngine): the object hierarchy, the scripts' life
// cycle, time, input, prefs, resources and the few services the game's scripts call. Plain code written
// for this project from what its scripts need; the host (example/) drives it through EngineLoop.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Destroyed at the end of the frame, or t seconds of scaled time later.
        public static void Destroy(Object o) => Destroy(o, 0);
        public static void Destroy(Object o, float t)
        {
            if (!(o is null)) EngineLoop.destroyQueue.Add((Time.time + t, o));
        }
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).keep = true;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)(Object)EngineLoop.Copy(original as GameObject, parent, (original as GameObject).transform.localPosition);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)(Object)EngineLoop.Copy(original as GameObject, null, position);
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, keep;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active) return;
            if (!value)
                foreach (MonoBehaviour m in EngineLoop.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()))
                    m.StopAllCoroutines();
            active = value;
            // No OnEnable or OnDisable is sent when an object is switched on or off, unlike Unity,
            // which sends them to the object's scripts.
            if (value && activeInHierarchy) EngineLoop.Awake(this);
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) EngineLoop.Awake(this);
            return c;
        }
        public void SendMessage(string method, object value = null)
        {
            // A message that no script has goes nowhere without a word. Unity's default
            // RequireReceiver option logs an error when nothing receives it.
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>()) EngineLoop.Call(m, method, value == null ? new object[0] : new[] { value });
        }
        /// <summary>
        /// This matches the bare name only. Unity also accepts a '/'-separated path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        // Work the engine does for this component once a frame, after the scripts' Update.
        internal virtual void Tick() { }
        internal Component CopyTo(GameObject g)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = g;
            if (c is MonoBehaviour m) { m.routines = new List<Routine>(); m.awoken = m.started = false; }
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    internal class Routine
    {
        public IEnumerator body;
        public float at;
        public bool endOfFrame;
        public int frame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Routine> routines = new List<Routine>();

        // Runs the coroutine at once up to its first yield, as Unity does.
        public void StartCoroutine(IEnumerator body)
        {
            var r = new Routine { body = body };
            routines.Add(r);
            // This runs even when the object is inactive. Unity logs an error and starts nothing
            // in that case. The call here also returns nothing rather than a Coroutine.
            Step(r);
        }
        /// <summary>
        /// Because Invoke runs as a coroutine in this stub, this also cancels pending Invoke calls.
        /// In Unity those survive StopAllCoroutines and need CancelInvoke.
        /// </summary>
        public void StopAllCoroutines() => routines.Clear();
        public void Invoke(string method, float time) => StartCoroutine(Invoked(method, time));
        IEnumerator Invoked(string method, float time)
        {
            yield return new WaitForSeconds(time);
            EngineLoop.Call(this, method, new object[0]);
        }
        internal void Step(Routine r)
        {
            r.frame = EngineLoop.frameCount;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { EngineLoop.Report(e); more = false; }
            if (!more) { routines.Remove(r); return; }
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame waits one frame.
            // Unity instead waits for a yielded nested IEnumerator or Coroutine to finish.
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            r.at = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
        internal void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
                if (routines.Contains(r) && r.endOfFrame == endOfFrame && (endOfFrame || r.frame != EngineLoop.frameCount && Time.time >= r.at - 1e-4f))
                    Step(r);
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, eulerAngles, localScale = Vector3.one;

        public Vector3 position
        {
            // Parent rotation and scale are ignored, so world position is a plain sum of local
            // positions, unlike Unity.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        // Setting the parent keeps the world position.
        public Transform parent
        {
            get => parentTransform;
            set { Vector3 p = position; Attach(value); position = p; }
        }
        internal void Attach(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>
    /// The player loop, driven by the host: one Frame at a time, 50 frames a second.
    /// </summary>
    public static class EngineLoop
    {
        public const float frameTime = 0.02f, fixedTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(float at, Object o)> destroyQueue = new List<(float, Object)>();
        internal static int frameCount;
        static bool building, paused;
        static float fixedLag;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static IEnumerable<GameObject> Roots => objects.Where(g => g.transform.parent == null).ToList();

        // Forgets the world, so that a new host starts as a fresh player.
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            destroyQueue.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            LormeTix.Bridge.BridgeController.instance = new LormeTix.Bridge.BridgeController();
            SceneManager.Forget();
            paused = false;
        }

        // The app goes to the background (true) or comes back (false); no frame runs between.
        public static void ApplicationPause(bool pause)
        {
            paused = pause;
            foreach (MonoBehaviour m in Live()) Call(m, "OnApplicationPause", new object[] { pause });
        }

        public static void Frame()
        {
            if (paused) return;
            frameCount++;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour m in Live())
                if (!m.started) { m.started = true; Call(m, "Start", new object[0]); }
            for (fixedLag += Time.deltaTime; fixedLag >= fixedTime - 1e-5f; fixedLag -= fixedTime)
            {
                float frameDelta = Time.deltaTime;
                Time.deltaTime = fixedTime;
                foreach (MonoBehaviour m in Live()) Call(m, "FixedUpdate", new object[0]);
                Physics2D.Simulate(fixedTime);
                Time.deltaTime = frameDelta;
            }
            foreach (MonoBehaviour m in Live()) Call(m, "Update", new object[0]);
            // LateUpdate is never sent in this loop, unlike Unity, which calls it after Update and
            // the coroutines.
            foreach (MonoBehaviour m in Live()) m.Resume(false);
            foreach (Component c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
                if (c.gameObject.activeInHierarchy) c.Tick();
            foreach (MonoBehaviour m in Live()) m.Resume(true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time + 1e-4f).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.o);
            }
            SceneManager.EndOfFrame();
            Input.EndOfFrame();
        }

        static List<MonoBehaviour> Live() => objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled && m.awoken).ToList();

        internal static IEnumerable<GameObject> Tree(GameObject g)
            => new[] { g }.Concat(g.transform.Cast<Transform>().SelectMany(c => Tree(c.gameObject)));

        // Calls a script's method by name, public or not, as Unity sends its messages; a script's
        // exception is printed and the frame goes on.
        internal static void Call(MonoBehaviour m, string method, object[] args)
        {
            if (m.destroyed || !m.gameObject.activeInHierarchy) return;
            var key = (m.GetType(), method, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo info))
                methods[key] = info = m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(i => i.Name == method && i.GetParameters().Length == args.Length);
            try { info?.Invoke(m, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }
        public static void Report(Exception e) => Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

        // Awake for every component under g that is active and not yet awake, unless a scene is being built.
        internal static void Awake(GameObject g)
        {
            if (building) return;
            foreach (GameObject o in Tree(g).ToList())
                if (o.activeInHierarchy)
                    foreach (MonoBehaviour m in o.GetComponents<MonoBehaviour>())
                        if (!m.awoken) { m.awoken = true; Call(m, "Awake", new object[0]); }
        }

        /// <summary>
        /// No OnDestroy is sent to a destroyed script here, unlike Unity.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; return; }
            if (o is GameObject g)
            {
                foreach (GameObject child in Tree(g).ToList())
                {
                    foreach (Component k in child.components) { k.destroyed = true; (k as MonoBehaviour)?.StopAllCoroutines(); }
                    child.destroyed = true;
                    objects.Remove(child);
                }
                g.transform.Attach(null);
            }
            o.destroyed = true;
        }

        // Instantiate: a deep copy of the object, its children and components, references inside the
        // copied tree pointing at the copies, then Awake.
        internal static GameObject Copy(GameObject original, Transform parent, Vector3 localPosition)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, parent, map);
            copy.transform.localPosition = localPosition;
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object mapped)) f.SetValue(c, mapped);
            if (copy.activeInHierarchy) Awake(copy);
            return copy;
        }
        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name. Unity appends "(Clone)" to an instantiated
            // object's name.
            var g = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            g.transform.Attach(parent);
            g.transform.localPosition = original.transform.localPosition;
            g.transform.localScale = original.transform.localScale;
            g.transform.eulerAngles = original.transform.eulerAngles;
            map[original] = g;
            map[original.transform] = g.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component k = c.CopyTo(g);
                g.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in original.transform) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        // Replaces every object but those kept with DontDestroyOnLoad by what the scene's builder makes,
        // then wakes the new scene.
        internal static void Load(Action build)
        {
            foreach (GameObject g in Roots.Where(g => !g.keep)) DestroyNow(g);
            destroyQueue.RemoveAll(d => d.o.destroyed);
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject g in Roots) Awake(g);
        }
    }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1;
    }

    public enum KeyCode { D, R }

    /// <summary>Mouse and keys, set by the host for each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool held, wasHeld;
        static KeyCode? key;
        /// <summary>
        /// The button number is ignored, so every button reads the same state. In Unity each button
        /// is tracked on its own.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => !held && wasHeld;
        public static bool GetKeyDown(KeyCode k) => key == k;
        public static void SetMouse(Vector3 position, bool down) { mousePosition = position; held = down; }
        public static void SetKey(KeyCode k) => key = k;
        internal static void EndOfFrame() { wasHeld = held; key = null; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        // True as in the editor or a development build; a host sets it false to run as a shipped build.
        public static bool isDebugBuild = true;
    }

    public static class Application
    {
        public static string identifier = "com.sample.towerdefense";
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), identifier)).FullName;
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    /// <summary>Maps screen to world one to one.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Any active camera qualifies here, whatever its tag or enabled flag. Unity's Camera.main
        /// returns the first enabled camera tagged "MainCamera".
        /// </summary>
        public static Camera main => EngineLoop.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    /// <summary>Kept in memory for the run of the program.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteKey(string key) => ints.Remove(key);
        public static void DeleteAll() => ints.Clear();
        public static void Save() { }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// The result is never max, since NextDouble is below 1, while Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Abs(float f) => Math.Abs(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 right => new Vector2(1, 0);
        public Vector2 normalized
        {
            get { float m = Mathf.Sqrt(x * x + y * y); return m > 1e-5f ? new Vector2(x / m, y / m) : new Vector2(0, 0); }
        }
        public static float SignedAngle(Vector2 from, Vector2 to)
            => (float)(Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180 / Math.PI);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    /// <summary>A blank screen: nothing is rendered, so every pixel read from it is black.</summary>
    public static class Screen
    {
        public static int width = 320, height = 180;
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                Array.Clear(pixels, ((destY + y) * width + destX) * 3, (int)source.width * 3);
        }
        // Uploads to the graphics card in Unity; there is none here.
        public void Apply() { }
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(pixels, y * width * 3, width * 3);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
            s.Write(b);
            byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(b, ~crc);
            s.Write(b);
        }
    }

    public class Sprite : Object { }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        // Cuts a sheet of square cells in one row (the height is the cell's size) into a Sprite a cell.
        // The path is '/'-separated; a path that names no sheet loads nothing.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string file = Path.Combine(root, path + ".png");
            if (!File.Exists(file)) return new T[0];
            byte[] png = File.ReadAllBytes(file);
            int width = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), height = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20));
            return Enumerable.Range(0, width / height).Select(i => (T)(Object)new Sprite { name = Path.GetFileName(path) + "_" + i }).ToArray();
        }
    }

    /// <summary>Records whether it plays; there is no sound device.</summary>
    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>
    /// SetTrigger plays the clip of that name: its animation events, each a time and a method name set by
    /// the scene, are sent to the object when the clip reaches them.
    /// </summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, (float time, string method)[]> clips = new Dictionary<string, (float, string)[]>();
        (float time, string method)[] playing;
        float clipTime;
        int next;
        public void SetTrigger(string name)
        {
            // For an unknown trigger, TryGetValue sets playing to null, so a running clip stops.
            // Unity only warns that the parameter does not exist.
            if (!clips.TryGetValue(name, out playing)) return;
            clipTime = 0;
            next = 0;
        }
        internal override void Tick()
        {
            if (playing == null) return;
            clipTime += Time.deltaTime;
            var events = playing;
            while (playing == events && next < events.Length && events[next].time <= clipTime + 1e-4f)
                gameObject.SendMessage(events[next++].method);
            if (playing == events && next >= events.Length) playing = null;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
