/*
 * Moves the boat along a Catmull-Rom path through the positions of the marker objects over
 * returnMotionTime seconds, turning it to face along the path; GetReturnMotionTime exposes that
 * duration to callers.
 */
using System.Linq;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Ending
{
    public class BoatController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private List<GameObject> makers;

        [SerializeField] private float returnMotionTime = 30f;

        public float GetReturnMotionTime()
        {
            return returnMotionTime;
        }

        /// <summary>
        /// 漂流のモーション
        /// </summary>
        public void ReturnToHome()
        {
            // The marker positions are read when this call is made, so markers moved later do not
            // change the path. SetLink ties the tween's lifetime to this object.
            transform.DOPath(makers.Select(target => target.transform.position).ToArray(), returnMotionTime, PathType.CatmullRom)
                .SetLookAt(0.05f, Vector3.forward)
                .SetLink(gameObject);
        }
    }
}
