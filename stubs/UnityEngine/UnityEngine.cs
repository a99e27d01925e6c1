// Stand-in for the Unity engine (Unity 4 API), not the engine itself: only the members that src/ calls,
// plus the few that the example needs to play the host (marked "host"). No rendering, no audio output,
// no collision detection: what a player would see or hear is written to Host.log instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// A destroyed object tests false here as in Unity. This stub has no == overload, though,
        /// so after Destroy the object still compares unequal to null, whereas Unity's == treats it
        /// as null.
        /// </summary>
        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        public static void Destroy(Object obj) => Host.doomed.Add(obj);

        /// <summary>
        /// Unlike Unity, the copy's behaviours first get Awake in the next Host.Frame rather than
        /// during Instantiate. Every instance field is copied, private and non-serialized ones too,
        /// where Unity copies only serialized fields.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy((GameObject)original, null, map);
            foreach (var pair in map)
                for (var type = pair.Key.GetType(); type != typeof(Component) && type != typeof(GameObject) && type != typeof(Transform); type = type.BaseType)
                    if (type != typeof(MonoBehaviour))
                        foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                        {
                            var value = field.GetValue(pair.Key);
                            field.SetValue(pair.Value, value is Object part && map.TryGetValue(part, out var partCopy) ? partCopy : value);
                        }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, where Unity appends "(Clone)".
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.Attach(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components)
                if (!(component is Transform))
                    map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType(), true));
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged"; // host
        public bool isPrefab; // host: kept out of the running scene; its copies are not

        public GameObject(string name) // host
        {
            this.name = name;
            transform = Add(new Transform());
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); // host
        internal bool inScene => !destroyed && (transform.parent == null ? !isPrefab : transform.parent.gameObject.inScene);

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new() => Add(new T()); // host
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        /// <summary>
        /// Only the flag changes. Unity would also send OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => active = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.rigidbody;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Host.routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;

        /// <summary>
        /// A null yield, WaitForEndOfFrame or any other value resumes in the next frame. Unity
        /// resumes WaitForEndOfFrame at the end of the same frame.
        /// </summary>
        internal bool ready => wait is WaitForSeconds ? Host.time >= until - 1e-6 : wait is Coroutine other ? other.done : frame < Host.frame;

        internal void Step()
        {
            frame = Host.frame;
            done = !routine.MoveNext();
            wait = done ? null : routine.Current;
            if (wait is WaitForSeconds seconds) until = Host.time + seconds.seconds;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var keptPosition = position;
                var keptRotation = rotation;
                Attach(value);
                position = keptPosition;
                rotation = keptRotation;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.inverse * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward => rotation * Vector3.forward;

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Transform Find(string name) => children.FirstOrDefault(child => child.gameObject.name == name);
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
        public Vector3 InverseTransformDirection(Vector3 direction) => rotation.inverse * direction;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += force; // an impulse on a mass of 1
        }
    }

    public enum ForceMode { Impulse }

    public sealed class Collider : Component { }

    public sealed class Collision
    {
        public GameObject gameObject; // host: set by whoever reports the collision
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main => Host.scene.Where(g => g.tag == "MainCamera").Select(g => (Camera)g.GetComponent(typeof(Camera))).FirstOrDefault(camera => camera != null);
    }

    public sealed class FlareLayer : Behaviour { }

    public sealed class Animator : Behaviour
    {
        public string state; // host: the state last played

        public void Play(string stateName)
        {
            state = stateName;
            Host.Log("anim " + stateName);
        }

        /// <summary>
        /// The state switches at once and the duration is ignored, unlike Unity's blend.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip; // host
        float currentPitch = 1;

        public float pitch
        {
            get => currentPitch;
            set
            {
                if (value != currentPitch) Host.Log(gameObject.name + " pitch " + value.ToString("0.##"));
                currentPitch = value;
            }
        }

        public void Play() => Host.Log("play " + clip.name);
        public void Stop() => Host.Log("stop " + clip.name);
        public void PlayOneShot(AudioClip oneShot) => Host.Log("play " + oneShot.name);
    }

    public sealed class GUIText : Behaviour
    {
        public string text;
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float sqrMagnitude => x * x + y * y + z * z;
        public Vector3 normalized => sqrMagnitude > 1e-10f ? this * (1 / MathF.Sqrt(sqrMagnitude)) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;

        public static float Angle(Vector3 from, Vector3 to)
        {
            double lengths = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
            if (lengths < 1e-15) return 0;
            return (float)(Math.Acos(Math.Clamp((from.x * to.x + from.y * to.y + from.z * to.z) / lengths, -1, 1)) * 180 / Math.PI);
        }

        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})"); // host
    }

    public struct Quaternion
    {
        internal N.Quaternion value;

        Quaternion(N.Quaternion value) => this.value = value;

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        // Degrees; turns about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.value, b.value, Mathf.Clamp01(t)));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.value * b.value);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var turned = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.value);
            return new Vector3(turned.X, turned.Y, turned.Z);
        }

        internal Quaternion inverse => new Quaternion(N.Quaternion.Inverse(value));

        // The angles that Euler takes, read back from the rotation matrix, each 0..360.
        internal Vector3 eulerAngles
        {
            get
            {
                float x = value.X, y = value.Y, z = value.Z, w = value.W;
                return new Vector3(
                    Degrees(Math.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1))),
                    Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                    Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
            }
        }

        static float Degrees(double radians) => (float)((radians * 180 / Math.PI % 360 + 360) % 360);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static float value => (float)generator.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) // host
        {
            this.time = time;
            this.value = value;
        }
    }

    public sealed class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys; // host

        /// <summary>
        /// Keys are joined by straight lines, where Unity interpolates with tangents. Outside the
        /// keys the end value holds.
        /// </summary>
        public float Evaluate(float time)
        {
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
            return keys[keys.Length - 1].value;
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        // host: what is held during the coming frame ("mouse0" to "mouse2" for the mouse buttons) and the axes' values
        public static void Set(IEnumerable<string> buttons, Dictionary<string, float> axisValues)
        {
            heldBefore = held;
            held = new HashSet<string>(buttons);
            axes = axisValues;
        }

        public static bool anyKey => held.Count > 0;
        /// <summary>
        /// Returns the set value unsmoothed, where Unity smooths keyboard axes. An unknown name
        /// gives 0 here, where Unity throws.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var axis) ? axis : 0;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !heldBefore.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && heldBefore.Contains(buttonName);
        public static bool GetMouseButton(int button) => GetButton("mouse" + button);
        public static bool GetMouseButtonDown(int button) => GetButtonDown("mouse" + button);
    }

    public static class Screen
    {
        static bool locked;
        public static bool showCursor = true;

        public static bool lockCursor
        {
            get => locked;
            set
            {
                locked = value;
                Host.Log(value ? "cursor locked" : "cursor free");
            }
        }
    }

    public static class Application
    {
        public static void LoadLevel(int index)
        {
            Host.levelToLoad = index;
            Host.Log("load level " + index);
        }
    }

    // host: the world and its frame, for the program that plays Unity's part.
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static int frame;
        public static readonly List<string> log = new List<string>();
        public static double time;
        public static int levelToLoad = -1; // set by Application.LoadLevel until the host loads it

        public static IEnumerable<GameObject> scene => objects.Where(g => g.inScene && g.activeInHierarchy).ToList();

        internal static void Log(string line) => log.Add(line);

        public static void Clear()
        {
            foreach (var g in objects.ToList()) Kill(g);
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            levelToLoad = -1;
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            time += deltaTime;
            var behaviours = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours) Begin(b, false);
            foreach (var b in behaviours) Begin(b, true);
            foreach (var b in behaviours.Where(b => b.enabled && b.started && b.gameObject.activeInHierarchy && !b.destroyed))
                Call(b, "Update", null);
            foreach (var routine in routines.ToList())
            {
                // Only destroying the owner stops a coroutine here. Unity also stops it when the
                // owner's object is deactivated.
                if (routine.owner.destroyed) routine.done = true;
                else if (!routine.done && routine.ready) routine.Step();
            }
            routines.RemoveAll(routine => routine.done);
            // Bodies only move by their velocity. Unlike Unity, there is no gravity, drag, turning
            // from angularVelocity or collision.
            foreach (var body in scene.Select(g => g.rigidbody).Where(body => body != null && !body.isKinematic))
                body.transform.position += body.velocity * deltaTime;
            foreach (var obj in doomed) Kill(obj);
            doomed.Clear();
            objects.RemoveAll(g => g.destroyed);
        }

        // Awake, then Start once the behaviour is enabled and its object active.
        static void Begin(MonoBehaviour b, bool start)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (start && b.enabled && !b.started && b.gameObject.activeInHierarchy)
            {
                b.started = true;
                Call(b, "Start", null);
            }
        }

        // Delivers a message such as OnTriggerEnter to each behaviour of the target, with the argument or none;
        // as in Unity's physics step, a behaviour has had Awake and Start before its first message.
        public static void Send(GameObject target, string message, object argument)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList())
            {
                Begin(b, true);
                Call(b, message, argument);
            }
        }

        static void Call(MonoBehaviour behaviour, string name, object argument)
        {
            var method = behaviour.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
        }

        static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (!(obj is GameObject g)) return;
            g.transform.Attach(null);
            foreach (var component in g.components) component.destroyed = true;
            foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
        }
    }
}
