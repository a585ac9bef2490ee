using System;
using DG.Tweening;
using UnityEngine;

namespace Panels
{
    /// <summary>
    /// Shows or hides its own object by fading its CanvasGroup. It starts hidden.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class Panel : MonoBehaviour
    {
        [Header("Parameter")]
        [SerializeField]
        private float fadeTime = 0.5f;

        public bool isShowing { get; private set; }

        private Tween _fade;


        private void Awake()
        {
            GetComponent<CanvasGroup>().alpha = 0f;
            gameObject.SetActive(isShowing);
        }


        public void SetVisible(bool isVisible)
        {
            SetVisible(isVisible, true, null);
        }


        /// <summary>
        /// 表示/非表示の切り替え
        /// </summary>
        /// <param name="isVisible">表示するか</param>
        /// <param name="isFade">フェードするか（false なら即座に切り替える）</param>
        /// <param name="onComplete">切り替え後の処理</param>
        public void SetVisible(bool isVisible, bool isFade, Action onComplete)
        {
            isShowing = isVisible;
            _fade?.Kill();

            // The object is shown before fading in and hidden only after fading out.
            if (isVisible)
            {
                gameObject.SetActive(true);
            }

            _fade = GetComponent<CanvasGroup>()
                    .DOFade(isVisible ? 1f : 0f, isFade ? fadeTime : 0f)
                    .SetLink(gameObject)
                    .OnComplete(() =>
                    {
                        gameObject.SetActive(isVisible);
                        onComplete?.Invoke();
                    });
        }
    }
}
