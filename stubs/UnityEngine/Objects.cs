// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components, transforms; not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal bool destroyed;
        int id = ++nextId;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>
        /// A null original fails in both overloads with a NullReferenceException from the Clone
        /// call. Unity instead throws an ArgumentException saying that the object to instantiate is
        /// null.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)original.Clone(null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)original.Clone(parent); }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }

        internal virtual Object Clone(Transform parent)
        {
            Object o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyed = false;
            return o;
        }
        internal virtual void DestroyNow() { destroyed = true; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, activeCache, placeholder, prefab;
        readonly RectTransform _transform;
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            _transform = new RectTransform();
            _transform.Bind(this);
            components.Add(_transform);
            if (inScene) { Engine.Roots.Add(this); activeCache = true; }
        }

        internal static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name, false);
            go.prefab = true;
            go.placeholder = true;
            return go;
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfField || destroyed) return false;
                Transform p = _transform.parentT;
                return p == null ? !prefab : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            activeSelfField = value;
            RefreshActive();
        }

        // Fires OnEnable/OnDisable (and a deferred Awake) where the active-in-hierarchy state changed.
        internal void RefreshActive()
        {
            bool now = activeInHierarchy;
            if (now == activeCache) return;
            activeCache = now;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed) continue;
                if (now) c.Activated(); else c.Deactivated();
                if (activeCache != now) return; // changed again by a callback
            }
            foreach (Transform child in _transform.children.ToArray()) child.gameObject.RefreshActive();
        }

        /// <summary>
        /// Any string is compared directly in this stub. Unity first checks that the tag is defined
        /// and reports an error for one that is not.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Bind(this);
            components.Add(c);
            Engine.Register(c);
            if (activeCache && activeInHierarchy) c.Activated();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // On a live placeholder object that lacks the requested concrete component type, this
            // stub adds a new component and returns it, so the lookup does not give null there.
            // Unity's GetComponent never adds components and returns null in that case.
            if (placeholder && !destroyed && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
                return AddComponent(type);
            return null;
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (Component c in components) if (!c.destroyed && c is T t) r.Add(t);
            return r.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!Engine.Send(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active scene objects only: a plain name is searched everywhere, "a/b/c" is a path from a root.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                if (!root.activeInHierarchy) continue;
                if (slash < 0)
                {
                    GameObject g = Engine.FindActive(root, path);
                    if (g != null) return g;
                }
                else if (root.name == path.Substring(0, slash))
                {
                    Transform t = root.transform.FindExisting(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }

        internal override Object Clone(Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var made = new List<Component>();
            GameObject root = CloneTree(this, map, made);
            if (parent != null) root._transform.Attach(parent);
            else Engine.Roots.Add(root);
            foreach (Component c in made) Engine.RemapFields(c, map);
            root.RefreshActive();
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> made)
        {
            GameObject go = new GameObject(src.name, false);
            go.tag = src.tag;
            go.activeSelfField = src.activeSelfField;
            go.placeholder = src.placeholder;
            map[src] = go;
            map[src._transform] = go._transform;
            go._transform.CopyFrom(src._transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = c.CloneComponent();
                copy.Bind(go);
                go.components.Add(copy);
                Engine.Register(copy);
                map[c] = copy;
                made.Add(copy);
            }
            foreach (Transform child in src._transform.children)
            {
                if (child.destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map, made);
                cc._transform.parentT = go._transform;
                go._transform.children.Add(cc._transform);
            }
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Teardown();
            Transform p = _transform.parentT;
            if (p != null) p.children.Remove(_transform);
            else Engine.Roots.Remove(this);
            _transform.parentT = null;
        }

        void Teardown()
        {
            bool wasActive = activeCache;
            activeCache = false;
            foreach (Component c in components.ToArray())
                if (!c.destroyed) { if (wasActive) c.Deactivated(); c.Destroying(); }
            foreach (Transform child in _transform.children.ToArray()) child.gameObject.Teardown();
            foreach (Component c in components) c.destroyed = true;
            destroyed = true;
        }
    }

    public class Component : Object
    {
        GameObject go;
        internal void Bind(GameObject g) { go = g; }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }

        internal virtual void Activated() { }
        internal virtual void Deactivated() { }
        internal virtual void Destroying() { }
        internal virtual Component CloneComponent() { return (Component)base.Clone(null); }

        internal override Object Clone(Transform parent)
        {
            GameObject g = (GameObject)go.Clone(parent);
            int i = go.components.IndexOf(this);
            return g.components[i];
        }

        internal override void DestroyNow()
        {
            if (destroyed || this is Transform) return;
            if (go.activeCache) Deactivated();
            Destroying();
            go.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; EnabledChanged(); }
        }
        public bool isActiveAndEnabled { get { return _enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; } }
        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal Engine.LifeMethods life;
        internal bool awoken, enableCalled, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        internal void EnsureLife() { if (life == null) life = Engine.GetLife(GetType()); }

        internal override void Activated()
        {
            EnsureLife();
            if (!awoken)
            {
                awoken = true;
                Engine.Invoke(this, life.Awake);
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled && !enableCalled) { enableCalled = true; Engine.Invoke(this, life.OnEnable); }
        }

        internal override void Deactivated()
        {
            EnsureLife();
            StopAllCoroutines();
            if (enableCalled) { enableCalled = false; Engine.Invoke(this, life.OnDisable); }
        }

        internal override void Destroying()
        {
            EnsureLife();
            StopAllCoroutines();
            if (awoken) Engine.Invoke(this, life.OnDestroy);
        }

        internal override void EnabledChanged()
        {
            EnsureLife();
            if (!awoken || gameObject == null || !gameObject.activeInHierarchy) return;
            if (enabled && !enableCalled) { enableCalled = true; Engine.Invoke(this, life.OnEnable); }
            else if (!enabled && enableCalled) { enableCalled = false; Engine.Invoke(this, life.OnDisable); }
        }

        internal override Component CloneComponent()
        {
            MonoBehaviour m = (MonoBehaviour)base.CloneComponent();
            m.awoken = m.enableCalled = m.started = false;
            m.coroutines = new List<Coroutine>();
            return m;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            coroutines.Add(co);
            Engine.Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        internal virtual void CopyFrom(Transform t) { lp = t.lp; lr = t.lr; ls = t.ls; }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT) || destroyed) return;
            if (p is object && p.destroyed) return;
            for (Transform t = p; t != null; t = t.parentT)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a transform under itself"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this);
            else Engine.Roots.Remove(gameObject);
            if (p is null) { parentT = null; Engine.Roots.Add(gameObject); }
            else Attach(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            gameObject.RefreshActive();
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        internal void Attach(Transform p) { parentT = p; p.children.Add(this); }

        public Transform GetChild(int index)
        {
            if (index >= 0 && index < children.Count) return children[index];
            // On a placeholder object, an index past the end creates children named Child0, Child1
            // and so on up to that index; for example, GetChild(2) with no children creates three.
            // Unity throws for any out-of-range index.
            if (index >= 0 && gameObject.placeholder)
            {
                while (children.Count <= index) MakeChild("Child" + children.Count);
                return children[index];
            }
            throw new UnityException("Transform child out of bounds");
        }

        Transform MakeChild(string childName)
        {
            GameObject g = new GameObject(childName);
            g.placeholder = true;
            g.transform.SetParent(this, false);
            return g.transform;
        }

        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = cur.Child(part);
                if (next == null)
                {
                    // On a non-placeholder object a missing path part gives null, as in Unity. On
                    // a placeholder the stub creates the missing child instead, and that child is
                    // a placeholder too, so a Find starting from a placeholder never returns null.
                    if (!cur.gameObject.placeholder) return null;
                    next = cur.MakeChild(part);
                }
                cur = next;
            }
            return cur;
        }

        internal Transform FindExisting(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                cur = cur.Child(part);
                if (cur == null) return null;
            }
            return cur;
        }

        Transform Child(string childName)
        {
            foreach (Transform c in children) if (!c.destroyed && c.name == childName) return c;
            return null;
        }


        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value.normalized; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
                return parentT == null ? m : parentT.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.localToWorldMatrix.MultiplyPoint3x4(lp); }
            set { lp = parentT == null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? lr : (parentT.rotation * lr).normalized; }
            set { lr = (parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value).normalized; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }

        internal override void DestroyNow() { gameObject?.DestroyNow(); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { Vector3 p = localPosition; localPosition = new Vector3(value.x, value.y, p.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = Vector2.zero;
                if (anchorMin != anchorMax && parentT is RectTransform prt) ps = prt.rect.size;
                float w = sizeDelta.x + ps.x * (anchorMax.x - anchorMin.x);
                float h = sizeDelta.y + ps.y * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The tooltip text is ignored in this stub. Unity's TooltipAttribute keeps it in its tooltip
    /// field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    /// <summary>
    /// Min and max are ignored in this stub. Unity's RangeAttribute keeps them in its min and max
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type type) { } }
}
