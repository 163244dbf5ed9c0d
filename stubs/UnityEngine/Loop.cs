// Stand-in for the Unity engine's player loop, coroutines, time, input and log (UnityEngine), plus the StandIn control class; not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class StandIn
    {
        public static float FrameTime = 1f / 30f;
        public static Action<string> Output = Console.WriteLine;
        static readonly HashSet<MethodInfo> ranStarts = new HashSet<MethodInfo>();

        public static List<GameObject> Roots { get { return Engine.Roots; } }

        public static void RunStartMethods(params Assembly[] assemblies)
        {
            var found = new List<MethodInfo>();
            foreach (Assembly asm in assemblies)
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type type in types)
                {
                    if (type == null) continue;
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Runs each parameterless static method with this attribute regardless of
                        // its load type, and only when RunStartMethods is called, unlike Unity,
                        // which calls them itself at startup at the stage the attribute names.
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) && m.GetParameters().Length == 0) found.Add(m);
                    }
                }
            }
            foreach (MethodInfo m in found)
                if (ranStarts.Add(m)) Engine.Call(() => m.Invoke(null, null));
        }

        public static void Frames(int count = 1) { for (int i = 0; i < count; i++) Engine.Frame(); }

        // Marks the object and everything under it.
        public static void MarkPlaceholder(GameObject go)
        {
            go.placeholder = true;
            foreach (Transform c in go.transform.children) MarkPlaceholder(c.gameObject);
        }

        public static void Touch(TouchPhase phase, params Vector2[] positions) { Input.touchQueue.Enqueue((phase, positions)); }
        public static void Key(KeyCode key) { Input.keysPending.Add(key); }

        public static bool SendMessage(string objectName, string method, string arg)
        {
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                GameObject go = Engine.FindActive(root, objectName);
                if (go != null) return Engine.Send(go, method, arg);
            }
            return false;
        }

        public static void Pointer(GameObject target, string kind, Vector2 position, Vector2 delta)
        {
            if (target == null || !target.activeInHierarchy) return;
            var data = new PointerEventData(EventSystem.current) { position = position, delta = delta };
            foreach (Component c in target.components.ToArray())
            {
                if (c.destroyed || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                Engine.Call(() =>
                {
                    switch (kind)
                    {
                        case "Down": (c as IPointerDownHandler)?.OnPointerDown(data); break;
                        case "Up": (c as IPointerUpHandler)?.OnPointerUp(data); break;
                        case "Click": (c as IPointerClickHandler)?.OnPointerClick(data); break;
                        case "BeginDrag": (c as IBeginDragHandler)?.OnBeginDrag(data); break;
                        case "Drag": (c as IDragHandler)?.OnDrag(data); break;
                        case "EndDrag": (c as IEndDragHandler)?.OnEndDrag(data); break;
                    }
                });
            }
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> Cameras = new List<Camera>();
        internal static readonly List<Collider> Colliders = new List<Collider>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
        internal static double time;
        internal static int frameCount;

        internal sealed class LifeMethods { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy; }
        static readonly Dictionary<Type, LifeMethods> lifeCache = new Dictionary<Type, LifeMethods>();

        internal static LifeMethods GetLife(Type t)
        {
            if (lifeCache.TryGetValue(t, out LifeMethods l)) return l;
            l = new LifeMethods
            {
                Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"), Update = Find(t, "Update"),
                LateUpdate = Find(t, "LateUpdate"), OnDisable = Find(t, "OnDisable"), OnDestroy = Find(t, "OnDestroy")
            };
            lifeCache[t] = l;
            return l;
        }

        static MethodInfo Find(Type t, string name)
        {
            for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                MethodInfo m = k.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static void Invoke(MonoBehaviour b, MethodInfo m)
        {
            if (m == null) return;
            Call(() =>
            {
                object r = m.Invoke(b, null);
                if (r is IEnumerator e) b.StartCoroutine(e);
            });
        }

        // Runs a callback the way the engine does: an exception is logged, never passed on.
        internal static void Call(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m) Behaviours.Add(m);
            else if (c is Camera cam) Cameras.Add(cam);
            else if (c is Collider col) Colliders.Add(col);
        }

        internal static void ScheduleDestroy(Object o, float t) { pendingDestroys.Add((o, time + Math.Max(0f, t))); }

        static void FlushDestroys()
        {
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                var p = pendingDestroys[i];
                if (p.due > time + 1e-6) continue;
                pendingDestroys.RemoveAt(i--);
                Call(() => p.obj.DestroyNow());
            }
            Behaviours.RemoveAll(b => b.destroyed);
            Cameras.RemoveAll(c => c.destroyed);
            Colliders.RemoveAll(c => c.destroyed);
            Coroutines.RemoveAll(c => c.done);
        }

        internal static void Frame()
        {
            FlushDestroys();
            frameCount++;
            time += StandIn.FrameTime;
            Input.BeginFrame();
            MonoBehaviour[] snap = Behaviours.ToArray();
            foreach (MonoBehaviour b in snap)
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                Invoke(b, b.life.Start);
            }
            foreach (MonoBehaviour b in snap)
                if (b.started && b.life.Update != null && b.isActiveAndEnabled) Invoke(b, b.life.Update);
            RunCoroutines(false);
            Call(() => DG.Tweening.DOTween.Tick(StandIn.FrameTime));
            foreach (MonoBehaviour b in snap)
                if (b.started && b.life.LateUpdate != null && b.isActiveAndEnabled) Invoke(b, b.life.LateUpdate);
            RunCoroutines(true);
            FlushDestroys();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.done) continue;
                if (endOfFrame) { if (c.waitKind == 2) c.Step(); }
                else if (frameCount > c.waitFrame && (c.waitKind == 0 || (c.waitKind == 1 && time + 1e-5 >= c.resumeTime))) c.Step();
            }
        }

        internal static GameObject FindActive(GameObject g, string name)
        {
            if (!g.activeInHierarchy) return null;
            if (g.name == name) return g;
            foreach (Transform c in g.transform.children.ToArray())
            {
                GameObject r = FindActive(c.gameObject, name);
                if (r != null) return r;
            }
            return null;
        }

        // SendMessage: calls the named method on every MonoBehaviour of the object; false when none has it.
        internal static bool Send(GameObject go, string method, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = null;
                for (Type k = c.GetType(); k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                    foreach (MethodInfo x in k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (x.Name != method) continue;
                        ParameterInfo[] ps = x.GetParameters();
                        if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { m = x; break; }
                        if (ps.Length == 0 && m == null) m = x;
                    }
                if (m == null) continue;
                any = true;
                MethodInfo mm = m;
                Call(() => mm.Invoke(c, mm.GetParameters().Length == 1 ? new[] { arg } : null));
            }
            return any;
        }

        // After Instantiate: references into the copied hierarchy point at the copies, lists and arrays
        // are copied, UnityEvents start empty, and game delegates (not serialized by Unity) are cleared.
        internal static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object v = f.GetValue(c);
                    if (v == null || v is string || f.FieldType.IsValueType) continue;
                    if (v is Delegate) { if (!own) f.SetValue(c, null); continue; }
                    if (v is Object o) { if (map.TryGetValue(o, out Object n)) f.SetValue(c, n); continue; }
                    if (IsUnityEvent(v.GetType()))
                    {
                        try { f.SetValue(c, Activator.CreateInstance(v.GetType(), true)); } catch (MissingMethodException) { }
                        continue;
                    }
                    if (v is Array a)
                    {
                        Array copy = (Array)a.Clone();
                        if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                            for (int i = 0; i < copy.Length; i++)
                                if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) copy.SetValue(ne, i);
                        f.SetValue(c, copy);
                    }
                    else if (v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in (IList)v) copy.Add(e is Object eo && map.TryGetValue(eo, out Object ne) ? ne : e);
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        static bool IsUnityEvent(Type t)
        {
            for (Type k = t; k != null; k = k.BaseType)
                if (k.Namespace == "UnityEngine.Events" && !typeof(Delegate).IsAssignableFrom(k)) return true;
            return false;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at StandIn.FrameTime, unlike Unity, which measures each frame's real duration.
        /// </summary>
        public static float deltaTime { get { return StandIn.FrameTime; } }
        public static float time { get { return (float)Engine.time; } }
        /// <summary>
        /// Equals the simulated clock and moves only when frames run, unlike Unity, which reports
        /// real time elapsed since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        List<Coroutine> waiters;
        internal bool done;
        internal int waitKind, waitFrame; // 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine
        internal double resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.coroutines.Remove(this);
        }

        internal void Step()
        {
            if (done) return;
            // A destroyed or deactivated owner ends the coroutine only when it would next resume,
            // unlike Unity, which stops it at once, so deactivating and reactivating before then
            // leaves it running here.
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return; }
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    Stop();
                    if (waiters != null) foreach (Coroutine w in waiters.ToArray()) if (w.waitKind == 3) w.Step();
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitFrame = Engine.frameCount;
                if (y is Coroutine c && !c.done) { waitKind = 3; (c.waiters ??= new List<Coroutine>()).Add(this); }
                else if (y is WaitForSeconds w) { waitKind = 1; resumeTime = Engine.time + w.seconds; }
                else if (y is WaitForEndOfFrame) waitKind = 2;
                else waitKind = 0;
                return;
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    /// <summary>
    /// Only these two key codes exist here; Unity's KeyCode lists every key, with Escape also 27.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly Queue<(TouchPhase phase, Vector2[] pos)> touchQueue = new Queue<(TouchPhase, Vector2[])>();
        internal static HashSet<KeyCode> keysPending = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];
        static Vector2[] down;

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key); }

        internal static void BeginFrame()
        {
            keysNow = keysPending;
            keysPending = new HashSet<KeyCode>();
            // Touches come only from StandIn.Touch, one queued entry per frame, unlike Unity,
            // which reads the device; fingerId is the position's index in that entry rather than
            // an identifier that stays with a finger.
            if (touchQueue.Count > 0)
            {
                var (phase, pos) = touchQueue.Dequeue();
                current = new Touch[pos.Length];
                for (int i = 0; i < pos.Length; i++)
                {
                    Vector2 last = down != null && i < down.Length ? down[i] : pos[i];
                    current[i] = new Touch
                    {
                        // A finger that has not moved rests, as on a device.
                        fingerId = i, position = pos[i], phase = phase == TouchPhase.Moved && pos[i] == last ? TouchPhase.Stationary : phase,
                        deltaPosition = phase == TouchPhase.Began ? Vector2.zero : pos[i] - last
                    };
                }
                down = phase == TouchPhase.Ended || phase == TouchPhase.Canceled ? null : (Vector2[])pos.Clone();
            }
            else if (down != null)
            {
                current = new Touch[down.Length];
                for (int i = 0; i < down.Length; i++)
                    current[i] = new Touch { fingerId = i, position = down[i], phase = TouchPhase.Stationary };
            }
            else current = new Touch[0];
        }
    }

    public static class Debug
    {
        static void Write(string line) { StandIn.Output?.Invoke(line); }
        public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { Write("[warning] " + (message?.ToString() ?? "Null")); }
        public static void LogError(object message) { Write("[error] " + (message?.ToString() ?? "Null")); }
        /// <summary>
        /// Writes only the exception's type name and message, unlike Unity, which also logs its
        /// stack trace.
        /// </summary>
        public static void LogException(Exception e) { Write("[exception] " + e.GetType().Name + ": " + e.Message); }
    }
}
