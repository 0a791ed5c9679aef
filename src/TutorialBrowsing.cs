/*
 * Shows or hides the previous and next buttons after each slide change, so neither appears at its
 * end of the slide show.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialBrowsing : MonoBehaviour
{
    public SlideShow TutorialSlideShow;

    public Button PreviousSlideButton;
    public Button NextSlideButton;

    private void Awake()
    {
        // Subscribing in Awake catches the first change raised when the slide show opens in its
        // Start; OnDestroy unsubscribes again.
        TutorialSlideShow.OnSlideChanged += TutorialSlideShow_OnSlideChanged;
    }

    private void OnDestroy()
    {
        TutorialSlideShow.OnSlideChanged -= TutorialSlideShow_OnSlideChanged;
    }

    private void TutorialSlideShow_OnSlideChanged(int index)
    {
        PreviousSlideButton.gameObject.SetActive(!TutorialSlideShow.IsAtFirstSlide);        
        // With only one slide both buttons are hidden, because the index is both first and last.
        NextSlideButton.gameObject.SetActive(!TutorialSlideShow.IsAtLastSlide);
    }
}
