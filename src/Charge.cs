/*
 * Tracks a persisted, time-based energy pool that refills one charge per interval up to a cap,
 * plus an unlimited-charge flag kept in step with the store's purchase record. All state lives in
 * the persisted charge data. Reading the whole-charge count first advances the pool by the time
 * since the last update, so spending, refunding and timer reads all see current values.
 */
using IAP.Products;
using UnityEngine;
using System;

public sealed class Charge
{
	public const float MaxCharge = 5.0001f;
	public readonly TimeSpan TimeToChargeOneEnergy = TimeSpan.FromSeconds(600f);
	
	private const string EnergyPurchaseID = "InfiniteCharge";
	private static bool isIAPInitialized;

	private Charge ()
	{
		LoadCharge();
	}

	/// <summary>
	/// Built when the class is first used, so the constructor's store lookup needs the store
	/// manager to be available by then.
	/// </summary>
	private static readonly Charge instance = new Charge();

	public static Charge Instance
	{
		get
		{
			return instance;
		}
	}

	private Persistence.ChargeData chargeData
	{
		get
		{
			return Persistence.AntidoteData.Instance.ChargeData;
		}
	}

	public bool Disabled
	{
		get
		{
			return chargeData.HasUnlockedEnergyGen;
		}
		
		set
		{
			chargeData.HasUnlockedEnergyGen = value;
		}
	}

	//energy per second
	private float ChargeRate
	{
		get
		{
			// Uses the minutes component: 600 seconds gives 10 minutes, 10 * 60 = 600, so the rate
			// is 1/600 charge per second.
			return 1f / (TimeToChargeOneEnergy.Minutes * 60);
		}
	}

	public int CurrentCompleteCharges
	{
		get
		{
			UpdateCharge();
			return Mathf.FloorToInt(chargeData.CurrentCharge);
		}
	}

	public bool HasFullCharge
	{
		get
		{
			return MaxCharge - chargeData.CurrentCharge < 0.1f;
		}
	}

	private void UpdateCharge()
	{
		DateTime currentTime = DateTime.UtcNow;

		// Adds rate times elapsed seconds, then clamps; for example, 300 seconds at 1/600 per
		// second adds 0.5.
		chargeData.CurrentCharge += (float)(ChargeRate * (currentTime - chargeData.LastUpdateTime).TotalSeconds);
		chargeData.CurrentCharge = Mathf.Clamp(chargeData.CurrentCharge, 0, MaxCharge);

		chargeData.LastUpdateTime = currentTime;
	}

	private float ProgressToNextCharge
	{
		get
		{
			int completeCharges = CurrentCompleteCharges;
			return chargeData.CurrentCharge - completeCharges;
		}
	}

	public TimeSpan TimeToNextCharge
	{
		get
		{
			// With progress 0.25, 600 * 0.25 = 150 seconds have elapsed, which is 2.5 minutes, so
			// 10 - 2.5 = 7.5 minutes remain.
			float elapsedSeconds = TimeToChargeOneEnergy.Minutes * 60 * ProgressToNextCharge;
			float elapsedMinutes = elapsedSeconds / 60f;

			return TimeSpan.FromMinutes(TimeToChargeOneEnergy.Minutes - elapsedMinutes);
		}
	}

	private void InitializeCharge()
	{
		// The store is asked only after its initialization has been confirmed; before that the
		// flag is set to false.
		chargeData.HasUnlockedEnergyGen = isIAPInitialized && IAP.IAPManager.Instance.EnergyStoreProducts.GetProduct(EnergyPurchaseID).HasBeenPurchased();
		chargeData.CurrentCharge = MaxCharge;
		chargeData.LastUpdateTime = DateTime.UtcNow;
	}

	public void ConfirmUnlimitedChargeStatus()
	{
		isIAPInitialized = true;
		chargeData.HasUnlockedEnergyGen = IAP.IAPManager.Instance.EnergyStoreProducts.GetProduct(EnergyPurchaseID).HasBeenPurchased();
	}

	public bool ConsumeCharges(int amount)
	{
		// With 2.7 stored, a cost of 3 gives 2 - 3 < 0, so nothing is spent; a cost of 2 leaves
		// 0.7.
		if (CurrentCompleteCharges - amount >= 0)
		{
			chargeData.CurrentCharge -= amount;
			AntidoteAnalyticLogger.Log(AntidoteEventType.SuccessfullySpentEnergy, amount);
			return true;
		}

		AntidoteAnalyticLogger.Log(AntidoteEventType.TriedToSpendEnergyButNotEnough);
		return false;
	}

	public void RefundCharges(int amount)
	{
		// Compares whole charges plus the refund against the cap; for example, 4 whole plus 2
		// exceeds it, so the pool is set to the cap.
		if (CurrentCompleteCharges + amount <= MaxCharge)
		{
			chargeData.CurrentCharge += amount;
		}
		else
			chargeData.CurrentCharge = MaxCharge;
		AntidoteAnalyticLogger.Log(AntidoteEventType.RefundedEnergy);
	}

	public void RemoveCharges()
	{
		chargeData.HasUnlockedEnergyGen = true;
	}

	private void LoadCharge()
	{
		// When the lookup result tests true and the saved flag differs from the store's purchase
		// state, the store's state is written over the saved one.
		if (IAP.IAPManager.Instance.EnergyStoreProducts.GetProduct(EnergyPurchaseID) && chargeData.HasUnlockedEnergyGen != IAP.IAPManager.Instance.EnergyStoreProducts.GetProduct(EnergyPurchaseID).HasBeenPurchased())
		{
			Debug.Log("The state of the receipt wasn't the same as the state of the player prefs. CORRECTING!");
			chargeData.HasUnlockedEnergyGen = IAP.IAPManager.Instance.EnergyStoreProducts.GetProduct(EnergyPurchaseID).HasBeenPurchased();
		}
	}

	public void Reset()
	{
		LoadCharge();
	}
}
