/*
 * Shows and hides a CanvasGroup by lerping its alpha from the current value to MinFade or MaxFade
 * over FadeDuration. Each Hide or Show stops any running fade, activates the group's GameObject so
 * the fade is visible, and starts a new fade. At the end of a fade, the GameObject stays active
 * unless the goal alpha is exactly 0.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fader controlled using a `CanvasGroup`.
/// </summary>
public class CanvasGroupFader : MonoBehaviour
{
    public float FadeDuration;
    public float MinFade;
    public float MaxFade = 1f;
    public CanvasGroup Group;

    private void Awake()
    {
        // Starting at alpha 0 means the first Show fades up from fully transparent.
        Group.alpha = 0f;
    }

    public void Hide()
    {
        // A running fade is stopped first, so only the latest Hide or Show sets the alpha.
        StopAllCoroutines();
        Group.gameObject.SetActive(true);
        StartCoroutine(Fade(MinFade));
    }
    
    public void Show()
    {
        StopAllCoroutines();
        Group.gameObject.SetActive(true);
        StartCoroutine(Fade(MaxFade));
    }

    private IEnumerator Fade(float alphaGoal)
    {
        var alphaStart = Group.alpha;
        // Only a goal of exactly 0 deactivates the object; with MinFade 0.2, Hide leaves it active
        // at alpha 0.2.
        var gameObjectActiveState = alphaGoal == 0f ? false : true;
        
        // When alpha already equals the goal, no timer runs and only the active state is set.
        if (alphaStart != alphaGoal)
        {
            var timer = ObdeliaTimer.StartRealtimeTimer(FadeDuration);
            while (!timer.TimerHasExpired)
            {
                // Lerping from the captured start keeps a reversed fade smooth: Show from alpha
                // 0.4 with MaxFade 1 passes 0.7 at half progress.
                var alpha = Mathf.Lerp(alphaStart, alphaGoal, timer.NormalizedProgress);
                Group.alpha = alpha;

                yield return null;
            }

            // The goal is set exactly because the last frame's progress may not reach 1.
            Group.alpha = alphaGoal;
            Group.gameObject.SetActive(gameObjectActiveState);
        }
        else
        {
            Group.gameObject.SetActive(gameObjectActiveState);
            yield return null;
        }
    }
}
