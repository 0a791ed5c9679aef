/*
 * An asset holding item prefabs and creating item instances from them by type. A lookup by type
 * scans the array and returns the first prefab with that type, or null if none has it. Creating an
 * item clones that prefab, sets its seed and rerolls its stats. Overloads without a type pick one
 * at random, and those without a seed use 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu (fileName = "Data", menuName = "Antidote/Loadout/Item List", order = 1)]
public class ItemList : ScriptableObject {
	
	[Tooltip("All different Loadout Modifiers that can be created. Do not change the order of the prefabs!")]
	[SerializeField]
	private Item[] ItemPrefabs;

	public int Count
    {
        get { return ItemPrefabs.Length; }
    }

	public Item this[Loadout.ItemType typeIdentifier]
	{
		get
		{
			for (int i = 0; i < ItemPrefabs.Length; ++i)
			{
				Item prefab = ItemPrefabs[i];
                if (prefab.TypeIdentifier == typeIdentifier)
				{
					return prefab;
				}
			}

			// Callers get null for a type that no prefab carries.
			return null;
		}
	}

	public Loadout.ItemType[] Types
    {
		get
		{
            var output = new Loadout.ItemType[ItemPrefabs.Length];
			for (int i = 0; i < ItemPrefabs.Length; ++i)
			{
                output[i] = ItemPrefabs[i].TypeIdentifier;
			}
			return output;
		}	
	}

	public Item CreateItem()
	{
		return CreateItem (GetRandomTypeIdentifier (), 0);
	}

    public Item CreateItem (Loadout.ItemType typeIdentifier)
    {
        return CreateItem (typeIdentifier, 0);
    }

    public Item CreateItem (float seed)
    {
        return CreateItem (GetRandomTypeIdentifier (), seed);
    }

    public Item CreateItem (Loadout.ItemType typeIdentifier, float seed)
    {
		var itemGameObject = UnityEngine.Object.Instantiate (this [typeIdentifier].gameObject);
        Item item = itemGameObject.GetComponent<Item> ();
		// The seed is assigned before RandomizeStats is called; ItemManager keeps the same order
		// when it refreshes an existing item.
		item.Seed = seed;
		item.RandomizeStats();
        return item;
	}

    public Loadout.ItemType GetRandomTypeIdentifier()
    {
        // The integer Range excludes the upper bound, so with 4 prefabs the index is 0 to 3. Each
        // prefab slot is equally likely to be picked.
        var typeIndex = UnityEngine.Random.Range(0, Count);
        return ItemPrefabs[typeIndex].TypeIdentifier;
    }
} 
