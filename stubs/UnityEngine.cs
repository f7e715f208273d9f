/*
 * A plain stand-in for the Unity engine (UnityEngine), not the engine itself: only the members that
 * the game's scripts call, written from those callers, running the scripts as the engine does
 * (lifecycle, coroutines, animation events, SendMessage, scene loads, raycasts, PlayerPrefs).
 * Nothing is rendered and nothing is heard: Debug.Log prints a line, AudioSource Play, Pause and
 * Stop print a line naming the clip, and Debug.DrawLine and Gizmos calls are kept in Host.Drawn.
 *
 * What the start needs beyond Unity's own members is all in Host:
 *   Host.Begin(builder, count)  wipes everything and loads scene 0 from the scene builder
 *   Host.Frame()                runs one frame of 0.02 s (scaled by Time.timeScale)
 *   Host.KeepAside(go)          makes go a prefab: kept out of the scene, never run, only copied
 *   Host.Keys, Host.ButtonsUp, Host.Mouse, Host.MouseDown, Host.MouseHeld, Host.MouseUp: input
 *   Host.Drawn                  the lines, icons and spheres drawn in the last frame
 * and what Unity has elsewhere: AnimationClip.length settable, Animator.Clips (its states), and
 * ClipPlayer.State (the clip an Animator or Animation played last, whose end it stays at).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        public static readonly HashSet<string> ButtonsUp = new HashSet<string>();
        public static Vector3 Mouse;
        public static bool MouseDown, MouseHeld, MouseUp;
        public static readonly List<string> Drawn = new List<string>();

        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();
        internal static readonly List<GameObject> Aside = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> Doomed = new List<KeyValuePair<Object, float>>();
        internal static readonly HashSet<GameObject> Kept = new HashSet<GameObject>();
        internal static int Building;
        internal static int PendingLevel = -1;
        internal static Action<int> Builder;
        internal static int SceneCount;

        public static void Begin(Action<int> builder, int count)
        {
            foreach (var go in Live.Where(g => g.transform.parent == null).ToList()) Object.DestroyNow(go);
            Live.Clear(); Aside.Clear(); Doomed.Clear(); Kept.Clear(); Assets.Clear();
            Time.time = 0; Time.timeScale = 1; Time.frameCount = 0;
            PendingLevel = -1; Keys.Clear(); ButtonsUp.Clear(); MouseDown = MouseHeld = MouseUp = false;
            Builder = builder; SceneCount = count;
            Load(0);
        }

        public static void KeepAside(GameObject go)
        {
            foreach (var node in go.Tree()) Live.Remove(node);
            Aside.Add(go);
        }

        internal static void Load(int level)
        {
            foreach (var go in Live.Where(g => g.transform.parent == null && !Kept.Contains(g)).ToList()) Object.DestroyNow(go);
            Aside.Clear();
            Application.loadedLevel = level;
            Console.WriteLine("scene " + level);
            int first = Live.Count;
            Building++;
            Builder(level);
            Building--;
            Wake(Live.Skip(first).ToList());
        }

        internal static void Wake(List<GameObject> made)
        {
            foreach (var go in made)
                if (go.activeInHierarchy && Live.Contains(go))
                    foreach (var c in go.Components.ToList()) c.Wake();
        }

        static IEnumerable<MonoBehaviour> Scripts()
        {
            return Live.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>().ToList());
        }

        public static void Frame()
        {
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Drawn.Clear();
            foreach (var b in Scripts().ToList())
                if (b.Runs && !b.started) { b.started = true; b.Send("Start"); }
            // FixedUpdate runs exactly once per frame here, as one step of fixedDeltaTime times
            // timeScale. Unity instead runs it zero or more times per rendered frame on its own
            // fixed clock.
            foreach (var b in Scripts().ToList()) if (b.Runs && b.started) b.Send("FixedUpdate");
            foreach (var b in Scripts().ToList()) if (b.Runs && b.started) b.Send("Update");
            foreach (var b in Scripts().ToList()) b.Resume(false);
            foreach (var a in Live.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<ClipPlayer>().ToList()).ToList())
                if (a.enabled && !a.destroyed) a.Advance(Time.deltaTime);
            foreach (var b in Scripts().ToList())
                if (b.Runs) { b.Send("OnDrawGizmos"); b.Send("OnDrawGizmosSelected"); }
            foreach (var b in Scripts().ToList()) b.Resume(true);
            foreach (var d in Doomed.Where(d => d.Value <= Time.time).ToList()) { Doomed.Remove(d); Object.DestroyNow(d.Key); }
            if (PendingLevel >= 0) { int level = PendingLevel; PendingLevel = -1; Load(level); }
            Keys.Clear(); ButtonsUp.Clear(); MouseDown = MouseUp = false;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public override string ToString() { return name; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        public static void Destroy(Object obj, float t)
        {
            if (obj) Host.Doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                c.Gone();
                c.gameObject.Components.Remove(c);
                return;
            }
            foreach (var child in go.transform.Children.ToList()) DestroyNow(child.gameObject);
            foreach (var c in go.Components.ToList()) c.Gone();
            go.destroyed = true;
            go.transform.Detach();
            Host.Live.Remove(go);
            Host.Kept.Remove(go);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Host.Kept.Add(target as GameObject ?? ((Component)target).gameObject);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = Host.Live.Where(g => g.activeInHierarchy).SelectMany(g => new Object[] { g }.Concat(g.Components));
            return found.OfType<T>().ToArray();
        }

        public static Object Instantiate(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            Host.Building++;
            var copy = Clone(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component)) Copy((Component)pair.Key, (Component)pair.Value, map);
            Host.Building--;
            copy.transform.localPosition = source.transform.position;
            Host.Wake(copy.Tree().ToList());
            return (Object)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.activeSelf = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.Attach(parent);
            foreach (var c in source.Components.Skip(1)) map[c] = go.AddComponent(c.GetType());
            foreach (var child in source.transform.Children) Clone(child.gameObject, go.transform, map);
            return go;
        }

        static void Copy(Component from, Component to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                if (t != typeof(MonoBehaviour))
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) || t.Assembly == typeof(Object).Assembly && !f.IsNotSerialized)
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value is Object && map.TryGetValue(value, out mapped)) return mapped;
            if (value is Material) return new Material((Material)value);
            if (value is Array && !value.GetType().GetElementType().IsPrimitive)
            {
                var array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map), i);
                return array;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            return value;
        }

        internal static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        /// <summary>Gives null serialized strings, lists and arrays their empty value, as the engine's serializer does.</summary>
        internal static void Fill(object target)
        {
            for (var t = target.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && f.GetValue(target) == null && t.Assembly != typeof(Object).Assembly)
                    {
                        if (f.FieldType == typeof(string)) f.SetValue(target, "");
                        else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                        else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                            f.SetValue(target, Activator.CreateInstance(f.FieldType));
                    }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        public bool activeSelf { get; internal set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            Components.Add(new Transform { gameObject = this });
            Host.Live.Add(this);
        }

        public Transform transform { get { return (Transform)Components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.Children.SelectMany(c => c.gameObject.Tree()));
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            Toggle(value, value ? activeInHierarchy : was);
        }

        void Toggle(bool on, bool affected)
        {
            if (!affected || Host.Building > 0 || !Host.Live.Contains(this)) return;
            foreach (var c in Components.ToList()) if (on) c.Wake(); else c.Sleep();
            foreach (var child in transform.Children.ToList())
                if (child.gameObject.activeSelf) child.gameObject.Toggle(on, true);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Object.Fill(c);
            Components.Add(c);
            if (Host.Building == 0 && activeInHierarchy && Host.Live.Contains(this)) c.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return Components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>()
        {
            foreach (var go in Tree().Where(g => g.activeInHierarchy))
                if (go.GetComponent(typeof(T)) != null) return go.GetComponent<T>();
            return default(T);
        }

        /// <summary>
        /// A method name that no script defines is skipped silently here. Unity's default
        /// SendMessage logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var b in Components.OfType<MonoBehaviour>().ToList()) b.Send(methodName, value);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectField;
        internal bool awoken;

        /// <summary>
        /// The component's name is copied from its object once, when attached, so renaming the
        /// object later leaves it stale. In Unity, a component's name always reads and writes its
        /// GameObject's name.
        /// </summary>
        public GameObject gameObject { get { return gameObjectField; } internal set { gameObjectField = value; name = value.name; } }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Animation animation { get { return gameObject.animation; } }
        public Camera camera { get { return gameObject.camera; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        internal virtual void Wake() { awoken = true; }
        internal virtual void Sleep() { }
        internal virtual void Gone() { Sleep(); destroyed = true; }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                bool running = awoken && !destroyed && gameObject.activeInHierarchy;
                if (running && !value) Disabled();
                isEnabled = value;
                if (running && value) Send("OnEnable");
            }
        }

        internal virtual void Send(string method, object value = null) { }
        internal virtual void Disabled() { }

        internal override void Wake()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (isEnabled && !destroyed) Send("OnEnable");
        }

        internal override void Sleep()
        {
            if (awoken && isEnabled) Disabled();
        }

        internal override void Gone()
        {
            if (destroyed) return;
            if (gameObject.activeInHierarchy) Sleep();
            if (awoken) Send("OnDestroy");
            destroyed = true;
        }
    }

    public class Coroutine
    {
        internal IEnumerator Routine;
        internal string Method;
        internal float ResumeAt;
        internal bool EndOfFrame;
        internal int Frame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal bool Runs { get { return enabled && awoken && !destroyed && gameObject.activeInHierarchy; } }

        static MethodInfo Find(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + args;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[key] = found;
        }

        internal override void Send(string method, object value = null)
        {
            if (destroyed) return;
            var m = Find(GetType(), method, value == null ? 0 : 1) ?? (value == null ? null : Find(GetType(), method, 0));
            if (m == null) return;
            var type = m.GetParameters().Length == 0 ? null : m.GetParameters()[0].ParameterType;
            var args = type == null ? null : new[] { type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type) };
            try { m.Invoke(this, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal override void Disabled()
        {
            Send("OnDisable");
            if (!gameObject.activeInHierarchy || destroyed) coroutines.Clear();
        }

        internal override void Gone()
        {
            base.Gone();
            coroutines.Clear();
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            return Begin((IEnumerator)Find(GetType(), methodName, 0).Invoke(this, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string method)
        {
            var c = new Coroutine { Routine = routine, Method = method };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => c.Method == methodName); }
        public void StopAllCoroutines() { coroutines.Clear(); }

        /// <summary>
        /// Any yielded value other than WaitForSeconds or WaitForEndOfFrame resumes on the next
        /// frame, including a nested coroutine. Unity waits for a yielded coroutine to finish.
        /// </summary>
        void Step(Coroutine c)
        {
            c.Frame = Time.frameCount;
            c.EndOfFrame = false;
            if (!c.Routine.MoveNext()) { coroutines.Remove(c); return; }
            var wait = c.Routine.Current as WaitForSeconds;
            c.ResumeAt = wait != null ? Time.time + wait.Seconds : 0;
            c.EndOfFrame = c.Routine.Current is WaitForEndOfFrame;
        }

        internal void Resume(bool endOfFrame)
        {
            if (destroyed || !gameObject.activeInHierarchy) return;
            foreach (var c in coroutines.ToList())
                if (coroutines.Contains(c) && c.EndOfFrame == endOfFrame && (endOfFrame || c.Frame != Time.frameCount) && c.ResumeAt <= Time.time + 1e-5f)
                    Step(c);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            Fill(so);
            Host.Assets.Add(so);
            return so;
        }
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var objects = Host.Live.Concat(Host.Aside.SelectMany(g => g.Tree())).SelectMany(g => new Object[] { g }.Concat(g.Components));
            return Host.Assets.Cast<Object>().Concat(objects).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentField;
        [NonSerialized] internal List<Transform> Children = new List<Transform>();
        Vector3 local;
        Vector3 scale = Vector3.one;
        Quaternion turn;

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Quaternion rotation { get { return turn; } set { turn = value; } }
        public Vector3 position
        {
            // World position is the parent's position plus the local offset, ignoring the parent's
            // rotation and scale. Unity applies both.
            get { return parentField == null ? local : parentField.position + local; }
            set { local = parentField == null ? value : value - parentField.position; }
        }

        public Vector3 lossyScale
        {
            get { var p = parentField == null ? Vector3.one : parentField.lossyScale; return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z); }
        }

        public Vector3 right
        {
            get { double a = turn.eulerAngles.z * Math.PI / 180; return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0); }
        }

        public Transform parent
        {
            get { return parentField; }
            set { var world = position; Detach(); Attach(value); position = world; }
        }

        internal void Detach()
        {
            if (!ReferenceEquals(parentField, null)) parentField.Children.Remove(this);
            parentField = null;
        }

        internal void Attach(Transform newParent)
        {
            parentField = newParent;
            if (!ReferenceEquals(newParent, null)) newParent.Children.Add(this);
        }

        /// <summary>
        /// This matches direct children by exact name only. Unity's Find also accepts
        /// slash-separated paths.
        /// </summary>
        public Transform FindChild(string childName) { return Children.FirstOrDefault(c => c.name == childName); }
        public IEnumerator GetEnumerator() { return Children.ToList().GetEnumerator(); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        /// <summary>
        /// Bounds are sized by the transform's scale alone in this stub. Unity sizes them from the
        /// sprite's own extent.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class Material
    {
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) { color = source.color; }

        /// <summary>
        /// This does nothing here. Unity sets the named shader property.
        /// </summary>
        public void SetFloat(string propertyName, float value) { }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Screen size is fixed at 800 by 600 pixels here, whereas Unity reports the real screen or
        /// render target. WorldToScreenPoint and ScreenPointToRay both use these numbers.
        /// </summary>
        public int pixelWidth { get { return 800; } }
        public int pixelHeight { get { return 600; } }
        float HalfWidth { get { return orthographicSize * pixelWidth / pixelHeight; } }

        /// <summary>
        /// Every camera is treated as orthographic and unrotated, with the ray starting on the
        /// camera's plane and pointing along +z. With the default size 5, screen point (400, 300)
        /// maps to the camera's own x and y, and (800, 300) to about 6.67 units right of it. Unity
        /// cameras can be perspective and rotated.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var p = transform.position;
            var origin = new Vector3(p.x + (position.x / pixelWidth - 0.5f) * 2 * HalfWidth, p.y + (position.y / pixelHeight - 0.5f) * 2 * orthographicSize, p.z);
            return new Ray(origin, new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(((position.x - p.x) / (2 * HalfWidth) + 0.5f) * pixelWidth, ((position.y - p.y) / (2 * orthographicSize) + 0.5f) * pixelHeight, position.z - p.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>
        /// Only enabled BoxColliders on active objects are tested, as axis-aligned boxes with no
        /// layer mask. Unity tests every collider shape, applies rotation and honours layers.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled))
            {
                var s = box.transform.lossyScale;
                var c = box.transform.position + box.center;
                var half = new Vector3(Math.Abs(s.x * box.size.x) / 2, Math.Abs(s.y * box.size.y) / 2, Math.Abs(s.z * box.size.z) / 2);
                float near = 0, far = maxDistance;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    float o = ray.origin[axis], d = ray.direction[axis], lo = c[axis] - half[axis], hi = c[axis] + half[axis];
                    if (Math.Abs(d) < 1e-9) { if (o < lo || o > hi) near = far + 1; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = box, distance = near, point = ray.origin + ray.direction * near };
            }
            return hitInfo.collider != null;
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) { events = events.Concat(new[] { evt }).ToArray(); }
    }

    /// <summary>Plays one clip at a time and sends each event's function to the object as play passes its time.</summary>
    public class ClipPlayer : Behaviour
    {
        public float speed = 1;
        [NonSerialized] AnimationClip current;
        [NonSerialized] float time;
        [NonSerialized] bool fresh;
        [NonSerialized] int version;

        public bool isPlaying { get { return current != null; } }
        public string State { get; private set; }

        internal void Run(AnimationClip clip, float normalizedTime)
        {
            version++;
            current = clip;
            State = clip == null ? null : clip.name;
            time = clip == null ? 0 : clip.length * Math.Max(0, normalizedTime);
            fresh = normalizedTime <= 0;
        }

        internal void Advance(float dt)
        {
            if (current == null) return;
            var clip = current;
            int v = version;
            float from = time;
            time += dt * speed;
            foreach (var e in clip.events.OrderBy(e => e.time))
                if ((fresh ? e.time >= from : e.time > from) && e.time <= time)
                {
                    fresh = false;
                    gameObject.SendMessage(e.functionName);
                    if (v != version || destroyed) return;
                }
            fresh = false;
            if (time >= clip.length) current = null;
        }
    }

    public class Animator : ClipPlayer
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public List<AnimationClip> Clips = new List<AnimationClip>();

        /// <summary>
        /// These hashes are not the values Unity returns, and only names passed through here can be
        /// played. Play with any other hash finds no clip and stops the current one.
        /// </summary>
        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char ch in name) hash = hash * 31 + ch;
            names[hash] = name;
            return hash;
        }

        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0); }

        /// <summary>
        /// The layer argument is ignored, since this stub has a single layer, unlike Unity's
        /// Animator.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string state;
            names.TryGetValue(stateNameHash, out state);
            Run(Clips.FirstOrDefault(c => c.name == state), normalizedTime);
        }
    }

    public class Animation : ClipPlayer
    {
        public AnimationClip clip;
        readonly List<AnimationClip> clips = new List<AnimationClip>();

        public void AddClip(AnimationClip added, string newName) { added.name = newName; clips.Add(added); if (clip == null) clip = added; }
        public bool Play() { Run(clip, 0); return clip != null; }
        public bool Play(string animation) { var c = clips.FirstOrDefault(x => x.name == animation); Run(c, 0); return c != null; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float minDistance = 1, maxDistance = 500;
        public float dopplerLevel = 1;
        public bool isPlaying { get; private set; }

        void Say(string what) { Console.WriteLine("sound: " + what + " " + (clip == null ? "nothing" : clip.name) + " on " + gameObject.name); }
        /// <summary>
        /// isPlaying stays true until Pause or Stop and never clears when the clip ends. Unity
        /// clears it when a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = true; Say("play"); }
        public void Pause() { isPlaying = false; Say("pause"); }
        public void Stop() { isPlaying = false; Say("stop"); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in a tab-separated text file in the working directory, rewritten on every
        /// set or delete. Unity uses a per-platform store.
        /// </summary>
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File))
                        values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                return values;
            }
        }

        static void Write() { System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + p.Value)); }

        public static int GetInt(string key, int defaultValue = 0) { int v; return Values.ContainsKey(key) && int.TryParse(Values[key], out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.ContainsKey(key) ? Values[key] : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Write(); }
        public static void SetString(string key, string value) { Values[key] = value; Write(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Write(); }
        public static void DeleteAll() { Values.Clear(); Write(); }
        public static void Save() { Write(); }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static int levelCount { get { return Host.SceneCount; } }
        public static void LoadLevel(int index) { Host.PendingLevel = index; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 s and read-only here, while in Unity it can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { Host.Drawn.Add("line " + start + " " + end); }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { Host.Drawn.Add("icon " + name + " " + center); }
        public static void DrawWireSphere(Vector3 center, float radius) { Host.Drawn.Add("sphere " + center + " r" + radius + " " + color); }
    }

    public enum KeyCode { G, M, LeftControl }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.Mouse; } }
        public static bool GetKey(KeyCode key) { return Host.Keys.Contains(key); }
        public static bool GetButtonUp(string buttonName) { return Host.ButtonsUp.Contains(buttonName); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.MouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && Host.MouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Host.MouseUp; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
        /// <summary>
        /// The maximum is never returned here, whereas Unity's float Range includes its maximum.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Clamp(int value, int min, int max) { return Math.Min(Math.Max(value, min), max); }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
