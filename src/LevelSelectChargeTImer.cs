/*
 * Shows a countdown to the next charge and the selected level's cost, updated once a second, and
 * hides both when charge is unlimited.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectChargeTImer : MonoBehaviour {

    public Text ChargeTimer;
    public Text LevelCost;
    
	// Use this for initialization
	void Start () {
	    
	    if (!ChargeManager.Instance.Disabled)
	    {
            // Polling starts only if charge is limited at scene start; a later unlock is handled
            // by the Disabled check inside UpdateCharge.
            InvokeRepeating("UpdateCharge", 0f, 1f);
        }
        else
        {
            ChargeTimer.gameObject.SetActive(false);
            LevelCost.gameObject.SetActive(false);
        }
    }

    void UpdateCharge()
    {
        string time = string.Empty;
        if (ChargeManager.Instance.TryToGetTimeUntilNextChargeAsString(ref time))
        {
            if (!ChargeTimer.gameObject.activeSelf) ChargeTimer.gameObject.SetActive(true);
            ChargeTimer.text = time;
        }
        else
        {
            // The timer hides while the pool is full or unlimited, and it reappears once a
            // countdown is available again.
            ChargeTimer.gameObject.SetActive(false);
        }

        if (ChargeManager.Instance.Disabled)
        {
            LevelCost.gameObject.SetActive(false);
        }
        else
        {
            this.LevelCost.text = LevelManager.Instance.CurrentlySelectedLevel.Data.Cost.ToString();
        }
    }
}
