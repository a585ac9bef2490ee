using UnityEngine;
namespace Tobii.Gaming.Examples.GazePointData
{
    /// <summary>
    /// Shows Indicator whenever the latest gaze point is not recent and hides it otherwise. This is
    /// re-evaluated every frame.
    /// </summary>
    public class ShowNoGazeDetection : MonoBehaviour
    {
        // Inspector references
        public GameObject Indicator;
        // One Update() method is called on every update cycle (every frame the game is running)
        void Update()
        {

            // Check if the last gaze data point received was not recent. 
            // GetGazePoint() returns a GazePoint struct which has a Timestamp containing data about when we received the data relative to the system clock.
            // calling .IsRecent() returns if the gaze data point we received was recent. Default check for being recent is 100 ms
            if (!TobiiAPI.GetGazePoint().IsRecent())
            {

                // No recent data point, show the graphic
                ShowGraphic(true);
            }
            else
            {
                // We got a recent gaze data point so hide the graphic
                ShowGraphic(false);
            }
        }

        private void ShowGraphic(bool isVisible)
        {
            // Indicator must be assigned in the Inspector, otherwise this throws every frame.
            Indicator.SetActive(isVisible);
        }
    }
}
