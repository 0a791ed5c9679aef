/*
 * Wraps ServerMockUp in a scene singleton that acts as the game's server endpoint. Awake builds
 * the mock server from inspector values. Most requests run as coroutines that wait
 * ServerLagSeconds through WaitForRealSeconds, then call the server and pass the response to the
 * callback. The two purchase requests and StartStabilization call back at once, with no delay.
 * Server state is read after the wait, not when the request is made. OnDestroy saves the state
 * through PersistData.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using AntidoteServer;
using AntidoteServer.Responses;
using IAP;
using IAP.Products;
using System;
using System.Collections.Generic;

public class ServerManager : Singleton<ServerManager>
{
	#region Fields
	[Header("Fields for testing purposes")]
	public float ServerLagSeconds = 1.5f;
	public uint Protein = 150;
	public uint ProteinMax = 200;
	[Tooltip("This is a buff. So leave it to zero for default unless you want to have 'bought' multipliers right away.")]
	public float SiloProteinRegenMultiplier = 0f;
	public uint SiloProteinRegenAmount = 1;
	/// <summary>
	/// 0.00868 batches per second is about one batch every 115 s. With one protein per batch, an
	/// empty silo of 750 takes about 86,400 s to fill.
	/// </summary>
	public float SiloProteinRegenRateBase = 0.00868f;
	public uint SiloProteinMax = 750;
	public float SiloProteinMinCollect = 0.1f;
	public uint MaxComplexity = 15;
	public uint MaximumBackpack = 30;
	public uint MaximumLoadout = 9;
	/// <summary>
	/// With MaxDrops of 5, this gives 0.4 drops per level on average, before the backpack cap
	/// applies.
	/// </summary>
	public float ChanceToDrop = 0.08f;
	public uint MaxDrops = 5;
	public ItemList ItemsToServer;
	public DropList DropsToServer;
	public AntidoteServer.ServerMockUp Server { get { return server; } }
	public StoreProductList StoreProducts;
	public AnimationCurve DropQualityCurve;

	private ServerMockUp server;
	#endregion
	
	/// <summary>
	/// Stored data loaded here replaces most of the inspector values; see the ServerMockUp
	/// constructor.
	/// </summary>
	private void Awake()
	{
		// Create server
		server = new ServerMockUp(Protein, ProteinMax, MaxDrops, MaxComplexity, MaximumBackpack, MaximumLoadout, SiloProteinRegenMultiplier, SiloProteinRegenAmount, SiloProteinRegenRateBase, SiloProteinMinCollect, SiloProteinMax, ChanceToDrop, ItemsToServer, transform, DropsToServer, StoreProducts, DropQualityCurve);
	}
	
	private void OnDestroy()
	{
		// The only save point shown, so changes made since launch are written when this object is
		// destroyed.
		server.PersistData();
	}
	
	#region Create requests
	public void ResetServer()
	{
        server.Reset();
	}

	public void StabilizeItem(Item item, Action<Item, AntidoteServer.Responses.Response> callback)
	{
		StartCoroutine(RequestStabilizeItem(item, callback));
	}

	public void UpgradeItem(Item item, Action<Item, ItemResponse> callback)
	{
		StartCoroutine(RequestUpgradeItem(item, callback));
	}

	public void GetStats(Action<PlayerStatResponse> callback)
	{
		StartCoroutine(RequestStats(callback));
	}

	public void RemoveItem(Item item, Action<Item, PlayerStatResponse> callback)
	{
		StartCoroutine(RequestRemoveItem(item, callback));
	}

	public void GetInventory(Action<ItemListResponse> callback)
	{
		StartCoroutine(RequestGetInventory(callback));
	}

	public void PickUpDrop(ItemDrop drop, Action<ItemDrop, ItemResponse> callback)
	{
		StartCoroutine(RequestPickUpDrop(drop, callback));
	}

	public void GetLevelDrops(Action<DropListResponse> callback)
	{
		StartCoroutine(RequestGetLevelDrops(callback));
	}

	public void PickUpProtein(ProteinDrop proteinDrop, Action<ProteinDrop, PlayerStatResponse> callback) 
	{
		StartCoroutine(RequestPickUpProtein(proteinDrop, callback));
	}

	public void BuySlotUnlock(SlotUnlock product, Action<PlayerStatResponse> callback)
	{
		callback(server.BuySlotUnlock(product.Id));
	}

	public void CollectProtein(Action<PlayerStatResponse> callback)
	{
		StartCoroutine(RequestCollectProtein(callback));
	}

	public void BuyProteinRegenMultiplier(ProteinMachineUpgrade product, Action<PlayerStatResponse> callback)
	{
		callback(server.BuyProteinRegenMultiplier(product.Id));
	}

	public void StartStabilization(List<Item> items, Action<ItemListResponse> callback)
	{
		// Only instance ids are sent. The callback runs on this same call, before the method
		// returns.
		callback(server.StartStabilization(items.Select(i => i.ServerInstanceIdentifier).ToArray()));
	}
	#endregion
	
	#region Handle requests
	private IEnumerator RequestStabilizeItem(Item item, Action<Item, AntidoteServer.Responses.Response> callback)
	{
		// Simulated latency. The item given here is passed back with the response, so the caller
		// can match replies.
		yield return new WaitForRealSeconds(ServerLagSeconds);

		callback(item, server.StabilizeItem(item.ServerInstanceIdentifier));
		
		yield return null;
	}
	
	private IEnumerator RequestUpgradeItem(Item item, Action<Item, ItemResponse> callback)
	{
		yield return new WaitForRealSeconds(ServerLagSeconds);
		
		callback(item, server.UpgradeItem(item.ServerInstanceIdentifier));
		
		yield return null;
	}

	private IEnumerator RequestStats(Action<PlayerStatResponse> callback)
	{
		yield return new WaitForRealSeconds(ServerLagSeconds);
		
		callback(server.GetPlayerStats());
		
		yield return null;
	}

	private IEnumerator RequestRemoveItem(Item item, Action<Item, PlayerStatResponse> callback)
	{
		yield return new WaitForRealSeconds(ServerLagSeconds);
		
		callback(item, server.RemoveItem(item.ServerInstanceIdentifier));
		
		yield return null;
	}

	private IEnumerator RequestGetInventory(Action<ItemListResponse> callback)
	{
		yield return new WaitForRealSeconds(ServerLagSeconds);
		
		callback(server.GetInventory());
		
		yield return null;
	}

	private IEnumerator RequestPickUpDrop(ItemDrop drop, Action<ItemDrop, ItemResponse> callback)
	{
		yield return new WaitForRealSeconds(ServerLagSeconds);
		
		// The lookup uses the drop's id at callback time, after the wait.
		callback(drop, server.PickUpDrop(drop.ServerInstanceIdentifier));
		
		yield return null;
	}
	
	private IEnumerator RequestGetLevelDrops(Action<DropListResponse> callback)
	{
		yield return new WaitForRealSeconds(ServerLagSeconds);
		
		callback(server.GetLevelDrops());
		
		yield return null;
	}

	private IEnumerator RequestPickUpProtein(ProteinDrop proteinDrop, Action<ProteinDrop, PlayerStatResponse> callback)
	{
		yield return new WaitForRealSeconds(ServerLagSeconds);

		callback(proteinDrop, server.PickUpProtein(proteinDrop.ServerInstanceIdentifier));
		
		yield return null;
	}

	private IEnumerator RequestCollectProtein(Action<PlayerStatResponse> callback)
	{
		yield return new WaitForRealSeconds(ServerLagSeconds);

		callback(server.CollectProtein());
		
		yield return null;
	}
	#endregion
}
