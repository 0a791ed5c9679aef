/*
 * Shows the current whole-charge count on a row of battery visuals, refreshing once a second while
 * charge is still limited. Each battery gets a material and an animator integer that depend on its
 * position in the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class BatteryStateSwitcher : MonoBehaviour {

    public Material FullChargeMaterial;
    public Material ChargingMaterial;
    public Material NoChargeMaterial;
    public List<BatteryVisuals> Batteries;

    // Use this for initialization
    void Start()
    {
        Invoke("UpdateBatteries", 1.0f);
    }

    private void UpdateBatteries()
    {
        this.UpdateBatteryStatus(ChargeManager.Instance.AmountOfCharge);
        // Polling stops once infinite charge is unlocked, so the last drawn state stays on screen.
        if (!ChargeManager.Instance.Disabled) Invoke("UpdateBatteries", 1.0f);
    }


    public void UpdateBatteryStatus(int amountCharged)
    {
        // The counter drops by one per battery, so 2 charges across four batteries gives 2, 1, 0,
        // -1: full, full, charging, empty.
        foreach (BatteryVisuals battery in this.Batteries)
        {
            if (amountCharged > 0)
            {
                battery.Battery.material = this.FullChargeMaterial;
            }
            else if (amountCharged == 0)
            {
				battery.Battery.material = this.ChargingMaterial;
            }
            else
            {
				battery.Battery.material = this.NoChargeMaterial;
            }

			battery.Animator.SetInteger("AmountCharged", amountCharged);
            amountCharged--;
        }
    }


    [System.Serializable]
    public struct BatteryVisuals
    {
		public Renderer Battery;
		public Animator Animator;
    }
}
