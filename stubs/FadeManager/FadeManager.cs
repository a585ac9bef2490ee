// Stand-in for the common FadeManager snippet: fades to a colour, loads a scene, fades back (nothing is drawn).
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Scene changes with a fade out and in over unscaled time; a second request while fading is ignored.</summary>
public class FadeManager : MonoBehaviour
{
    private static FadeManager _instance;
    /// <summary>How far the screen is covered by fadeColor: 0 clear, 1 covered.</summary>
    public float fadeAlpha;

    private bool _isFading;

    /// <summary>The live instance, looked up among the active objects when not yet set.</summary>
    public static FadeManager Instance
    {
        get
        {
            if (_instance == null) _instance = FindAnyObjectByType<FadeManager>();
            if (_instance == null) Debug.LogError("FadeManager is not in the scene.");
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null) _instance = this;
        else if (_instance != this) Destroy(gameObject);
    }

    /// <summary>Fades out over interval seconds, loads the scene, then fades in over interval seconds.</summary>
    public void LoadScene(string scene, float interval = 1f)
    {
        if (_isFading) return;
        _isFading = true;
        StartCoroutine(TransScene(scene, interval));
    }

    private IEnumerator TransScene(string scene, float interval)
    {
        for (var time = 0f; time < interval; time += Time.unscaledDeltaTime)
        {
            fadeAlpha = time / interval;
            yield return null;
        }
        fadeAlpha = 1f;
        SceneManager.LoadScene(scene);
        for (var time = 0f; time < interval; time += Time.unscaledDeltaTime)
        {
            fadeAlpha = 1f - time / interval;
            yield return null;
        }
        fadeAlpha = 0f;
        _isFading = false;
    }
}
