/*
 * A process-wide singleton that tracks the level's spawners and decides when the level ends.
 * StartBuildPhase logs, requests level drops from the server and sends each spawner its wave
 * index. The server callback FinishBuildPhase then resets containers, sugar, music, loadout, drops
 * and effects, spawns prebuilt units and starts the spawners. DoUpdate, while in the gameplay
 * screen, lets the GameEndManager try to end the game, and WinGame or LoseGame end the level once
 * through the IsGameOver flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AntidoteServer.Responses;
using GameEndConditions;

public sealed class CurrentLevelStateManager
{
    private static readonly CurrentLevelStateManager instance = new CurrentLevelStateManager ();

    /// <summary>
    /// Filled by RegisterSpawner and emptied only by ClearSpawners or by FinishBuildPhase removing
    /// destroyed entries.
    /// </summary>
    private List<Spawner> spawners = new List<Spawner>();
    private GameEndManager gameEndManager = new GameEndManager();

    public static event GameWonHandler  OnGameWon;
    public static event GameLostHandler OnGameLost;

    public delegate void GameWonHandler();

    public delegate void GameLostHandler();

    private bool buildPhase = false;

    // Explicit static constructor to tell C# compiler
    // not to mark type as beforefieldinit
    static CurrentLevelStateManager ()
    {
    }

    static public CurrentLevelStateManager Instance{
        get{
            return instance;
        }
    }

    CurrentLevelStateManager ()
    {
        // Registers one lose and one win condition that DoUpdate later evaluates through
        // TryToEndGame.
        gameEndManager.AddCondition(new NormalLoseCondition(ConditionType.Lose, 0));
        gameEndManager.AddCondition(new NormalWinCondition(ConditionType.Win, 3));
    }
        
    public int EnemySpawnCountInLevel
    {
        // Totals across all registered spawners; an empty list sums to 0.
        get{ return this.spawners.Select(i=>i.TotalEnemyCount).Sum();}
    }

    public int EnemySpawnsLeftInLevel
    {
        get{ return this.spawners.Select(i=>i.EnemyCountLeft).Sum();}
    }

    public List<Spawner> Spawners
    {
        get{ return this.spawners;}
    }

    public bool IsGameOver { get; set; }

    public string WinLoseConditionState()
    {
        return gameEndManager.ToString ();
    }

    public void DoUpdate()
    {
        if (Singleton<GameManager>.Instance.CurrentGameState != GameDefines.GameState.GameplayScreen)
        {
            UnityEngine.Debug.LogError("Didn't expect WorldManage to be called in not-gameplay mode");
            return;
        }

        // A missing or empty spawner list is only logged; the end conditions are still tried.
        if (spawners == null || spawners.Count < 1)
        {
            UnityEngine.Debug.LogError("I can't find any spawners. Help!");
        }

        if (!this.IsGameOver)
        {
            gameEndManager.TryToEndGame ();
        }
    }

    public void WinGame()
    {
        // Guards against a second ending: once WinGame or LoseGame has run, later calls do
        // nothing.
        if (IsGameOver)
        {
            return;
        }

        // GameOver sets IsGameOver before the handlers run, so a handler that calls WinGame or
        // LoseGame returns at once.
        this.GameOver ();

        Singleton<LevelManager>.Instance.MarkLevelWon(Singleton<GameManager>.Instance.LastLoadedLevel);

        if (OnGameWon != null)
        {
            OnGameWon ();
        }

        Singleton<MenuController>.Instance.ActivateGameWonMenu();

        // Sugartooth progresses when the bank holds at least 1000 sugar at the win; for example,
        // 1000 counts and 999 does not.
        if(SugarBank.Instance.GetSugarAmount() >= 1000)
        {
            Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.Sugartooth);
        }
        Singleton<AchievementManager>.Instance.CheckEndOfLevel();
    }

    public bool IsAllWavesSpawned()
    {
        // Returns true for an empty list, since no spawner can report unfinished waves.
        foreach (var spawner in spawners)
        {
            if(!spawner.AllWavesAreSpawned())
            {
                return false;
            }
        }
        return true;
    }

    public void LoseGame()
    {
        if (IsGameOver)
        {
            return;
        }

        this.GameOver ();

        if (OnGameLost != null)
        {
            OnGameLost ();
        }

        Singleton<MenuController>.Instance.ActivateGameLostMenu();
    }

    private void GameOver()
    {
        this.IsGameOver = true;

        Singleton<Effects.Levels.LevelEffectsManager>.Instance.RemoveLevelEffects();
        Singleton<InventoryManager>.Instance.DisableLoadout();
        Singleton<DropManager>.Instance.CollectItemDrops();
    }

    public void StartBuildPhase()
    {
        AntidoteAnalyticLogger.Log(AntidoteEventType.BuildPhaseStarted);
        // The rest of the setup waits for the drop list, because FinishBuildPhase runs as the
        // server callback.
        Singleton<ServerManager>.Instance.GetLevelDrops(FinishBuildPhase);

        // Highest z comes first: spawners at z 10, 5 and 2 get indices 1, 2 and 3.
        var orderedSpawners = spawners.OrderByDescending(x => x.gameObject.transform.position.z).ToList();

        foreach (var spawner in orderedSpawners)
        {
            // NOTE: orderedSpawners.IndexOf(spawner) is the actual wave index of the spawner in the level, if we have several!
            spawner.SendStrippedWaveDataToIndicator(orderedSpawners.IndexOf(spawner) + 1);
        }
    }

    private void FinishBuildPhase(DropListResponse response)
    {
        UpdateStamp.Initialize();

        // Unity's null comparison also matches spawners whose objects were destroyed, so stale
        // entries are dropped before StartSpawners.
        spawners.RemoveAll(spawner => spawner == null);

        FriendlyContainer.Instance.Friendlies.Clear();
        EnemyContainer.Instance.Enemies.Clear();
        EnemyContainer.Instance.Infections.Clear();
        SugarBank.Instance.SetSugarAmountToDefault();

        // Play game music
        Singleton<MusicManager>.Instance.PlayInGameMusic(
            Singleton<LevelManager>.Instance.CurrentlySelectedLevel.Data.Theme,
            Singleton<LevelManager>.Instance.CurrentlySelectedLevel.Data.ThemeDelay);
        Singleton<MenuController>.Instance.UpdateMuteToggleVisualizers();

        // Reload upgrades
        Singleton<InventoryManager>.Instance.ReloadLoadout();

        // Items (drops and power-ups)
        Singleton<DropManager>.Instance.RemoveItemDrops();
        // Old drops are removed before the server's list for this level is registered.
        Singleton<DropManager>.Instance.RegisterItemDrops(response.Drops);

        // Effects
        Singleton<Effects.Levels.LevelEffectsManager>.Instance.ActivateLevelEffects();

        BCellLogic.WipeStaticData();

        var preBuiltUnits = this.GetPreBuiltUnits ();
        foreach (var preBuiltUnit in preBuiltUnits) 
        {
            preBuiltUnit.ComeIntoExistence ();
        }

        this.StartSpawners ();

        // Cleared last, so after a previous ending DoUpdate resumes testing end conditions only
        // once setup is done.
        this.IsGameOver = false;
    }

    private PreBuiltUnit[] GetPreBuiltUnits()
    {
        return UnityEngine.Object.FindObjectsOfType<PreBuiltUnit>();
    }

    public void RegisterSpawner(Spawner spawner)
    {
        this.spawners.Add(spawner);
    }

    public Spawner GetSpawner()
    {
        // Integer Random.Range excludes the maximum, so each registered index is equally likely;
        // with no spawners the index is 0 and the list indexer throws.
        int index = UnityEngine.Random.Range(0, this.spawners.Count);

        return this.GetSpawner(index);
    }

    public Spawner GetSpawner(int index)
    {
        return this.spawners[index];
    }

    private void StartSpawners()
    {
        foreach (var spawner in this.spawners) 
        {
            spawner.StartSpawning ();
        }
    }

    public void ClearSpawners()
    {
        this.spawners.Clear ();
    }
}
