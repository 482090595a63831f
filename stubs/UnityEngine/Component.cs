// Stand-in for Unity's UnityEngine.Component and Behaviour: the link to their GameObject, look-ups
// of sibling, child and parent components, and the enabled flag.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;
        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transform;
        public override string name { get => gameObjectValue?.name; set { if (gameObjectValue != null) gameObjectValue.name = value; } }
        public string tag { get => gameObjectValue.tag; set => gameObjectValue.tag = value; }
        /// <summary>
        /// This is a plain string comparison; Unity also logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string t) => gameObjectValue.tag == t;
        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);
        public Component GetComponent(string type) => gameObjectValue.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectValue.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObjectValue.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObjectValue != null) Engine.Refresh(gameObjectValue);
            }
        }
        public bool isActiveAndEnabled => enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy;
    }
}
