/*
 * Flashes a button's image between its normal colour and FlashColor a set number of times, playing
 * the global error sound when a flash starts. Each flash is one timer cycle of 1/FlashRate
 * seconds: the first half moves toward FlashColor and the second half moves back. The button's
 * normal colour is read when Flash is called and put back when the flashes end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class FlashButtonColor : MonoBehaviour
{
    public Button TargetButton;
    public Color FlashColor;
    public float FlashRate = 8f;
    public int FlashCount = 3;
    
    private Color lerpColor;
    private Color ButtonColor;
    private ObdeliaTimer timer;

    void Update()
    {
    }

    public void Flash()
    {
        // The restore colour comes from the Button's ColorBlock normalColor, but the flash writes
        // to the image's own colour.
        ButtonColor = TargetButton.colors.normalColor;
        Singleton<SFXManager>.Instance.GlobalError.PlaySound(transform);
        StartCoroutine(Flashing(FlashCount));
    }

    IEnumerator Flashing(int count)
    {
        int flashes = 0;
        // Each flash lasts 1/FlashRate seconds; with FlashRate 8 one flash takes 0.125 seconds,
        // and three flashes take 0.375 seconds.
        timer = ObdeliaTimer.StartGametimeTimer((1f / FlashRate));
        while (flashes < count)
        {
            if (timer.NormalizedProgress < 0.5f)
            {
                // Progress 0 to 0.5 maps to a blend of 0 to 1, so at progress 0.25 the colour is
                // halfway to FlashColor.
                lerpColor = Color.Lerp(ButtonColor, FlashColor, timer.NormalizedProgress * 2);
            }
            else
            {
                // Progress 0.5 to 1 maps to a blend of 0 to 1 back toward the normal colour, so at
                // progress 0.75 the colour is halfway back.
                lerpColor = Color.Lerp(FlashColor, ButtonColor, (timer.NormalizedProgress - 0.5f) * 2);
            }

            SetColor(lerpColor);

            // A flash is counted, and the timer restarted, only on a frame where progress equals
            // exactly 1.
            if (timer.NormalizedProgress == 1f)
            {
                timer = ObdeliaTimer.StartGametimeTimer((1f / FlashRate));
                flashes += 1;
            }

            yield return null;
        }

        // The button colour is put back once the flashes end.
        SetColor(ButtonColor);
        yield return null;
    }

    private void SetColor(Color color)
    {
        TargetButton.image.color = color;
    }
}
