using UnityEngine;

namespace ScriptableEvent
{
    /// <summary>
    /// Color型の引数付きイベント
    /// </summary>
    [CreateAssetMenu(fileName = "GameEventWithColor", menuName = "ScriptableEvent/GameEventWithColor", order = 6)]
    public class GameEventWithColor : GameEventWithArgs<Color>
    {
    }
}
