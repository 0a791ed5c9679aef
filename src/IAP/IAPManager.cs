using System;
using System.Collections.Generic;
using System.Linq;
using AntidoteServer.Responses;
using IAP.Products;
using UnityEngine;
using UnityEngine.Purchasing;

namespace IAP
{
	/// <summary>
	/// Initialises the store with the products of both lists, fills their ActualProduct and hands
	/// out what a bought product gives. Every product is registered as non-consumable: a receipt
	/// marks it bought for good.
	/// </summary>
	public class IAPManager : Singleton<IAPManager>, IStoreListener
	{
		/// <summary>
		/// The unlimited charge; Charge reads "InfiniteCharge" from it.
		/// </summary>
		public StoreProductList EnergyStoreProducts;
		/// <summary>
		/// Slot unlocks and protein machine upgrades, shown by UIIAP.
		/// </summary>
		public StoreProductList StoreProducts;

		/// <summary>
		/// Empty delegates let the events be raised without a null check.
		/// </summary>
		public event Action OnIAPInitialized = delegate {};
		public event Action<InitializationFailureReason> OnIAPInitializingFailed = delegate {};
		public event Action<Product, PurchaseFailureReason> OnIAPProductPurchaseFailed = delegate {};

		private IStoreController controller;

		private IEnumerable<StoreProduct> AllProducts
		{
			get { return EnergyStoreProducts.Products.Concat(StoreProducts.Products); }
		}

		/// <summary>
		/// The store answers later, so listeners subscribed in Start still hear it.
		/// </summary>
		private void Start()
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (StoreProduct product in AllProducts)
			{
				builder.AddProduct(product.Id, ProductType.NonConsumable);
			}
			UnityPurchasing.Initialize(this, builder);
		}

		public void BuyProduct(StoreProduct product)
		{
			controller.InitiatePurchase(product.ActualProduct);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			this.controller = controller;
			foreach (StoreProduct product in AllProducts)
			{
				product.ActualProduct = controller.products.WithID(product.Id);
			}
			OnIAPInitialized();
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			AntidoteAnalyticLogger.Log(AntidoteEventType.IAPInitializationFailed);
			OnIAPInitializingFailed(error);
		}

		/// <summary>
		/// An energy product unlocks the unlimited charge; slot unlocks and protein machine upgrades
		/// go to the server, and their answer updates the inventory or the protein.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			string id = e.purchasedProduct.definition.id;
			AntidoteAnalyticLogger.Log(AntidoteEventType.IAPProductBought);

			if (EnergyStoreProducts.GetProduct(id))
			{
				ChargeManager.Instance.UnlockInfiniteCharge();
				return PurchaseProcessingResult.Complete;
			}

			StoreProduct product = StoreProducts.GetProduct(id);
			if (product is SlotUnlock)
			{
				ServerManager.Instance.BuySlotUnlock((SlotUnlock)product, SlotUnlockBought);
			}
			else if (product is ProteinMachineUpgrade)
			{
				ServerManager.Instance.BuyProteinRegenMultiplier((ProteinMachineUpgrade)product, ProteinMachineUpgradeBought);
			}
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			AntidoteAnalyticLogger.Log(failureReason == PurchaseFailureReason.UserCancelled ? AntidoteEventType.IAPProductBuyCancelled : AntidoteEventType.IAPProductBuyFailed);
			OnIAPProductPurchaseFailed(product, failureReason);
		}

		private void SlotUnlockBought(PlayerStatResponse response)
		{
			Singleton<InventoryManager>.Instance.MaximumLoadout = response.MaxLoadout;
		}

		/// <summary>
		/// The server raised the capacities and collected the silo.
		/// </summary>
		private void ProteinMachineUpgradeBought(PlayerStatResponse response)
		{
			ProteinManager protein = Singleton<ProteinManager>.Instance;
			protein.ProteinMax = response.ProteinMaxAmount;
			protein.Protein = response.ProteinAmount;
			protein.Generation.RateBuffMultiplier = response.SiloProteinRegenRateMultiplier;
			protein.Generation.SiloMax = response.SiloProteinMax;
			protein.Generation.Silo = response.SiloProteinAmount;
			protein.Generation.ProgressForNext = response.SiloProteinNextBatchProgress;
		}
	}
}
