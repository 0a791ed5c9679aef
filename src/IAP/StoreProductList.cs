using System.Collections.Generic;
using IAP.Products;
using UnityEngine;

namespace IAP
{
	[CreateAssetMenu(fileName = "Products", menuName = "Antidote/IAP/Store Product List")]
	public class StoreProductList : ScriptableObject
	{
		public List<StoreProduct> Products;

		/// <summary>
		/// The product with this Id, or null.
		/// </summary>
		public StoreProduct GetProduct(string id)
		{
			return Products.Find(p => p.Id == id);
		}
	}
}
