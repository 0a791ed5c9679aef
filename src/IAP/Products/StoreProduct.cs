using UnityEngine;
using UnityEngine.Purchasing;

namespace IAP.Products
{
	/// <summary>
	/// A product the store sells, identified by its store Id.
	/// </summary>
	[CreateAssetMenu(fileName = "Product", menuName = "Antidote/IAP/Store Product")]
	public class StoreProduct : ScriptableObject
	{
		public string Id;

		/// <summary>
		/// The store's product of this Id; null until IAPManager has initialised the store.
		/// </summary>
		public Product ActualProduct { get; internal set; }

		/// <summary>
		/// True when the store holds a receipt for it; false before the store initialises.
		/// </summary>
		public bool HasBeenPurchased()
		{
			return ActualProduct != null && ActualProduct.hasReceipt;
		}

		/// <summary>
		/// Known to the store, on sale and not bought yet.
		/// </summary>
		public bool CanPurchase()
		{
			return ActualProduct != null && ActualProduct.availableToPurchase && !HasBeenPurchased();
		}
	}
}
