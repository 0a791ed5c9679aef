using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using JetBrains.Annotations;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    #region Fields
    [Tooltip("Not implemented yet: delay is controlled by prefabs.")]
    public float BuildTimeSeconds;
    [Tooltip("These should be prefabs.")]
    public Wave[] Waves;

    public int TotalEnemyCount
    {
        get
        {
            // Counts over Waves, while EnemyCountLeft counts the instantiated patterns. These
            // differ when the child-component fallback was used.
            return Waves.Select(i => i.SpawnPattern.HowManyEnemiesTotal).Sum();
        }
    }
    public int EnemyCountLeft
    {
        get
        {
            return spawnPatterns.Select(i => i.EnemiesLeftToSpawn).Sum();
        }
    }
    public List<EnemySpawnPattern> SpawnPatterns
    {
        get
        {
            return spawnPatterns;
        }
    }

    private List<EnemySpawnPattern> spawnPatterns;
    private bool wavesStarted;
    private FlatHexPoint myFlatHexPoint;
    private WaveIndicator indicator;
    private bool achLongWayToGoDone;
    #endregion


    public void TidyUp()
    {
        // Drops waves with no pattern and sorts by Delay. A null Wave element throws here, before
        // the null check in Awake runs.
        Waves = Waves.Where(wave => wave.SpawnPattern != null).OrderBy(wave => wave.Delay).ToArray();
    }

    [UsedImplicitly]
    private void Awake()
    {
        TidyUp();
        // Only runs after TidyUp. The fallback takes EnemySpawnPattern children instead of
        // instantiating patterns from Waves.
        if (Waves.Length < 1 || Waves.Any(x => x == null))
        {
            Debug.LogError("No Waves assigned (new system). Trying fallback, but this is definitely an error now!");
            //Backup cowboy coding in case there is a null in the array by accident, while the isEmpty check fails.
            //this list only contains not-null enemyspawnpatterns.
            spawnPatterns = GetComponentsInChildren<EnemySpawnPattern>().ToList();
            if (spawnPatterns.Count < 1)
            {
                Debug.LogError("Nothing assigned to this spawner (wave manager).", this);
            }
        }
        else
        {
            InitialiseSpawnersFromWaves();
        }

        CurrentLevelStateManager.Instance.RegisterSpawner(this);

        // Unsubscribed in OnDestroy, so a destroyed spawner never receives path changes from the
        // static event.
        UpdateStamp.OnPathChanged += PathChanged;

        indicator = GetComponent<WaveIndicator>();
        if (indicator == null)
        {
            indicator = GetComponentInParent<WaveIndicator>();
            if (indicator == null)
            {
                Debug.LogError("Attach Wave Indicator prefab to the spawner object.");
            }
        }
    }

    private void PathChanged(FlatHexPoint point)
    {
        myFlatHexPoint = GridDataContainer.Instance.Map[transform.position];
        // The achievement is granted at most once per spawner, the first time the path from this
        // cell to the goal is long enough.
        if (!achLongWayToGoDone && GridDataContainer.Instance.Grid[myFlatHexPoint].GetPathLength(myFlatHexPoint, PathContainer.Instance.Goal.BuildHexPoint()) >= AchievementManager.Instance.ALongLongWayToGo)
        {
            AchievementManager.Instance.AchievementProgress(AchievementEnum.ALongLongWayToGo);
            achLongWayToGoDone = true;
        }
    }

    public void SendStrippedWaveDataToIndicator(int orderNumber)
    {
        indicator.AddWaveData(Waves.Select(x => new StrippedWaveData
        {
            EnemyType = x.SpawnPattern.EnemyToSpawn,
            WaveStartTime = x.Delay + BuildTimeSeconds,
            IsIndicated = false,
            Order = orderNumber,
            LastEnemyTime = x.SpawnPattern.HowManyEnemiesTotal * x.SpawnPattern.SpawnInterval
        }));
    }

    /// <summary>
    /// Sets all values so the spawner can function.
    /// </summary>
    private void InitialiseSpawnersFromWaves()
    {
        spawnPatterns = new List<EnemySpawnPattern>();
        foreach (Wave wave in Waves)
        {
            // Each wave gets its own copy parented to this spawner, so the prefab's
            // enemiesLeftToSpawn is never changed.
            EnemySpawnPattern spawner = Instantiate(wave.SpawnPattern);
            spawner.transform.parent = transform;
            // The wave's Delay becomes the pattern's start time, counted from the end of the build
            // phase.
            spawner.WaveStartTime = wave.Delay;
            spawnPatterns.Add(spawner);
        }
    }

    /// <summary>
    /// Calls all spawners in the list after the predetermined waiting time.
    /// </summary>
    public void StartSpawning()
    {
        this.TypeSafeInvoke(StartAllSpawnPatterns, BuildTimeSeconds);
    }

    /// <summary>
    /// Opens up all the spawners at once, but that doesn't mean they start simultaneously.
    /// </summary>
    private void StartAllSpawnPatterns()
    {
        foreach (EnemySpawnPattern spawnPattern in spawnPatterns)
        {
            spawnPattern.BeginSpawning(transform.position);
        }
        wavesStarted = true;
        AntidoteAnalyticLogger.Log(AntidoteEventType.BuildPhaseEnded);
    }

    /// <summary>
    /// Checks whether all enemies from all spawners have been spawned. Safe to use. Returns false in the first seconds of the game.
    /// </summary>
    /// <returns>Returns true if all enemies are spawned.</returns>
    public bool AllWavesAreSpawned()
    {
        // False before StartAllSpawnPatterns has run, even though untouched patterns report zero
        // left to spawn.
        return wavesStarted && spawnPatterns.All(spawnPattern => spawnPattern.IsFinishedSpawning());
    }

    private void OnDestroy()
    {
        UpdateStamp.OnPathChanged -= PathChanged;
    }
}
