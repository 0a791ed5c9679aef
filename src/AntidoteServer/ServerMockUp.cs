/*
 * Simulates the game server locally. It keeps the player's items, protein, capacity limits and a
 * protein silo that refills with elapsed UTC time, and it saves them through ServerDataAccess. The
 * constructor loads saved data, which replaces most of the arguments. Request methods then change
 * the state in memory and return response snapshots. Nothing is written until PersistData runs.
 * Level drops are scene objects tracked only until they are picked up or replaced by the next
 * GetLevelDrops call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Persistence;
using AntidoteServer.Responses;
using IAP;

namespace AntidoteServer
{
    public class ServerMockUp
	{
		public Transform Container;
		public uint PlayerProtein;
		public uint PlayerProteinMax;
		public uint PlayerMaxComplexity;
		public uint PlayerMaxBackpack;
		public uint PlayerMaxLoadout;
		public ItemList ItemTypes;
		public DropList DropTypes;
		public StoreProductList StoreProducts;
		public List<ItemPersistenceData> PlayerItems;
		public List<ItemDrop> PlayerLevelDrops;
		public float ChanceToDrop;
		public uint MaxDrops;
		public float SiloProteinRegenRateMultiplier;
		public uint SiloProteinRegenAmount;
		public float SiloProteinRegenRateBase;
		public DateTime SiloLastCollect = DateTime.UtcNow;
		public uint ProteinDropMin = 10;
		public uint ProteinDropMax = 50;
		public uint SiloProteinMax;
		public float SiloProteinMinCollect;
		public AnimationCurve DropQualityCurve;

		/// <summary>
		/// Provides read and write access to the single stored record.
		/// </summary>
		private ServerDataAccess dataAccess = new ServerDataAccess();
		/// <summary>
		/// These defaults are kept so Reset can restore the maxima after it wipes storage.
		/// </summary>
		private uint defaultPlayerProteinMax;
		private uint defaultSiloProteinMax;
		private uint defaultPlayerMaxLoadout;

		public ServerMockUp(uint protein, uint playerProteinMax, uint maxDrops, uint maxComplexity, uint maxBackpack, uint maxLoadout, float proteinRegenMultiplier, uint siloProteinRegenAmount, float siloProteinRegenRateBase, float siloProteinMinCollect, uint siloProteinMax, float chanceToDrop, ItemList itemTypes, Transform container, DropList dropTypes, StoreProductList storeProducts, AnimationCurve dropQualityCurve)
		{
			PlayerProtein = protein;
			PlayerProteinMax = playerProteinMax;
			PlayerMaxComplexity = maxComplexity;
			PlayerMaxBackpack = maxBackpack;
			PlayerMaxLoadout = maxLoadout;
			SiloProteinRegenRateMultiplier = proteinRegenMultiplier;
			SiloProteinRegenAmount = siloProteinRegenAmount;
			SiloProteinRegenRateBase = siloProteinRegenRateBase;
			SiloProteinMax = siloProteinMax;
			SiloProteinMinCollect = siloProteinMinCollect;
			ChanceToDrop = chanceToDrop;
			ItemTypes = itemTypes;
			Container = container;
			DropTypes = dropTypes;
			
			PlayerItems = new List<ItemPersistenceData>();
			PlayerLevelDrops = new List<ItemDrop>();
			StoreProducts = storeProducts;
			MaxDrops = maxDrops;
			DropQualityCurve = dropQualityCurve;
			defaultPlayerProteinMax = playerProteinMax;
			defaultSiloProteinMax = siloProteinMax;
			defaultPlayerMaxLoadout = maxLoadout;

			// Runs after the assignments, so stored values replace most arguments. Stored items
			// are added to the empty PlayerItems list.
			LoadData();

			// A stored maximum of zero is taken to mean unset, so the constructor argument is
			// used.
			if (PlayerProteinMax == 0)
			{
				PlayerProteinMax = playerProteinMax;
			}

			if (SiloProteinMax == 0)
			{
				SiloProteinMax = siloProteinMax;
			}

			if (PlayerMaxLoadout == 0)
			{
				PlayerMaxLoadout = maxLoadout;
			}
		}

		#region Calculations

		public float SiloProteinRegenRate
		{
			get
			{
				// For example, with a base of 0.00868 and a multiplier of 0.5, the rate is 0.01302
				// batches per second.
				return SiloProteinRegenRateBase * (1 + SiloProteinRegenRateMultiplier);
			}
		}

		//P(t) ~= Rate * t, roughly
		public uint SiloProtein
		{
			// Whole batches finished since SiloLastCollect, times SiloProteinRegenAmount, capped
			// at SiloProteinMax. For example, at a rate of 0.00868 after 600 s, 5.208 floors to 5,
			// so the silo holds 5 protein when the amount is 1.
			get
			{
				var difference = (DateTime.UtcNow - SiloLastCollect);

				uint protein = (uint)Mathf.Floor((float)difference.TotalSeconds * SiloProteinRegenRate) * SiloProteinRegenAmount;

				return (SiloProteinMax < protein) ? SiloProteinMax : protein;
			}
		}

		public float SiloProteinNextBatchProgress
		{
			get {
				// The fractional part of the same batch count; 600 s at 0.00868 gives 0.208.
				var difference = (DateTime.UtcNow - SiloLastCollect);
				float progress = (float)difference.TotalSeconds * SiloProteinRegenRate;

				return progress - Mathf.Floor((float)difference.TotalSeconds * SiloProteinRegenRate);
			}
		}
		#endregion

		#region Data management
		private void LoadData()
		{
			// Reads the stored record; with nothing stored, Read returns a fresh LoadoutData.
			var data = dataAccess.Read();

			PlayerProtein = data.Protein;
			PlayerProteinMax = data.ProteinMax;
			PlayerMaxLoadout = data.LoadoutMax;
			SiloProteinMax = data.SiloProteinMax;
			SiloProteinRegenRateMultiplier = data.SiloProteinRegenMultiplier;
			SiloLastCollect = data.SiloLastCollection;

			// With no stored items, the player starts with one item of each listed type plus three
			// items of random types.
			if (data.Items.Length > 0){
				foreach (var item in data.Items){
					CreateItem(item);
				}
			}
			else
			{
				foreach (var itemType in ItemTypes.Types)
				{
					CreateItem(itemType);
				}

				// Add random items too.
				for (int i = 0; i < 3; i++)
				{
					CreateItem();
				}
			}

			// Credits protein that built up in the silo while the game was closed, if the silo is
			// full enough.
			CollectSiloProtein(false);
		}

		public void PersistData()
		{
			// Reads the stored record first, so fields this class does not set are kept when it is
			// written back.
			var data = dataAccess.Read();

			data.Items = PlayerItems.ToArray();
			data.Protein = PlayerProtein;
			data.ProteinMax = PlayerProteinMax;
			data.LoadoutMax = PlayerMaxLoadout;
			data.SiloProteinMax = SiloProteinMax;
			data.SiloProteinRegenMultiplier = SiloProteinRegenRateMultiplier;
			data.SiloLastCollection = SiloLastCollect;

			dataAccess.Write(data);
		}

		/// <summary>
		/// Clears the items before reloading, since LoadData adds to the existing list. The empty
		/// record holds no maximums, so the constructor's defaults are set again.
		/// </summary>
		public void Reset()
		{
			dataAccess.Empty();
			PlayerItems = new List<ItemPersistenceData>();
			LoadData();
			PlayerProteinMax = defaultPlayerProteinMax;
			SiloProteinMax = defaultSiloProteinMax;
			PlayerMaxLoadout = defaultPlayerMaxLoadout;
		}
		#endregion

		#region Handle requests
		public Response StabilizeItem(string id)
		{
			// An unknown id fails without changing anything.
			var item = GetItem(id);
			if (item == null)
			{
				return new Response(false);
			}
			var itemType = ItemTypes[item.TypeIdentifier];
			// Protein is taken only when the item is not yet stabilized and the player can afford
			// the cost.
			if (CanPay(itemType.StabilizationCost) && !item.Stabilized)
			{
				PlayerProtein -= itemType.StabilizationCost;
				item.Stabilized = true;

				return new Response(true);
			}

			return new Response(false);
		}

		public ItemResponse UpgradeItem(string id)
		{
			var item = GetItem(id);
			if (item == null)
			{
				return new ItemResponse(false);
			}
			// The cost depends on the current seed, so it is read before the seed is raised.
			var upgradeCost = Item.GetUpgradeCost(item.Seed);
			if (CanPay(upgradeCost) && item.Seed < 1f)
			{
				PlayerProtein -= upgradeCost;
				// Raises the seed by a random 0.1 to 0.25, capped at 1; for example, 0.9 plus 0.2
				// gives 1.0, and further upgrades are then refused.
				item.Seed = Mathf.Min(1f, item.Seed + UnityEngine.Random.Range(0.1f, 0.25f));

				return new ItemResponse(true, item.TypeIdentifier, item.ServerInstanceIdentifier, item.Seed, GetStabilizationProgress(item), item.Stabilized);
			}

			return new ItemResponse(false);
		}

		public PlayerStatResponse RemoveItem(string id)
		{
			var item = GetItem(id);
			if (item == null)
			{
				return new PlayerStatResponse(false);
			}
			// The refund comes from the item's current seed. AddProtein caps it at
			// PlayerProteinMax, so an amount over the cap is lost.
			var refund = Item.GetRefund(Item.GetUpgradeCost(item.Seed), item.Seed);
			AddProtein(refund);
			PlayerItems.Remove(item);

			return ReturnPlayerStats();
		}

		public PlayerStatResponse GetPlayerStats()
		{
			return ReturnPlayerStats();
		}

		public ItemResponse PickUpDrop(string id)
		{
			var drop = GetDrop(id);

			// An empty id means the drop was never given one by CreateDrop.
			if (drop != null && drop.ServerInstanceIdentifier.Length > 0)
			{
				PlayerLevelDrops.Remove(drop);
				GameObject.Destroy(drop.gameObject);

				// The new item gets a random type and seed from CreateItem; nothing is taken from
				// the drop picked up.
				var serverItem = CreateItem();

				// Progress is reported as 1 because a new item's start is "0", which is
				// DateTime.MinValue and long past.
				return new ItemResponse(true, serverItem.TypeIdentifier, serverItem.ServerInstanceIdentifier, serverItem.Seed, 1f, false);
			}
			else
			{
				return new ItemResponse(false);
			}

		}

		public PlayerStatResponse PickUpProtein(string id)
		{
			var drop = GetDrop(id);

			// Only protein drops count here. Unlike PickUpDrop, this method does not destroy the
			// game object.
			if (drop != null && drop.ServerInstanceIdentifier.Length > 0 && drop is ProteinDrop)
			{
				PlayerLevelDrops.Remove(drop);
				AddProtein(GenerateProteinDropAmount());

				return ReturnPlayerStats();
			}
			else
			{
				return new PlayerStatResponse(false);
			}
		}

		public DropListResponse GetLevelDrops()
		{
			// Forgets earlier drops, so ids from a previous call no longer resolve.
			PlayerLevelDrops.Clear();

			List<DropResponse> newDrops = new List<DropResponse>();
			for (int i = 0; i < MaxDrops; i++) {
				var rand = UnityEngine.Random.Range(0f, 1f);
				// Each of the MaxDrops rolls succeeds with ChanceToDrop, but the total is capped
				// by free backpack space; with 30 slots and 28 items, at most 2 drops are made.
				if (rand < ChanceToDrop && newDrops.Count < (PlayerMaxBackpack - PlayerItems.Count)) {
					var serverDrop = CreateDrop();
					newDrops.Add(new DropResponse(true, serverDrop.TypeIdentifier, serverDrop.ServerInstanceIdentifier));
				}
			}

			return new DropListResponse(true, newDrops.ToArray());
		}

		public ItemListResponse GetInventory()
		{
			var items = new ItemResponse[PlayerItems.Count];

			for (int i = 0; i < PlayerItems.Count; i++)
			{
				var item = PlayerItems[i];
				// Each entry gets its stabilization progress computed at this moment.
				items[i] = new ItemResponse(true, item.TypeIdentifier, item.ServerInstanceIdentifier, item.Seed, GetStabilizationProgress(item), item.Stabilized);
			}

			return new ItemListResponse(true, items);
		}

		public PlayerStatResponse BuySlotUnlock(string id)
		{
			var product = StoreProducts.GetProduct(id) as SlotUnlock;
			
			PlayerMaxLoadout += product.Amount;
			
			return ReturnPlayerStats();
		}

		public PlayerStatResponse CollectProtein()
		{
			CollectSiloProtein(false);

			return ReturnPlayerStats();
		}

		public PlayerStatResponse BuyProteinRegenMultiplier(string id)
		{
			var product = StoreProducts.GetProduct(id) as ProteinMachineUpgrade;

			// The capacity bonus raises both the silo cap and the player's protein cap.
			SiloProteinRegenRateMultiplier += product.RateMultiplierBonus;
			SiloProteinMax += product.CapacityFlatBonus;
			PlayerProteinMax += product.CapacityFlatBonus;
			// A forced collection credits the silo and restarts its clock. Without that, the
			// elapsed time would be counted again at the new, higher rate.
			CollectSiloProtein(true);

			return ReturnPlayerStats();
		}

		public ItemListResponse StartStabilization(string[] ids)
		{
			List<ItemResponse> responses = new List<ItemResponse>();

			for (int i = 0; i < ids.Count(); i++)
			{
				var item = GetItem(ids[i]);
				// Ids that are unknown or already stabilized are skipped, so the response may hold
				// fewer entries than ids.
				if (item != null && !item.Stabilized)
				{
					item.StabilizationLastStartDate = DateTime.UtcNow;
					responses.Add(new ItemResponse(true, item.TypeIdentifier, item.ServerInstanceIdentifier, item.Seed, GetStabilizationProgress(item), item.Stabilized));
				}
			}

			return new ItemListResponse(true, responses.ToArray());
		}

		#endregion

		private void CollectSiloProtein(bool forced)
		{
			// A normal collection needs the silo to be at least SiloProteinMinCollect full; with
			// 0.1 and a cap of 750, that is 75 protein.
			if (((float)SiloProtein / (float)SiloProteinMax) >= SiloProteinMinCollect || forced) {
				AddProtein(SiloProtein);

				// Seconds already spent on the unfinished batch; a progress of 0.208 at a rate of
				// 0.00868 is about 24 s.
				var secondsIntoBatch = (1f/SiloProteinRegenRate) * SiloProteinNextBatchProgress;

				// A normal collection sets the clock back by that partial batch so its progress is
				// kept. A forced one starts from zero.
				SiloLastCollect = (forced) ? DateTime.UtcNow : DateTime.UtcNow.AddSeconds(-secondsIntoBatch);
			}
		}

		private void AddProtein(uint amount)
		{
			PlayerProtein += amount;

			// Protein never goes above PlayerProteinMax; the excess is dropped.
			if (PlayerProtein > PlayerProteinMax) {
				PlayerProtein = PlayerProteinMax;
			}
		}

		private ItemPersistenceData GetItem(string id)
		{
			// Returns the first match, or null when no item has this id.
			return PlayerItems.Find(i => i.ServerInstanceIdentifier == id);
		}

		private ItemDrop GetDrop(string id)
		{
			return PlayerLevelDrops.Find(i => i.ServerInstanceIdentifier == id);
		}

		private ItemPersistenceData CreateItem()
		{
			return CreateItem(ItemTypes.GetRandomTypeIdentifier());
		}

		private ItemPersistenceData CreateItem(Loadout.ItemType typeIdentifier)
		{
			return CreateItem(typeIdentifier, GenerateSeed(), GenerateServerInstanceId(), false, "0");
		}

		private ItemPersistenceData CreateItem(ItemPersistenceData persistenceData)
		{
            return CreateItem(persistenceData.TypeIdentifier, persistenceData.Seed, persistenceData.ServerInstanceIdentifier, persistenceData.Stabilized, persistenceData.StabilizationLastStart);
		}

        /// <summary>
        /// Every CreateItem overload ends here, and the new item is added to PlayerItems.
        /// </summary>
        private ItemPersistenceData CreateItem(Loadout.ItemType typeIdentifier, float seed, string serverInstanceIdentifier, bool stabilized, string stabilizationLastStart)
        {
            var serverItem = new ItemPersistenceData(typeIdentifier, serverInstanceIdentifier, seed, stabilized, stabilizationLastStart);

            PlayerItems.Add(serverItem);

            return serverItem;
        }

		private ItemDrop CreateDrop()
		{
			// The drop type is chosen by DropTypes from a uniform random value between 0 and 1.
			var drop = DropTypes.CreateDrop(UnityEngine.Random.Range(0f,1f));
			drop.transform.SetParent(Container);

			drop.ServerInstanceIdentifier = GenerateServerInstanceId();
			// The drop is created hidden and given a fresh GUID, so pickups can find it by id.
			drop.ShowVisuals(false);

			PlayerLevelDrops.Add(drop);

			return drop;
		}

		private string GenerateServerInstanceId()
		{
			return Guid.NewGuid().ToString();
		}

		private float GenerateSeed()
		{
			// The curve sets how seeds are spread: a uniform random input is mapped through
			// DropQualityCurve.
			return DropQualityCurve.Evaluate(UnityEngine.Random.Range(0f, 1f));
		}

		private uint GenerateProteinDropAmount()
		{
			// A float between 10 and 50 by default, truncated to a whole number.
			return (uint)UnityEngine.Random.Range((float)ProteinDropMin, (float)ProteinDropMax);
		}
		
		private bool CanPay(uint cost)
		{
			return PlayerProtein >= cost;
		}

		private PlayerStatResponse ReturnPlayerStats()
		{
			// Silo amount and batch progress are computed live when the snapshot is built.
			return new PlayerStatResponse(true, PlayerProtein, PlayerProteinMax, PlayerMaxComplexity, PlayerMaxBackpack, PlayerMaxLoadout, SiloProteinRegenRateMultiplier, SiloProtein, SiloProteinNextBatchProgress, SiloProteinMinCollect, SiloProteinRegenAmount, SiloProteinRegenRateBase, SiloProteinMax);
		}
		
		private float GetStabilizationProgress(ItemPersistenceData item)
		{
			var itemType = ItemTypes[item.TypeIdentifier];
			var duration = itemType.StabilityCooldownDurationSeconds;
			var difference = (DateTime.UtcNow - item.StabilizationLastStartDate);
			
			// Elapsed time since the last start divided by the type's cooldown, capped at 1; 15 s
			// of a 60 s cooldown gives 0.25.
			return (float)((difference.TotalSeconds < duration) ? difference.TotalSeconds / duration : 1);
		}
    }
}
