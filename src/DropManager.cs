using System.Collections.Generic;
using System.Linq;
using AntidoteServer.Responses;
using Effects.Units;
using Effects.Units.Modifiers;
using UnityEngine;

/// <summary>
/// Hands the level's drops to wave enemies: each carrier gets the ItemDropper effect and shows its
/// hidden drop where it dies.
/// </summary>
public class DropManager : Singleton<DropManager>
{
	[Tooltip("Effect prefab with an ItemDropper modifier, given to the enemies that carry a drop.")]
	public UnitEffect ItemDropperEffect;

	private List<ItemDrop> drops = new List<ItemDrop>();
	private int nextDrop;

	private void Awake()
	{
		EnemySpawnPattern.OnEnemySpawn += GiveDrop;
	}

	private void OnDestroy()
	{
		EnemySpawnPattern.OnEnemySpawn -= GiveDrop;
	}

	/// <summary>
	/// Takes the server's hidden drop objects into this level, so leftovers go with the scene.
	/// </summary>
	public void RegisterItemDrops(DropResponse[] responses)
	{
		List<ItemDrop> serverDrops = Singleton<ServerManager>.Instance.Server.PlayerLevelDrops;
		drops = responses.Select(r => serverDrops.Find(d => d.ServerInstanceIdentifier == r.ServerInstanceIdentifier)).ToList();
		drops.ForEach(d => d.transform.SetParent(transform));
		nextDrop = 0;
	}

	public void RemoveItemDrops()
	{
		drops.Where(d => d != null).ToList().ForEach(d => Destroy(d.gameObject));
		drops.Clear();
	}

	/// <summary>
	/// Game over: picks up the shown drops not tapped yet (a tapped drop has its collider off);
	/// drops still carried are lost and no more are shown.
	/// </summary>
	public void CollectItemDrops()
	{
		drops.Where(d => d != null && d.gameObject.activeSelf && d.GetComponent<SphereCollider>().enabled).ToList().ForEach(d => d.PickUp());
		drops.Clear();
	}

	public void CreateItemDropAt(Vector3 pos, int queuePosition)
	{
		if (queuePosition < drops.Count && drops[queuePosition] != null)
		{
			drops[queuePosition].transform.position = pos;
			drops[queuePosition].ShowVisuals(true);
		}
	}

	/// <summary>
	/// The spawned enemy takes the next drop with chance drops left / wave enemies left (itself
	/// included), which spreads the drops evenly over the level's waves.
	/// </summary>
	private void GiveDrop(Enemy enemy)
	{
		int position = nextDrop;
		if (Random.Range(0, CurrentLevelStateManager.Instance.EnemySpawnsLeftInLevel + 1) < drops.Count - position)
		{
			nextDrop++;
			enemy.AddEffect(ItemDropperEffect, effect => effect.GetComponent<ItemDropper>().DropQueuePosition = position);
		}
	}
}
