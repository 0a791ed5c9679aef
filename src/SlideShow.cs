/*
 * Runs a tutorial slide show: Open activates the container and goes to DefaultSlide, and Next,
 * Previous and GoTo move a clamped index. Each move hides every slide group and shows only the
 * current one, then raises the slide-changed event and, at either end, the end or start event.
 * Listeners subscribe to these events and to the open and close events.
 */
using UnityEngine;

/// <summary>
/// Controls everything related to tutorial. Opens, closes
/// and changes slides on the calls.
/// </summary>
public class SlideShow : MonoBehaviour
{
    public GameObject SlideShowContainer;

    public bool OpenAtStart;
    /// <summary>
    /// DefaultSlide is 1-based; Open subtracts one before moving.
    /// </summary>
    public int DefaultSlide = 1;
    /// <summary>
    /// Out-of-range values are clamped: with 5 slide groups, 7 becomes 4 and -1 becomes 0. A value
    /// equal to the current index leaves it as it is.
    /// </summary>
    public int Index { get { return index; } private set { if (index != value) index = value >= 0 ? (value < Slides.Length ? value : Slides.Length - 1) : 0; } }
    
    public SlideWrapper[] Slides;
   
    private int index;

    /// <summary>
    /// Each event starts with an empty delegate, so raising it needs no null check when nothing is
    /// subscribed.
    /// </summary>
    public event StartOfSlidesEventHandler OnStartOfSlides = delegate { };
    public event EndOfSlidesEventHandler OnEndOfSlides = delegate { };
    public event SlideChangedEventHandler OnSlideChanged = delegate { };
    public event OpenEventHandler OnOpen = delegate { };
    public event CloseEventHandler OnClose = delegate { };
    
    public void Open()
    {
        SlideShowContainer.SetActive(true);
        GoTo(DefaultSlide - 1);
        OnOpen();
        Debug.Log("Tutorial opened");
    }

    public void Close()
    {
        SlideShowContainer.SetActive(false);
        OnClose();
        Debug.Log("Tutorial closed");
    }

    public void Next()
    {
        GoTo(Index + 1);
    }

    public void Previous()
    {
        // On the first slide the clamp keeps the index at 0, so the slide is shown again and the
        // events fire again.
        GoTo(Index - 1);
    }
    
    public bool IsAtLastSlide
    {
        get { return Index == Slides.Length - 1; }
    }

    public bool IsAtFirstSlide
    {
        get { return Index == 0; }
    }
    
    public void GoTo(int index)
    {
        Index = index;
        ShowCurrentSlide();
        OnSlideChanged(Index);

        // With a single slide group both the end and the start events fire on every move.
        if (IsAtLastSlide)
            OnEndOfSlides();

        if(IsAtFirstSlide)
            OnStartOfSlides();
    }

    private void ShowCurrentSlide()
    {
        ShowOnlySlide(Index);
    }
    
    private void ShowOnlySlide(int index)
    {
        var slideToShow = Slides[index];

        // Hiding every group first ensures that only the target group stays visible, even when
        // groups share no state.
        SetAllSlidesVisibility(false);
        slideToShow.Show();
    }

    private void SetAllSlidesVisibility(bool state)
    {
        foreach (var slide in Slides)
        {
            if (state)
                slide.Show();
            else
                slide.Hide();
        }
    }

    private void Start()
    {
        if (OpenAtStart)
            Open();
    }

    #region Event Delegates

    public delegate void StartOfSlidesEventHandler();

    public delegate void EndOfSlidesEventHandler();

    public delegate void SlideChangedEventHandler(int index);

    public delegate void OpenEventHandler();

    public delegate void CloseEventHandler();

    #endregion
}

/// <summary>
/// Slides can hold one or more slide. This class allows us to organize show and hide of multiple
/// slides in a group.
/// </summary>
[System.Serializable]
public class SlideWrapper
{
    /// <summary>
    /// One entry in SlideShow.Slides; showing or hiding it applies to all of its Slide components
    /// together.
    /// </summary>
    public Slide[] Slides;
    
    public void Show()
    {
        foreach (var slide in Slides)
        {
            slide.Show();
        }
    }

    public void Hide()
    {
        foreach (var slide in Slides)
        {
            slide.Hide();
        }
    }
}
