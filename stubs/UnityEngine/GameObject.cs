// Stand-in for Unity's UnityEngine.GameObject: components, active state, tag, layer, name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool isAsset;
        private Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.buildingAsset;
            bool rect = components.Contains(typeof(RectTransform));
            transformValue = rect ? new RectTransform() : new Transform();
            Attach(transformValue);
            Engine.Register(this);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
        }

        internal void Attach(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
            if (c is Transform t) transformValue = t;
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted in this stub; Unity throws when the tag is not defined in the Tag
        /// Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && transformValue is RectTransform) return transformValue;
            if (type == typeof(RectTransform))
            {
                var rt = new RectTransform();
                rt.CopyFrom(transformValue);
                components.Remove(transformValue);
                components.Insert(0, rt);
                rt.gameObjectValue = this;
                transformValue = rt;
                return rt;
            }
            // UI components live on a RectTransform, as they require in Unity.
            if (type.Namespace == "UnityEngine.UI") AddComponent(typeof(RectTransform));
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            transformValue.Walk(t =>
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) return;
                result.AddRange(t.gameObject.GetComponents<T>());
            });
            return result.ToArray();
        }
        /// <summary>
        /// Inactive parents are searched too; Unity's GetComponentInParent skips components on
        /// inactive objects unless includeInactive is passed.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transformValue; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// Nothing is reported when no component has the method; Unity's default
        /// SendMessageOptions.RequireReceiver logs an error in that case.
        /// </summary>
        public void SendMessage(string methodName, object value = null) => Engine.SendMessage(this, methodName, value);

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                // A path's first object must be active (and a root only after a leading '/'); the
                // rest is followed as Transform.Find does, so the last object may be inactive.
                bool rooted = name.StartsWith("/");
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                return Engine.liveObjects.Where(g => g.name == parts[0] && g.activeInHierarchy && (!rooted || g.transform.parent == null))
                    .Select(g => g.transform.Find(parts[1])).FirstOrDefault(t => t != null)?.gameObject;
            }
            return Engine.liveObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => Engine.liveObjects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.liveObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
