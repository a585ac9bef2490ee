/*
 * Plays a looping sprite animation on an Image while the object is active. The object starts
 * hidden in Awake. Show activates it and restarts the frame coroutine, and Hide stops the
 * coroutine and deactivates it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingIndicator : MonoBehaviour
{
    [Header("UI")][SerializeField] private Image image;

    [Header("Animation")] [SerializeField] private Sprite[] frames;
    [SerializeField] private float frameInterval = 0.15f;

    private Coroutine _animationCoroutine;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // With no frames the loop would index an empty array, so Show logs and returns, leaving
        // the object hidden.
        if (frames == null || frames.Length == 0)
        {
            Debug.LogError("LoadingIndicator: frames is empty");
            return;
        }

        gameObject.SetActive(true);

        // Stopping the previous coroutine keeps repeated Show calls from running two loops over
        // the same sprite.
        if (_animationCoroutine != null)
            StopCoroutine(_animationCoroutine);

        _animationCoroutine = StartCoroutine(Animate());
    }

    public void Hide()
    {
        if (_animationCoroutine != null)
        {
            StopCoroutine(_animationCoroutine);
            _animationCoroutine = null;
        }

        gameObject.SetActive(false);
    }

    private IEnumerator Animate()
    {
        var index = 0;

        while (true)
        {
            image.sprite = frames[index];
            // Wraps the index, so with 3 frames it runs 0, 1, 2, 0.
            index = (index + 1) % frames.Length;

            yield return new WaitForSeconds(frameInterval);
        }
    }
}
