// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>Listeners, in the order added; each call is guarded as Unity guards it.</summary>
        [SerializeField] internal List<Delegate> _calls = new();

        public int GetPersistentEventCount() => _calls.Count;
        public void RemoveAllListeners() => _calls.Clear();

        protected void InvokeAll(params object[] args)
        {
            foreach (var d in _calls.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (Exception e) { Engine.ReportException(e.InnerException ?? e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void RemoveListener(UnityAction call) => _calls.Remove(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _calls.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => _calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => _calls.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
    }
}
