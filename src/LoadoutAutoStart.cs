/*
 * On Start it opens the inventory UI if enabled. It skips this when the last level's number is in
 * the skip list and level IgnoreSkipAfterLevel is not yet completed.
 */
using System.Linq;
using UnityEngine;

public class LoadoutAutoStart : MonoBehaviour {

	public bool OpenLoadoutAtStart;
	public string SkipLevels; //Comma separated level numbers to not open the inventory on start.
    public int IgnoreSkipAfterLevel;

	bool IsIgnoreSkipLevels
    {
		get
        {
            // The level number is 1-based, so a value of 3 reads SavedLevels[2].
            return Singleton<LevelManager>.Instance.SavedLevels[IgnoreSkipAfterLevel-1]
				.Completed;
		}
	}

	private void Start ()
    {
		if (OpenLoadoutAtStart) 
        {
			var lastLevelNumber = Singleton<LevelManager>.Instance.GetLevelNumber (Singleton<GameManager>.Instance.LastLoadedLevel);
			// Split keeps spaces, so "2, 3" matches level 2 but not level 3.
			var skipLevels = SkipLevels.Split (',');

            if (IsIgnoreSkipLevels || !skipLevels.Contains(lastLevelNumber.ToString()))
            {
                Singleton<UIInventory>.Instance.Open();
            }
		}
	}
}
