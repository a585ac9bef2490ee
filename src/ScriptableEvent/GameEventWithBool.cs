using UnityEngine;

namespace ScriptableEvent
{
    /// <summary>
    /// bool型の引数付きイベント
    /// </summary>
    [CreateAssetMenu(fileName = "GameEventWithBool", menuName = "ScriptableEvent/GameEventWithBool", order = 8)]
    public class GameEventWithBool : GameEventWithArgs<bool>
    {
    }
}
