/*
 * Slows enemies in the hex neighborhood of its position. Awake keeps the inspector multiplier as
 * the base. ApplyBuff lowers it by the cell's T-helper level and asks each nearby enemy to apply
 * its slow. RemoveSlowOnSurroundingEnemies scales nearby enemies' speed by the inverse of the
 * current multiplier.
 */
using Gamelogic.Grids;
using System.Collections.Generic;
using UnityEngine;

public class SlowField : MonoBehaviour
{
	public float SlowMultiplier = 0.7f;
	public float BuffSlowAmountMultiplicative = 0.04f;
	private float baseSlowMultiplier;

	private void Awake()
	{
		baseSlowMultiplier = SlowMultiplier;
	}

	public void SlowSurroundingEnemies()
	{
		IEnumerable<Enemy> enemyList =
			EnemyContainer.Instance.GetEnemiesInNeighborhoodAllTypes(GridDataContainer.Instance.Map[transform.position]);
		foreach (Enemy enemy in enemyList)
		{
			enemy.ApplySlowFromSurroundingLymphocytes();
		}
	}

	public void RemoveSlowOnSurroundingEnemies()
	{
		// With no grid container there is no position to look up, so nothing is done.
		if (GridDataContainer.Instance == null)
		{
			return;
		}
        FlatHexPoint slowFieldPosition = GridDataContainer.Instance.Map[transform.position];
		IEnumerable<Enemy> enemyList = EnemyContainer.Instance.GetEnemiesInNeighborhoodAllTypes(slowFieldPosition);
		foreach (Enemy enemy in enemyList)
		{
			// With SlowMultiplier 0.7 the factor is about 1.43; it uses the current multiplier, so
			// a changed buff level gives a different factor.
			enemy.GetComponent<Enemy>().ChangeCurrentSpeed(1 / SlowMultiplier);
		}
	}

	public void ApplyBuff()
	{
		// Each T-helper level lowers the base multiplier by 0.04, so two levels take 0.7 to 0.62.
		SlowMultiplier = baseSlowMultiplier - GridDataContainer.Instance.Grid[GridDataContainer.Instance.Map[transform.position]].THelperBuff * BuffSlowAmountMultiplicative;
		SlowSurroundingEnemies();
	}
}
