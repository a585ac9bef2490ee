using UnityEngine;

namespace ScriptableEvent
{
    /// <summary>
    /// int型の引数付きイベント
    /// </summary>
    [CreateAssetMenu(fileName = "GameEventWithInt", menuName = "ScriptableEvent/GameEventWithInt", order = 3)]
    public class GameEventWithInt : GameEventWithArgs<int>
    {
    }
}
