/*
 * Hides the lock object of each unlocked saved level, matching levels to PetriDishLocks by their
 * position in the saved level list.
 */
using UnityEngine;

public class PetriDishLocker : MonoBehaviour
{
	public GameObject[] PetriDishLocks;

	void Start()
	{
		UpdateUnlocks();
	}

	public void UpdateUnlocks()
	{
		foreach (Persistence.SingleLevelData level in Singleton<LevelManager>.Instance.SavedLevels)
		{
			if (!level.Locked)
			{
				int index = Singleton<LevelManager>.Instance.SavedLevels.IndexOf(level);

				Unlock(index);
			}
		}
	}

	public void Unlock(int index)
	{
		PetriDishLocks[index].SetActive(false);
	}
}
