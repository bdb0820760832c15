// The engine stand-in's own loop, which Unity's player would run: scene builders, fixed-step
// frames, messages by reflection, invokes, coroutines, triggers, deferred destroy and scene loads,
// and the player's input. Not Unity API: it is what the start program and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        /// <summary>
        /// Frame passes this fixed step to Time.Advance on every frame, whereas in Unity the
        /// frame's delta time follows how long the frame really took.
        /// </summary>
        public const float Step = 1f / 60f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<BoxCollider> colliders = new List<BoxCollider>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Action> requests = new List<Action>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static HashSet<(BoxCollider, BoxCollider)> overlaps = new HashSet<(BoxCollider, BoxCollider)>();
        static bool loading, endOfFrame;
        static string pendingScene;
        internal static int frameCount;

        public static string ActiveScene { get; private set; } = string.Empty;
        public static bool QuitRequested { get; internal set; }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
            public bool dead;
        }

        /// <summary>Registers the code that builds a scene's objects, as a scene file would hold them.</summary>
        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Drops every object and all engine state, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots) MarkDestroyed(go);
            roots.Clear(); behaviours.Clear(); colliders.Clear(); destroyQueue.Clear(); invokes.Clear();
            coroutines.Clear(); requests.Clear(); pendingAwake.Clear(); overlaps.Clear();
            pendingScene = null; ActiveScene = string.Empty; QuitRequested = false; frameCount = 0;
            Time.Reset(); Input.Clear();
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>Marks an object as a prefab: a template outside the scene that only Instantiate copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.template = true;
            roots.Remove(go);
            return go;
        }

        /// <summary>Loads a scene at once: the running scene's objects go, the builder runs, then Awake and OnEnable.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.persistent) DestroyNow(go);
            }
            destroyQueue.Clear();
            overlaps.Clear();
            ActiveScene = name;
            loading = true;
            try { builder(); }
            finally { loading = false; }
            behaviours.RemoveAll(m => m.transform.root.gameObject.template);
            colliders.RemoveAll(c => c.transform.root.gameObject.template);
            Component[] created = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (Component c in created)
            {
                if (c is MonoBehaviour m && c.gameObject.activeInHierarchy) Activate(m);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>Runs frames for the given game seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0 && !QuitRequested; i--) Frame();
        }

        /// <summary>One frame; the player's input, if any, is handled after Start, as the event system does.</summary>
        public static void Frame(Action input = null)
        {
            foreach (Action finish in requests.ToArray()) finish();
            requests.Clear();
            frameCount++;
            Time.Advance(Step);
            for (int pass = 0; pass < 5; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour m in behaviours.ToArray())
                {
                    if (m.started || !m.onEnabled || m.destroyed) continue;
                    m.started = any = true;
                    Call(m, "Start");
                }
                if (!any) break;
            }
            Triggers();
            if (input != null) Guard(input);
            Broadcast("Update");
            RunInvokes();
            RunCoroutines();
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
            endOfFrame = true;
            RunCoroutines();
            endOfFrame = false;
            while (destroyQueue.Count > 0)
            {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queued) DestroyNow(o);
            }
            Input.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (m.started && m.onEnabled && !m.destroyed) Call(m, message);
            }
        }

        internal static void Added(Component c)
        {
            if (c is BoxCollider box) colliders.Add(box);
            if (!(c is MonoBehaviour m)) return;
            behaviours.Add(m);
            if (loading) pendingAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) Activate(m);
        }

        static void Activate(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            EnabledChanged(m);
        }

        internal static void EnabledChanged(MonoBehaviour m)
        {
            bool on = m.awoken && m.enabledValue && !m.destroyed && m.gameObject.activeInHierarchy;
            if (on == m.onEnabled) return;
            m.onEnabled = on;
            Call(m, on ? "OnEnable" : "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (loading) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour m) || m.destroyed) continue;
                if (nowActive && go.activeInHierarchy) Activate(m);
                else if (!nowActive)
                {
                    EnabledChanged(m);
                    StopCoroutines(m, co => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active) ActivationChanged(child.gameObject, nowActive);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                else roots.Remove(go);
                return;
            }
            Component comp = (Component)o;
            if (comp is MonoBehaviour m)
            {
                if (m.onEnabled)
                {
                    m.onEnabled = false;
                    Call(m, "OnDisable");
                }
                if (m.awoken) Call(m, "OnDestroy");
                StopCoroutines(m, co => true);
                CancelInvokes(m, null);
                behaviours.Remove(m);
            }
            if (comp is BoxCollider box) colliders.Remove(box);
            comp.destroyed = true;
            comp.gameObject.components.Remove(comp);
        }

        static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == args) { found = mi; break; }
                }
            }
            methods[(type, name, args)] = found;
            return found;
        }

        /// <summary>Calls a message if the script has it; an exception is printed and the frame goes on.</summary>
        internal static bool Call(Component target, string name, params object[] args)
        {
            MethodInfo mi = Method(target.GetType(), name, args.Length);
            if (mi == null) return false;
            try { mi.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        internal static object CallNamed(MonoBehaviour target, string name)
        {
            MethodInfo mi = Method(target.GetType(), name, 0);
            if (mi == null) throw new MissingMethodException(target.GetType().Name, name);
            return mi.Invoke(target, null);
        }

        /// <summary>Runs an action as the engine runs a script's code: an exception is printed, not thrown.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            bool received = false;
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                received |= hasValue && Call(c, name, value) || Call(c, name);
            }
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in invokes)
            {
                if (i.owner == owner && (method == null || i.method == method)) i.dead = true;
            }
            invokes.RemoveAll(i => i.dead);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.dead || Time.time < i.next) continue;
                if (i.rate > 0f) i.next += i.rate;
                else i.dead = true;
                if (!Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.dead);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && match(co)) co.done = true;
            }
            coroutines.RemoveAll(co => co.done);
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return;
            }
            object y = co.routine.Current;
            co.frame = frameCount + 1;
            co.wait = y;
            if (y is WaitForSeconds seconds) co.until = Time.time + seconds.seconds;
            else if (y is WaitForEndOfFrame && !endOfFrame) co.frame = frameCount;
            else if (y is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested, null);
        }

        static bool Ready(Coroutine co)
        {
            object y = co.wait;
            if (y is WaitForEndOfFrame) return endOfFrame && frameCount >= co.frame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.until;
            if (y is AsyncOperation op) return op.done;
            if (y is WWW www) return www.done;
            if (y is Coroutine nested) return nested.done;
            return frameCount >= co.frame;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && !co.owner.destroyed && Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(co => co.done || co.owner.destroyed);
        }

        static void Bounds(BoxCollider box, out Vector3 min, out Vector3 max)
        {
            // Overlap and ray tests use the axis-aligned world box around the eight transformed
            // corners, so a rotated collider covers more space here than in Unity, which tests the
            // oriented box itself.
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = box.center + Vector3.Scale(box.size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                Vector3 world = box.transform.TransformPoint(corner);
                min = Vector3.Min(min, world);
                max = Vector3.Max(max, world);
            }
        }

        /// <summary>OnTriggerEnter goes to both objects when two boxes start to overlap and one has a Rigidbody.</summary>
        static void Triggers()
        {
            // Unlike Unity, only BoxColliders take part, neither collider needs isTrigger set, and
            // only OnTriggerEnter is sent: a pair that keeps overlapping or separates gets no
            // OnTriggerStay or OnTriggerExit.
            List<BoxCollider> live = colliders.FindAll(c => c.gameObject.activeInHierarchy);
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            List<(BoxCollider, BoxCollider)> entered = new List<(BoxCollider, BoxCollider)>();
            foreach (BoxCollider a in live)
            {
                if (a.GetComponent<Rigidbody>() == null) continue;
                Bounds(a, out Vector3 amin, out Vector3 amax);
                foreach (BoxCollider b in live)
                {
                    if (b.gameObject == a.gameObject || now.Contains((b, a))) continue;
                    Bounds(b, out Vector3 bmin, out Vector3 bmax);
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    now.Add((a, b));
                    if (!overlaps.Contains((a, b)) && !overlaps.Contains((b, a))) entered.Add((a, b));
                }
            }
            overlaps = now;
            foreach ((BoxCollider a, BoxCollider b) in entered)
            {
                SendTrigger(a.gameObject, b);
                SendTrigger(b.gameObject, a);
            }
        }

        static void SendTrigger(GameObject receiver, Collider other)
        {
            foreach (Component c in receiver.components.ToArray())
            {
                if (c is MonoBehaviour && receiver.activeInHierarchy && !c.destroyed) Call(c, "OnTriggerEnter", other);
            }
        }

        /// <summary>The nearest box that the ray hits, for Physics.Raycast.</summary>
        internal static bool Raycast(Ray ray, out RaycastHit hit)
        {
            // Only hit.transform is filled; Unity's RaycastHit also carries the hit point, normal
            // and distance, which stay at their defaults here.
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (BoxCollider box in colliders)
            {
                if (!box.gameObject.activeInHierarchy) continue;
                Bounds(box, out Vector3 min, out Vector3 max);
                // The entry distance starts at zero, so a ray whose origin lies inside a box hits
                // that box, whereas Unity's raycasts do not detect a collider that contains the
                // origin; there is also no maximum distance or layer mask.
                float near = 0f, far = float.MaxValue;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    float o = ray.origin[axis], d = ray.direction[axis];
                    if (Math.Abs(d) < 1e-6f)
                    {
                        if (o < min[axis] || o > max[axis]) near = float.MaxValue;
                        continue;
                    }
                    float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < best)
                {
                    best = near;
                    hit.transform = box.transform;
                }
            }
            return hit.transform != null;
        }

        static IEnumerable<GameObject> ActiveObjects()
        {
            Stack<GameObject> stack = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (!go.active || go.destroyed) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        /// <summary>GameObject.Find: an active object by name, or by a path of names ending in it.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in ActiveObjects())
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == parts[i])
                {
                    t = t.parentT;
                    i--;
                }
                if (i < 0 && (!name.StartsWith("/") || t == null)) return go;
            }
            return null;
        }

        internal static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in ActiveObjects())
            {
                if (go.tagValue == tag) return go;
            }
            return null;
        }

        internal static Camera MainCamera()
        {
            foreach (GameObject go in ActiveObjects())
            {
                Camera cam = go.GetComponent<Camera>();
                if (cam != null && cam.enabled && go.tagValue == "MainCamera") return cam;
            }
            return null;
        }

        internal static void AddRequest(Task task, Action finish)
        {
            requests.Add(() =>
            {
                try { task.Wait(TimeSpan.FromSeconds(20)); }
                catch (AggregateException) { }
                finish();
            });
        }

        // The player's input: what a finger on the screen or a key does, delivered as the event system would.

        static T[] Handlers<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parentT)
            {
                List<T> found = new List<T>();
                foreach (Component c in t.gameObject.components)
                {
                    if (c is T h && ((Behaviour)c).isActiveAndEnabled) found.Add(h);
                }
                if (found.Count > 0) return found.ToArray();
            }
            return new T[0];
        }

        static PointerEventData Pointer(GameObject go, Vector2 position)
        {
            Input.mousePositionValue = position;
            return new PointerEventData { position = position, pointerPressRaycast = new RaycastResult { gameObject = go } };
        }

        public static void PointerDown(GameObject go)
        {
            foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go)) Guard(() => h.OnPointerDown(Pointer(go, Screen.Center)));
        }

        public static void PointerUp(GameObject go)
        {
            foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go)) Guard(() => h.OnPointerUp(Pointer(go, Screen.Center)));
        }

        /// <summary>A finger's tap: pointer down and up, then a click on the nearest button or toggle.</summary>
        public static void Tap(GameObject go)
        {
            PointerDown(go);
            PointerUp(go);
            for (Transform t = go.transform; t != null; t = t.parentT)
            {
                Selectable s = t.gameObject.GetComponent<Selectable>();
                if (s == null) continue;
                if (s.interactable && s.isActiveAndEnabled)
                {
                    if (s is Button button) button.onClick.Invoke();
                    if (s is Toggle toggle) toggle.isOn = !toggle.isOn;
                }
                return;
            }
        }

        /// <summary>A finger's drag across the screen by dx pixels, starting on the object.</summary>
        public static void Drag(GameObject go, float dx)
        {
            Vector2 start = Screen.Center, end = new Vector2(start.x + dx, start.y);
            foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(go)) Guard(() => h.OnBeginDrag(Pointer(go, start)));
            foreach (IDragHandler h in Handlers<IDragHandler>(go)) Guard(() => h.OnDrag(Pointer(go, end)));
            foreach (IEndDragHandler h in Handlers<IEndDragHandler>(go)) Guard(() => h.OnEndDrag(Pointer(go, end)));
        }

        public static void Type(GameObject go, string text)
        {
            InputField field = go.GetComponent<InputField>();
            field.text = text;
            field.onEndEdit.Invoke();
        }

        public static void Key(KeyCode key, bool down) { (down ? Input.keysDown : Input.keysUp).Add(key); }
        public static void Button(string name) { Input.buttonsDown.Add(name); }
        public static void Touch(Vector2 position) { Input.touches.Add(new UnityEngine.Touch { phase = TouchPhase.Stationary, position = position }); }

        /// <summary>Each active UI object that shows something, with its path.</summary>
        public static List<string> Show()
        {
            List<string> lines = new List<string>();
            foreach (GameObject go in ActiveObjects())
            {
                string path = go.transform.Path;
                Text text = go.GetComponent<Text>();
                InputField field = go.GetComponent<InputField>();
                Selectable s = go.GetComponent<Selectable>();
                if (text != null && text.enabled) lines.Add(path + ": " + text.text.Replace("\n", " "));
                if (field != null) lines.Add(path + " [input]: " + field.text);
                if (s is Toggle toggle) lines.Add(path + " [toggle " + (toggle.isOn ? "on" : "off") + "]");
                else if (s is Slider slider) lines.Add(path + " [slider " + slider.value.ToString("0.##") + "]");
                else if (s is Button) lines.Add(path + (s.interactable ? " [button]" : " [button, disabled]"));
            }
            return lines;
        }
    }

    /// <summary>The virtual screen that input and the camera use.</summary>
    internal static class Screen
    {
        public const float Width = 1920f, Height = 1080f;
        public static Vector2 Center { get { return new Vector2(Width / 2f, Height / 2f); } }
    }
}
