using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a full-screen image to black and back
/// </summary>
public class ScreenFade : MonoBehaviour {
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static ScreenFade Instance;

    public Image image;

    /// <summary>
    /// Length of the last fade, which callers wait out
    /// </summary>
    public float fadeTime = 0.5f;

    private Coroutine fading;

    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Lerps the image's alpha to 1 (toBlack) or 0 over seconds; a new fade stops the old one
    /// </summary>
    public void Fade(bool toBlack, float seconds) {
        fadeTime = seconds;
        if (fading != null) {
            StopCoroutine(fading);
        }
        fading = StartCoroutine(FadeCoroutine(toBlack ? 1f : 0f, seconds));
    }

    /// <summary>
    /// Runs on unscaled time: a warp pauses the game (timeScale 0) while the screen is black
    /// </summary>
    private IEnumerator FadeCoroutine(float targetAlpha, float seconds) {
        Color color = image.color;
        float startAlpha = color.a;
        float t = 0f;
        while (t < seconds) {
            t += Time.unscaledDeltaTime;
            color.a = Mathf.Lerp(startAlpha, targetAlpha, t / seconds);
            image.color = color;
            yield return null;
        }
        color.a = targetAlpha;
        image.color = color;
        fading = null;
    }
}
