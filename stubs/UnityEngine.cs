// Stand-in for the Unity engine (UnityEngine): only the members that the scripts call, plus the host calls in PlayerLoop.
// No rendering and no rigid-body simulation: boxes aligned with the axes, and a player loop that calls the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = Copy(original as GameObject, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Copy(original as GameObject, parent) as T;
        }

        // a copy with its components, whose references to the original's own parts point at the copy's
        static GameObject Copy(GameObject original, Transform parent)
        {
            // Copies only this object and its components: its child objects are not copied, unlike
            // Unity's Instantiate, which copies the whole hierarchy; list and dictionary fields
            // stay shared with the original, as MemberwiseClone copies references only.
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            Dictionary<Object, Object> map = new Dictionary<Object, Object> { [original] = copy, [original.transform] = copy.transform };
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component k = (Component)c.MemberwiseClone();
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Component k in copy.components.Skip(1))
            {
                for (Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(k) is Object o && map.TryGetValue(o, out Object m))
                        {
                            f.SetValue(k, m);
                        }
                    }
                }
            }
            // Awake runs on every copied script even when the copy is inactive, whereas Unity
            // waits until the object becomes active.
            foreach (MonoBehaviour b in copy.components.OfType<MonoBehaviour>().ToList())
            {
                b.awoken = b.started = false;
                b.Wake();
            }
            return copy;
        }

        /// <summary>
        /// Removal is immediate and a component passed in is left untouched, whereas Unity also
        /// destroys components and does so at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform)
                {
                    Destroy(child.gameObject);
                }
                GameObject.scene.Remove(g);
                g.transform.parent = null;
            }
        }
    }

    public class GameObject : Object
    {
        // every object in the scene; a prefab is taken out of it
        public static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public new string name => gameObject.name;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Call(string method, params object[] args)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class SerializeField : Attribute
    {
    }

    // Host calls that have no Unity name: a fresh scene, and one frame of the player loop.
    public static class PlayerLoop
    {
        public static void Clear()
        {
            GameObject.scene.Clear();
            Input.held.Clear();
            Input.NextFrame();
        }

        public static void RunFrame()
        {
            List<MonoBehaviour> scripts = GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            scripts.ForEach(s => s.Wake());
            foreach (MonoBehaviour s in scripts.Where(s => s.enabled && !s.started))
            {
                s.started = true;
                s.Call("Start");
            }
            foreach (MonoBehaviour s in scripts.Where(s => s.enabled && s.gameObject.activeInHierarchy))
            {
                s.Call("Update");
            }
            Input.NextFrame();
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        // setting the parent keeps the world position and rotation
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 up => rotation * Vector3.up;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // degrees, turned about z, then x, then y
        public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            float s = MathF.Sin(degrees * MathF.PI / 360), c = MathF.Cos(degrees * MathF.PI / 360);
            return new Quaternion(ax * s, ay * s, az * s, c);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 t = Cross(new Vector3(q.x, q.y, q.z), v) * 2;
            return v + t * q.w + Cross(new Vector3(q.x, q.y, q.z), t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    /// <summary>
    /// deltaTime is a fixed step here; in Unity it is the measured time of the last frame.
    /// </summary>
    public static class Time
    {
        // seconds of one frame, set by the host
        public static float deltaTime = 0.02f;
    }

    public enum KeyCode
    {
        Space, Alpha1, A, B, C, D, E, F, G, M, O, P, Q, S, T, W, X, LeftControl
    }

    public static class Input
    {
        // keys held this frame and mouse axes, set by the host
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static float mouseX, mouseY;
        static HashSet<KeyCode> before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        /// <summary>
        /// Only Jump, mapped to Space, is a button here; any other name gives false.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && GetKeyDown(KeyCode.Space);

        /// <summary>
        /// Horizontal and Vertical jump straight to -1, 0 or 1, like Unity's GetAxisRaw, without
        /// the smoothing that Unity's GetAxis applies.
        /// </summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0),
            "Vertical" => (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0),
            "Mouse X" => mouseX,
            "Mouse Y" => mouseY,
            _ => throw new ArgumentException("Input Axis " + axisName + " is not set up")
        };

        internal static void NextFrame() => before = new HashSet<KeyCode>(held);
    }

    public enum CursorLockMode
    {
        None, Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    /// <summary>
    /// Values live in memory only and are gone when the process ends, whereas Unity saves them to
    /// disk.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs = new Dictionary<string, string>();
        public static string GetString(string key, string defaultValue) => prefs.GetValueOrDefault(key, defaultValue);
        public static void SetString(string key, string value) => prefs[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal Vector3 min => transform.position + center - size * 0.5f;
        internal Vector3 max => transform.position + center + size * 0.5f;
        internal Vector3 Closest(Vector3 p) => new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        internal bool Contains(Vector3 p) => (Closest(p) - p).magnitude == 0;
    }

    public class CharacterController : Collider
    {
        public float height = 2;
        public Vector3 center;
        HashSet<BoxCollider> inside = new HashSet<BoxCollider>();

        // a downward move stops on the top of a solid box below; trigger boxes entered and left are told to the scripts
        public void Move(Vector3 motion)
        {
            if (!enabled)
            {
                return;
            }
            Vector3 p = transform.position;
            float feet = p.y + center.y - height / 2;
            // Only the tops of solid boxes stop a move; walls and other controllers do not block
            // sideways motion as they would in Unity.
            foreach (BoxCollider b in Physics.Boxes().Where(b => !b.isTrigger && b.gameObject != gameObject))
            {
                bool below = p.x >= b.min.x && p.x <= b.max.x && p.z >= b.min.z && p.z <= b.max.z && feet >= b.max.y - 0.001f;
                if (below && feet + motion.y < b.max.y)
                {
                    motion.y = b.max.y - feet;
                }
            }
            transform.position = p + motion;
            foreach (BoxCollider b in Physics.Boxes().Where(b => b.isTrigger).ToList())
            {
                // Trigger messages go only to the moving object's scripts; Unity also sends them
                // to the trigger's own object.
                if (b.Contains(transform.position) ? inside.Add(b) : inside.Remove(b))
                {
                    string method = inside.Contains(b) ? "OnTriggerEnter" : "OnTriggerExit";
                    gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(s => s.Call(method, b));
                }
            }
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        internal static IEnumerable<BoxCollider> Boxes() => GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).Where(b => b.enabled);

        /// <summary>
        /// Only box colliders can be hit, so a ray passes through CharacterControllers, which Unity
        /// would hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            foreach (BoxCollider b in Boxes().Where(b => !b.Contains(origin)))
            {
                float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = d[i] == 0 ? (o[i] < lo[i] || o[i] > hi[i] ? float.PositiveInfinity : near) : Math.Max(near, Math.Min(t1, t2));
                    far = d[i] == 0 ? far : Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    maxDistance = near;
                    hitInfo.transform = b.transform;
                }
            }
            return hitInfo.transform != null;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            return Boxes().Any(b => (layerMask & 1 << b.gameObject.layer) != 0 && (b.Closest(position) - position).magnitude <= radius);
        }
    }

    public enum RigidbodyConstraints
    {
        None, FreezeAll
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;

        // mass 1: an impulse changes the velocity at once
        public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class Material : Object
    {
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material material;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine(gameObject.name + " plays " + clip.name);
    }

    public class Canvas : Behaviour
    {
    }

    public class Texture2D : Object
    {
    }
}
