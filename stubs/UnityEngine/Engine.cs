// Stand-in for the Unity engine's player loop: message order, Invoke, coroutines, destruction and
// scene switches, plus the host's side (Host) that the start and the tests drive: they register
// the scene builders, run frames, and report input and physics contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> engineComponents = new List<Component>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static int activeScene = -1;
        internal static int pendingScene = -1;
        internal static AsyncOperation pendingOperation;
        // While above zero (a scene or a copy is being built) no message is sent.
        internal static int suspended;

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (!methodCache.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderBy(m => m.GetParameters().Length)
                        .FirstOrDefault();
                }
                methodCache[key] = found;
            }
            return found;
        }

        internal static void Send(MonoBehaviour mb, string method, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), method);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        // Messages reach only active, enabled scripts.
        internal static void SendToObject(GameObject go, string method, object arg = null)
        {
            // Unity sends collision messages to disabled scripts as well, so that a script can
            // enable itself in response. Here a disabled script gets nothing from Host.Collide or
            // Host.Trigger.
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (Alive(mb))
                {
                    Send(mb, method, arg);
                }
            }
        }

        internal static void Report(Exception e)
        {
            Host.Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static bool Alive(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            else
            {
                engineComponents.Add(c);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (suspended > 0)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (Alive(mb))
            {
                Send(mb, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (suspended > 0 || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed && go.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static IEnumerable<GameObject> AllActive()
        {
            return roots.ToList().Where(r => r.activeInHierarchy).SelectMany(ActiveTree);
        }

        static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    foreach (GameObject g in ActiveTree(child.gameObject))
                    {
                        yield return g;
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent to the scripts being destroyed. Unity calls
        /// these on an active script that it destroys.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    Unregister(c);
                }
                go.destroyed = true;
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                else
                {
                    roots.Remove(go);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                Unregister(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Unregister(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
            }
            else
            {
                engineComponents.Remove(c);
            }
        }

        // Instantiate: a deep copy of the object's tree. Each component is a new instance whose
        // public and [SerializeField] fields are copied; references into the copied tree point at
        // the copies; other fields keep their initial values.
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            suspended++;
            try
            {
                copy = CloneTree(source, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, (Component)pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    // This sets the local rotation. Unity's Instantiate with a position sets the
                    // world rotation, so the two give different results under a rotated parent.
                    copy.transform.localRotation = rotation;
                }
            }
            finally
            {
                suspended--;
            }
            Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform st = source.transform;
            GameObject go = new GameObject(source.name, st is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.active = source.active;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            if (st is RectTransform rt)
            {
                ((RectTransform)go.transform).sizeDelta = rt.sizeDelta;
            }
            map[source] = go;
            map[st] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                Register(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(copy, Remap(f.GetValue(source), map));
                }
            }
            copy.OnCloned();
        }

        static bool Serialized(Type t)
        {
            // List fields and fields of plain [Serializable] classes count as unserialized for
            // game scripts, so a copy keeps their initial values. Unity's Instantiate copies both.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsArray && Serialized(t.GetElementType()));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            c.waitFor = c.routine.Current;
            c.resumeAt = c.waitFor is WaitForSeconds w ? Time.time + w.seconds : Time.time;
            c.stepFrame = Time.frameCount;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForSeconds _:
                    return Time.time >= c.resumeAt;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return Time.frameCount > c.stepFrame;
            }
        }

        // One frame: Start for new scripts, FixedUpdate and the physics step while time runs,
        // Update, then the engine's own components, Invoke, coroutines, scene loading, destruction
        // and, at the very end, the scene switch.
        internal static void Frame()
        {
            Time.Advance();
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.awoken && !mb.started && Alive(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate and the body step run exactly once per frame here, using the frame's
                // Time.deltaTime. Unity runs FixedUpdate zero or more times per frame on a fixed
                // timestep.
                foreach (MonoBehaviour mb in behaviours.ToList())
                {
                    if (mb.started && Alive(mb))
                    {
                        Send(mb, "FixedUpdate");
                    }
                }
                foreach (Rigidbody2D body in engineComponents.OfType<Rigidbody2D>().ToList())
                {
                    if (!body.destroyed && body.gameObject.activeInHierarchy)
                    {
                        body.Step(Time.deltaTime);
                    }
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.started && Alive(mb))
                {
                    Send(mb, "Update");
                }
            }
            foreach (Component c in engineComponents.ToList())
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                {
                    c.Tick(Time.deltaTime);
                }
            }
            // The frame sends no LateUpdate at all. Unity calls it on every active, enabled script
            // after Update.
            RunInvokes();
            RunCoroutines();
            RunOperations();
            foreach (var entry in destroyQueue.ToList())
            {
                if (Time.time >= entry.Value)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
            if (pendingScene >= 0)
            {
                LoadNow(pendingScene);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(inv) || Time.time < inv.due)
                {
                    continue;
                }
                if (inv.owner.destroyed)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.repeat > 0)
                {
                    inv.due += inv.repeat;
                }
                else
                {
                    invokes.Remove(inv);
                }
                Send(inv.owner, inv.method);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (Ready(c))
                {
                    Step(c);
                    if (c.done)
                    {
                        coroutines.Remove(c);
                    }
                }
            }
        }

        // A loading scene reaches 0.9 after a frame, then waits for allowSceneActivation.
        static void RunOperations()
        {
            foreach (AsyncOperation op in operations.ToList())
            {
                if (op.progress < 0.9f)
                {
                    op.progress = 0.9f;
                }
                else if (op.allowSceneActivation && pendingScene < 0)
                {
                    operations.Remove(op);
                    pendingScene = op.sceneIndex;
                    pendingOperation = op;
                }
            }
        }

        internal static int SceneIndex(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                throw new ArgumentException("Scene '" + name + "' is not registered");
            }
            return index;
        }

        // Every root not kept by DontDestroyOnLoad is destroyed and the scene's builder makes the
        // new objects, which then wake.
        internal static void LoadNow(int index)
        {
            pendingScene = -1;
            foreach (GameObject root in roots.ToList())
            {
                if (!root.keep)
                {
                    DestroyNow(root);
                }
            }
            operations.Clear();
            var before = new HashSet<GameObject>(roots);
            activeScene = index;
            suspended++;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                suspended--;
            }
            foreach (GameObject root in roots.ToList())
            {
                if (!before.Contains(root))
                {
                    Activate(root);
                }
            }
            if (pendingOperation != null)
            {
                pendingOperation.progress = 1f;
                pendingOperation.isDone = true;
                pendingOperation = null;
            }
        }
    }

    // The host's side, not Unity API: what the start and the tests do in Unity's place.
    public static class Host
    {
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void LoadFirstScene()
        {
            Engine.LoadNow(0);
        }

        public static void Frame()
        {
            Engine.Frame();
            Input.EndFrame();
        }

        public static string ActiveScene
        {
            get { return Engine.activeScene < 0 ? null : Engine.scenes[Engine.activeScene].Key; }
        }

        public static IEnumerable<GameObject> Roots
        {
            get { return Engine.roots.Where(r => !r.isPrefab).ToList(); }
        }

        // A prefab lives outside the scene; Instantiate copies it.
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        // Fingers on the screen at these x positions during the next frame.
        public static void SetTouches(params float[] xs)
        {
            Input.touches = xs.Select(x => new Touch { position = new Vector2(x, Screen.height / 2f), phase = TouchPhase.Began }).ToArray();
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        static bool Touching(GameObject a, GameObject b, out Collider2D ca, out Collider2D cb)
        {
            ca = a.GetComponent<Collider2D>();
            cb = b.GetComponent<Collider2D>();
            return ca != null && cb != null && Engine.Alive(ca) && Engine.Alive(cb);
        }

        // The physics engine reports a collision; it reaches both objects while both have an
        // enabled collider.
        public static bool Collide(GameObject a, GameObject b)
        {
            if (!Touching(a, b, out Collider2D ca, out Collider2D cb))
            {
                return false;
            }
            Engine.SendToObject(a, "OnCollisionEnter2D", new Collision2D { collider = cb, otherCollider = ca });
            Engine.SendToObject(b, "OnCollisionEnter2D", new Collision2D { collider = ca, otherCollider = cb });
            return true;
        }

        public static bool Trigger(GameObject a, GameObject b)
        {
            if (!Touching(a, b, out Collider2D ca, out Collider2D cb))
            {
                return false;
            }
            Engine.SendToObject(a, "OnTriggerEnter2D", cb);
            Engine.SendToObject(b, "OnTriggerEnter2D", ca);
            return true;
        }

        public static void MouseDown(GameObject go)
        {
            Engine.SendToObject(go, "OnMouseDown");
        }

        public static void MouseUp(GameObject go)
        {
            Engine.SendToObject(go, "OnMouseUp");
        }

        // The end of a drag on a scroll view, left at this vertical position.
        public static void EndDrag(GameObject go, float verticalNormalizedPosition)
        {
            go.GetComponent<ScrollRect>().verticalNormalizedPosition = verticalNormalizedPosition;
            foreach (IEndDragHandler handler in go.components.OfType<IEndDragHandler>().ToList())
            {
                handler.OnEndDrag(new PointerEventData());
            }
        }

        // Tears the whole world down: every object, pending call and scene, and the clock.
        public static void Reset()
        {
            foreach (GameObject root in Engine.roots.ToList())
            {
                Engine.DestroyNow(root);
            }
            Engine.invokes.Clear();
            Engine.coroutines.Clear();
            Engine.destroyQueue.Clear();
            Engine.operations.Clear();
            Engine.scenes.Clear();
            Engine.activeScene = -1;
            Engine.pendingScene = -1;
            Engine.pendingOperation = null;
            Errors.Clear();
            Time.Reset();
            Input.EndFrame();
        }
    }
}
