using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Persistence;

[System.Serializable]
public class LevelDataWrapper
{
	public LevelData Data;
	public bool Locked;
	public bool Completed;
}

/// <summary>
/// Keeps the saved level list in step with the levels list and tracks the selected index.
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
	[SerializeField]
	public List<SingleLevelData> levels;
	private int currentIndex;

	public ObservableList<SingleLevelData> SavedLevels
	{
		get
		{
			return AntidoteData.Instance.LevelData.Levels;
		}
	}

	public SingleLevelData CurrentlySelectedLevel
	{
		get
		{
			// currentIndex must be within SavedLevels, and SelectLevel does not check it.
			return SavedLevels[currentIndex];
		}
	}

	#region Life
	/// <summary>
	/// With no levels, nothing subscribes to reloads and the saved list is left as it is.
	/// </summary>
	void Awake()
	{
		//we can't live without levels!
		if (levels.Count > 0)
		{
			AntidoteData.OnReloaded += AntidoteData_OnReloaded;
			SynchronizeLevelData();
		}
		else
		{
			Debug.LogError("Add levels to LevelManager");
		}
	}
	#endregion

	/// <summary>
	/// Reloaded save data may lack new levels or still hold removed ones, so it is matched again.
	/// </summary>
	private void AntidoteData_OnReloaded(AntidoteData oldInstance)
	{
		SynchronizeLevelData();
	}

	/// <summary>
	/// Matching is by LevelID. New levels are added as copies with Id set from LevelID, so progress
	/// never changes the authored levels and a reset starts from them again. Existing ones take
	/// the current Data but keep their saved Locked and Completed.
	/// </summary>
	private void SynchronizeLevelData()
	{
		foreach (SingleLevelData level in levels)
		{
			SingleLevelData savedLevel = SavedLevels.Find(x => x.Id == level.Data.LevelID);

			if (savedLevel == null)
			{
				level.Id = level.Data.LevelID;
				SavedLevels.Add(new SingleLevelData { Id = level.Id, Data = level.Data, Locked = level.Locked, Completed = level.Completed, Score = level.Score });
			}
			else
			{
				savedLevel.Data = level.Data;
			}
		}

		//remove deleted
		for (int i = SavedLevels.Count - 1; i >= 0; i--)
		{
			// Walked backward so a Remove does not shift entries that have not been visited yet.
			SingleLevelData savedLevel = SavedLevels[i];

			SingleLevelData level = levels.Find(x => x.Data.LevelID == savedLevel.Id);

			if (level == null)
			{
				SavedLevels.Remove(savedLevel);
			}
		}

		// Notify the list that the IList changed (changes via Object methods only)
		SavedLevels.Refresh();
	}

	public int GetCurrentIndex()
	{
		return currentIndex;
	}


	/// <summary>
	/// The level unlocked is the one after currentIndex, whichever level ID names.
	/// </summary>
	public void MarkLevelWon(string ID)
	{
		SingleLevelData levelData = SavedLevels.Find(x => x.Id.Equals(ID));

		if (levelData == null)
		{
			AntidoteAnalyticLogger.Log(AntidoteEventType.Weird_UnsavedLevelCompleted);
			return;
		}

		//check that it is not an already completed level
		if (levelData.Completed)
		{
			AntidoteAnalyticLogger.Log(AntidoteEventType.LevelRecompleted);
		}
		else
		{
			//so we scored first time in a level
			levelData.Completed = true;
			//unlock the next one
			UnlockLevel(GetNextLevel());
			AntidoteAnalyticLogger.Log(AntidoteEventType.LevelFirstTimeCompleted);
		}
	}

	public void PlayCurrent()
	{
		if (CurrentlySelectedLevel != null)
		{
			Singleton<GameManager>.Instance.LoadLevel(CurrentlySelectedLevel.Data.LevelID);
		}
	}

	public void SelectLevel(int index)
	{
		currentIndex = index;
	}

	public void PlayNextLevel()
	{
		SingleLevelData nextLevel = GetNextLevel();

		if (!nextLevel.Locked)
		{
			currentIndex = SavedLevels.IndexOf(nextLevel);
			PlayCurrent();
		}
	}

	public void UnlockAll()
	{
		foreach (SingleLevelData level in SavedLevels)
		{
			if (level.Data.LevelID.Length > 0)
				level.Locked = false;
		}
	}

	/// <summary>
	/// Clamped to the last entry. On the last level this returns that level itself, so a win
	/// unlocks nothing new. Example: 5 levels, currentIndex 4, so index 4.
	/// </summary>
	public SingleLevelData GetNextLevel()
	{
		int nextIndex = currentIndex + 1;
		nextIndex = nextIndex >= SavedLevels.Count ? SavedLevels.Count - 1 : nextIndex;
		return SavedLevels[nextIndex];
	}

	private void UnlockLevel(SingleLevelData level)
	{
		level.Locked = false;
	}

	/// <summary>
	/// Returns the 1-based position in SavedLevels, or -1 when nothing matches.
	/// </summary>
	public int GetLevelNumber(string levelName)
	{
		int i = 0;
		foreach(var level in this.SavedLevels)
		{
			if(level.Data.LevelID == levelName)
			{
				return i + 1;
			}
			i++;
		}
		return -1;
	}
}
