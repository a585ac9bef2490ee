/*
 * Turns one transform to follow the Tobii head pose and moves another by how far the head has
 * shifted since it was first seen, each controlled by its own flag. Nothing runs while both flags
 * are off or when the latest pose is not recent.
 */
using UnityEngine;
namespace TobiiGazePointer
{
    public class HeadPoseController : MonoBehaviour
    {
        [Header("Parameter")]
        public float initRotateX = 24.0f;
        public float responsiveness = 10.0f;
        [SerializeField] Transform headRotation;
        [SerializeField] Transform headPosition;
        public bool headPoseEnable = false;
        public bool headPositionEnable = false;
        private Vector3? _startPosition;

        void Update()
        {
            // 最初からどっちもfalseなら、まともに動いていないと思ってよい
            if(!headPoseEnable && !headPositionEnable)
            {
                return;
            }

            var headPose = Tobii.Gaming.TobiiAPI.GetHeadPose();
            if (headPose.IsRecent())  // Only use head pose if it's recent
            {
                //　頭部姿勢に基づいて、Modelを回転
                if(headPoseEnable)
                {
                    Vector3 euler = headPose.Rotation.eulerAngles;
                    // Apply rotation
                    Quaternion targetRotation = Quaternion.Euler(initRotateX + euler.x, -1*euler.y, -1*euler.z);
                    // With responsiveness 10 and a 0.016 s frame, t is 0.16, so each frame closes
                    // 16% of the remaining angle. Lerp clamps t at 1, so a long frame snaps
                    // straight to the target. Unscaled time keeps this moving while Time.timeScale
                    // is 0.
                    headRotation.transform.localRotation = Quaternion.Lerp(headRotation.transform.localRotation, targetRotation, Time.unscaledDeltaTime * responsiveness);
                }

                // ヘッドポジションを受けて、Modelを移動
                if(headPositionEnable)
                {
                    // The first recent position becomes the fixed origin, and all later offsets
                    // are measured from it.
                    if (_startPosition == null)
                        _startPosition = headPose.Position; // 最初に取得した位置を記憶（開始地点）

                    Vector3 headOffset = headPose.Position - _startPosition.Value;
                    headOffset = new Vector3(-1 * headOffset.x, headOffset.y, headOffset.z);
                    // スムーズに移動
                    headPosition.transform.localPosition = Vector3.Lerp(headPosition.transform.localPosition, headOffset, Time.unscaledDeltaTime * responsiveness);
                }
            }
        }
    }
}
