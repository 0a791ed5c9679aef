using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spawn pattern spawns <see cref="HowManyEnemiesTotal"/> of type <see cref="EnemyToSpawn"/> with interval <see cref="SpawnInterval"/> 
/// </summary>
[System.Serializable]
public class EnemySpawnPattern : MonoBehaviour
{
	/// <summary>
    /// A delegate that is called when an enemy is spawned. It returns a reference to the instantiated object.
    /// </summary>
    /// <param name="unit">The instantiated enemy.</param>
    public delegate void EnemySpawnEventHandler(Enemy unit);

    /// <summary>
    /// An event that passes a reference to the instantiated unit when an enemy has been spawned.
    /// </summary>
    public static event EnemySpawnEventHandler OnEnemySpawn;

	public int EnemiesLeftToSpawn { get { return enemiesLeftToSpawn; } }
	
	public float WaveStartTime;

	public Enemy EnemyToSpawn;
    public int Strain;
    public int HowManyEnemiesTotal;
    public float SpawnInterval;

	private Vector3 spawnSpot;
	
	private int enemiesLeftToSpawn;
	
	/// <summary>
	/// Opens up the spawner. It will start spawning enemies after the start time is over. Attach to an existing spot.
	/// </summary>
	/// <param name="spawnSpot">The position to spawn at</param>
	public void BeginSpawning(Vector3 spawnSpot)
	{
		if (!IsValid())
		{
			Debug.LogError("Invalid spawn pattern. (no enemies to spawn?)");
			return;
		}

		this.spawnSpot = spawnSpot;
		// The count is reset on every call, so calling BeginSpawning again restarts the whole
		// pattern.
		enemiesLeftToSpawn = HowManyEnemiesTotal;
		// The first spawn waits WaveStartTime. Each later spawn waits SpawnInterval after the
		// previous one was actually instantiated.
		this.TypeSafeInvoke(SpawnEnemy, WaveStartTime);
	}

	/// <summary>
	/// Checks if there are any significant errors in the values of this spawner, before it spawns.
	/// </summary>
	/// <returns></returns>
	public bool IsValid()
	{
		if (HowManyEnemiesTotal < 1)
			return false;
		if (EnemyToSpawn == null)
			return false;
		return true;
	}
	
	public bool IsFinishedSpawning()
	{
		return enemiesLeftToSpawn < 1;
	}
	
	public void SpawnEnemy()
	{
        // The spawn is not instantiated here. It is queued so that at most one queued spawn runs
        // per frame.
        SpawnFrameManager.Instance.QueueSpawn(QueueableSpawn);
	}

    /// <summary>
    /// Spawns the enemy on a fixed moment after pressing start build. To prevent massive lag spikes.
    /// </summary>
    private void QueueableSpawn()
    {
        Enemy en = EnemyInstantiator.InstantiateEnemy(EnemyToSpawn, spawnSpot, Strain);

        // The count drops only when instantiation happens, so frame queueing delays the pattern
        // without losing enemies.
        enemiesLeftToSpawn--;

        if (OnEnemySpawn != null)
        {
            OnEnemySpawn(en);
        }

        if (!IsFinishedSpawning())
            this.TypeSafeInvoke(SpawnEnemy, SpawnInterval);
        else AntidoteAnalyticLogger.Log(AntidoteEventType.WaveFinishedSpawning);
    }
}

/// <summary>
/// Runs one queued action per frame, in FIFO order, which spreads out spawns that fall due on the
/// same frame.
/// </summary>
public class SpawnFrameManager : MonoBehaviour
{
    static SpawnFrameManager instance;
    public static SpawnFrameManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Created lazily on first use as a new GameObject.
                instance = new GameObject().AddComponent<SpawnFrameManager>();
            }
            return instance;
        }
    }

    LinkedList<System.Action> Queue = new LinkedList<System.Action>();

    public void QueueSpawn(System.Action spawn)
    {
        Queue.AddLast(spawn);
    }

    private void Update()
    {
        if (Queue.Count > 0)
        {
            // The action runs before it is removed, so an action that queues another one appends
            // it behind the others instead of running it this frame.
            Queue.First.Value();
            Queue.RemoveFirst();
        }
    }
}
