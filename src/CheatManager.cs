/*
 * Debug switches for play testing. It holds flags other code can read, such as fast cell walls and
 * unlocked levels and units. It also has actions that directly change charge, sugar, stem cell
 * health, game speed, artificial lag and the unit lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheatManager : Singleton<CheatManager>
{
	public float GameSpeed = 1.0f;
	public float FastCellwallSpawnInterval = 0.1f;
	public bool FastCellwalls;
	public bool UnlockLevels;
	public bool UnlockUnits;
	public bool PauseOnLostFocus;

	private TimeModifier myTimeModifier;

	void Start()
	{
	}

	public void InfiniteCharges(bool value)
	{
		// Passing false does nothing; this method never locks charge again.
		if(value)
		{
			ChargeManager.Instance.UnlockInfiniteChargeCheat();
		}
	}

	public void UnlockAllLevels(bool value)
	{
		UnlockLevels = value;
	}

	public void AllowNegativeSugar(bool value)
	{
		SugarBank.Instance.allowNegative = value;
	}

	public void SetStemcellHealth(float value)
	{
		if(StemCell.SceneCurrentlyHasStemCell)
		{
			StemCell.CurrentStemCell.GetComponent<HealthSystem>().SetMaxHealth(value);
			// Raising the maximum first lets the heal fill up to the new value.
			StemCell.CurrentStemCell.GetComponent<HealthSystem>().Heal(value);
		}
	}

	public void KillAllActiveEnemies()
	{
		// The loop always reads index 0, so it ends only when each kill takes that enemy out of
		// the list.
		while(EnemyContainer.Instance.Enemies.Count > 0)
		{
			EnemyContainer.Instance.Enemies[0].GetComponentInChildren<HealthSystem>().InstakillEnemy();
		}
		while(EnemyContainer.Instance.Infections.Count > 0)
		{
			EnemyContainer.Instance.Infections[0].GetComponentInChildren<HealthSystem>().InstakillEnemy();
		}
	}

	public void SetGameSpeed(float value)
	{
		if(myTimeModifier != null)
		{
			// Revoking the previous modifier keeps only this manager's latest speed modifier
			// active.
			myTimeModifier.Revoke();
		}

		myTimeModifier = TimeModifier.NewTimeModifier(TimeModifier.ModifierType.SetValue, value, 0.1f);
	}

	public void FastCellWallProduction(bool value)
	{
		this.FastCellwalls = value;
	}

	public void UnlockAllUnits(bool value)
	{
		UnlockUnits = value;
	}

	public void KillAllFriendlies()
	{
		List<FriendlyUnit> friendlies = FriendlyContainer.Instance.Friendlies;
		// Walking backwards keeps the indices valid if damage removes a unit from the list.
		for(int i = friendlies.Count - 1; i>=0; i--)
		{
			HealthSystem healthSystem = friendlies[i].GetComponent<HealthSystem>();
			healthSystem.DamageFriendly(healthSystem.MaxHitpoints);
		}
	}

	public void SetLagAmount(bool artificalLag, int lagAmount)
	{
		if(artificalLag)
		{
			ArtificalLag.Instance.enabled = true;
			ArtificalLag.Instance.LagMaxAmount = lagAmount;
		}
		else
		{
			ArtificalLag.Instance.enabled = false;
		}
	}
}
