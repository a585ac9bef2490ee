/*
 * A ScriptableObject event asset that holds the GameEventListener components registered with it;
 * Raise calls each one's OnEventRaised and then logs the raise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ScriptableEvent
{
    [CreateAssetMenu(fileName = "GameEvent", menuName = "ScriptableEvent/GameEvent", order = 1)]
    public class GameEvent : ScriptableObject
    {
        private List<GameEventListener> listeners = new List<GameEventListener>();

        public void RegisterListener(GameEventListener listener) => listeners.Add(listener);
        public void UnregisterListener(GameEventListener listener) => listeners.Remove(listener);

        public void Raise()
        {
            // Walking backwards lets a listener unregister itself inside its callback without
            // shifting an entry not yet visited, and the listener registered last runs first.
            for (var i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].OnEventRaised();
            }

            Debug.Log(string.Format("{0} -> 渡したよ", this));
        }
    }
}
