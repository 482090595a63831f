// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvents that keep their listeners in a list and call them in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private List<Delegate> listeners = new List<Delegate>();

        // Host API: the listeners in call order, and a way to swap them (Instantiate repoints them into the copy).
        public IEnumerable<Delegate> GetListeners() => listeners.ToArray();
        public void ReplaceListeners(IEnumerable<Delegate> calls) => listeners = calls.ToList();

        public void RemoveAllListeners() => listeners.Clear();
        protected void Add(Delegate call) => listeners.Add(call);
        protected void Remove(Delegate call) => listeners.RemoveAll(d => d.Equals(call));
        protected Delegate[] Calls => listeners.ToArray();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction call in Calls) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Calls) call(arg0); }
    }
}
