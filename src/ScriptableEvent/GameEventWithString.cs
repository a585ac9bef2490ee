using UnityEngine;

namespace ScriptableEvent
{
    /// <summary>
    /// string型の引数付きイベント
    /// </summary>
    [CreateAssetMenu(fileName = "GameEventWithString", menuName = "ScriptableEvent/GameEventWithString", order = 4)]
    public class GameEventWithString : GameEventWithArgs<string>
    {
    }
}
