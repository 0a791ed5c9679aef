using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Effects.Levels;
using UnityEngine;

/// <summary>
/// The player's items: the backpack, the loadout whose effects a level gets, their limits and the
/// quality tiers. Backpack and Loadout never share an item.
/// </summary>
public class InventoryManager : Singleton<InventoryManager>, INotifyPropertyChanged
{
	[Tooltip("An item's quality is the tier with the highest MinSeed not above its seed.")]
	public List<ItemQuality> ItemQualities;

	public event PropertyChangedEventHandler PropertyChanged = delegate { };

	private uint maximumLoadoutComplexity;
	private uint maximumBackpack;
	private uint maximumLoadout;
	private readonly List<LevelEffect> loadoutEffects = new List<LevelEffect>();

	public List<Item> Backpack { get; private set; } = new List<Item>();
	public List<Item> Loadout { get; private set; } = new List<Item>();

	public uint MaximumLoadoutComplexity
	{
		get { return maximumLoadoutComplexity; }
		set { maximumLoadoutComplexity = value; Notify(nameof(MaximumLoadoutComplexity)); }
	}

	public uint MaximumBackpack
	{
		get { return maximumBackpack; }
		set { maximumBackpack = value; Notify(nameof(MaximumBackpack)); }
	}

	public uint MaximumLoadout
	{
		get { return maximumLoadout; }
		set { maximumLoadout = value; Notify(nameof(MaximumLoadout)); }
	}

	public uint CurrentLoadoutComplexity
	{
		get { return Loadout.Aggregate(0u, (sum, i) => sum + i.Complexity); }
	}

	/// <summary>
	/// Destroys all items, before the server's list is loaded.
	/// </summary>
	public void ClearLocally()
	{
		foreach (var item in Backpack.Concat(Loadout))
		{
			Destroy(item.gameObject);
		}
		Backpack.Clear();
		Loadout.Clear();
	}

	public bool HasItem(string id)
	{
		return GetItem(id) != null;
	}

	public Item GetItem(string id)
	{
		return Backpack.Concat(Loadout).FirstOrDefault(i => i.ServerInstanceIdentifier == id);
	}

	public void AddToInventory(Item item)
	{
		Backpack.Add(item);
	}

	/// <summary>
	/// Moves a backpack item to the loadout. Refused for an item in cooldown, a type already in the
	/// loadout (so the item itself too) or going over MaximumLoadoutComplexity.
	/// </summary>
	public bool AddToLoadout(Item item)
	{
		if (item.StabilityCooldownProgress < 1f || Loadout.Any(i => i.TypeIdentifier == item.TypeIdentifier)
			|| CurrentLoadoutComplexity + item.Complexity > MaximumLoadoutComplexity)
		{
			return false;
		}

		Backpack.Remove(item);
		Loadout.Add(item);
		Notify(nameof(CurrentLoadoutComplexity));
		return true;
	}

	public bool HasItemInLoadout(Item item)
	{
		return Loadout.Contains(item);
	}

	/// <summary>
	/// Moves a loadout item back to the backpack; does nothing for any other item.
	/// </summary>
	public void RemoveFromLoadout(Item item)
	{
		if (Loadout.Remove(item))
		{
			Backpack.Add(item);
			Notify(nameof(CurrentLoadoutComplexity));
		}
	}

	public ItemQuality GetItemQuality(Item item)
	{
		return ItemQualities.Where(q => q.MinSeed <= item.Seed).OrderBy(q => q.MinSeed).Last();
	}

	/// <summary>
	/// Replaces the level effects of the previous loadout with copies of the loadout items' effects,
	/// their stats rolled by each item's seed.
	/// </summary>
	public void ReloadLoadout()
	{
		RemoveLoadoutEffects();
		foreach (var item in Loadout)
		{
			loadoutEffects.Add(LevelEffectsManager.Instance.AddEffect(item.Effect, item.RandomizeStats));
		}
	}

	/// <summary>
	/// At a level's end: removes the loadout's effects and starts the cooldown of the items used that
	/// are not stabilized, which go back to the backpack.
	/// </summary>
	public void DisableLoadout()
	{
		RemoveLoadoutEffects();
		Singleton<ServerManager>.Instance.StartStabilization(Loadout, response =>
		{
			foreach (var data in response.Items)
			{
				var item = GetItem(data.ServerInstanceIdentifier);
				item.SetStabilityProgress(data.StabilizationProgress);
				RemoveFromLoadout(item);
			}
		});
	}

	/// <summary>
	/// Recycles the item for protein.
	/// </summary>
	public void RemoveItem(Item item)
	{
		Singleton<ServerManager>.Instance.RemoveItem(item, (removed, response) =>
		{
			if (response.OperationSuccess)
			{
				Backpack.Remove(removed);
				Loadout.Remove(removed);
				Destroy(removed.gameObject);
				Singleton<ProteinManager>.Instance.Protein = response.ProteinAmount;
			}
		});
	}

	public void StabilizeItem(Item item)
	{
		Singleton<ServerManager>.Instance.StabilizeItem(item, (stabilized, response) =>
		{
			if (response.OperationSuccess)
			{
				stabilized.Stabilized = true;
				Singleton<ProteinManager>.Instance.Protein -= stabilized.StabilizationCost;
			}
		});
	}

	public void UpgradeItem(Item item)
	{
		Singleton<ServerManager>.Instance.UpgradeItem(item, (upgraded, response) =>
		{
			if (response.OperationSuccess)
			{
				// Paid at the old seed, before the new one is applied.
				Singleton<ProteinManager>.Instance.Protein -= upgraded.UpgradeCost;
				Singleton<ItemManager>.Instance.AddItemFromServer(response);
			}
		});
	}

	private void RemoveLoadoutEffects()
	{
		// Effects already gone with the level (its end, a scene change) are skipped.
		foreach (var effect in loadoutEffects.Where(e => e != null))
		{
			effect.Deactivate();
			Destroy(effect.gameObject);
		}
		loadoutEffects.Clear();
	}

	private void Notify(string propertyName)
	{
		PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
	}
}
