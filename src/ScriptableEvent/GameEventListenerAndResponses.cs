/*
 * MonoBehaviour listeners subscribe to an event asset while enabled and pass each raise on to a
 * UnityEvent set in the Inspector, then log it. The plain listener pairs with GameEvent. The
 * generic base pairs with GameEventWithArgs<T> and forwards the raised value. The empty subclasses
 * fix T to concrete types, because Unity components can't be generic.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ScriptableEvent
{
    public class GameEventListener : MonoBehaviour
    {
        public GameEvent Event;
        public UnityEvent Response;

        /// <summary>
        /// Event must be assigned before the component is enabled, because registering happens
        /// here. Removing the listener in OnDisable keeps a disabled or destroyed listener out of
        /// the event's list, so Raise never calls it.
        /// </summary>
        private void OnEnable() => Event.RegisterListener(this);
        private void OnDisable() => Event.UnregisterListener(this);

        public void OnEventRaised()
        {
            Response.Invoke();

            Debug.Log(string.Format("{0} -> 受け取ったよ", this));
        }
    }

    public abstract class GameEventListenerWithArgs<T> : MonoBehaviour
    {
        public GameEventWithArgs<T> Event;

        public UnityEvent<T> Response;

        private void OnEnable() => Event.RegisterListener(this);
        private void OnDisable() => Event.UnregisterListener(this);

        /// <summary>
        /// Receives the value the event was raised with and hands the same value to every handler
        /// on Response.
        /// </summary>
        public void OnEventRaised(T value)
        {
            Response.Invoke(value);

            Debug.Log(string.Format("{0} -> 受け取ったよ : {1}", this, value));
        }
    }

    public class GameEventListenerWithBytes : GameEventListenerWithArgs<byte[]> { }
    public class GameEventListenerWithBool : GameEventListenerWithArgs<bool> { }
    public class GameEventListenerWithVector3 : GameEventListenerWithArgs<Vector3> { }
    public class GameEventListenerWithColor : GameEventListenerWithArgs<Color> { }
    public class GameEventListenerWithInt : GameEventListenerWithArgs<int> { }
    public class GameEventListenerWithFloat : GameEventListenerWithArgs<float> { }
    public class GameEventListenerWithString : GameEventListenerWithArgs<string> { }
    public class GameEventListenerWithToggle : GameEventListenerWithArgs<Toggle> { }
}
