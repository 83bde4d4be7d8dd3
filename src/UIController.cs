/*
 * Owns the screen's fader images and progress bar and animates them with coroutines on this
 * behaviour. Instance finds the controller in the scene on first use and caches it. FadeTo stops
 * the fade it started last before it starts the next one. Each ShowProgressBar call starts its own
 * coroutine, so bars that overlap all write to the same StatBar.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    private static UIController instance;

    public static UIController Instance
    {
        get
        {
            // A cached controller that has been destroyed also compares equal to null here, so the
            // next access searches the scene again.
            if (instance == null)
            {
                instance = FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    public Image damageFader;
    public Image screenFader;
    public StatBar progressBar;

    private Coroutine fadeCoroutine;

    /// <summary>
    /// Fades the screen fader to color in real time; it stays shown afterwards only when keep is
    /// true.
    /// </summary>
    public void FadeTo(Color color, float seconds, bool keep)
    {
        // Stopping first keeps two fades from writing the fader at once. The new fade then starts
        // from whatever color the stopped one left.
        StopCoroutine(fadeCoroutine);
        fadeCoroutine = StartCoroutine(FadeCoroutine(color, seconds, keep));
    }

    IEnumerator FadeCoroutine(Color color, float seconds, bool keep)
    {
        screenFader.gameObject.SetActive(true);
        Color from = screenFader.color;
        float start = Time.realtimeSinceStartup;
        // Real time keeps the fade moving while timeScale is 0. With seconds 2, at 0.5 s the color
        // is a quarter of the way. With seconds 0 the loop is skipped and the final color is set
        // at once.
        while (start + seconds > Time.realtimeSinceStartup)
        {
            screenFader.color = Color.Lerp(from, color, (Time.realtimeSinceStartup - start) / seconds);
            yield return 0;
        }
        screenFader.color = color;
        screenFader.gameObject.SetActive(keep);
    }

    /// <summary>
    /// Shows a bar with the icon that fills from..to over seconds, of real time when unscaled.
    /// </summary>
    public void ShowProgressBar(Sprite icon, float from, float to, float seconds, bool unscaled)
    {
        StartCoroutine(ProgressBarCoroutine(icon, from, to, seconds, unscaled));
    }

    IEnumerator ProgressBarCoroutine(Sprite icon, float from, float to, float seconds, bool unscaled)
    {
        progressBar.gameObject.SetActive(true);
        // The icon goes on the same first Image that StatBar fills.
        progressBar.GetComponentInChildren<Image>(true).sprite = icon;
        progressBar.MaxValue = 1;
        // When unscaled, the bar still advances while the game is paused. Otherwise it follows
        // Time.time, which stops when timeScale is 0.
        float start = unscaled ? Time.realtimeSinceStartup : Time.time;
        float passed = 0;
        // passed is read after each yield, so the first frame shows from. For example, from 0 to 1
        // over 4 s shows 0.25 at 1 s.
        while (passed < seconds)
        {
            progressBar.Fill = Mathf.Lerp(from, to, passed / seconds);
            yield return 0;
            passed = (unscaled ? Time.realtimeSinceStartup : Time.time) - start;
        }
        progressBar.Fill = to;
        progressBar.gameObject.SetActive(false);
    }
}
