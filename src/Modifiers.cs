/*
 * Three modifiers that turn a cheat option on when activated and off when deactivated: fast cell
 * wall production, negative sugar balances and unlocked units. Each one works through the cheat
 * manager.
 */
using UnityEngine;

public class FastCellwalls : Modifier
{
	protected override void OnActivate()
	{
		CheatManager.Instance.FastCellWallProduction(true);
	}

	protected override void OnDeactivate()
	{
		CheatManager.Instance.FastCellWallProduction(false);
	}
}

public class RemoveSugarCosts : Modifier
{
	protected override void OnActivate()
	{
		CheatManager.Instance.AllowNegativeSugar(true);
	}

	protected override void OnDeactivate()
	{
		CheatManager.Instance.AllowNegativeSugar(false);
	}
}

public class UnlockAllUnits : Modifier
{
	protected override void OnActivate()
	{
		CheatManager.Instance.UnlockAllUnits(true);
	}

	protected override void OnDeactivate()
	{
		CheatManager.Instance.UnlockAllUnits(false);
	}
}
