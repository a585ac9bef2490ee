using UnityEngine;

namespace ScriptableEvent
{
    /// <summary>
    /// float型の引数付きイベント
    /// </summary>
    [CreateAssetMenu(fileName = "GameEventWithFloat", menuName = "ScriptableEvent/GameEventWithFloat", order = 2)]
    public class GameEventWithFloat : GameEventWithArgs<float>
    {
    }
}
