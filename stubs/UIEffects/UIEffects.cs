// Stand-in for Coffee.UIEffects' UIEffect and UIEffectTweener: switched on and off, nothing is drawn.
using UnityEngine;

namespace Coffee.UIEffects
{
    /// <summary>A graphic's effect (the gauge's shake), applied while enabled.</summary>
    public class UIEffect : MonoBehaviour
    {
    }

    /// <summary>Animates the UIEffect beside it while enabled.</summary>
    public class UIEffectTweener : MonoBehaviour
    {
    }
}
