using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component listen to the tutorial close and open event, and
/// pause the game when it's open and resume when its closed.
/// </summary>
public class TutorialPause : MonoBehaviour
{
    public SlideShow TutorialSlideShow;

    private void Awake()
    {
        TutorialSlideShow.OnOpen += TutorialSlideShow_OnOpen;
        TutorialSlideShow.OnClose += TutorialSlideShow_OnClose;
    }
    
    private void OnDestroy()
    {
        TutorialSlideShow.OnOpen -= TutorialSlideShow_OnOpen;
        TutorialSlideShow.OnClose -= TutorialSlideShow_OnClose;
    }

    /// <summary>
    /// Closing always unpauses, even if the game was paused before the tutorial opened.
    /// </summary>
    private void TutorialSlideShow_OnClose()
    {
        GameManager.Instance.GamePaused = false;
        MenuController.Instance.GetComponent<Canvas>().enabled = true;
    }
    
    private void TutorialSlideShow_OnOpen()
    {
        GameManager.Instance.GamePaused = true;
        // The menu canvas is hidden so its controls cannot be used while the tutorial is open.
        MenuController.Instance.GetComponent<Canvas>().enabled = false;
    }
}
