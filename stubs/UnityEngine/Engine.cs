// Host API of the engine stand-in (not a Unity class): the live objects, the lifecycle messages,
// the frame loop, scene and prefab building, and the copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            public readonly string method;
            public float time;
            public readonly float repeat;
            public Invocation(string method, float time, float repeat) { this.method = method; this.time = time; this.repeat = repeat; }
        }

        internal static readonly List<GameObject> liveObjects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<(float time, Object obj)> timedDestroy = new List<(float, Object)>();
        private static List<Action> nextFrame = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        internal static bool buildingAsset;
        private static int deferDepth;
        internal static float levelLoadTime;

        // Raised once a frame after every Update, with Time set for the frame (tweens run here).
        public static event Action FrameUpdate;
        // Raised once a frame before Update (2D physics runs here).
        public static event Action PhysicsUpdate;

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) liveObjects.Add(go);
        }

        // Runs one frame of dt seconds.
        public static void Step(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.frameCount++;

            var actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (var a in actions) Guard(a);
            foreach (var d in timedDestroy.Where(d => d.time <= Time.time).ToList())
            {
                timedDestroy.Remove(d);
                pendingDestroy.Add(d.obj);
            }

            var live = LiveBehaviours();
            foreach (var mb in live)
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
            // FixedUpdate runs exactly once per Step, scaled by whatever dt the host passes; Unity
            // runs it at a fixed timestep, zero or more times per frame.
            Message(live, "FixedUpdate");
            Guard(PhysicsUpdate);
            Message(live, "Update");
            foreach (var mb in live)
            {
                foreach (var inv in mb.invocations.ToArray())
                {
                    if (inv.time > Time.time || mb.destroyed || !mb.gameObject.activeInHierarchy || !mb.invocations.Contains(inv)) continue;
                    if (inv.repeat > 0f) inv.time += inv.repeat;
                    else mb.invocations.Remove(inv);
                    Call(mb, inv.method);
                }
                foreach (var co in mb.coroutines.ToArray())
                    if (!co.endOfFrame && co.Ready) co.Advance();
            }
            Guard(FrameUpdate);
            Message(live, "LateUpdate");
            foreach (var mb in live)
                foreach (var co in mb.coroutines.ToArray())
                    if (co.endOfFrame && !co.finished) co.Advance();
            FlushDestroy();
        }

        private static void Guard(Action a)
        {
            if (a == null) return;
            foreach (Action each in a.GetInvocationList())
            {
                try { each(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private static void Message(List<MonoBehaviour> live, string name)
        {
            foreach (var mb in live)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, name);
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            var result = new List<MonoBehaviour>();
            foreach (var go in liveObjects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is MonoBehaviour mb && mb.awoken) result.Add(mb);
            return result;
        }

        // Runs an action at the start of the next frame.
        public static void NextFrame(Action action) => nextFrame.Add(action);

        // Calls the named message on every live behaviour that has it.
        public static void Broadcast(string message)
        {
            foreach (var mb in LiveBehaviours()) Call(mb, message);
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Call(mb, name, value);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            methods[(type, name)] = m;
            return m;
        }

        // Calls a message method on a component if it has one; an exception is logged, as Unity does.
        public static object Call(Component c, string name, object arg = null)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Wakes, enables and disables the behaviours under a GameObject as its active state says.
        internal static void Refresh(GameObject go)
        {
            if (go.isAsset || deferDepth > 0) return;
            go.transform.Walk(t =>
            {
                var g = t.gameObject;
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    bool active = g.activeInHierarchy;
                    if (active && !mb.awoken)
                    {
                        mb.awoken = true;
                        FillPlaceholders(mb);
                        Call(mb, "Awake");
                    }
                    active = g.activeInHierarchy;
                    bool enable = active && mb.enabled && mb.awoken;
                    if (enable && !mb.onEnableCalled)
                    {
                        mb.onEnableCalled = true;
                        Call(mb, "OnEnable");
                    }
                    else if (!enable && mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                    if (!active) mb.StopAllCoroutines();
                }
            });
        }

        private static void RefreshAll()
        {
            foreach (var go in liveObjects.ToArray())
                if (go.transform.parent == null && !go.destroyed) Refresh(go);
        }

        // Builds a scene: what the builder creates wakes together once it is all there.
        internal static void BuildScene(Action builder)
        {
            levelLoadTime = Time.time;
            deferDepth++;
            try { builder(); }
            finally { deferDepth--; }
            RefreshAll();
        }

        // Builds a prefab: its objects are assets, kept out of the scene and never woken.
        internal static GameObject BuildAsset(Func<GameObject> builder)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            deferDepth++;
            try { return builder(); }
            finally { deferDepth--; buildingAsset = was; }
        }

        internal static void UnloadScene()
        {
            foreach (var go in liveObjects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) DestroyNow(go);
        }

        // Host API: drops every object, so that a test starts from nothing.
        public static void Reset()
        {
            // The scene goes before the objects kept across loads, as when the scene unloads.
            foreach (var go in liveObjects.OrderBy(g => g.keepOnLoad).ToArray())
                if (go.transform.parent == null && !go.destroyed) DestroyNow(go);
            pendingDestroy.Clear();
            timedDestroy.Clear();
            nextFrame.Clear();
            Time.timeScale = 1f;
            Application.isQuitting = false;
        }

        internal static void DestroyLater(Object obj, float t) => timedDestroy.Add((Time.time + t, obj));

        public static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) if (!o.destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.Walk(t => { foreach (var c in t.gameObject.components.ToArray()) Dispose(c); });
                go.transform.Walk(t =>
                {
                    t.gameObject.destroyed = true;
                    liveObjects.Remove(t.gameObject);
                });
                go.transform.parentValue?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                Dispose(c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void Dispose(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
            c.destroyed = true;
        }

        private static bool IsSerialized(FieldInfo f) =>
            (f.IsPublic && !f.IsNotSerialized || f.GetCustomAttribute<SerializeField>() != null) && !f.IsInitOnly && !f.IsLiteral;

        private static IEnumerable<FieldInfo> GameFields(Type type)
        {
            for (var t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // An unset serialized reference to an engine type gets a blank stand-in: a child named after
        // the field carrying that component, or a blank asset. Arrays, lists and game types stay unset.
        private static void FillPlaceholders(MonoBehaviour mb)
        {
            foreach (var f in GameFields(mb.GetType()))
            {
                if (!IsSerialized(f) || !typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (!ReferenceEquals(f.GetValue(mb), null)) continue;
                var type = f.FieldType;
                if (type.Assembly != engineAssembly || type.IsAbstract && type != typeof(Object)) continue;
                Object value;
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(mb.transform, false);
                    if (type == typeof(GameObject)) value = child;
                    else if (typeof(Transform).IsAssignableFrom(type)) value = type == typeof(RectTransform) ? child.AddComponent<RectTransform>() : child.transform;
                    else value = child.AddComponent(type);
                }
                else if (type.GetConstructor(Type.EmptyTypes) != null && type != typeof(Object)) value = (Object)Activator.CreateInstance(type);
                else continue;
                value.name = f.Name;
                f.SetValue(mb, value);
            }
        }

        // Instantiate: copies the hierarchy, then points references inside it at the copies.
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // For anything other than a GameObject or Component, only a fresh instance of the
                // same type is made, with just the name set. Unity's Instantiate copies the
                // object's serialized data instead.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            deferDepth++;
            try
            {
                root = CloneTree(src, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c) CopyComponent(c, (Component)pair.Value, map);
            }
            finally { deferDepth--; }
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldStays);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, buildingAsset) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            foreach (var c in src.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            Register(go);
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentValue = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        private static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Transform st)
            {
                var dt = (Transform)dst;
                dt.localPosition = st.localPosition;
                dt.localRotation = st.localRotation;
                dt.localScale = st.localScale;
            }
            for (var t = src.GetType(); t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engine = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || IsSerialized(f) && CanSerialize(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        private static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return CanSerialize(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
            return t.IsSerializable || t.Assembly == engineAssembly;
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case ValueType _: return v;
                case Delegate d:
                    Delegate result = null;
                    foreach (var each in d.GetInvocationList())
                        result = Delegate.Combine(result, each.Target != null && map.TryGetValue(each.Target, out var target)
                            ? Delegate.CreateDelegate(each.GetType(), target, each.Method) : each);
                    return result;
            }
            if (map.TryGetValue(v, out var done)) return done;
            var type = v.GetType();
            if (v is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[v] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (!type.IsSerializable && type.Assembly != engineAssembly) return v;
            var clone = memberwiseClone.Invoke(v, null);
            map[v] = clone;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, CopyValue(f.GetValue(v), map));
            return clone;
        }
    }
}
