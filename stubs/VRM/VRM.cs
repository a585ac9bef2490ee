// Stand-in for UniVRM's VRMLookAtHead and Blinker: the look-at transforms are kept, blinking is only a flag (nothing is rendered).
using UnityEngine;

namespace VRM
{
    /// <summary>The head of a VRM model and the transform its eyes follow.</summary>
    public class VRMLookAtHead : MonoBehaviour
    {
        public Transform Target;
        public Transform Head;
    }

    /// <summary>Automatic blinking while enabled.</summary>
    public class Blinker : MonoBehaviour
    {
    }
}
