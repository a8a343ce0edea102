// Stand-in for the game engine's object model (UnityEngine): objects, game objects, components,
// behaviours, transforms, bodies, colliders, joints, audio sources and textures. A plain stand-in,
// not the engine: only what the scripts call, plus what the host's part needs to build scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum Space { World, Self }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>
        /// Only a GameObject or a Component can be cloned here; any other Object, such as a
        /// Texture, fails the cast, whereas Unity clones those too.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Transform t = original is GameObject g ? g.transform : ((Component)original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        // Clones the original's object with fresh components, fields copied (arrays copied, references
        // into the original remapped to the clone), named name(Clone), placed, then awoken.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)");
            Dictionary<object, object> map = new Dictionary<object, object> { { source, clone }, { source.transform, clone.transform } };
            // Unlike Unity, only this one object's components are cloned, not child objects, and
            // CopyFields copies every instance field, private and non-serialized ones included,
            // where Unity copies only serialized state.
            foreach (Component c in source.components.Skip(1))
                map[c] = clone.Attach(c.GetType());
            foreach (Component c in source.components.Skip(1))
                CopyFields(c, (Component)map[c], map);
            clone.transform.localScale = source.transform.localScale;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Awaken(clone);
            return (Object)map[original];
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (value is System.Array a) value = a.Clone();
                    else if (value != null && map.TryGetValue(value, out object mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
        }

        public static void Destroy(Object obj)
        {
            Engine.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target is GameObject g ? g : ((Component)target).gameObject).persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool persistent;

        public GameObject(string name)
        {
            this.name = name;
            Attach(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // As a scene file does, public fields of [Serializable] plain classes start as new instances.
        public Component AddComponent(Type type)
        {
            Component c = Attach(type);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type ft = f.FieldType;
                if (f.GetValue(c) == null && ft.IsClass && ft.IsSerializable && !ft.IsArray && ft != typeof(string)
                    && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(ft));
            }
            if (!Engine.loading && !isPrefab) Engine.Send(c, "Awake");
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && !o.destroyed);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public Collider collider { get { return gameObject.collider; } }
        public AudioSource audio { get { return gameObject.audio; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> frames = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitingFor;
        internal long startFrame = Engine.frameCount;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invocations.Add(new Engine.Invocation { target = this, method = methodName, time = Time.time + time, repeat = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invocations.Add(new Engine.Invocation { target = this, method = methodName, time = Time.time + time, repeat = repeatRate });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this };
            c.frames.Push(routine);
            Engine.routines.Add(c);
            Engine.Step(c);
            return c;
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // World position and rotation are kept, as in Unity, but localScale is left
                // unchanged, whereas Unity adjusts it to keep the world scale.
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform = value;
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            // The offset is scaled by the parent's own localScale only, not by its ancestors'
            // scales, so children of nested scaled parents land elsewhere than in Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.localScale, localPosition); }
            set
            {
                localPosition = parentTransform == null ? value : Vector3.Scale(Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), Inv(parentTransform.localScale));
            }
        }

        static Vector3 Inv(Vector3 v)
        {
            return new Vector3(1f / v.x, 1f / v.y, 1f / v.z);
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // A point given in the unit box of this object (scaled, turned, placed).
        public Vector3 TransformPoint(Vector3 local)
        {
            // Uses this object's localScale only; Unity's TransformPoint applies the full world
            // scale, parents' scales included.
            return position + rotation * Vector3.Scale(localScale, local);
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool freezeRotation;
        internal bool sleeping;

        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
    }

    public class Collider : Component
    {
        public Bounds bounds
        {
            get
            {
                // Every collider is measured as this object's unit box under its transform; Unity
                // uses the collider's own shape, size and center.
                Bounds b = new Bounds(transform.position, Vector3.zero);
                foreach (Vector3 c in Physics.Corners(transform)) b.Encapsulate(c);
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
    }

    public struct SoftJointLimit
    {
        public float limit;
    }

    public struct JointDrive
    {
        public float maximumForce;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    public class HingeJoint : Joint
    {
    }

    // Setting a drive or the target velocity wakes the joint's body; the physics step turns it.
    public class ConfigurableJoint : Joint
    {
        public SoftJointLimit lowAngularXLimit;
        public SoftJointLimit highAngularXLimit;
        public SoftJointLimit angularYLimit;
        JointDrive xDrive, yzDrive;
        Vector3 angularVelocity;
        internal float angleX, angleY;

        public JointDrive angularXDrive
        {
            get { return xDrive; }
            set { xDrive = value; Wake(); }
        }

        public JointDrive angularYZDrive
        {
            get { return yzDrive; }
            set { yzDrive = value; Wake(); }
        }

        public Vector3 targetAngularVelocity
        {
            get { return angularVelocity; }
            set { angularVelocity = value; Wake(); }
        }

        void Wake()
        {
            if (rigidbody) rigidbody.WakeUp();
        }
    }

    // Plays nothing aloud; it records that it plays.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying;

        /// <summary>
        /// isPlaying never goes back to false in this stub; in Unity it clears when playback ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
