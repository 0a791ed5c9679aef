using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Component to show and hide slides. Responds to unity events when it's shown and hid.
/// These events can be binded to different events.
/// </summary>
public class Slide : MonoBehaviour
{
    public UnityEvent OnShow;
    public UnityEvent OnHide;

    /// <summary>
    /// Whatever is bound to OnShow and OnHide does the actual showing and hiding. This class only
    /// raises the events.
    /// </summary>
    public void Show()
    {
        OnShow.Invoke();
    }

    public void Hide()
    {
        OnHide.Invoke();
    }
}
