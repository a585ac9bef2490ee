using UnityEngine;

namespace ScriptableEvent
{
    /// <summary>
    /// byte[]型の引数付きイベント
    /// </summary>
    [CreateAssetMenu(fileName = "GameEventWithBytes", menuName = "ScriptableEvent/GameEventWithBytes", order = 7)]
    public class GameEventWithBytes :  GameEventWithArgs<byte[]>
    {
    }
}
