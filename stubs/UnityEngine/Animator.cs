// Stand-in for Unity's UnityEngine.Animator: parameters, and the states its prefab declares (name, length,
// behaviours, optionally a parameter condition); a trigger or parameter change enters the state of that name
// whose condition holds, whose behaviours run over the state's length on the frame loop before it returns to the
// default state (the first declared).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal sealed class State
        {
            public string name;
            public int hash;
            public float length;
            public StateMachineBehaviour[] behaviours;
            public int conditionHash;
            public object conditionValue;
        }

        // What one live animator holds; a copy made by Instantiate starts a fresh one.
        private sealed class Runtime
        {
            public readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
            public readonly List<int> pending = new List<int>();
            public readonly Dictionary<State, StateMachineBehaviour[]> behaviours = new Dictionary<State, StateMachineBehaviour[]>();
            public State current;
            public float time;
        }

        private static readonly List<Animator> all = new List<Animator>();
        private readonly List<State> states = new List<State>();
        private Runtime runtimeValue;
        private int ownerId;

        public float speed { get; set; } = 1f;

        static Animator() { Engine.FrameUpdate += UpdateAll; }
        public Animator() { all.Add(this); }

        // Host API: declares a state; the first one declared is the default state.
        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours) =>
            states.Add(new State { name = name, hash = StringToHash(name), length = length, behaviours = behaviours });

        // Host API: declares a state that the trigger or parameter of that name enters only while the condition
        // parameter holds that value (as a transition's condition would); it goes before a plain state of that name.
        public void AddState(string name, string parameter, object value, float length, params StateMachineBehaviour[] behaviours) =>
            states.Add(new State { name = name, hash = StringToHash(name), length = length, behaviours = behaviours, conditionHash = StringToHash(parameter), conditionValue = value });

        private State StateFor(int hash, Runtime r) =>
            states.FirstOrDefault(s => s.hash == hash && s.conditionHash != 0 && r.parameters.TryGetValue(s.conditionHash, out var v) && v.Equals(s.conditionValue))
            ?? states.FirstOrDefault(s => s.hash == hash && s.conditionHash == 0);

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        private Runtime runtime
        {
            get
            {
                if (runtimeValue != null && ownerId == GetInstanceID()) return runtimeValue;
                ownerId = GetInstanceID();
                runtimeValue = new Runtime();
                foreach (var s in states) runtimeValue.behaviours[s] = s.behaviours.Select(Copy).ToArray();
                return runtimeValue;
            }
        }

        private static StateMachineBehaviour Copy(StateMachineBehaviour b)
        {
            var c = (StateMachineBehaviour)Activator.CreateInstance(b.GetType(), true);
            for (var t = b.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(c, f.GetValue(b));
            c.name = b.name;
            return c;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id)
        {
            if (!runtime.pending.Contains(id)) runtime.pending.Add(id);
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => SetParameter(id, value);
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => SetParameter(id, value);
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => SetParameter(id, value);

        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => runtime.parameters.TryGetValue(id, out var v) && (bool)v;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => runtime.parameters.TryGetValue(id, out var v) ? (float)v : 0f;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => runtime.parameters.TryGetValue(id, out var v) ? (int)v : 0;

        private void SetParameter(int id, object value)
        {
            var r = runtime;
            if (r.parameters.TryGetValue(id, out var old) && old.Equals(value)) return;
            r.parameters[id] = value;
            if (!r.pending.Contains(id)) r.pending.Add(id);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour =>
            runtime.behaviours.Values.SelectMany(b => b).OfType<T>().FirstOrDefault();

        private static void UpdateAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var a in all.ToArray())
            {
                if (a.destroyed || a.gameObject == null || a.gameObject.isAsset || !a.isActiveAndEnabled) continue;
                try { a.Tick(Time.deltaTime * a.speed); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // One animator update: enter the default state at first, take one pending trigger or
        // parameter change that names a state, run the current state, and leave it when its time is up.
        private void Tick(float dt)
        {
            if (states.Count == 0) return;
            var r = runtime;
            if (r.current == null) Enter(states[0]);
            var next = r.pending.Select(h => StateFor(h, r)).FirstOrDefault(s => s != null);
            if (next != null)
            {
                r.pending.Remove(next.hash);
                Exit();
                Enter(next);
            }
            r.time += dt;
            foreach (var b in r.behaviours[r.current]) if (!destroyed) b.OnStateUpdate(this, new AnimatorStateInfo(), 0);
            if (!destroyed && r.current != states[0] && r.time >= r.current.length)
            {
                Exit();
                Enter(states[0]);
            }
        }

        private void Enter(State s)
        {
            var r = runtime;
            r.current = s;
            r.time = 0f;
            foreach (var b in r.behaviours[s]) b.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        private void Exit()
        {
            foreach (var b in runtime.behaviours[runtime.current]) b.OnStateExit(this, new AnimatorStateInfo(), 0);
        }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
