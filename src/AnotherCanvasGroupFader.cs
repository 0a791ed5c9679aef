/*
 * Fades a CanvasGroup's alpha in or out over a set time, optionally after a delay when the object
 * starts. Fade stops the last stored coroutine, starts a new timer in fadeTimer and runs FadeLoop,
 * which reads that timer every frame; so at most one loop driven by Fade runs at a time. A
 * fade-out ends at alpha 0 with the group made non-interactable, and a fade-in ends at alpha 1.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Fader controlled using a `CanvasGroup`.
/// </summary>
public class AnotherCanvasGroupFader : MonoBehaviour
{
    public CanvasGroup FadeOverlay;
    public bool FadeOnStart;
    [Header("FadeOnStart options")]
    public FadeDirection FadeDirection;

    public float FadeDelay;
    public float FadeDuration = 0.3f;
    
    /// <summary>
    /// Shared between Fade and FadeLoop: Fade replaces it before each new loop starts, and the loop
    /// only reads it.
    /// </summary>
    private ObdeliaTimer fadeTimer;
    private Coroutine runningRoutine;

    [UsedImplicitly]
    private void Start()
    {
        if (FadeOnStart)
        {
            // The delayed coroutine is stored too, so a Fade call made during the delay stops it
            // before it can start its own fade.
            runningRoutine = StartCoroutine(DelayedFade(FadeDelay, this.FadeDirection, FadeDuration));
        }
    }

    public void Fade(FadeDirection direction, float time)
    {
        StopFade();
        fadeTimer = ObdeliaTimer.StartRealtimeTimer(time);
        runningRoutine = StartCoroutine(FadeLoop(direction));
    }

    private IEnumerator DelayedFade(float delay, FadeDirection direction, float time)
    {
        // WaitForSeconds uses scaled time, so the delay stretches or stalls with Time.timeScale.
        yield return new WaitForSeconds(delay);
        Fade(direction, time);
    }

    private IEnumerator FadeLoop(FadeDirection direction)
    {
        while (!fadeTimer.TimerHasExpired)
        {
            float fadeAmount = fadeTimer.NormalizedProgress;
            // Fade-out inverts progress: at progress 0.25 the alpha is 0.75 when fading out and
            // 0.25 when fading in.
            FadeOverlay.alpha = direction == FadeDirection.FadeOut ? 1f - fadeAmount : fadeAmount;
            yield return null;
        }

        // After the loop the alpha is set to its exact end value, because the last frame's
        // progress may fall short of the end.
        if (direction == FadeDirection.FadeOut)
        {
            FadeOverlay.alpha = 0f;
            FadeOverlay.interactable = false;
        }
        else
        {
            FadeOverlay.alpha = 1f;
        }
    }

    private void StopFade()
    {
        // Null until the first Fade or delayed start, so the first call has nothing to stop.
        if (runningRoutine != null)
        {
            StopCoroutine(runningRoutine);
        }
    }
}
