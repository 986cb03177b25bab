// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts call, each
// doing what Unity does in the plainest way. Host (not Unity's) lets a program register scenes and
// run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Host.destroying.Add(obj);
        }

        /// <summary>
        /// Only a GameObject is accepted here, and a component throws InvalidCastException, whereas
        /// Unity also takes a component and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        // Copies a GameObject's whole subtree as a new root and wakes its active scripts at once.
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be copied here, and the clone keeps the source's name, whereas
            // Unity also clones from a component and appends (Clone) to the name.
            GameObject source = original as GameObject;
            GameObject clone = source.copy();
            clone.transform.localPosition = source.transform.position;
            Host.awaken(clone);
            return clone as T;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Host.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the first activation wakes scripts here: OnEnable never repeats and OnDisable is
        /// never called, unlike Unity, which calls them on every change.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Host.awaken(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A message that no script handles is dropped silently, whereas Unity's default options
        /// report an error for a missing receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
            {
                Host.call(script, methodName, value);
            }
        }

        public void BroadcastMessage(string methodName, object value)
        {
            SendMessage(methodName, value);
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.BroadcastMessage(methodName, value);
            }
        }

        internal GameObject copy()
        {
            GameObject clone = (GameObject)MemberwiseClone();
            clone.kept = false;
            clone.components = components.Select(c => c.copy(clone)).ToList();
            clone.transform = clone.GetComponent<Transform>();
            clone.transform.children = new List<Transform>();
            clone.transform.parentTransform = null;
            Host.objects.Add(clone);
            foreach (Transform child in transform.children)
            {
                GameObject childClone = child.gameObject.copy();
                childClone.transform.parentTransform = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        internal void kill()
        {
            destroyed = true;
            Host.objects.Remove(this);
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(child => child.gameObject.kill());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component copy(GameObject owner)
        {
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            if (clone is MonoBehaviour script)
            {
                script.awoken = false;
                script.started = false;
            }
            return clone;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing this calls neither OnEnable nor OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        // Runs to the first yield at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive, whereas Unity refuses to
            // start it and logs an error.
            Coroutine coroutine = new Coroutine { routine = routine, owner = this };
            Host.coroutines.Add(coroutine);
            Host.step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float wait;
        internal int frame;
        internal bool done;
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
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Parent scale is ignored and there is no rotation, so the world position is just the
            // sum of local positions, unlike Unity.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        // Keeps the world position, as Unity does.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Finds a child by path such as "Level/LVL", inactive ones too.
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(child => child.name == part);
            }
            return found;
        }
    }

    /// <summary>
    /// Derives from Component and sits beside the object's Transform, whereas Unity's RectTransform
    /// is the Transform itself.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 down => new Vector2(0, -1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1);
        public static Vector3 down => new Vector3(0, -1);
        public static Vector3 right => new Vector3(1, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public void Normalize()
        {
            float length = magnitude;
            // Only an exact zero length gives zero here; Unity also gives zero for any length
            // below 1e-5.
            this = length > 0 ? this / length : zero;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        // There are no 3D colliders.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return false;
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Min(Math.Max(t, 0), 1);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Here this only scales AddForce: bodies move once a frame by deltaTime and FixedUpdate is
        /// never called, whereas Unity steps physics by this length.
        /// </summary>
        public static float fixedDeltaTime = 0.02f;

        // One frame is 1/60 s of real time.
        public static float deltaTime => timeScale / 60;
    }

    public enum KeyCode { None, Escape }

    // What the host sets for the coming frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown;
        public static KeyCode keyDown;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Settable here, whereas in Unity this property is read-only and reports the device's
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the run, whereas Unity stores PlayerPrefs on disk between
        /// runs.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    // Stands in for the app's Java side: logs the class, method and arguments.
    public class AndroidJavaClass
    {
        string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("java " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    // Orthographic camera; the main camera is the one tagged MainCamera.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        float unit => orthographicSize * 2 / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (point.x - Screen.width / 2f) * unit, centre.y + (point.y - Screen.height / 2f) * unit, centre.z + point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 centre = transform.position;
            return new Vector3((point.x - centre.x) / unit + Screen.width / 2f, (point.y - centre.y) / unit + Screen.height / 2f, point.z - centre.z);
        }

        public Ray ScreenPointToRay(Vector3 point)
        {
            return new Ray { origin = ScreenToWorldPoint(point) };
        }
    }

    // Each frame adds gravity times gravityScale to the velocity and moves the body by it; contacts
    // are not detected.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// Stored but never applied, since bodies here have no rotation.
        /// </summary>
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;

        public void AddForce(Vector2 force)
        {
            velocity += force / mass * Time.fixedDeltaTime;
        }

        internal void step()
        {
            velocity.y -= 9.81f * gravityScale * Time.deltaTime;
            transform.position += new Vector3(velocity.x, velocity.y) * Time.deltaTime;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class CircleCollider2D : Behaviour
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
    }

    // Not Unity's: the host registers scene builders and runs frames.
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroying = new List<Object>();
        internal static string loading;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static bool building;
        static int frameCount;

        public static void register(string sceneName, Action builder)
        {
            scenes[sceneName] = builder;
        }

        public static void frame()
        {
            frameCount++;
            // Every script due to start does so before any Update of the frame.
            MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>().Where(script => script.awoken && script.enabled).ToArray();
            foreach (MonoBehaviour script in scripts.Where(script => !script.started))
            {
                script.started = true;
                call(script, "Start", null);
            }
            foreach (MonoBehaviour script in scripts.Where(script => script.enabled && script.gameObject.activeInHierarchy))
            {
                call(script, "Update", null);
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.frame != frameCount && (coroutine.wait -= Time.deltaTime) <= 0)
                {
                    step(coroutine);
                }
            }
            // Bodies move after Update and after coroutines, whereas Unity simulates physics in
            // its fixed steps before Update; LateUpdate is never called here.
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    go.GetComponent<Rigidbody2D>()?.step();
                }
            }
            endFrame();
        }

        static void endFrame()
        {
            foreach (Object obj in destroying.ToArray())
            {
                obj.destroyed = true;
                if (obj is GameObject go)
                {
                    go.transform.parent?.children.Remove(go.transform);
                    go.kill();
                }
            }
            destroying.Clear();
            Input.mouseDown = false;
            Input.keyDown = KeyCode.None;
            if (loading != null)
            {
                // Every object not kept by DontDestroyOnLoad goes, then the scene is built.
                objects.Where(go => go.transform.parent == null && !go.kept).ToList().ForEach(go => go.kill());
                int first = objects.Count;
                building = true;
                scenes[loading]();
                building = false;
                loading = null;
                objects.Skip(first).Where(go => go.transform.parent == null).ToList().ForEach(awaken);
            }
        }

        // Awake and OnEnable for scripts whose object has become active for the first time.
        internal static void awaken(GameObject go)
        {
            if (building || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!script.awoken)
                {
                    script.awoken = true;
                    call(script, "Awake", null);
                    if (script.enabled)
                    {
                        call(script, "OnEnable", null);
                    }
                }
            }
            go.transform.children.ToList().ForEach(child => awaken(child.gameObject));
        }

        // Resumes a coroutine; a destroyed object's coroutines end.
        internal static void step(Coroutine coroutine)
        {
            coroutine.frame = frameCount;
            try
            {
                // Deactivating the owner's object does not end its coroutines here, whereas Unity
                // stops them.
                coroutine.done |= coroutine.owner.destroyed || !coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.Log("exception: " + e);
            }
            if (coroutine.done)
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.wait = (coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0;
        }

        // Calls a script's own method by name, as Unity's messages do; errors are logged.
        internal static void call(MonoBehaviour script, string methodName, object value)
        {
            MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("exception: " + e.InnerException);
            }
        }
    }
}
