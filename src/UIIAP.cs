/*
 * Store screen that lists one button per product known to the IAP manager singleton and reports
 * IAP failures in an alert. Awake takes the manager and subscribes to its failure events, and then
 * Start builds the buttons from the prefab under ContainerStoreProducts. Each button gets its
 * product and the manager. Open and Close only show or hide the container, so the buttons are
 * built once and then reused.
 */
using IAP;
using IAP.Products;

using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class UIIAP : MonoBehaviour {
	public GameObject Container;
	public GameObject ContainerStoreProducts;
	public GameObject ProductButtonPrefab;

	public UIAlert Alert;

	private IAPManager IAP;
	public IAPFailureStringCollection ErrorStrings;

	List<UIProduct> StoreProductButtons = new List<UIProduct>();
	
	void Awake() {
		IAP = Singleton<IAPManager>.Instance;
		IAP.OnIAPInitializingFailed += IAP_OnIAPInitializingFailed;
		IAP.OnIAPProductPurchaseFailed += IAP_OnIAPProductPurchaseFailed;
	}

	void Start() {
		CreateProductButtons();
	}

	public void Open() {
		AntidoteAnalyticLogger.Log(AntidoteEventType.IAPStoreOpen);
		this.Container.SetActive(true);
	}

	public void Close() {
		this.Container.SetActive(false);
	}

	void CreateProductButtons() {
		foreach(var entry in IAP.StoreProducts.Products)
			CreateProductButton(entry);
	}

	void CreateProductButton(StoreProduct product) {
		GameObject productButton = Instantiate(ProductButtonPrefab);
		productButton.transform.SetParent(ContainerStoreProducts.transform);
		UIProduct uiProduct = productButton.GetComponent<UIProduct>();
		// Set here, before the new button's own Start runs, so that Start finds a Context and
		// fills in the price text.
		uiProduct.Context = product;
		uiProduct.IAP = IAP;

		StoreProductButtons.Add(uiProduct);
	}

	void IAP_OnIAPInitializingFailed(InitializationFailureReason error) {
		Alert.Open("Store Initialization failed", error.ToString());
	}

	void IAP_OnIAPProductPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		// ErrorStrings turns the failure reason into readable text for the message.
		Alert.Open("Purchase failed", "The product (" + product.definition.id + ") was not purchased. Reason: " + ErrorStrings[failureReason]);
	}
}
