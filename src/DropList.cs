using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu (fileName = "Data", menuName = "Antidote/Loadout/Drop List", order = 2)]
public class DropList : ScriptableObject {

	[Tooltip("All drops the server can make, items and protein. Their DropTypeSelectionChance values should add up to 1.")]
	[SerializeField]
	private ItemDrop[] DropPrefabs;

	/// <summary>
	/// Instantiates the prefab whose share of the cumulative chances holds roll01 (0 to 1); a roll
	/// past the sum takes the last prefab.
	/// </summary>
	public ItemDrop CreateDrop(float roll01)
	{
		ItemDrop prefab = DropPrefabs[DropPrefabs.Length - 1];
		foreach (ItemDrop drop in DropPrefabs)
		{
			roll01 -= drop.DropTypeSelectionChance;
			if (roll01 < 0)
			{
				prefab = drop;
				break;
			}
		}

		return Instantiate(prefab);
	}
}
