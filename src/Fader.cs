/*
 * Fades a full-screen Image's colour alpha in or out over a set time, optionally as soon as the
 * object starts. Fade enables the image, sets whether it catches raycasts, stores a new timer in
 * fadeTimer and starts FadeLoop, which reads that timer every frame. A new Fade stops the last
 * stored loop first, so two fades never fight over the alpha.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Fader : MonoBehaviour
{
    public Image FadeOverlay;
    public float FadeDuration = 0.3f;
    public bool FadeOnStart;
    [Header("FadeOnStart options")]
    public FadeDirection FadeDirection;

    private ObdeliaTimer fadeTimer;
    private Coroutine runningRoutine;

    [UsedImplicitly]
    private void Start()
    {
        if (FadeOnStart)
        {
            Fade(FadeDirection, FadeDuration);
        }
    }

    public void Fade(FadeDirection direction, float time)
    {
        StopFade();
        FadeOverlay.enabled = true;
        // During and after a fade-in the overlay catches raycasts and so blocks clicks beneath it;
        // during a fade-out it lets them through.
        FadeOverlay.raycastTarget = direction != FadeDirection.FadeOut;
        fadeTimer = ObdeliaTimer.StartRealtimeTimer(time);
        runningRoutine = StartCoroutine(FadeLoop(direction));
    }

    private IEnumerator FadeLoop(FadeDirection direction)
    {
        while (!fadeTimer.TimerHasExpired)
        {
            float fadeAmount = fadeTimer.NormalizedProgress;
            // Color is a struct, so it is copied, edited and assigned back; setting color.a on the
            // property directly would not compile.
            var color = FadeOverlay.color;
            // Fading out inverts progress: at progress 0.4 the alpha is 0.6 when fading out and
            // 0.4 when fading in.
            color.a = direction == FadeDirection.FadeOut ? 1f - fadeAmount : fadeAmount;
            FadeOverlay.color = color;
            yield return null;
        }

        var end = FadeOverlay.color;
        // The end alpha is set exactly, because the last frame's progress may stop short of 0 or
        // 1.
        end.a = direction == FadeDirection.FadeOut ? 0f : 1f;
        FadeOverlay.color = end;

        if (direction == FadeDirection.FadeOut)
        {
            // Disabling the image stops it from drawing and from blocking input.
            FadeOverlay.enabled = false;
        }
    }

    private void StopFade()
    {
        if (runningRoutine != null)
        {
            StopCoroutine(runningRoutine);
        }
    }
}
