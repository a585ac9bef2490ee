using UnityEngine;

namespace ScriptableEvent
{
    /// <summary>
    /// Vector3型の引数付きイベント
    /// </summary>
    [CreateAssetMenu(fileName = "GameEventWithVector3", menuName = "ScriptableEvent/GameEventWithVector3", order = 5)]
    public class GameEventWithVector3 : GameEventWithArgs<Vector3>
    {
    }
}
