/*
 * A short-lived UI popup that can drift by a fixed offset and fade its image along a curve, then
 * destroys its own GameObject once its duration has passed. Start records the spawn time and
 * screen position. Each Update turns the elapsed time into a phase that drives both the movement
 * and the fade. SetTextTarget writes an int value into the Text component.
 */
using UnityEngine;
using JetBrains.Annotations;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class Splat : MonoBehaviour {
    private const string NoTextComponentWarning = "Tried to set text value for a splat with no text part";
    private const string SplatDurationToShortWarning = "Splat must last longer than 0 seconds";

    //tells how long the splat is visible (also controls floating and fading speed)
    public float SplatDuration = .1f;

    //target component with whichto push the value
    //SetTextTarget must be called on it with the value to display before its instantiation
    public Text TextTarget;

    public bool IsFloating;
    public Vector3 FloatOffsetInches;

    public bool IsFading;
    public AnimationCurve FadeCurve;
    public Image FadeTarget;

    public Animator MyAnimator;

    private float appearanceTime;
    private bool finishedSplatting;
    private Vector3 originalPosition;

    internal int PrintValue;

    private RectTransform myRect;

    [UsedImplicitly]
    private void Start() {
        // Durations under 0.01s are raised to 0.02s, which also keeps the phase division in Update
        // away from zero.
        if (SplatDuration < .01f) { 
            Debug.LogWarning(SplatDurationToShortWarning);
            SplatDuration = .02f;
        };

        myRect = GetComponent<RectTransform>();
        originalPosition = myRect.position;

        appearanceTime = Time.time;

    }

    internal void SetTextTarget(int value) {
        if (TextTarget != null) {
            TextTarget.text = value.ToString();
        } else {
            Debug.LogWarning(NoTextComponentWarning);
        }
    }

    [UsedImplicitly]
    private void Update() {
        var progression = Time.time - appearanceTime;

        // Once the duration has passed, the splat is destroyed instead of animating, so while it
        // animates the phase stays between 0 and 1.
        if (progression > SplatDuration) {
            finishedSplatting = true;
        }

        if (!finishedSplatting) {
            var phase = progression / SplatDuration;

            if (IsFloating) {
                UpdateFloatUpwards(phase);
            }

            if (IsFading) {
                UpdateFade(phase);
            }
        } else {
            Destroy(gameObject);
        }

    }

    private void UpdateFloatUpwards(float phase) {
        // Multiplying by Screen.dpi turns inches into pixels. At 160 dpi, an offset of (0, 0.5, 0)
        // ends 80 pixels above the start.
        var endPosition = originalPosition + FloatOffsetInches*Screen.dpi;

        myRect.position = Vector3.Lerp(originalPosition, endPosition, phase);

    }

    private void UpdateFade(float phase) {
        var color = FadeTarget.color;
        
        color.a = FadeCurve.Evaluate(phase);

        FadeTarget.color = color;

    }
}
