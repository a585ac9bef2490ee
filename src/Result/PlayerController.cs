/*
 * Plays a fixed routine for the result-screen character: it walks in, turns to face the viewer,
 * waves, walks out and is destroyed. Support chains DOTween moves, rotations and delayed calls
 * through OnComplete callbacks, so each step starts only when the previous one ends, and Animator
 * booleans switch the animation at each step.
 */
using UnityEngine;
using DG.Tweening;

namespace Result
{
    [RequireComponent(typeof(Animator))]
    public class PlayerController : MonoBehaviour
    {
        #region param
    
        /// <summary>
        /// Set in Start and read only inside tween callbacks, the first of which runs four seconds
        /// after Support is called, so Start has run by then even if Support is called on the frame
        /// the object is activated.
        /// </summary>
        private Animator _animator;
    
        #endregion

    
        private void Start()
        {
            _animator = GetComponent<Animator>();
        }

        #region publicメソッド

        /// <summary>
        /// リザルト時のプレイヤーの動き
        /// </summary>
        public void Support()
        {
            // Snaps to x = -3 and turns 90 degrees; the chained steps add up to 20 seconds and end
            // at x = 3, where the object is destroyed.
            transform.position = new Vector3(-3, transform.position.y, transform.position.z);
            transform.Rotate(0, 90f, 0);
            // SetLink ties each tween and delayed call to this object, so destroying it part-way
            // through kills the remaining steps.
            transform.DOMoveX(-1, 3).SetDelay(1).SetLink(gameObject).OnComplete((() =>
            {
                _animator.SetBool("isWalk", true);
                transform.DOMoveX(0f, 2).SetLink(gameObject).OnComplete((() =>
                {
                    gameObject.transform.DORotate(new Vector3(0, 180f, 0), 1).SetLink(gameObject).OnComplete((() =>
                    {
                        _animator.SetBool("isStand", true);
                        DOVirtual.DelayedCall(2, (() =>
                        {
                            _animator.SetBool("isWaveHands", true);
                            DOVirtual.DelayedCall(3, (() =>
                            {
                                _animator.SetBool("isWaveHands", false);
                                DOVirtual.DelayedCall(2, (() =>
                                {
                                    _animator.SetBool("isStand", false);
                                    gameObject.transform.DORotate(new Vector3(0, 90, 0), 1).SetLink(gameObject).OnComplete((() =>
                                    {
                                        transform.DOMoveX(1, 2).SetLink(gameObject).OnComplete((() =>
                                        {
                                            _animator.SetBool("isWalk", false);
                                            transform.DOMoveX(3, 3).SetLink(gameObject).OnComplete((() =>
                                            {
                                                Destroy(gameObject);
                                            }));
                                        }));
                                    })); 
                                })).SetLink(gameObject);
                            })).SetLink(gameObject);
                        })).SetLink(gameObject);
                    }));
                }));
            }));
        }
        #endregion
    }
}
