// Stand-in for Unity's UnityEngine.MonoBehaviour: coroutines and Invoke, run by the frame loop in
// Engine; the lifecycle messages (Awake, OnEnable, Start, Update...) are found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<Engine.Invocation> invocations = new List<Engine.Invocation>();

        internal void ResetRuntime()
        {
            awoken = started = onEnableCalled = false;
            coroutines = new List<Coroutine>();
            invocations = new List<Engine.Invocation>();
        }

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            // There is no check that the GameObject is active, so the first step runs at once.
            // Unity logs an error and starts nothing on an inactive object.
            if (routine == null) return null;
            var co = new Coroutine(this, routine, methodName);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.root == routine) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => invocations.Add(new Engine.Invocation(methodName, Time.time + time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invocations.Add(new Engine.Invocation(methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => invocations.Clear();
        public void CancelInvoke(string methodName) => invocations.RemoveAll(i => i.method == methodName);
        public bool IsInvoking(string methodName) => invocations.Exists(i => i.method == methodName);
        public bool IsInvoking() => invocations.Count > 0;

        public static void print(object message) => Debug.Log(message);
    }
}
