using System.Collections;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Blinks the arrow that shows the way to the boat once Itounus is dead.
    /// </summary>
    public class ArrowSignController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private Renderer arrowRenderer;

        [Header("Parameter")]
        [SerializeField] private float blinkInterval = 0.5f;

        private Coroutine _blink;

        public void StartBlink()
        {
            StopBlink();
            _blink = StartCoroutine(Blink());
        }

        /// <summary>
        /// Stops blinking and leaves the arrow shown.
        /// </summary>
        public void StopBlink()
        {
            if (_blink != null)
            {
                StopCoroutine(_blink);
                _blink = null;
            }
            arrowRenderer.enabled = true;
        }

        private IEnumerator Blink()
        {
            while (true)
            {
                yield return new WaitForSeconds(blinkInterval);
                arrowRenderer.enabled = !arrowRenderer.enabled;
            }
        }
    }
}
