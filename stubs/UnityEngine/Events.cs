// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>Listeners, in the order added; each call is guarded as Unity guards it.</summary>
        [SerializeField] internal List<Delegate> _calls = new();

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
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}
