/*
 * Drives the level select carousel. Swipes and buttons call NextLevel or PreviousLevel, which
 * clear the labels, start the dots animation, shrink the play button and rotate TableRotator,
 * wrapping at either end. When a rotation completes, the level is selected in LevelManager, the
 * play button follows the lock state or the unlock cheat, and the labels and button are restored.
 * Play spends charge, fades out the music and screen, and loads the level after the fade. Half a
 * second after Start, the carousel jumps ahead if the current level is completed and the next is
 * not.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UILevelSelect : MonoBehaviour {
	public SwipeListener SwipeListener;
	public Rotator TableRotator;

	public Text LevelNumberText;
	public Text LevelNameText;
	public Text LevelCost;

	public GameObject LevelNew;
	public GameObject LevelNewByPlayButton;
	public GameObject LevelLocked;
	public GameObject PlayButton;

	public Transform PlayButtonParent;
	private Vector3 PlayButtonParentStartScale;

	public AnotherCanvasGroupFader FadeToLevel;
	public AudioEvent PlayGameClick;
	public AudioEvent ButtonClick;
	public float PlayFadeInDuration;

	public Animator PlayAnimator;

	public TextLoading TextLoadingAnimation;

	public float PlayButtonCloseSpeed = 0.1f;

	public Persistence.SingleLevelData CurrentLevel { 
		get { return LevelManager.Instance.CurrentlySelectedLevel; }
	}

	void Awake () {
		// These subscriptions are removed in OnDestroy, so the rotator and listener stop calling
		// into this object once it is destroyed.
		TableRotator.OnRotateCompleted += TableRotator_OnRotateCompleted;
		TableRotator.OnNotRotating += TableRotator_OnNotRotating;

		SwipeListener.OnSwipe += SwipeListener_OnSwipe;
	}

  // Use this for initialization
  void Start () {
    if (PlayButtonParent != null) {
      PlayButtonParentStartScale = PlayButtonParent.localScale;
    }
    // Restores the carousel to the saved selection before the first label refresh.
    TableRotator.SetRotation(LevelManager.Instance.GetCurrentIndex());

    // Delayed by half a second and called by name.
    Invoke("GoToLatestLevel", 0.5f);

		UpdateLevelInfo();
	}

	void OnDestroy () {
		TableRotator.OnRotateCompleted -= TableRotator_OnRotateCompleted;
		TableRotator.OnNotRotating -= TableRotator_OnNotRotating;

		SwipeListener.OnSwipe -= SwipeListener_OnSwipe;
	}

	void TableRotator_OnRotateCompleted (int index) {
    LevelManager.Instance.SelectLevel(index);

		// The unlock cheat shows the play button even on locked levels.
		if (CheatManager.Instance.UnlockLevels) {
			PlayButtonToggle(true);
		} else {
			PlayButtonToggle(!CurrentLevel.Locked);
		}

		TextLoadingAnimation.Stop();

		UpdateLevelInfo();
	}

	void TableRotator_OnNotRotating () {
		TextLoadingAnimation.Stop();

		UpdateLevelInfo();
	}

  void SwipeListener_OnSwipe (SwipeListener.SwipeDirection direction) {
    // A left swipe advances to the next level and a right swipe goes back; up and down are
    // ignored.
    if (direction == SwipeListener.SwipeDirection.Left) {
      NextLevel();
    } else if (direction == SwipeListener.SwipeDirection.Right) {
      PreviousLevel();
    }
  }

	// UI Events

	public void NextLevel () {
		ResetLevelInfo();

		TextLoadingAnimation.Play();

		ButtonClick.PlaySound(transform);

		StartCoroutine(HidePlayButton(PlayButtonCloseSpeed));

		// Wraps around; with 10 steps, NextLevel at step 9 rotates to 0. PreviousLevel at 0 goes
		// to step 9.
		if (TableRotator.RotationCount < TableRotator.RotationStepCount - 1) {
      TableRotator.RotateRight();
		} else {
      TableRotator.RotateTo(0);
		}
	}

	public void PreviousLevel () {
		ResetLevelInfo();

		TextLoadingAnimation.Play();

		ButtonClick.PlaySound(transform);

		StartCoroutine(HidePlayButton(PlayButtonCloseSpeed));

		if (TableRotator.RotationCount > 0) {
      TableRotator.RotateLeft();
		} else {
      TableRotator.RotateTo(TableRotator.RotationStepCount - 1);
		}
	}

	private void StartLevel() {
    // The charge is spent before any effects start; if it cannot be spent, the purchase menu opens
    // and the screen stays as it is.
    if (!ChargeManager.Instance.TryToUseCharge(LevelManager.Instance.CurrentlySelectedLevel.Data.Cost)) {
      ChargeManager.Instance.UIRef.OpenOutOfChargesMenu();
      return;
    }
    PlayGameClick.PlaySound(transform);

    PlayButton.SetActive(false);

    MusicManager.Instance.FadeOut(PlayFadeInDuration);

    PlayAnimator.SetBool("LevelSelect", true);

    FadeToLevel.Fade(FadeDirection.FadeIn, PlayFadeInDuration);
    // The level loads after the same duration as the screen fade.
    StartCoroutine(PlayLevelAfterFadeInTime());

    StartCoroutine(HidePlayButton(PlayButtonCloseSpeed));
  }

	public void GoToLevel (int index) {
		ResetLevelInfo();

		TextLoadingAnimation.Play();

		TableRotator.RotateTo(index);
	}

	public void Play () {
		// Ignored while rotating, so no charge is spent on a level that is about to be deselected.
		if (!TableRotator.IsRotating) {
			StartLevel();
		}
	}

  // Animations and coroutines
  IEnumerator PlayLevelAfterFadeInTime () {
    yield return new WaitForSeconds(PlayFadeInDuration);

    LevelManager.Instance.PlayCurrent();
  }

  IEnumerator HidePlayButton (float duration = 0.1f) {
    if (PlayButtonParent == null) {
      yield break;
    }
    float startTime = Time.time;
    while (Time.time - startTime < duration) {
      // The x factor is 1 - 2t and the y factor is 1.5 - 2t, where t is the elapsed fraction; both
      // are clamped to at least 0.02 and y is capped. With a unit start scale, at t = 0.25 x is
      // 0.5 and y is 1. The scale ends fixed at 0.01.
      PlayButtonParent.localScale = new Vector3(
          PlayButtonParentStartScale.x * Mathf.Max(1 - ((Time.time - startTime) / duration) * 2, 0.02f),
          PlayButtonParentStartScale.y * Mathf.Min(Mathf.Max(1 - ((Time.time - startTime) / duration) * 2 + 0.5f, 0.02f), PlayButtonParentStartScale.y),
          PlayButtonParentStartScale.z);
      
      yield return null;
    }
    PlayButtonParent.localScale = new Vector3(
        0.01f,
        0.01f,
        0.01f);
    yield return null;
  }

  IEnumerator UnHidePlayButton (float duration = 0.1f) {
    if (PlayButtonParent == null)  {
      yield break;
    }
    float startTime = Time.time;
    while (Time.time - startTime < duration) {
      // This is the reverse growth from small to full, and it snaps to the exact start scale
      // afterwards.
      PlayButtonParent.localScale = new Vector3(
          PlayButtonParentStartScale.x * Mathf.Min(((Time.time - startTime) / duration) * 2, PlayButtonParentStartScale.y),
          PlayButtonParentStartScale.y * Mathf.Min(((Time.time - startTime) / duration) * 2 + 0.5f, PlayButtonParentStartScale.y),
          PlayButtonParentStartScale.z);
      yield return null;
    }
    PlayButtonParent.localScale = PlayButtonParentStartScale;
    yield return null;
  }

	// Internal methods

  void UpdateLevelInfo () {
    /* Ensure Clear */
    ResetLevelInfo();

    // Shows the one-based index, so index 0 shows level 1.
    LevelNumberText.text = "LEVEL " + Formats.LeadingZeros(LevelManager.Instance.GetCurrentIndex() + 1, 2);

    // An empty LevelID marks an empty slot. The locked overlay shows "EMPTY...", which
    // ResetLevelInfo turns back to "LOCKED".
    if (CurrentLevel.Data.LevelID.Length > 0) {
      LevelNameText.text = CurrentLevel.Locked && !CheatManager.Instance.UnlockLevels ?
        string.Empty : 
        CurrentLevel.Data.FriendlyName.ToUpper();

      if (!CurrentLevel.Locked || CheatManager.Instance.UnlockLevels) {
        StartCoroutine(UnHidePlayButton(PlayButtonCloseSpeed));
        // A best score below 1 marks the level as new.
        if (ScoreDataManager.BestScoreStatic(CurrentLevel.Data.LevelID) < 1) {
          LevelNew.SetActive(true);
          LevelNewByPlayButton.SetActive(true);
        }
      }
      
      if (CurrentLevel.Locked && !CheatManager.Instance.UnlockLevels) {
        LevelLocked.SetActive(true);
      }
    } else {
      LevelNameText.text = string.Empty;
      LevelLocked.GetComponentInChildren<Text>().text = "EMPTY...";
      LevelLocked.SetActive(true);
    }
  }

  void ResetLevelInfo () {
    LevelNew.SetActive(false);
    LevelNewByPlayButton.SetActive(false);

    LevelLocked.GetComponentInChildren<Text>().text = "LOCKED";
    LevelLocked.SetActive(false);

    LevelNameText.text = string.Empty;
    LevelNumberText.text = string.Empty;
  }

	void PlayButtonToggle (bool toggle) {
		PlayButton.SetActive(toggle);
	}

	void GoToLatestLevel () {
		// Get the next level and see if we've completed the current one
		var nextLevel = LevelManager.Instance.GetNextLevel();

		// Jumps only when the current level is completed and the next one is not. For example,
		// returning after clearing a level moves the carousel to the following level.
		if (LevelManager.Instance.CurrentlySelectedLevel.Completed & !nextLevel.Completed) {
			var nextIndex = LevelManager.Instance.SavedLevels.IndexOf(nextLevel);

			GoToLevel(nextIndex);
		}
	}
}
