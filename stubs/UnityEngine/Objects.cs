// Stand-in for Unity's engine: objects, game objects, components, behaviours and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        /// <summary>A destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);
        /// <summary>Destroys the object in the frame that reaches delay seconds from now.</summary>
        public static void Destroy(GameObject obj, float delay = 0) => Engine.destroys.Add((obj, Time.time + delay));
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>The components of type T on active objects, in the order the objects were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal readonly int scene = Engine.loadingScene;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.Awake(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.Awake(this);
            else Engine.StopInactive();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Looks at this object, then its children depth first, active or not.</summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched here too, unlike Unity, where
            // GetComponentInChildren<T>() with no argument looks only at active objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null) break;
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>Looks at this object, then up through its parents, active or not.</summary>
        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched here too, unlike Unity, where
            // GetComponentInParent<T>() with no argument looks only at active objects.
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Position and z angle compose through the parents; scale stays local.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Vector3 localAngles;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        /// <summary>Each angle read back in [0, 360).</summary>
        public Vector3 localEulerAngles
        {
            get => new Vector3(Wrap(localAngles.x), Wrap(localAngles.y), Wrap(localAngles.z));
            set => localAngles = value;
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 angles = localEulerAngles;
                if (parent != null) angles.z = Wrap(angles.z + parent.eulerAngles.z);
                return angles;
            }
            set
            {
                if (parent != null) value.z -= parent.eulerAngles.z;
                localEulerAngles = value;
            }
        }

        public Vector3 position
        {
            // The parent's scale is left out, so a child at local x 1 under a parent scaled 2 sits
            // 1 unit away here, while in Unity it would sit 2 units away.
            get => parent == null ? localPosition : parent.position + Turn(localPosition, parent.eulerAngles.z);
            set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.eulerAngles.z);
        }

        public Quaternion rotation
        {
            // Only the z angle survives, unlike Unity, where rotation also carries the x and y
            // angles.
            get => Quaternion.Euler(0, 0, eulerAngles.z);
            set => eulerAngles = new Vector3(0, 0, value.angle);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position, worldAngles = eulerAngles;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = worldAngles;
            }
        }

        public void Rotate(float x, float y, float z) => localAngles += new Vector3(x, y, z);

        static float Wrap(float angle) => (angle % 360 + 360) % 360;

        static Vector3 Turn(Vector3 v, float degrees)
        {
            float c = Mathf.Cos(degrees * Mathf.Deg2Rad), s = Mathf.Sin(degrees * Mathf.Deg2Rad);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }
}
