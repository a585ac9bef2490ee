// Stand-in for the Tobii SDK sample's PrintGazePosition: only the switch the gaze pointer sets (nothing is printed).
using UnityEngine;

namespace Tobii.Gaming.Examples.GazePointData
{
    /// <summary>Shows the gaze point's coordinates while printGazePositionEnable is on.</summary>
    public class PrintGazePosition : MonoBehaviour
    {
        public bool printGazePositionEnable;
    }
}
