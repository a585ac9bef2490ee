// Stand-in for the Tobii SDK sample's PrintGazePosition: while switched on, shows the recent gaze point's coordinates in a text.
using TMPro;
using UnityEngine;

namespace Tobii.Gaming.Examples.GazePointData
{
    /// <summary>Shows the gaze point's coordinates while printGazePositionEnable is on; its text is empty otherwise.</summary>
    public class PrintGazePosition : MonoBehaviour
    {
        public bool printGazePositionEnable;
        public TMP_Text gazeText;

        private void Update()
        {
            if (gazeText == null) return;
            var gaze = TobiiAPI.GetGazePoint();
            gazeText.text = !printGazePositionEnable ? ""
                : gaze.IsRecent() ? $"Gaze x: {gaze.Screen.x:0}, y: {gaze.Screen.y:0}" : "Gaze x: -, y: -";
        }
    }
}
