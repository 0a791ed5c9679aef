using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lives across scene loads with the managers under it: loads the level select and the levels (a
/// level's scene is named by its LevelID), drives a loaded level's state and holds the game state and the pause.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	public string LevelSelectScene = "LevelSelect";

	private AsyncOperation levelSelectLoad;
	private TimeModifier pauseModifier;

	public event Action OnGamePlayStarted;

	public GameDefines.GameState CurrentGameState { get; private set; }

	public string LastLoadedLevel { get; private set; }

	public bool InTutorial { get; set; }

	/// <summary>
	/// Pausing freezes game time and shows the level's pause menu; unpausing hides it.
	/// </summary>
	public bool GamePaused
	{
		get { return pauseModifier != null; }
		set
		{
			if (value == GamePaused)
			{
				return;
			}

			if (value)
			{
				pauseModifier = TimeModifier.NewOverrideTimeModifier(0f);
			}
			else
			{
				pauseModifier.Revoke();
				pauseModifier = null;
			}

			if (MenuController.HasInstance)
			{
				if (value)
				{
					MenuController.Instance.ShowPauseMenu();
				}
				else
				{
					MenuController.Instance.HidePauseMenu();
				}
			}
		}
	}

	/// <summary>
	/// A splash scene loaded again (after a progress reset) brings fresh managers: they replace the old ones.
	/// </summary>
	private void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(instance.gameObject);
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		SceneManager.sceneLoaded += OnSceneLoaded;
		CurrentLevelStateManager.OnGameWon += LogGameWon;
		CurrentLevelStateManager.OnGameLost += LogGameLost;
	}

	private void OnDestroy()
	{
		GamePaused = false;
		SceneManager.sceneLoaded -= OnSceneLoaded;
		CurrentLevelStateManager.OnGameWon -= LogGameWon;
		CurrentLevelStateManager.OnGameLost -= LogGameLost;
	}

	/// <summary>
	/// A level's scene has woken (its spawners are registered) and nothing in it has started: its play begins.
	/// </summary>
	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.name != LastLoadedLevel)
		{
			return;
		}
		CurrentGameState = GameDefines.GameState.GameplayScreen;
		AchievementManager.Instance.ResetAchievementLevelProgress();
		CurrentLevelStateManager.Instance.StartBuildPhase();
		if (OnGamePlayStarted != null)
		{
			OnGamePlayStarted();
		}
	}

	private void Update()
	{
		if (CurrentGameState == GameDefines.GameState.GameplayScreen)
		{
			CurrentLevelStateManager.Instance.DoUpdate();
		}
	}

	private void LogGameWon()
	{
		AntidoteAnalyticLogger.Log(AntidoteEventType.GameWon);
	}

	private void LogGameLost()
	{
		AntidoteAnalyticLogger.Log(AntidoteEventType.GameLost);
	}

	/// <summary>
	/// Loads the level select in the background and holds it until AllowLevelSelectActivation.
	/// </summary>
	public void StartLoadLevelSelectAsync()
	{
		levelSelectLoad = SceneManager.LoadSceneAsync(LevelSelectScene);
		levelSelectLoad.allowSceneActivation = false;
	}

	public void AllowLevelSelectActivation()
	{
		levelSelectLoad.allowSceneActivation = true;
	}

	/// <summary>
	/// Loaded and only waiting to be activated.
	/// </summary>
	public bool IsLevelSelectReady()
	{
		return levelSelectLoad.progress >= 0.9f;
	}

	/// <summary>
	/// 0 to 1; a held scene stops loading at 0.9.
	/// </summary>
	public float LevelSelectProgress()
	{
		return Mathf.Clamp01(levelSelectLoad.progress / 0.9f);
	}

	public void ChangeToLevelSelect()
	{
		CurrentGameState = GameDefines.GameState.LevelSelect;
	}

	public void LoadLevelSelect()
	{
		CurrentGameState = GameDefines.GameState.LevelSelect;
		SceneManager.LoadScene(LevelSelectScene);
	}

	/// <summary>
	/// The level's spawners register anew when its scene wakes; play starts once it has loaded.
	/// </summary>
	public void LoadLevel(string levelId)
	{
		LastLoadedLevel = levelId;
		CurrentLevelStateManager.Instance.ClearSpawners();
		SceneManager.LoadScene(levelId);
	}

	public void ReloadLevel()
	{
		LoadLevel(LastLoadedLevel);
	}
}
