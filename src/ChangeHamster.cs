/*
 * Swaps between the basic and upgraded powerplant objects, with a particle puff, whenever the
 * charge UI reports the infinite-charge state, and applies the current state once on start.
 */
using UnityEngine;

public class ChangeHamster : MonoBehaviour {

	public GameObject BasicPowerplant;
	public GameObject UpgradedPowerPlant;
	public ParticleSystem Poof;
	
	void Start ()
    {
		Singleton<ChargeManager>.Instance.UIRef.OnNotifyUIElement += ChangePowerplant;
		ChangePowerplant(Singleton<ChargeManager>.Instance.Disabled);
	}

	void ChangePowerplant(bool purchased)
	{
		Poof.Play();
		if (BasicPowerplant != null) BasicPowerplant.SetActive(!purchased);
		if (UpgradedPowerPlant != null) UpgradedPowerPlant.SetActive(purchased);
		
	}

	void OnDestroy()
	{
		// Unsubscribes so the UI event stops calling into a destroyed object.
		Singleton<ChargeManager>.Instance.UIRef.OnNotifyUIElement -= ChangePowerplant;
		
	}
}
