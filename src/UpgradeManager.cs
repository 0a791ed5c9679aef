using System.Collections.Generic;
using Persistence;
using UnityEngine;

/// <summary>
/// The unit upgrades set in the scene (costs, prefabs, first locks) joined with the locks saved in
/// the unit data. Unlocks not synced stay in SavedUpgradeTree only, until the next scene or reload.
/// </summary>
public class UpgradeManager : Singleton<UpgradeManager>
{
	[SerializeField]
	private List<Upgrade> units;

	[Tooltip("When set, every unit costs SingleCost instead of its own Cost.")]
	public bool UseSingleCost = true;
	public int SingleCost = 10;

	public List<Upgrade> SavedUpgradeTree { get; private set; }

	private ObservableList<Upgrade> SavedUnits
	{
		get
		{
			return AntidoteData.Instance.UnitData.Upgrades;
		}
	}

	private void Awake()
	{
		AntidoteData.OnReloaded += AntidoteData_OnReloaded;
		SynchronizeUnitData();
	}

	private void OnDestroy()
	{
		AntidoteData.OnReloaded -= AntidoteData_OnReloaded;
	}

	private void AntidoteData_OnReloaded(AntidoteData oldInstance)
	{
		SynchronizeUnitData();
	}

	/// <summary>
	/// Matching is by Identifier, as LevelManager does for levels. New units are saved with the
	/// scene's lock, saved ones keep theirs, and units gone from the scene are removed. The tree
	/// holds copies, so the scene's entries stay the defaults for a reset.
	/// </summary>
	private void SynchronizeUnitData()
	{
		List<Upgrade> tree = new List<Upgrade>();
		foreach (Upgrade unit in units)
		{
			int cost = UseSingleCost ? SingleCost : unit.Cost;
			Upgrade saved = SavedUnits.Find(x => x.Identifier == unit.Identifier);
			if (saved == null)
			{
				saved = new Upgrade { Identifier = unit.Identifier, IsLocked = unit.IsLocked };
				SavedUnits.Add(saved);
			}
			saved.Cost = cost;
			tree.Add(new Upgrade { Identifier = unit.Identifier, Cost = cost, IsLocked = saved.IsLocked, Prefab = unit.Prefab });
		}

		//remove deleted
		for (int i = SavedUnits.Count - 1; i >= 0; i--)
		{
			if (units.Find(x => x.Identifier == SavedUnits[i].Identifier) == null)
			{
				SavedUnits.RemoveAt(i);
			}
		}

		// Lock and cost edits are not seen by the list.
		SavedUnits.Refresh();
		SavedUpgradeTree = tree;
	}

	/// <summary>
	/// Unlocks the unit for this scene; with sync the saved data is unlocked too and saved.
	/// </summary>
	public void UnlockUnit(UnitNames unit, bool sync)
	{
		Unlock(SavedUpgradeTree, unit);
		if (sync)
		{
			Unlock(SavedUnits, unit);
			SavedUnits.Refresh();
		}
	}

	public void UnlockAllUnits(bool save)
	{
		foreach (Upgrade upgrade in SavedUpgradeTree)
		{
			UnlockUnit(upgrade.Identifier, save);
		}
	}

	private static void Unlock(IEnumerable<Upgrade> upgrades, UnitNames unit)
	{
		foreach (Upgrade upgrade in upgrades)
		{
			if (upgrade.Identifier == unit)
			{
				upgrade.IsLocked = false;
			}
		}
	}
}
