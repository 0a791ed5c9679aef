/*
 * Fortifies friendly cells around it by raising their maximum health and setting up their walls,
 * and boosts sugar generators next to it. The neighborhood starts as the adjacent cells plus its
 * own cell, and ApplyBuff widens it to a double neighborhood. fortifiedCells and boostedGenerators
 * record who got a bonus, so each bonus is given once and undone in RemoveFortifications.
 * Path-change events fortify cells that appear inside the neighborhood.
 */
using System; 
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Grids;
using Random = UnityEngine.Random;

/// <summary>
/// Basic class for friendly macrophage. Fortifies surrounding cells, redistributes sugar, boosts other friendlies.
/// </summary>
public class M2MacrophageLogic : FriendlyUnit, IDowngradable, IKillable
{

    private List<FlatHexPoint> neighborhood;
    private List<GameObject> fortifiedCells;
    private List<SugarGenerator> boostedGenerators;
    public int SugarProductionAdditive = 2;
    public float SugarIntervalMultiplier = 0.5f;
    public float HealthBuff = 10;
    public AudioEvent BoostSugar;
    private bool boostSugarPlaying = false;

    void Start () 
    {
        IEnumerable<FlatHexPoint> NeighborCells = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(MyFlatHexPoint);
        neighborhood = NeighborCells.ToList();
        // Adds this unit's own cell, looked up from its world position.
        neighborhood.Add(Singleton<GridDataContainer>.Instance.Map[transform.position]);
        OnBuiltSound.PlaySound(transform);
        UpdateStamp.OnNewBuff += NewBuff;
        UpdateStamp.OnPathChanged += UpdateFortified;
        fortifiedCells = new List<GameObject>();
        boostedGenerators = new List<SugarGenerator>();
        // With no THelper nearby the single ring is fortified; otherwise ApplyBuff widens it
        // first.
        if (FriendlyContainer.Instance.GetFriendliesOfTypeInNeighborHood<THelperLogic>(MyFlatHexPoint).Count < 1)
        {
            FortifySurrounding();
        }
        else
        {
            ApplyBuff();
        }
        Singleton<AchievementManager>.Instance.AchievementDoNotFail(AchievementEnum.HoldTheLine);
    }

    void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
    {
        if(neighborhood.Contains(MyFlatHexPoint))
        {
            this.ApplyBuff();
        }
    }

    void ApplyBuff()
    {
        // The neighborhood is replaced by the double neighborhood and is never narrowed back by
        // later buffs.
        neighborhood = GridExtensions.GetDoubleNeighborhood(MyFlatHexPoint);
        neighborhood.Add(MyFlatHexPoint);
        FortifySurrounding();
    }


    public void Kill()
    {      
        // Destroy triggers OnDestroy, which undoes the fortifications.
        Destroy(this.gameObject);
    }

    void RemoveFortifications()
    {
        // Every buff in the lists is undone; destroyed cells are dropped without undoing.
        while (fortifiedCells.Count > 0)
        {
            if (fortifiedCells[0] == null)
            {
                fortifiedCells.RemoveAt(0);
                continue;
            }
            // Each fortified cell loses exactly the HealthBuff it gained, and its walls are reset.
            fortifiedCells[0].GetComponent<HealthSystem>().SetMaxHealth(fortifiedCells[0].GetComponent<HealthSystem>().GetMaxHealth() - HealthBuff);
            fortifiedCells[0].GetComponent<CellWall>().ResetAllWalls();
            fortifiedCells.RemoveAt(0);
        }
        foreach (var generator in boostedGenerators)
        {
            if (generator != null)
            {
                generator.M2BuffRemove(SugarProductionAdditive, SugarIntervalMultiplier);
            }
        }
        boostedGenerators.Clear();
    }

    /// <summary>
    /// Boosts a generator once; false when there is none or it is boosted already.
    /// </summary>
    bool BoostGenerator(SugarGenerator generator)
    {
        if (generator == null || boostedGenerators.Contains(generator))
        {
            return false;
        }
        boostedGenerators.Add(generator);
        generator.M2Buff(SugarProductionAdditive, SugarIntervalMultiplier);
        return true;
    }

    void FortifySurrounding()
    {
        foreach (var item in FriendlyContainer.Instance.GetFriendliesInNeighborhood(neighborhood))
        {
            // Walls are set up again even for cells already fortified, so a widened neighborhood
            // is applied to them too.
            item.GetComponent<CellWall>().SetupWalls(neighborhood);
            // The health bonus is added only on a cell's first fortification.
            if (fortifiedCells.Contains(item)) {
                
                continue;
            } else {
                fortifiedCells.Add(item);
                item.GetComponent<HealthSystem>().SetMaxHealth(item.GetComponent<HealthSystem>().GetMaxHealth() + HealthBuff);
            }
        //At destructon lower the health max
        }
        // Uses the cells next to MyFlatHexPoint, not the stored neighborhood.
        foreach (var item in FriendlyContainer.Instance.GetFriendliesInNeighborhood(MyFlatHexPoint))
        {
            // The sugar boost is given once per generator too, and only to the direct ring around
            // this unit.
            if (BoostGenerator(item.GetComponentInChildren<SugarGenerator>()))
            {
                if(!boostSugarPlaying) {
                    BoostSugar.PlaySound(this.transform);
                    boostSugarPlaying = true;
                }
            }
        }
        boostSugarPlaying = false;
    }

    public void UpdateFortified(FlatHexPoint point)
    {
        // Only path changes inside the stored neighborhood are handled.
        if(neighborhood.Contains(point))
        {
            if(Singleton<GridDataContainer>.Instance.Grid[point].AntidoteObject != null)
            {
                GameObject AntidoteObject = Singleton<GridDataContainer>.Instance.Grid[point].AntidoteObject;
                AntidoteObject.GetComponent<CellWall>().SetupWalls(neighborhood);
                // A cell already fortified keeps its one health bonus on a repeat path change.
                if (!fortifiedCells.Contains(AntidoteObject))
                {
                    fortifiedCells.Add(AntidoteObject);
                    AntidoteObject.GetComponent<HealthSystem>().SetMaxHealth(AntidoteObject.GetComponent<HealthSystem>().GetMaxHealth() + HealthBuff);
                }
                // Here a generator anywhere in the stored neighborhood can be boosted, which may
                // be the double neighborhood.
                if (BoostGenerator(AntidoteObject.GetComponentInChildren<SugarGenerator>()))
                {
                    BoostSugar.PlaySound(transform);
                }
            }
        }
    }

    void OnDestroy()
    {
        RemoveFortifications();

        // Unsubscribes so destroyed units receive no further path or buff events.
        UpdateStamp.OnPathChanged -= UpdateFortified;
        UpdateStamp.OnNewBuff -= NewBuff;
    }

    public void Downgrade()
    {
        // Downgrade then Kill leads to OnDestroy calling RemoveFortifications again. By then both
        // lists are empty, so nothing is undone twice.
        RemoveFortifications();
        this.Kill();
    }
}
