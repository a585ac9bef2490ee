/*
 * Keeps a list of listeners on a ScriptableObject asset and passes a typed value to each of them
 * when Raise is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ScriptableEvent
{
    /// <summary>
    /// 引数付きのイベント
    /// </summary>
    /// <typeparam name="T">引数の型</typeparam>
    public abstract class GameEventWithArgs<T> : ScriptableObject
    {
        private readonly List<GameEventListenerWithArgs<T>> listeners = new List<GameEventListenerWithArgs<T>>();

        /// <summary>
        /// 購読
        /// </summary>
        public void RegisterListener(GameEventListenerWithArgs<T> listener)
        {
            // Registering the same listener twice makes it receive each value twice, and Remove
            // drops one occurrence per call.
            listeners.Add(listener);
        }

        /// <summary>
        /// 購読解除
        /// </summary>
        public void UnregisterListener(GameEventListenerWithArgs<T> listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// イベント発火
        /// </summary>
        public void Raise(T value)
        {
            // Walking from the end lets a listener unregister itself in its callback without
            // shifting the listeners still to be called.
            for (var i = listeners.Count - 1; i >= 0; i--)
                listeners[i].OnEventRaised(value);
            Debug.Log($"{this} -> 渡したよ : {value}");
        }
    }
}
