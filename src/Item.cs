using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Effects;
using Effects.Levels;
using UnityEngine;

/// <summary>
/// A loadout item: a level effect whose modifier stats are rolled by the item's Seed (its quality).
/// Lives on the item prefabs of the ItemList; instances are made by ItemList.CreateItem.
/// </summary>
public class Item : MonoBehaviour, INotifyPropertyChanged
{
	public Loadout.ItemType TypeIdentifier;
	public string Name;
	public string Description;
	public Sprite UISprite;
	public uint Complexity;
	public uint StabilizationCost;
	public float StabilityCooldownDurationSeconds;
	[Tooltip("The effect (on a child object) added to the level while the item is in the loadout.")]
	public LevelEffect Effect;

	public event PropertyChangedEventHandler PropertyChanged = delegate { };

	private float seed;
	private float stabilityProgress = 1f;
	private float stabilityProgressTime;

	public string ServerInstanceIdentifier { get; set; }

	/// <summary>
	/// Permanently stabilized items have no cooldown.
	/// </summary>
	public bool Stabilized { get; set; }

	/// <summary>
	/// Quality from 0 up; below 1 the item can be upgraded.
	/// </summary>
	public float Seed
	{
		get { return seed; }
		set
		{
			seed = value;
			PropertyChanged(this, new PropertyChangedEventArgs(nameof(Seed)));
		}
	}

	public uint UpgradeCost
	{
		get { return GetUpgradeCost(Seed); }
	}

	public uint RefundAmount
	{
		get { return GetRefund(UpgradeCost, Seed); }
	}

	/// <summary>
	/// The ModifierStat fields of the effect's modifiers.
	/// </summary>
	public IEnumerable<ModifierStat> Stats
	{
		get { return StatsOf(Effect); }
	}

	/// <summary>
	/// 0..1 through the cooldown after use, counted on in real time from the last report; 1 when
	/// stabilized.
	/// </summary>
	public float StabilityCooldownProgress
	{
		get { return Stabilized ? 1f : Mathf.Min(1f, stabilityProgress + (Time.realtimeSinceStartup - stabilityProgressTime) / StabilityCooldownDurationSeconds); }
	}

	public float StabilityCooldownTimeLeft
	{
		get { return (1f - StabilityCooldownProgress) * StabilityCooldownDurationSeconds; }
	}

	/// <summary>
	/// Protein to raise the quality once: 20 at seed 0 up to 100 at seed 1.
	/// </summary>
	public static uint GetUpgradeCost(float seed)
	{
		return (uint)Mathf.Round(20f + 80f * seed);
	}

	/// <summary>
	/// Protein back for recycling: a quarter of the upgrade cost at seed 0, half at seed 1.
	/// </summary>
	public static uint GetRefund(uint upgradeCost, float seed)
	{
		return (uint)Mathf.Round(upgradeCost * (0.25f + 0.25f * seed));
	}

	public void SetStabilityProgress(float progress)
	{
		stabilityProgress = progress;
		stabilityProgressTime = Time.realtimeSinceStartup;
	}

	public void RandomizeStats()
	{
		RandomizeStats(Effect);
	}

	/// <summary>
	/// Rolls the stats of the given copy of Effect by Seed.
	/// </summary>
	public void RandomizeStats(LevelEffect effect)
	{
		foreach (var stat in StatsOf(effect))
		{
			stat.Randomize(Seed);
		}
	}

	private static IEnumerable<ModifierStat> StatsOf(LevelEffect effect)
	{
		return effect.Modifiers.SelectMany(m => m.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
			.Where(f => f.FieldType == typeof(ModifierStat))
			.Select(f => (ModifierStat)f.GetValue(m)));
	}
}
