/*
 * A singleton that fetches the player's stats and inventory from the server on Awake and raises
 * OnReady once both replies have arrived. The stats reply is copied into the protein and inventory
 * managers. The inventory reply clears the local inventory and rebuilds it item by item.
 * AddItemFromServer is also the path by which picked-up drops reach the inventory.
 */
using System;
using AntidoteServer.Responses;
using UnityEngine;

public class ItemManager: Singleton<ItemManager>
{
	public ItemList ItemPrefabs;

    /// <summary>
    /// Starting with an empty delegate lets TryTriggerReady raise the event without a null check.
    /// </summary>
    public event EventHandler OnReady = delegate { };

	private bool itemsLoaded;
    private bool statsLoaded;

    public bool IsReady
    {
        get
        {
            return itemsLoaded && statsLoaded ? true : false;
        }
    }

	public void Exist()
    {
		AntidoteAnalyticLogger.Log (AntidoteEventType.InventorManagerCreated);
	}

	private void Awake()
    {
		FetchPlayerStats ();
		LoadInventory ();
	}

	private void LoadInventory()
    {
        Singleton<ServerManager>.Instance.GetInventory (LoadInventoryComplete);
	}

    private void FetchPlayerStats ()
    {
        Singleton<ServerManager>.Instance.GetStats (GetStatsComplete);
    }

    private void GetStatsComplete(PlayerStatResponse response)
    {
        if (response.OperationSuccess)
        {
            Singleton<ProteinManager>.Instance.ProteinMax = response.ProteinMaxAmount;
            Singleton<ProteinManager>.Instance.Protein = response.ProteinAmount;
            Singleton<InventoryManager>.Instance.MaximumLoadoutComplexity = response.MaxComplexity;
            Singleton<InventoryManager>.Instance.MaximumBackpack = response.MaxBackpack;
            Singleton<InventoryManager>.Instance.MaximumLoadout = response.MaxLoadout;

            Singleton<ProteinManager>.Instance.Generation.Silo = response.SiloProteinAmount;
            Singleton<ProteinManager>.Instance.Generation.RateBuffMultiplier = response.SiloProteinRegenRateMultiplier;
            Singleton<ProteinManager>.Instance.Generation.SiloMax = response.SiloProteinMax;
            Singleton<ProteinManager>.Instance.Generation.RegenerationRate = response.SiloProteinRegenRateBase;
            Singleton<ProteinManager>.Instance.Generation.CollectionMinLimit = response.SiloProteinCollectionMin;
            Singleton<ProteinManager>.Instance.Generation.RegenerationAmount = response.SiloProteinRegenAmount;
            Singleton<ProteinManager>.Instance.Generation.ProgressForNext = response.SiloProteinNextBatchProgress;
        }

        // This flag is set even when the fetch failed, so a failure still lets OnReady fire.
        statsLoaded = true;
        TryTriggerReady();
    }

	private void LoadInventoryComplete(ItemListResponse response)
    {
        if (response.OperationSuccess)
        {
            // Clearing first makes the server's list replace the local inventory instead of adding
            // to it.
            Singleton<InventoryManager>.Instance.ClearLocally();
            foreach (var item in response.Items)
            {
                AddItemFromServer(item);
            }
        }

        itemsLoaded = true;
        TryTriggerReady();
    }

    private void TryTriggerReady ()
    {
        // Whichever reply arrives second passes this check; the first one still finds the other
        // flag false.
        if (IsReady)
        {
            OnReady (this, new EventArgs ());
        }
    }

    public void AddItemFromServer(ItemResponse data)
    {
        var inventory = Singleton<InventoryManager>.Instance;
        // Items are keyed by server instance id. An unknown id creates a new item from its type
        // and seed. A known id keeps the existing object and only updates its progress, its
        // stabilized flag and its seed, then rerolls its stats.
        if (!inventory.HasItem(data.ServerInstanceIdentifier))
        {
            Item item = ItemPrefabs.CreateItem(data.TypeIdentifier, data.Seed);
            item.ServerInstanceIdentifier = data.ServerInstanceIdentifier;
            item.SetStabilityProgress(data.StabilizationProgress);
            item.Stabilized = data.Stabilized;

            // New items are parented under this manager's transform.
            item.transform.SetParent(transform);
            Singleton<InventoryManager>.Instance.AddToInventory(item);
        }
        else
        {
            Item item = inventory.GetItem(data.ServerInstanceIdentifier);
            item.SetStabilityProgress(data.StabilizationProgress);
            item.Stabilized = data.Stabilized;
            item.Seed = data.Seed;
			item.RandomizeStats();
			Debug.Log("Yes");
		}
	}
}
