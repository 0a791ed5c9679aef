/*
 * Drives the home screen: sound and music toggles with their icons, the encyclopedia camera
 * transition, the exit window, achievements on Android, a full progress reset and a hidden
 * unlock-all tap gesture. Start subscribes to the encyclopedia's close event, which restores the
 * camera and the Play button, and OnDestroy unsubscribes. Escape backs out of an open encyclopedia
 * before it toggles the exit window. NthOffset, used by UIChildArranger, adds an offset at every
 * Nth index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIHome : MonoBehaviour
{
	[Header("Audio")]
	public AudioEvent ButtonClick;
	public AudioEvent NegativeButtonClick;
	public AudioEvent SelectLevelClick;
	public AudioEvent ViralShriek;

	public GameObject SoundsMutedIcon;
	public GameObject MusicMutedIcon;
	public GameObject ResetPlayerPrefsButton;
	public GameObject PlayButton;
	public GameObject SoundButton;
	public GameObject MusicButton;
	public Animator EncyclopediaCameraAnimator;
	public GameObject ExitWindow;
	public PetriDishLocker PetriDistLocker;

	/// <summary>
	/// Tap counter for the hidden unlock: each face tap adds 1 and Update drains it by elapsed
	/// seconds down to zero, so taps must outpace time.
	/// </summary>
	float UnlockAllChecker;

	#region Unity Lifecycle

	void Start()
	{
		// The button starts hidden, and ShowClearProgressButton toggles it.
		ResetPlayerPrefsButton.SetActive(false);
		Singleton<MusicManager>.Instance.StartLevelSelectMusic();
		UpdateToggleButtonStatus();

		Singleton<Encyclopedia.UIEncyclopedia>.Instance.OnClose += UIEncyclopedia_OnClose;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (Singleton<Encyclopedia.UIEncyclopedia>.Instance.IsOpen)
			{
				Singleton<Encyclopedia.UIEncyclopedia>.Instance.BackOrClose();
			}
			else
			{
				ToggleExitWindow();
			}
		}

		UnlockAllChecker = Mathf.Max(0f, UnlockAllChecker - Time.deltaTime);
	}

	void OnDestroy()
	{
		if (Singleton<Encyclopedia.UIEncyclopedia>.HasInstance)
		{
			Singleton<Encyclopedia.UIEncyclopedia>.Instance.OnClose -= UIEncyclopedia_OnClose;
		}
	}

	#endregion

	void UIEncyclopedia_OnClose()
	{
		// The bool name must match the animator parameter exactly, the same as in
		// OpenEncyclopedia.
		EncyclopediaCameraAnimator.SetBool("EncyclopediaSelected", false);
		PlayButton.SetActive(true);
	}

	#region Public Methods

	public void ShowClearProgressButton()
	{
		ResetPlayerPrefsButton.SetActive(!ResetPlayerPrefsButton.activeSelf);
	}

	public void DummyButton()
	{
		NegativeButtonClick.PlaySound(transform);
	}

	public void OpenEncyclopedia()
	{
		ButtonClick.PlaySound(transform);
		EncyclopediaCameraAnimator.SetBool("EncyclopediaSelected", true);
		PlayButton.SetActive(false);
		// Invoke calls Open by its method name 0.4 seconds after the camera flag is set, so
		// renaming Open would stop this call from finding it.
		Singleton<Encyclopedia.UIEncyclopedia>.Instance.Invoke("Open", 0.4f);
	}

	public void ToggleSound()
	{
		ButtonClick.PlaySound(transform);
		Singleton<SFXManager>.Instance.SoundMuted = !Singleton<SFXManager>.Instance.SoundMuted;
		UpdateToggleButtonStatus();
	}

	public void ToggleMusic()
	{
		ButtonClick.PlaySound(transform);
		Singleton<MusicManager>.Instance.MusicMuted = !Singleton<MusicManager>.Instance.MusicMuted;
		UpdateToggleButtonStatus();
	}

	public void ResetPlayerPrefs()
	{
		NegativeButtonClick.PlaySound(transform);

		// Each manager that exists is destroyed immediately rather than at the end of the frame,
		// so none of them outlive the scene load below. The server is reset before its object is
		// destroyed.
		if (Singleton<ServerManager>.HasInstance)
		{
			Singleton<ServerManager>.Instance.ResetServer();
			DestroyImmediate(Singleton<ServerManager>.Instance.gameObject);
		}

		if (Singleton<ProteinManager>.HasInstance)
		{
			DestroyImmediate(Singleton<ProteinManager>.Instance.gameObject);
		}

		if (Singleton<UIInventory>.HasInstance)
		{
			DestroyImmediate(Singleton<UIInventory>.Instance.gameObject);
		}

		if (Singleton<InventoryManager>.HasInstance)
		{
			DestroyImmediate(Singleton<InventoryManager>.Instance.gameObject);
		}

		if (Singleton<ItemManager>.HasInstance)
		{
			DestroyImmediate(Singleton<ItemManager>.Instance.gameObject);
		}

		// ChargeManager is reset in place rather than destroyed, and the persisted data is reset
		// next.
		Singleton<ChargeManager>.Instance.Reset();
		Persistence.AntidoteData.Reset();

		if (Singleton<LevelManager>.HasInstance)
		{
			// Destroy receives the component here, not its GameObject, so only the LevelManager
			// component is removed, at the end of the frame.
			Destroy(Singleton<LevelManager>.Instance);
		}

		SceneManager.LoadScene("SplashScene");
	}

	public void FaceTap()
	{
		UnlockAllChecker++;
	}

	public void UnlockEverything()
	{
		// This needs more than 9 units of tap credit. For example, 12 quick taps over about 2
		// seconds leave roughly 10 and pass, while 10 taps over 1.5 seconds leave about 8.5 and
		// fail.
		if (UnlockAllChecker > 9f)
		{
			Singleton<Encyclopedia.UIEncyclopedia>.Instance.UnlockAll();
			Singleton<UpgradeManager>.Instance.UnlockAllUnits(true);
			Singleton<LevelManager>.Instance.UnlockAll();
			PetriDistLocker.UpdateUnlocks();
			AntidoteAnalyticLogger.Log(AntidoteEventType.UnlockedAllUsingCheat);
			ViralShriek.PlaySound(transform);
		}
	}

	public void ToggleExitWindow()
	{
		ExitWindow.SetActive(!ExitWindow.activeInHierarchy);
	}

	public void Exit()
	{
		Application.Quit();
	}

	public void OpenAchievements()
	{
		// Achievements open only on Android, and other platforms play the error sound instead.
		if (Application.platform == RuntimePlatform.Android)
		{
			Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);
			Singleton<AchievementManager>.Instance.ShowAchievements();
		}
		else
		{
			Singleton<SFXManager>.Instance.GlobalError.PlaySound(transform);
		}
	}

	#endregion

	#region Private Methods

	void UpdateToggleButtonStatus()
	{
		SoundsMutedIcon.SetActive(Singleton<SFXManager>.Instance.SoundMuted);
		// A muted toggle hides its button image through zero alpha and shows the muted icon in its
		// place.
		SoundButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, Singleton<SFXManager>.Instance.SoundMuted ? 0f : 1f);

		MusicMutedIcon.SetActive(Singleton<MusicManager>.Instance.MusicMuted);
		MusicButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, Singleton<MusicManager>.Instance.MusicMuted ? 0f : 1f);
	}

	#endregion
}

[System.Serializable]
public class NthOffset
{
	[SerializeField]
	public Vector2 Offset;

	[SerializeField]
	public int Nth = 1;

	public bool IsMatch(int index)
	{
		// Counting becomes one-based here, so Nth 3 matches indices 2, 5 and 8. Nth 1 matches
		// every index, and Nth 0 makes the modulo throw.
		int i = index + 1;

		if (i % Nth == 0)
		{
			return true;
		}

		return false;
	}

	public Vector2 GetOffset(int index)
	{
		return IsMatch(index) ? Offset : Vector2.zero;
	}
}
