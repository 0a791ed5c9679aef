/*
 * On Start the unit slows nearby enemies, applies its slow buff, adds 1 to THelperBuff on each
 * neighbouring floor cell and broadcasts the change. It reapplies its buff whenever a broadcast
 * neighbourhood includes its own hex. Kill reverses these steps and destroys the object, and
 * Downgrade just kills.
 */
using Gamelogic.Grids;
using System.Linq;
using UnityEngine;

public class THelperLogic : FriendlyUnit, IDowngradable, IKillable
{
	[HideInInspector]
	public SlowField Slow;

	public GameObject tBuffedParticles;

	[SerializeField]
	private ParticleSystem BuffParticles;

	// Use this for initialization
	private void Start()
	{
		Slow = GetComponent<SlowField>();
		Slow.SlowSurroundingEnemies();
		ApplyBuff();
		UpdateStamp.OnNewBuff += NewBuff;
		BuffSurroundingCells(1);
		OnBuiltSound.PlaySound(transform);
	}

	private void ApplyBuff()
	{
		Slow.ApplyBuff();
	}

	private void NewBuff(FlatHexPoint point, System.Collections.Generic.IEnumerable<FlatHexPoint> neighborhood)
	{
		if (neighborhood.Contains(MyFlatHexPoint))
		{
			ApplyBuff();
		}
	}

	private void BuffSurroundingCells(int value)
	{
		if (Singleton<GridDataContainer>.Instance == null)
		{
			return;
		}

		FlatHexPoint point = MyFlatHexPoint;
		var neighborhood = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(point);
		foreach (FlatHexPoint neighborPoint in neighborhood)
		{
			FloorCell cell = Singleton<GridDataContainer>.Instance.Grid[neighborPoint];
			// A counter rather than a flag, so overlapping helpers add up and each removal takes
			// away only its own share.
			cell.THelperBuff += value;
		}
		UpdateStamp.NewBuff(point, neighborhood);
	}

	public void Kill()
	{
		// Unsubscribing first keeps this unit from reacting to its own removal broadcast.
		UpdateStamp.OnNewBuff -= NewBuff;
		Slow.RemoveSlowOnSurroundingEnemies();
		BuffSurroundingCells(-1);
		Destroy(gameObject);
	}

	public void Downgrade()
	{
		Kill();
	}
}
