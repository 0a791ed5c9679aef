/*
 * Front for the charge pool in the scene. It gates play costs and UI strings on the
 * unlimited-charge flag. When the store finishes initializing, it re-checks the purchase and then
 * refreshes the charge UI.
 */
using IAP;
using UnityEngine;

public class ChargeManager : Singleton<ChargeManager>
{
	public ChargeManagerUI UIRef;

	private void Start()
	{
		AntidoteAnalyticLogger.Log(AntidoteEventType.ChargeManagerInstantiated);
		if (Charge.Instance.Disabled)
		{
			UIRef.InfiniteChargeUnlocked();
		}

		IAPManager.Instance.OnIAPInitialized += IAP_OnIAPInitialized;
		IAPManager.Instance.OnIAPInitializingFailed += IAP_OnIAPInitializingFailed;

		
	}

	public bool Disabled
	{
		get
		{
			return Charge.Instance.Disabled;
		}
	}

	void IAP_OnIAPInitializingFailed(UnityEngine.Purchasing.InitializationFailureReason error)
    {
    	Debug.Log("Iap init failed");
    }

	private void IAP_OnIAPInitialized()
	{
		Charge.Instance.ConfirmUnlimitedChargeStatus();
		UIRef.OnIAPInitialized();
	}

	public bool TryToUseCharge(int cost)
	{
		// Short-circuits: with unlimited charge, nothing is consumed.
		if (Charge.Instance.Disabled || Charge.Instance.ConsumeCharges(cost))
		{
			return true;
		}
		return false;
	}

	public bool TryToGetTimeUntilNextChargeAsString(ref string text)
	{
		if (Charge.Instance.Disabled || Charge.Instance.HasFullCharge)
		{
			return false;
		}

		System.TimeSpan time = Charge.Instance.TimeToNextCharge;
		// Seconds are padded to two digits, so 7.5 minutes reads as 7:30.
		text = time.Minutes + ":" + time.Seconds.ToString("00");

		return true;
	}

	public bool TryToGetAmountOfCompleteChargesAsString(ref string text)
	{
		if (Charge.Instance.Disabled)
		{
			return false;
		}

		text = Charge.Instance.CurrentCompleteCharges.ToString();

		return true;
	}

	public int AmountOfCharge
	{
		get
		{
			// Reading this advances the pool by the elapsed time before flooring.
			return Charge.Instance.CurrentCompleteCharges;
		}
	}

	public void UnlockInfiniteCharge()
	{
		Charge.Instance.RemoveCharges();
		UIRef.PurchaseSuccess();
	}

	public void UnlockInfiniteChargeCheat()
	{
		// Makes the same unlock as UnlockInfiniteCharge without showing the purchase-success menu.
		Charge.Instance.RemoveCharges();
	}

	public void Reset()
	{
		Charge.Instance.Reset();
	}
}
