// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement); it is
// not Unity. It holds only the members that src/, the example and the tests call, and the engine
// rules the scripts rely on, on simulated time kept in double. Engine.Step is the one entry point
// through which the example and the tests run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string name_;
        internal bool destroyed;

        public virtual string name { get { return name_; } set { name_ = value; } }

        // A destroyed object compares equal to null and tests false, as in Unity.
        public static implicit operator bool (Object o)
        {
            return !ReferenceEquals (o, null) && !o.destroyed;
        }

        public static bool operator == (Object a, Object b)
        {
            return !a || !b ? !a && !b : ReferenceEquals (a, b);
        }

        public static bool operator != (Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals (object o)
        {
            return o is Object u ? this == u : o == null && !this;
        }

        public override int GetHashCode ()
        {
            return base.GetHashCode ();
        }

        internal virtual Object Clone ()
        {
            // Every field is copied here, private and unserialized ones too, and lists stay shared
            // with the original. Unity's Instantiate copies only serialized fields and gives the
            // clone its own lists.
            return (Object)MemberwiseClone ();
        }

        public static void Destroy (Object obj, float t = 0)
        {
            Engine.destroys.Add ((obj, Engine.time + t));
        }

        public static T Instantiate<T> (T original) where T : Object
        {
            return Engine.Instantiate (original);
        }

        public static T FindObjectOfType<T> () where T : Object
        {
            return FindObjectsOfType<T> (false).FirstOrDefault ();
        }

        public static T[] FindObjectsOfType<T> (bool includeInactive) where T : Object
        {
            return Engine.objects.Where (g => includeInactive || g.activeInHierarchy).SelectMany (g => g.components).OfType<T> ().ToArray ();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component> ();
        internal bool activeSelf_ = true;

        public Transform transform { get; }

        /// <summary>
        /// A GameObject made without a name is called "GameObject" here, while Unity names it "New
        /// Game Object".
        /// </summary>
        public GameObject (string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add (transform);
            Engine.objects.Add (this);
        }

        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy { get { return activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive (bool value)
        {
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (was != activeInHierarchy) {
                Engine.Activate (this, value);
            }
        }

        public T GetComponent<T> ()
        {
            return components.OfType<T> ().FirstOrDefault ();
        }

        public T AddComponent<T> () where T : Component
        {
            return (T)AddComponent (typeof (T));
        }

        public Component AddComponent (Type type)
        {
            var c = (Component)Activator.CreateInstance (type, true);
            c.go = this;
            components.Add (c);
            if (activeInHierarchy) {
                Engine.Wake (c);
            }
            return c;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T> ()
        {
            return go.GetComponent<T> ();
        }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;

        public bool enabled {
            get { return enabled_; }
            set {
                if (enabled_ != value) {
                    enabled_ = value;
                    if (go.activeInHierarchy) {
                        Engine.Call (this, value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override Object Clone ()
        {
            var m = (MonoBehaviour)base.Clone ();
            m.awoken = m.started = false;
            return m;
        }

        public Coroutine StartCoroutine (IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add (co);
            co.Step ();
            return co;
        }

        public void StopCoroutine (Coroutine routine)
        {
            routine.done = true;
        }

        public void Invoke (string methodName, float time)
        {
            // A name that matches no parameterless method is skipped silently here, while Unity
            // logs an error for it.
            Engine.invokes.Add ((this, methodName, Engine.time + time));
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal long frame;
        internal double until;

        internal void Step ()
        {
            if (!routine.MoveNext ()) {
                done = true;
                return;
            }
            frame = Engine.frame;
            // Any yield other than WaitForSeconds waits one frame here. Unity waits for a yielded
            // Coroutine to finish before it resumes.
            until = routine.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly double seconds;

        public WaitForSeconds (float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform> ();
        /// <summary>
        /// This is a plain world position, so moving a parent does not move its children here. In
        /// Unity, a child's position follows its parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        internal Transform ()
        {
        }

        public Transform parent {
            get { return parent_; }
            set {
                bool was = go.activeInHierarchy;
                SetParent (value);
                if (was != go.activeInHierarchy) {
                    Engine.Activate (go, !was);
                }
            }
        }

        internal void SetParent (Transform value)
        {
            if (parent_ != null) {
                parent_.children.Remove (this);
            }
            parent_ = value;
            if (value != null) {
                value.children.Add (this);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild (int index)
        {
            return children [index];
        }

        /// <summary>
        /// Only direct children whose name matches exactly are searched. Unity's Find also takes a
        /// path such as "a/b".
        /// </summary>
        public Transform Find (string n)
        {
            return children.FirstOrDefault (c => c.name == n);
        }

        public void LookAt (Transform target)
        {
            Vector3 d = target.position - position;
            if (d.magnitude > 0) {
                rotation = Quaternion.LookRotation (d);
            }
        }

        public IEnumerator GetEnumerator ()
        {
            return children.ToArray ().GetEnumerator ();
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3 (float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

        public static Vector3 operator + (Vector3 a, Vector3 b)
        {
            return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator - (Vector3 a, Vector3 b)
        {
            return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator * (Vector3 a, float d)
        {
            return new Vector3 (a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d * (maxDistanceDelta / m);
        }

        public override string ToString ()
        {
            // Prints the raw float values in the current culture, while Unity formats each
            // component with a fixed number of decimals.
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }

        // Yaw about y then pitch about x, with y as up.
        public static Quaternion LookRotation (Vector3 forward)
        {
            double yaw = Math.Atan2 (forward.x, forward.z) / 2, pitch = -Math.Asin (forward.y / forward.magnitude) / 2;
            double cy = Math.Cos (yaw), sy = Math.Sin (yaw), cp = Math.Cos (pitch), sp = Math.Sin (pitch);
            return new Quaternion { x = (float)(cy * sp), y = (float)(sy * cp), z = (float)(-sy * sp), w = (float)(cy * cp) };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color (float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color (1, 0, 0, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect (float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public sealed class GUIStyleState
    {
        public Color textColor;
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState ();
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080 here; Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1920; } }

        public static int height { get { return 1080; } }
    }

    public static class Time
    {
        /// <summary>
        /// Engine sets this each frame to frameTime times timeScale, so it stays constant. In Unity
        /// it is read-only and follows real frame times.
        /// </summary>
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log (object message)
        {
            Console.WriteLine (message);
        }

        public static void LogError (object message)
        {
            Console.WriteLine ("Error: " + message);
        }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random ();

        public static int Range (int min, int max)
        {
            return rng.Next (min, max);
        }
    }

    /// <summary>
    /// Keeps values in memory; Save writes them to a plain file, which is never read back, so each
    /// run starts as a new install.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object> ();

        public static int GetInt (string key, int defaultValue = 0)
        {
            return prefs.TryGetValue (key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat (string key, float defaultValue = 0)
        {
            return prefs.TryGetValue (key, out object v) && v is float f ? f : defaultValue;
        }

        public static void SetInt (string key, int value)
        {
            prefs [key] = value;
        }

        public static void SetFloat (string key, float value)
        {
            prefs [key] = value;
        }

        public static void Save ()
        {
            File.WriteAllLines (Path.Combine (Path.GetTempPath (), "PlayerPrefs.txt"), prefs.Select (p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll ()
        {
            prefs.Clear ();
        }
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class AnimationClip : Object
    {
    }

    public sealed class AnimationState
    {
        public string name;
        public bool enabled;
    }

    /// <summary>
    /// Legacy Animation: a clip plays from Play until another one is played.
    /// </summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<string> clips = new List<string> ();
        string playing;

        public void AddClip (AnimationClip clip, string newName)
        {
            // The clip object is dropped and only its name is kept, unlike Unity, which stores the
            // clip.
            clips.Add (newName);
        }

        public bool Play ()
        {
            // Plays the first clip added, where Unity plays the component's default clip.
            return clips.Count > 0 && Play (clips [0]);
        }

        public bool Play (string animation)
        {
            if (!clips.Contains (animation)) {
                Debug.LogError ("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            playing = animation;
            return true;
        }

        public bool IsPlaying (string animation)
        {
            return playing == animation;
        }

        public IEnumerator GetEnumerator ()
        {
            return clips.Select (c => new AnimationState { name = c, enabled = c == playing }).GetEnumerator ();
        }
    }

    public sealed class AnimatorControllerParameter
    {
        public string name;
        internal bool value;
    }

    public sealed class Animator : Behaviour
    {
        readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter> ();

        public int parameterCount { get { return parameters.Count; } }

        public AnimatorControllerParameter GetParameter (int index)
        {
            return parameters [index];
        }

        /// <summary>
        /// Unity's runtime Animator has no AddParameter; its parameters come from the assigned
        /// controller.
        /// </summary>
        public void AddParameter (string name)
        {
            parameters.Add (new AnimatorControllerParameter { name = name });
        }

        public void SetBool (string name, bool value)
        {
            var p = parameters.Find (q => q.name == name);
            if (p == null) {
                Debug.LogError ("Parameter '" + name + "' does not exist.");
            } else {
                p.value = value;
            }
        }

        public bool GetBool (string name)
        {
            return parameters.Find (q => q.name == name)?.value == true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume = 1;
        bool playing, paused;

        public bool isPlaying { get { return playing && !paused; } }

        public void Play ()
        {
            playing = true;
            paused = false;
        }

        public void Pause ()
        {
            paused = playing;
        }

        public void UnPause ()
        {
            paused = false;
        }

        public void Stop ()
        {
            playing = paused = false;
        }
    }

    public sealed class Rigidbody : Component
    {
        /// <summary>
        /// Starts kinematic here, while a Rigidbody added in Unity starts with isKinematic false.
        /// </summary>
        public bool isKinematic = true;
    }

    public sealed class Camera : Behaviour
    {
        public float farClipPlane = 1000;
    }

    public sealed class Sprite : Object
    {
    }

    /// <summary>
    /// The host's side: runs frames on simulated time and loads the scenes that loadScene builds.
    /// </summary>
    public static class Engine
    {
        public const float frameTime = 1f / 30;
        public static Action<int> loadScene;
        internal static readonly List<GameObject> objects = new List<GameObject> ();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)> ();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)> ();
        internal static double time;
        internal static long frame;
        internal static int? sceneToLoad;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

        /// <summary>
        /// Runs the frames that cover seconds of unscaled time, one frame at least.
        /// </summary>
        public static void Step (double seconds)
        {
            for (int n = Math.Max (1, (int)Math.Round (seconds / frameTime)); n > 0; n--) {
                Frame ();
            }
        }

        /// <summary>
        /// Destroys every object and clears time, pending calls and PlayerPrefs.
        /// </summary>
        public static void Reset ()
        {
            foreach (var g in objects.Where (g => g.transform.parent == null).ToList ()) {
                DestroyNow (g);
            }
            coroutines.Clear ();
            invokes.Clear ();
            destroys.Clear ();
            time = frame = 0;
            sceneToLoad = null;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll ();
        }

        /// <summary>
        /// A scene asked for between frames is loaded before the next one starts.
        /// </summary>
        static void Frame ()
        {
            LoadPendingScene ();
            frame++;
            Time.deltaTime = frameTime * Time.timeScale;
            time += (double)frameTime * Time.timeScale;
            var live = objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<MonoBehaviour> ().ToList ();
            foreach (var m in live.Where (m => !m.started)) {
                if (Live (m)) {
                    m.started = true;
                    Call (m, "Start");
                }
            }
            foreach (var m in live.Where (Live)) {
                Call (m, "Update");
            }
            // A coroutine resumes from the frame after it yielded, once its wait is over.
            foreach (var co in coroutines.ToList ()) {
                if (!co.done && co.owner && co.frame < frame && time + 1e-9 >= co.until) {
                    co.Step ();
                }
            }
            coroutines.RemoveAll (c => c.done || !c.owner);
            foreach (var i in invokes.Where (i => i.at <= time + 1e-9).ToList ()) {
                invokes.Remove (i);
                if (i.owner) {
                    Call (i.owner, i.method);
                }
            }
            foreach (var m in live.Where (Live)) {
                // OnGUI runs once per frame here, while Unity calls it at least twice per frame,
                // for layout and repaint.
                Call (m, "OnGUI");
            }
            foreach (var d in destroys.Where (d => d.at <= time + 1e-9).ToList ()) {
                destroys.Remove (d);
                DestroyNow (d.obj);
            }
            LoadPendingScene ();
        }

        static void LoadPendingScene ()
        {
            if (sceneToLoad != null) {
                int index = sceneToLoad.Value;
                sceneToLoad = null;
                foreach (var g in objects.Where (g => g.transform.parent == null).ToList ()) {
                    DestroyNow (g);
                }
                loadScene (index);
            }
        }

        static bool Live (MonoBehaviour m)
        {
            return m && m.enabled && m.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Calls a message method found by name, private ones too; an exception is logged, as Unity
        /// does, and the frame goes on.
        /// </summary>
        internal static void Call (Component c, string method)
        {
            var key = (c.GetType (), method);
            if (!methods.TryGetValue (key, out MethodInfo mi)) {
                methods [key] = mi = c.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            try {
                mi?.Invoke (c, null);
            } catch (TargetInvocationException e) {
                Debug.LogError (e.InnerException);
            }
        }

        internal static void Wake (Component c)
        {
            if (c is MonoBehaviour m && !m.awoken) {
                m.awoken = true;
                Call (m, "Awake");
            }
            if (c is Behaviour b && b.enabled) {
                Call (b, "OnEnable");
            }
        }

        /// <summary>
        /// Sends Awake and OnEnable, or OnDisable, down the hierarchy; a deactivated object's
        /// coroutines stop.
        /// </summary>
        internal static void Activate (GameObject g, bool on)
        {
            foreach (var c in g.components.ToList ()) {
                if (on) {
                    Wake (c);
                } else if (c is Behaviour b && b.enabled) {
                    Call (b, "OnDisable");
                }
            }
            if (!on) {
                coroutines.ForEach (co => co.done |= co.owner.go == g);
            }
            foreach (Transform child in g.transform) {
                if (child.gameObject.activeSelf) {
                    Activate (child.gameObject, on);
                }
            }
        }

        static void DestroyNow (Object o)
        {
            if (!o) {
                return;
            }
            if (o is Component c) {
                if (c is Behaviour b && b.enabled && c.go.activeInHierarchy) {
                    Call (b, "OnDisable");
                }
                c.destroyed = true;
                c.go.components.Remove (c);
                return;
            }
            var g = (GameObject)o;
            if (g.activeInHierarchy) {
                Activate (g, false);
            }
            g.transform.SetParent (null);
            MarkDestroyed (g);
        }

        static void MarkDestroyed (GameObject g)
        {
            g.destroyed = true;
            objects.Remove (g);
            g.components.ForEach (c => c.destroyed = true);
            foreach (Transform child in g.transform) {
                MarkDestroyed (child.gameObject);
            }
        }

        /// <summary>
        /// Clones the whole hierarchy with its components and their fields; references to objects
        /// inside the original point at their clones.
        /// </summary>
        internal static T Instantiate<T> (T original) where T : Object
        {
            var map = new Dictionary<Object, Object> ();
            var root = CloneTree (original is Component oc ? oc.go : (GameObject)(Object)original, map);
            root.name += "(Clone)";
            foreach (var k in map.Values.OfType<Component> ()) {
                for (var t = k.GetType (); !t.IsAssignableFrom (typeof (MonoBehaviour)); t = t.BaseType) {
                    foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        object v = f.GetValue (k);
                        if (v is Object r && map.TryGetValue (r, out Object n)) {
                            f.SetValue (k, n);
                        } else if (v is Object[] a) {
                            var b = (Object[])a.Clone ();
                            for (int i = 0; i < b.Length; i++) {
                                if (b [i] != null && map.TryGetValue (b [i], out n)) {
                                    b [i] = n;
                                }
                            }
                            f.SetValue (k, b);
                        }
                    }
                }
            }
            if (root.activeInHierarchy) {
                Activate (root, true);
            }
            return (T)map [original];
        }

        static GameObject CloneTree (GameObject g, Dictionary<Object, Object> map)
        {
            var n = new GameObject (g.name) { activeSelf_ = g.activeSelf };
            n.transform.position = g.transform.position;
            n.transform.rotation = g.transform.rotation;
            map [g] = n;
            map [g.transform] = n.transform;
            foreach (var c in g.components.Where (c => !(c is Transform))) {
                var k = (Component)c.Clone ();
                k.go = n;
                n.components.Add (k);
                map [c] = k;
            }
            foreach (Transform child in g.transform) {
                CloneTree (child.gameObject, map).transform.SetParent (n.transform);
            }
            return n;
        }
    }
}

namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }

    public sealed class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The loaded scene is replaced at the end of the frame.
        /// </summary>
        public static void LoadScene (int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
