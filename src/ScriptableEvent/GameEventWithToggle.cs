using UnityEngine;
using UnityEngine.UI;

namespace ScriptableEvent
{
    /// <summary>
    /// Toggle型の引数付きイベント
    /// </summary>
    [CreateAssetMenu(fileName = "GameEventWithToggle", menuName = "ScriptableEvent/GameEventWithToggle", order = 9)]
    public class GameEventWithToggle : GameEventWithArgs<Toggle>
    {
    }
}
