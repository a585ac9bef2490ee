/*
 * Keeps the no-gaze-tracked indicator in step with a toggle and persists the choice as "isWarning"
 * in Settings.es3. Start loads it (default false), applies it to both the toggle and the
 * indicator, and later toggle changes update the indicator and save.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TobiiGazePointer
{
    public class WarningSwitcher : MonoBehaviour
    {
        [Header("Asset")]
        [SerializeField] private Toggle warningToggle;
        [SerializeField] private GameObject noGazeTrackedIndicator;

        private void Start()
        {
            bool isWarning;
            
            try
            {
                isWarning = ES3.Load<bool>("isWarning", "Settings.es3", false);
            }
            catch
            {
                // Any load failure falls back to hiding the indicator.
                isWarning = false;
            }

            warningToggle.isOn = isWarning;
            noGazeTrackedIndicator.SetActive(isWarning);
        }

        /// <summary>
        /// Toggle onValueChangedによって呼ばれる
        /// </summary>
        /// <param name="isWarning">NoGazeTrackedIndicatorが表示されているか</param>
        public void OnIsWarningValueChanged(bool isWarning)
        {
            noGazeTrackedIndicator.SetActive(isWarning);

            // Only IOException is caught and logged. The indicator has already been updated even
            // if the save fails.
            try
            {
                ES3.Save("isWarning", isWarning, "Settings.es3");
            }
            catch (System.IO.IOException e)
            {
                Debug.LogWarning(e.Message);
            }
        }
    }
}
