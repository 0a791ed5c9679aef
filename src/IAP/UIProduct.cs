/*
 * A store button for one product that shows its localized price in parentheses and stays clickable
 * only while the product allows purchase. Buy plays a sound and hands the product to the IAP
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using IAP;
using IAP.Products;

namespace IAP
{
	public class UIProduct : MonoBehaviour
	{
		public Text TextElement;
		public Button ButtonElement;

		/// <summary>
		/// UIIAP fills this in right after it creates the button, before Start runs.
		/// </summary>
		[HideInInspector]
		public StoreProduct Context;
		[HideInInspector]
		public IAPManager IAP;
		
		public AudioEvent PurchasePress;

		void Start() {
			if (Context != null)
			{
				SetText();
			}
		}

		public void SetText() {
			TextElement.text = "(" + Context.ActualProduct.metadata.localizedPriceString + ")";
		}

		void Update() {
			if (Context != null)
			{
				ButtonElement.interactable = Context.CanPurchase();
			}
		}

		public void Buy()
		{
			PurchasePress.PlaySound(transform);

			IAP.BuyProduct(Context);
		}
	}
}
