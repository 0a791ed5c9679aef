/*
 * Drives the infinite-charge store panels. It wires the buy buttons to the store product, shows
 * the buy, hamster-tap, thank-you and error displays, and raises a purchased or not-purchased
 * notification that other objects use to swap visuals. The product list is checked on start and
 * again when the store reports initialization. When a purchased product is seen, the notification
 * fires with true and the whole panel object is deactivated. After a purchase, the notification is
 * held back until the thank-you menu is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using IAP;
using IAP.Products;

public class ChargeManagerUI : MonoBehaviour {

	public GameObject BoughtMenu;
	public UIProduct BuyButton;
	public UIProduct BuyButtonOnHamsterTap;
	public GameObject BuyMenu;
	public GameObject HackButton;
	public GameObject HamsterTapMenu;
	public Text ConfirmationText;
	public Text ConfirmationTitle;
	public IAPFailureStringCollection ErrorStrings; 

	[Header("Button SFX")]
	public AudioEvent BrilliantThanks;
	public AudioEvent ChoseToWait;
	public UIAlert Alert;
	public Text PurchaseButtonText;
	public Button PurchaseButton;
	IAPManager IAPRef;
	/// <summary>
	/// Set by PurchaseSuccess and cleared in OnExit.
	/// </summary>
	private bool infiniteEnergyJustBought;
	
	public delegate void NotifyUIElementHandler(bool purchased);
	/// <summary>
	/// Starting with an empty delegate lets the event be raised with no subscribers and no null
	/// check.
	/// </summary>
	public event NotifyUIElementHandler OnNotifyUIElement = delegate {};

	private void Awake()
	{
		IAPRef = IAPManager.Instance;
		IAPRef.OnIAPProductPurchaseFailed += IAP_OnIAPProductPurchaseFailed;
		HackButton.SetActive (false);
		HamsterTapMenu.SetActive (false);
		BoughtMenu.SetActive (false);
	}

	private void Start()
	{
		foreach (StoreProduct product in IAPRef.EnergyStoreProducts.Products)
		{
			if (product.ActualProduct != null)
			{
				if (product.HasBeenPurchased())
				{
					// Returning here ends the loop, so later products are neither checked nor
					// wired.
					this.OnNotifyUIElement(true);
					gameObject.SetActive(false);
					return;
				}
				else
				{
					this.OnNotifyUIElement(false);
					this.ConnectButtonToPurchase(product);
				}
			}
			else
			{
				// A product with no store entry leaves the purchase button disabled with an
				// offline message.
				PurchaseButtonText.text = "Purchasing is currently unavailable, check your connection.";
				PurchaseButton.interactable = false;
			}
		}
	}

	void IAP_OnIAPProductPurchaseFailed(Product product, PurchaseFailureReason failurereason)
	{
		ConfirmationText.gameObject.SetActive(true);
		ConfirmationTitle.gameObject.SetActive(true);
		// The message is looked up in the string collection by failure reason.
		ConfirmationText.text = ErrorStrings[failurereason];
	}

	public void OnIAPInitialized()
	{
		AntidoteAnalyticLogger.Log(AntidoteEventType.ChargeManagerIsListingProducts);
		foreach (StoreProduct product in IAPRef.EnergyStoreProducts.Products)
		{
			if (product.ActualProduct != null)
			{
				if (product.HasBeenPurchased())
				{
					this.OnNotifyUIElement(true);
					gameObject.SetActive(false);
					return;
				}

				this.ConnectButtonToPurchase(product);
				this.OnNotifyUIElement(false);
				// Replaces any offline message set in Start once a product is available.
				PurchaseButtonText.text = "Get Infinite Charge";
			}
		}
	}

	public void OpenThankYouMenu()
	{
		OpenBoughtMenu ();
	}

	public void OpenOutOfChargesMenu()
	{
		AntidoteAnalyticLogger.Log(AntidoteEventType.IAPStoreOpen);
		BuyMenu.SetActive (true);
		HackButton.SetActive (true);
	}

	void OpenBoughtMenu()
	{
		HackButton.SetActive (true);
		BoughtMenu.SetActive (true);
	}

	void ConnectButtonToPurchase(StoreProduct product)
	{
		BuyButton.Context = product;
		BuyButton.IAP = IAPRef;
		BuyButton.SetText();
		
		BuyButtonOnHamsterTap.Context = product;
		BuyButtonOnHamsterTap.IAP = IAPRef;
		BuyButtonOnHamsterTap.SetText();
	}

	public void OnExit()
	{
		if (infiniteEnergyJustBought)
		{
			infiniteEnergyJustBought = false;
			this.OnNotifyUIElement(true);
		}
		BoughtMenu.SetActive (false);
		BrilliantThanks.PlaySound(this.transform);
		HackButton.SetActive (false);
	}

	public void OnGetInifiteCharge()
	{
		OpenThankYouMenu ();
		BuyMenu.SetActive (false);
		HamsterTapMenu.SetActive(false);
	}

	public void OnChargesMenuExit()
	{
		BuyMenu.SetActive (false);
		HackButton.SetActive (false);
		HamsterTapMenu.SetActive (false);
		ChoseToWait.PlaySound(this.transform);
	}

	public void OpenHamsterTapMenu()
	{
		HackButton.SetActive (true);
		HamsterTapMenu.SetActive (true);
	}

	public void InfiniteChargeUnlocked()
	{
		OnNotifyUIElement(true);
	}

	public void PurchaseSuccess()
	{
		this.infiniteEnergyJustBought = true;
		// Both purchase menus are closed so that only the thank-you menu stays visible.
		if (this.BuyMenu.activeSelf)
		{
			BuyMenu.SetActive(false);
		}
		if (this.HamsterTapMenu.activeSelf)
		{
			HamsterTapMenu.SetActive(false);
		}

		this.BoughtMenu.SetActive(true);
	}
}
