// Stand-in for the Unity engine's object model: objects, game objects, components, transforms and
// the messages Unity sends to scripts. Plain: it draws nothing; it keeps the hierarchy and calls
// the scripts as Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // On a child this keeps its whole root hierarchy, whereas Unity accepts only root
                // objects or their components and leaves a child unkept with a warning.
                go.transform.root.gameObject.keep = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.AllActive())
            {
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, null, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        // A prefab stays outside the scene: no message reaches it.
        internal bool isPrefab;
        internal bool keep;

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.roots.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent == null ? !isPrefab : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            // Only a change to active reaches the engine; switching an object off calls nothing
            // here, whereas Unity sends OnDisable to the enabled scripts it deactivates.
            if (!was && activeInHierarchy)
            {
                Engine.Activate(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            if (activeInHierarchy && c is MonoBehaviour mb)
            {
                Engine.Wake(mb);
            }
            return c;
        }

        // A plain name finds any active object of that name; a path starts at an active root and
        // may then pass inactive children, as Unity's lookup does.
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.Split('/', 2);
                foreach (GameObject root in Engine.roots.ToList())
                {
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = root.transform.Find(parts[1]);
                        if (t != null)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            return Engine.AllActive().FirstOrDefault(go => go.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // Called on a component Instantiate made, after its fields were copied from the original.
        internal virtual void OnCloned()
        {
        }

        // Called every frame on the engine's own components that change over time.
        internal virtual void Tick(float deltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                bool was = isEnabled;
                isEnabled = value;
                // Only a change to true is acted on; setting false sends nothing here, while Unity
                // sends OnDisable to an awake script on an active object.
                if (!was && value && this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                {
                    Engine.Send(mb, "OnEnable");
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal int stepFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.Step(c);
            if (!c.done)
            {
                Engine.coroutines.Add(c);
            }
            return c;
        }

        // A method started by name may also be a plain method, which then simply runs once.
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return result is IEnumerator routine ? StartCoroutine(routine) : null;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                Engine.roots.Add(gameObject);
            }
            // Only the world position is put back; local rotation and scale are left as they were,
            // so world rotation and scale follow the new parent, whereas Unity keeps all three
            // when worldPositionStays is true.
            if (worldPositionStays)
            {
                position = world;
            }
        }

        Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
        }

        public Vector3 localEulerAngles
        {
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return localPosition;
                }
                return parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 local = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                Vector3 scale = parentTransform.lossyScale;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        // Finds a child by a path of names; inactive children are found too.
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            return parentTransform == null ? Engine.roots.IndexOf(gameObject) : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // A root object has no parent here, so this throws, whereas Unity reorders root
            // objects among the scene's roots.
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Math.Min(index, siblings.Count), this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect
        {
            // The rectangle is always centred and sized from sizeDelta alone; in Unity it follows
            // the pivot and the anchors as well, and matches this only for a centred pivot with
            // the anchors together.
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }
    }
}
