// Stand-in for the Unity engine (not Unity itself): objects, components and the host that runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name
        {
            get => objName;
            set => objName = value;
        }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool la = a, lb = b;
            return la ? lb && ReferenceEquals(a, b) : !lb;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object o) => ReferenceEquals(this, o);

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = Clone(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    // Unity copies only serialized fields, but this stub copies every public
                    // instance field. A public Dictionary or [NonSerialized] field is therefore
                    // shared with the original, and a [Serializable] class instance is shared
                    // rather than duplicated.
                    foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(c), map));
                    }
                }
            }
            root.transform.position = position;
            root.transform.rotation = rotation;
            if (root.activeSelf)
            {
                Host.Wake(root);
            }
            return (T)map[original];
        }

        static GameObject Clone(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            g.active = s.activeSelf;
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.parent = parent;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            foreach (var c in s.comps.Skip(1))
            {
                map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (var ch in s.transform.children)
            {
                Clone(ch.gameObject, g.transform, map);
            }
            return g;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
            {
                return map.TryGetValue(o, out var copy) ? copy : v;
            }
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(Remap(a.GetValue(i), map), i);
                }
                return na;
            }
            var t = v?.GetType();
            if (t != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v)
                {
                    nl.Add(Remap(e, map));
                }
                return nl;
            }
            return v;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (!obj)
            {
                return;
            }
            if (t > 0)
            {
                Host.pending.Add((obj, Time.time + t));
            }
            else if (obj is GameObject g)
            {
                // A zero delay destroys the object at once here, while Unity waits until the end
                // of the current frame. The stub sends no OnDisable or OnDestroy either.
                g.transform.parent?.children.Remove(g.transform);
                foreach (var x in g.Tree(true))
                {
                    Host.Drop(x);
                }
            }
            else
            {
                (obj as Component)?.gameObject.comps.Remove((Component)obj);
                obj.destroyed = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> comps = new();
        internal bool live = true, active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Host.scene.Add(this);
        }

        public bool activeSelf => active;

        public Transform transform { get; }

        internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal T Attach<T>(T c) where T : Component
        {
            c.go = this;
            comps.Add(c);
            return c;
        }

        // Preorder list of this object and its descendants; inactive branches left out unless all is true.
        internal List<GameObject> Tree(bool all, List<GameObject> list = null)
        {
            list ??= new();
            if (all || activeInHierarchy)
            {
                list.Add(this);
                foreach (var ch in transform.children)
                {
                    ch.gameObject.Tree(all, list);
                }
            }
            return list;
        }

        internal void Changed(bool was)
        {
            if (!was && activeInHierarchy)
            {
                Host.Wake(this);
            }
            else if (was && !activeInHierarchy)
            {
                // Deactivation here only clears the enabled flag, whereas Unity also sends
                // OnDisable.
                foreach (var m in Host.Behaviours(Tree(true)))
                {
                    m.on &= m.gameObject.activeInHierarchy;
                }
            }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Changed(was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = Attach(new T());
            if (c is MonoBehaviour m)
            {
                Host.Wake(new[] { m });
            }
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SendMessage(string methodName, object value = null)
        {
            // Like Unity's default, a message that no component takes is an error.
            if (comps.ToList().Count(c => Host.Send(c, methodName, value)) == 0)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            var parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            // This stub also finds inactive objects, whereas Unity's GameObject.Find returns only
            // active ones.
            foreach (var g in Host.scene)
            {
                var t = g.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0)
                {
                    return g;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public bool CompareTag(string tag) => go.CompareTag(tag);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, on, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unlike Unity, which refuses with an error, this starts a coroutine even on an
            // inactive object.
            var c = new Coroutine { owner = this, routine = routine };
            c.Step();
            if (!c.done)
            {
                Host.routines.Add(c);
            }
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
                Host.routines.Remove(routine);
            }
        }

        internal bool Up => this && go.live && go.activeInHierarchy;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float until;
        internal int frame;
        internal bool done;

        internal Coroutine()
        {
        }

        internal void Step()
        {
            frame = Host.frame;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            // Anything other than WaitForSeconds resumes on the next frame, including a yielded
            // Coroutine or IEnumerator, which Unity would wait on until it finished.
            until = routine.Current is WaitForSeconds w ? Time.time + w.seconds : float.NegativeInfinity;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        Transform parentT;
        internal List<Transform> children = new();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        internal Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : parentT.rotation.Inverse() * value;
        }

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.position + parentT.rotation * localPosition;
            set => localPosition = parentT is null ? value : parentT.rotation.Inverse() * (value - parentT.position);
        }

        public Vector3 eulerAngles
        {
            get => rotation.Euler();
            set => rotation = Quaternion.FromEuler(value);
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var f = (worldPosition - position).normalized;
            if (f.magnitude == 0)
            {
                return;
            }
            var r = Vector3.Cross(worldUp, f).normalized;
            rotation = Quaternion.FromEuler(Quaternion.Angles(f, r, Vector3.Cross(f, r)));
        }

        // Keeps the local values; the world ones follow the new parent.
        public Transform parent
        {
            get => parentT;
            // Unity's parent setter does the opposite and keeps the world position, rotation and
            // scale.
            set
            {
                if (ReferenceEquals(parentT, value))
                {
                    return;
                }
                bool was = go.activeInHierarchy;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                go.Changed(was);
            }
        }
    }

    /// <summary>
    /// There is no gravity, mass or collision here: each frame only adds velocity times deltaTime
    /// to the position, honoring the position freeze flags. Unity applies gravity by default and
    /// steps physics at a fixed timestep.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    /// <summary>
    /// Parameters are only stored; no state machine runs, so a trigger stays set.
    /// </summary>
    public class Animator : Component
    {
        readonly Dictionary<string, object> values = new();

        public void SetBool(string name, bool value) => values[name] = value;

        public void SetTrigger(string name) => values[name] = true;

        public void SetFloat(string name, float value) => values[name] = value;

        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0;

        public void SetInteger(string name, int value) => values[name] = value;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        bool playing;

        public bool isPlaying => playing;

        public void PlayOneShot(AudioClip clip)
        {
        }

        /// <summary>
        /// isPlaying becomes true once a clip is set and stays true, because no clip ever ends
        /// here; in Unity it turns false when playback finishes.
        /// </summary>
        public void Play() => playing = clip;

        public void Pause() => playing = false;
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Plays nothing here.
        /// </summary>
        public void Play(bool withChildren = true)
        {
        }
    }

    public class Collider : Component
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static int loadedLevel;
    }

    /// <summary>
    /// Keeps only ints and strings, with no floats or HasKey. It writes to disk only on Save, while
    /// Unity also saves on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is { Length: > 0 } p
            ? p : System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        // Lines are "i<TAB>key<TAB>value" or "s<TAB>key<TAB>value".
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new();
                    if (System.IO.File.Exists(FilePath))
                    {
                        foreach (var p in System.IO.File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                        {
                            prefs[p[1]] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
                        }
                    }
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => Prefs[key] = value;

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetString(string key, string value) => Prefs[key] = value;

        public static void Save()
        {
            System.IO.File.WriteAllLines(FilePath, Prefs.Select(p => (p.Value is int ? "i\t" : "s\t") + p.Key + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static void DeleteAll() => Prefs.Clear();
    }

    // The host's side, not Unity API: runs frames, keeps prefabs aside, unloads the scene.
    public static class Host
    {
        internal static List<GameObject> scene = new();
        internal static List<Coroutine> routines = new();
        internal static List<(Object obj, float at)> pending = new();
        internal static int frame;
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new();

        // Game time is a float sum of steps: due times get a little slack so 5 x 0.02 s reaches 0.1 s.
        static bool Due(float at) => Time.time >= at - 1e-4f;

        public static void Run(float seconds, float step = 0.02f)
        {
            for (int n = (int)Math.Round(seconds / step); n > 0; n--)
            {
                Frame(step);
            }
        }

        static void Frame(float step)
        {
            frame++;
            Time.realtimeSinceStartup += step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            var mbs = Behaviours(scene);
            foreach (var m in mbs.Where(m => !m.started && m.Up))
            {
                m.started = true;
                Send(m, "Start");
            }
            if (Time.deltaTime > 0)
            {
                // FixedUpdate runs once per frame with that frame's step, not at Unity's fixed
                // timestep, and LateUpdate is never sent.
                Each(mbs, "FixedUpdate");
                foreach (var rb in scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<Rigidbody>().ToList())
                {
                    var d = rb.velocity * Time.deltaTime;
                    int c = (int)rb.constraints;
                    rb.transform.position += new Vector3((c & 2) > 0 ? 0 : d.x, (c & 4) > 0 ? 0 : d.y, (c & 8) > 0 ? 0 : d.z);
                }
            }
            Each(mbs, "Update");
            foreach (var c in routines.ToList())
            {
                // Deactivating the owner does not stop its coroutines here, unlike Unity. Only a
                // destroyed owner, or one whose object is no longer live, ends them.
                if (!c.owner || !c.owner.gameObject.live)
                {
                    c.done = true;
                }
                else if (!c.done && c.frame != frame && Due(c.until))
                {
                    c.Step();
                }
            }
            routines.RemoveAll(c => c.done);
            foreach (var p in pending.ToList().Where(p => Due(p.at)))
            {
                pending.Remove(p);
                Object.Destroy(p.obj);
            }
        }

        internal static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> gos) => gos.SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();

        static void Each(List<MonoBehaviour> mbs, string message)
        {
            foreach (var m in mbs.Where(m => m.Up))
            {
                Send(m, message);
            }
        }

        public static void Prefab(GameObject go)
        {
            foreach (var g in go.Tree(true))
            {
                g.live = false;
                scene.Remove(g);
            }
            go.transform.parent = null;
        }

        public static void Unload()
        {
            foreach (var g in scene.ToList())
            {
                Drop(g);
            }
            routines.Clear();
            pending.Clear();
        }

        internal static void Drop(GameObject g)
        {
            g.destroyed = true;
            g.live = false;
            scene.Remove(g);
            g.comps.ForEach(c => c.destroyed = true);
        }

        internal static void Wake(GameObject root) => Wake(Behaviours(root.Tree(false)));

        // OnValidate and Awake the first time, then OnEnable, for each behaviour now live and active.
        internal static void Wake(IEnumerable<MonoBehaviour> mbs)
        {
            foreach (var m in mbs.ToList())
            {
                if (!m.Up || m.on)
                {
                    continue;
                }
                if (!m.awoken)
                {
                    m.awoken = true;
                    // Unity calls OnValidate only in the editor, not on each first wake as here.
                    Send(m, "OnValidate");
                    Send(m, "Awake");
                    if (!m.Up || m.on)
                    {
                        continue;
                    }
                }
                m.on = true;
                Send(m, "OnEnable");
            }
        }

        // Calls the named method (any access, most-derived first; cached); with a value, the first parameter takes it.
        internal static bool Send(object target, string name, object value = null)
        {
            var type = target.GetType();
            bool arg = value != null;
            if (!methods.TryGetValue((type, name, arg), out var found))
            {
                const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                for (var t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(all).FirstOrDefault(m => m.Name == name
                        && m.GetParameters().Length >= (arg ? 1 : 0) && m.GetParameters().Skip(arg ? 1 : 0).All(p => p.HasDefaultValue));
                }
                methods[(type, name, arg)] = found;
            }
            if (found == null)
            {
                return false;
            }
            var ps = found.GetParameters();
            var args = ps.Select(p => p.DefaultValue).ToArray();
            if (arg)
            {
                var t = ps[0].ParameterType;
                args[0] = t.IsInstanceOfType(value) ? value : Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            }
            try
            {
                found.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message leaves Run and ends the frame here, whereas Unity
                // logs it and goes on with other objects.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }
    }
}
