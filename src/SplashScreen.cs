/*
 * Plays a timed sequence of splash panels while level select loads in the background, then shows a
 * final panel with load progress and switches scenes once loading is ready. Start hides all
 * panels, begins the async load and shows the first panel through NextSlide. Each call to
 * NextSlide schedules the next call after the current panel's ShowDuration. After the last panel
 * it allows level select activation and starts a coroutine that polls progress. Start also wipes
 * PlayerPrefs when their stored version does not match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class SplashPanel {
  public GameObject SplashElement;
  public float ShowDuration;
}

public class SplashScreen : MonoBehaviour {

  public List<SplashPanel> SplashImages;

  private int imageIndex = 0;
  private GameObject activeImage;

  public GameObject FinalPanel;
  public Text PPrefsNotice;
  public Text ConnectingToMUI;

  private const string PPrefsVersionKey = "PPrefsVersionKey324369984372834"; 
  private const int PPrefsVersion = 1; 

  public AudioEvent ObdeliaGamesJingle;

  private bool finalPanelActivated;

  // Use this for initialization
  void Start () {
    ObdeliaGamesJingle.PlaySound(transform);
    
    foreach (var sp in SplashImages) {
      sp.SplashElement.SetActive(false);
    }
    NextSlide();
    // Begin loading the level select

    GameManager.Instance.StartLoadLevelSelectAsync();

    CheckPPrefsVersion();
  }

  public void NextSlide() {
    // Cancels any pending scheduled call, so calling this early does not leave a second timer that
    // would skip a panel.
    this.TypeSafeCancelInvoke(NextSlide);

    if (activeImage != null) {
      // Disable the currently active image so we can hide it under the new one.
      activeImage.SetActive(false);
    }

    // We're too far, we need to go to the next stage
    if (imageIndex >= SplashImages.Count) {
      // Guards against a second progress coroutine if NextSlide runs again after the list has
      // ended.
      if (!finalPanelActivated) {
        FinalPanel.SetActive(true);
        GameManager.Instance.AllowLevelSelectActivation();
        StartCoroutine(UpdateLevelLoadProgress());
        finalPanelActivated = true;
      }
      return;
    }
      
    activeImage = SplashImages[imageIndex].SplashElement;
    activeImage.SetActive(true);

    this.TypeSafeInvoke(NextSlide, SplashImages[imageIndex].ShowDuration);
    // The index is advanced after scheduling, so it names the next panel. With two panels, the
    // third call sees index 2 and moves on to the final stage.
    imageIndex += 1;
  }

  IEnumerator UpdateLevelLoadProgress() {
    while (!GameManager.Instance.IsLevelSelectReady()) {
      // Progress is shown scaled by 100; for example, 0.45 is shown as 45%.
      ConnectingToMUI.text = "-- Connecting to MUI " + GameManager.Instance.LevelSelectProgress() * 100.0f + "% --";
      yield return null;
    }
    GameManager.Instance.ChangeToLevelSelect();
  }

  void CheckPPrefsVersion() {

    // A missing key or a different stored version clears every PlayerPrefs entry and then writes
    // the current version, so the next launch passes this check.
    if (PlayerPrefs.HasKey(PPrefsVersionKey) && PlayerPrefs.GetInt(PPrefsVersionKey) == PPrefsVersion) {
      return;
    } else {
      PlayerPrefs.DeleteAll();
      PlayerPrefs.SetInt(PPrefsVersionKey, PPrefsVersion);

      // Show the technical out of date level infomation notice.
      PPrefsNotice.gameObject.SetActive(true);
    }
  }
}
