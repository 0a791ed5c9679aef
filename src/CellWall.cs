/*
 * Hosts a friendly unit on one hex and manages its upgrades, downgrades, buffs and fortified
 * walls. The base state is a Leukocyte shown by this object's own Graphics renderers. Upgrades
 * hide those renderers or morph away the current child, then instantiate the new unit prefab as a
 * child. Each state change copies the new unit's weight onto the floor cell, resets max health and
 * broadcasts a path change so other systems can react. Fortified walls are a separate six-segment
 * child object, and SetupWalls hides the segments shared between adjacent fortified cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AntidoteDamageClassLibrary;
using Gamelogic.Grids;

using UnityEngine;

public class CellWall : FriendlyUnit, IKillable
{
    public delegate void OnUpgradeEventHandler(FriendlyUnit unit);

    [HideInInspector]
    public HealthSystem Health;
    /// <summary>
    /// Upgrade entry for the unit this cell currently hosts; the Leukocyte identifier marks the
    /// bare base cell.
    /// </summary>
    public Upgrade CurrentState;

    public float ConstantPersentageValue;

    public AudioEvent OnCellDeath;
    public AudioEvent OnCannotUpgrade;

    /// <summary>
    /// Set when a second-tier upgrade replaces an upgraded child, and cleared by every downgrade
    /// path.
    /// </summary>
    private bool maxUpgradesReached;

    public bool MaxUpgradesReached { get { return maxUpgradesReached; } }

	public GameObject FortifiedWallsPrefab;
    private GameObject FortifiedWalls;
    private GameObject WallUp;
    private GameObject WallUpRight;
    private GameObject WallDownRight;
    private GameObject WallDown;
    private GameObject WallDownLeft;
    private GameObject WallUpLeft;
    private GameObject tBuffedParticles;

    [HideInInspector]
    public float SpawnTime;

    public bool M2Buffed;

    /// <summary>
    /// Starts with an empty handler, so invoking OnUpgrade needs no null check.
    /// </summary>
    public static event OnUpgradeEventHandler OnUpgrade = (unit) => { };

    public void Start()
    {
        SpawnTime = Time.time;
        // After two seconds, a cell that is still a Leukocyte fails the instant-upgrades
        // achievement.
        this.TypeSafeInvoke(AchInstantUpgrades, 2f);
        Health = gameObject.GetComponent<HealthSystem>();
        UpdateStamp.OnNewBuff += NewBuff;
        ApplyBuff(MyFloorCell.THelperBuff);
        OnBuiltSound.PlaySound(transform);
    }

    private void Awake()
    {
        SpawnTime = Time.time;
    }

    private void AchInstantUpgrades()
    {
        if (CurrentState.Identifier == UnitNames.Leukocyte)
            AchievementManager.Instance.AchievementFailed(AchievementEnum.InstantUpgrades);
    }

    /// <summary>
    /// Returns false without changing state when no IDowngradable child exists or the target is not
    /// in the saved upgrade tree. gainedSugar is written only on success.
    /// </summary>
    public bool TryToDownGradeTo(UnitNames unit, ref float gainedSugar)
    {
        IDowngradable downgradable = gameObject.GetComponentInChildren<IDowngradable>();
        if (downgradable == null)
        {
            Debug.LogWarning("Trying to downgrade to a non downgradable unit");
            return false;
        }
        if (unit == UnitNames.Leukocyte)
        {
            // Going back to the base cell: the child unit is removed and this object's own
            // Graphics renderers are turned back on.
            downgradable.Downgrade();

            foreach (var item in transform.FindChild("Graphics").GetComponentsInChildren<Renderer>())
            {
                item.enabled = true;
            }
            Upgrade newCell = new Upgrade{ Cost = 0, Identifier = UnitNames.Leukocyte, IsLocked = false};
            // Max health is taken from this object's own FriendlyUnit, because the base cell has
            // no child unit.
            UpdateHealth(this.gameObject, UnitNames.Leukocyte);

            // The refund uses the state being left, so it must be computed before CurrentState is
            // replaced. For example, cost 200 with a value of 50 refunds 100.
            gainedSugar = CurrentState.Cost * ConstantPersentageValue / 100;

            CurrentState = newCell;
            // As in Downgrade: the base cell's own weight goes back on the floor and it can be
            // upgraded again.
            MyFloorCell.Weight = Weight;
            maxUpgradesReached = false;
            UpdateStamp.PathChanged(MyFlatHexPoint);
            return true;
        }

        Upgrade upgradeTo = Singleton<UpgradeManager>.Instance.SavedUpgradeTree.Find(x => x.Identifier == unit);

        if (upgradeTo != null)
        {
            downgradable.Downgrade();
            
            // Morphs over a fixed 0.5 seconds, unlike upgrades, which take the morph duration from
            // the new prefab.
            gameObject.AddComponent<UpgradeMorph>().Setup(.5f);
            
            gainedSugar = CurrentState.Cost * ConstantPersentageValue / 100;

            Downgrade(upgradeTo);

            return true;
        }
        
        if (OnCannotUpgrade != null)
        {
            OnCannotUpgrade.PlaySound(this.transform);
        }

        return false;
    }

    public bool TryToUpgradeTo(UnitNames unit)
    {
        // The target is looked up before payment, and its Cost decides whether UseSugar succeeds.
        Upgrade upgradeTo = Singleton<UpgradeManager>.Instance.SavedUpgradeTree.Find(x => x.Identifier == unit);

        if (SugarBank.Instance.UseSugar(upgradeTo.Cost))
        {
            UpgradeNoCost(upgradeTo);
            return true;
        }
        if (OnCannotUpgrade != null)
        {
            OnCannotUpgrade.PlaySound(this.transform);
        }
        Singleton<UISugar>.Instance.ErrorFlash();
        return false;
    }

    public void UpgradeNoCost(Upgrade newCell)
    {
		// Must run before UpgradeCell. It reads the outgoing CurrentState and may add the
		// UpgradeMorph that UpgradeCell checks for.
		HideOldVisuals(newCell);
		UpgradeCell(newCell);
	}

	private void HideOldVisuals(Upgrade newCell)
	{
		// From the base cell, the built-in graphics are hidden. From an upgraded state, the old
		// child is killed through IUpgradable while a morph plays for the new prefab's duration.
		if (CurrentState.Identifier == UnitNames.Leukocyte)
		{
			foreach (var item in transform.FindChild("Graphics").GetComponentsInChildren<Renderer>())
			{
				item.enabled = false;
			}
		}
		else
		{
			var fUnit = gameObject.GetIComponentInChildren<IUpgradable>();
			if (fUnit != null)
			{
				gameObject.AddComponent<UpgradeMorph>().Setup(newCell.Prefab.GetComponent<FriendlyUnit>().MorphDuration);
				fUnit.KillWhenUpgraded();
				maxUpgradesReached = true;
			}
		}
	}

	public void UpgradeCell(Upgrade newCell)
	{
        // Upgrading to anything other than a Monocyte fails the mono-Monocyte achievement.
        if (newCell.Identifier != UnitNames.Monocyte)
        {
            AchievementManager.Instance.AchievementFailed(AchievementEnum.MonoMonocyte);
        }

		GameObject newObj = Instantiate(newCell.Prefab, transform.position, Quaternion.identity);
		FriendlyUnit newUnit = newObj.GetComponent<FriendlyUnit>();
        this.HealthSystem.SetCurrentDamageMaterial(newUnit.DamageMaterial, newUnit.DamageRenderer);
        AntidoteAnalyticLogger.Log(AntidoteEventType.FriendlyUpgraded);

		if (gameObject.GetComponent<UpgradeMorph>() != null)
		{
			// While a morph is running, the new unit starts with its behaviour disabled.
			newObj.GetComponent<FriendlyUnit>().DisableBehaviour = true;
		}

		if (newObj != null)
		{
            // The floor weight must be updated before PathChanged is raised, so listeners see the
            // new unit's weight.
            MyFloorCell.Weight = newObj.GetComponent<FriendlyUnit>().Weight;
			CurrentState = newCell;
			newObj.transform.parent = transform;
			UpdateHealth(newObj, newCell.Identifier);
			UpdateStamp.PathChanged(MyFlatHexPoint);
			// Listeners receive the new child unit, not this cell.
			OnUpgrade(newObj.GetComponent<FriendlyUnit>());
		}
	}

	private void UpdateHealth(GameObject go, UnitNames name)
    {
        // Only the max health is taken from the given object's FriendlyUnit.
        Health.SetMaxHealth(go.GetComponent<FriendlyUnit>().MaxHealth);
    }

    /// <summary>
    /// Works like UpgradeCell without the achievement, the morph check or the OnUpgrade event, and
    /// it also clears maxUpgradesReached.
    /// </summary>
    private void Downgrade(Upgrade newCell)
    {
        GameObject newObj = Instantiate(newCell.Prefab, transform.position, Quaternion.identity);
        FriendlyUnit newUnit = newObj.GetComponent<FriendlyUnit>();
        this.HealthSystem.SetCurrentDamageMaterial(newUnit.DamageMaterial, newUnit.DamageRenderer);
        AntidoteAnalyticLogger.Log(AntidoteEventType.FriendlyDownGraded);
        MyFloorCell.Weight = newObj.GetComponent<FriendlyUnit>().Weight;
        maxUpgradesReached = false;
        CurrentState = newCell;
        newObj.transform.parent = transform;
        UpdateHealth(newObj, newCell.Identifier);
        UpdateStamp.PathChanged(MyFlatHexPoint);
    }

    public void Kill()
    {
        // Reports the lost unit using the current state before the object is destroyed.
        Singleton<ScoreTracker>.Instance.UnitLost(CurrentState);
        OnCellDeath.PlaySound(this.transform);
        
        UpdateStamp.OnNewBuff -= NewBuff;
        Destroy(gameObject);
    }

    private void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
    {
        if (neighborhood.Contains(MyFlatHexPoint))
        {
            // Reads the buff from this hex's current grid cell rather than the event arguments.
            ApplyBuff(GridDataContainer.Instance.Grid[MyFlatHexPoint].THelperBuff);
        }
    }

    private void ApplyBuff(int buffMultiplier)
    {

        // The multiplier drives the achievement threshold and the health boost, but the particles
        // below follow MyFloorCell.THelperBuff.
        if (buffMultiplier >= Singleton<AchievementManager>.Instance.INeedMorePower)
            Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.INeedMorePower);

        var TLeukocytes = FriendlyContainer.Instance.GetFriendliesOfTypeInNeighborHood<THelperLogic>(MyFlatHexPoint);
        foreach (var tLeukocyte in TLeukocytes)
        {
            // Counts the friendlies around each nearby T helper's own hex and awards progress when
            // that count reaches the ImHelping threshold.
            if (FriendlyContainer.Instance.GetFriendliesInNeighborhood(tLeukocyte.GetComponent<CellWall>().MyFlatHexPoint).Count >= Singleton<AchievementManager>.Instance.ImHelping)
                Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.ImHelping);
        }

        Health.UpgradeBoost(buffMultiplier);
        if (MyFloorCell.THelperBuff > 0)
        {
            if (tBuffedParticles != null)
            {
                if (!tBuffedParticles.activeSelf)
                {
                    tBuffedParticles.SetActive(true);
                }
            }
            else
            {
                // On the first buff, the particle template is borrowed from the first nearby T
                // helper; an empty GameObject is created as its template when it has none. The
                // clone is parented here so it moves and dies with the cell.
                var helper = FriendlyContainer.Instance.GetFriendliesOfTypeInNeighborHood<THelperLogic>(MyFlatHexPoint).First().GetComponentInChildren<THelperLogic>();
                if (helper.tBuffedParticles == null)
                {
                    helper.tBuffedParticles = new GameObject();
                }
                tBuffedParticles = Instantiate(helper.tBuffedParticles, transform.position, Quaternion.identity);
                tBuffedParticles.transform.parent = this.transform;
            }
        }
        else if (tBuffedParticles != null)
        {
            tBuffedParticles.SetActive(false);
        }
    }

    public void InstantiateWalls()
    {
        FortifiedWalls = Instantiate(FortifiedWallsPrefab, transform.position, Quaternion.identity);
        // Looks up the six segments by child name, so the prefab must contain children with
        // exactly these names.
        WallUp = FortifiedWalls.transform.FindChild("WallTop").gameObject;
        WallUpRight = FortifiedWalls.transform.FindChild("WallTopRight").gameObject;
        WallDownRight = FortifiedWalls.transform.FindChild("WallBottomRight").gameObject;
        WallDown = FortifiedWalls.transform.FindChild("WallBottom").gameObject;
        WallDownLeft = FortifiedWalls.transform.FindChild("WallBottomLeft").gameObject;
        WallUpLeft = FortifiedWalls.transform.FindChild("WallTopLeft").gameObject;
        FortifiedWalls.SetActive(true);
		FortifiedWalls.transform.parent = this.transform;
    }
    /// <summary>
    /// Joins this cell's walls to adjacent cell walls that are in the given neighbourhood or are
    /// already fortified. For each such neighbour it hides the two segments that face each other,
    /// one on each side. The list includes this hex itself, whose offset (0,0) falls through to the
    /// default case.
    /// </summary>
    public void SetupWalls(List<FlatHexPoint> neighborhood)
    {
        M2Buffed = true;
        if (FortifiedWalls == null)
        {
            InstantiateWalls();
        }
        var midPoint = MyFlatHexPoint;
        var tempNeighborhood = GridDataContainer.Instance.Grid.GetNeighbors(midPoint);
        List<FlatHexPoint> neighborsWithHome = tempNeighborhood.ToList();
        neighborsWithHome.Add(midPoint);
        foreach (var item in neighborsWithHome)
        {
            if (GridDataContainer.Instance.Grid[item].AntidoteObject == null)
            {
                continue;
            }
            CellWall c = GridDataContainer.Instance.Grid[item].AntidoteObject.GetComponent<CellWall>();
            if (c != null)
            {
                if (neighborhood.Contains(item) || c.FortifiedWalls != null)
                {
                    if (c.FortifiedWalls == null)
                    {
                        c.InstantiateWalls();
                    }
                    // Offsets are neighbour minus this hex in grid coordinates. Each of the six
                    // handled pairs removes one facing pair; for example, (1,0) hides this cell's
                    // top-right segment and the neighbour's bottom-left one.
                    int x = item.X - midPoint.X;
                    int y = item.Y - midPoint.Y;
                    switch (x)
                    {
                        case -1:
                            if (y == 0)
                            {
                                WallDownLeft.SetActive(false);
                                c.WallUpRight.SetActive(false);
                            }
                            else if (y == 1)
                            {
                                WallUpLeft.SetActive(false);
                                c.WallDownRight.SetActive(false);
                            }
                            break;
                        case 0:
                            if (y == -1)
                            {
                                WallDown.SetActive(false);
                                c.WallUp.SetActive(false);
                            }
                            else if (y == 1)
                            {
                                WallUp.SetActive(false);
                                c.WallDown.SetActive(false);
                            }
                            break;
                        case 1:
                            if (y == 0)
                            {
                                WallUpRight.SetActive(false);
                                c.WallDownLeft.SetActive(false);
                            }
                            else if (y == -1)
                            {
                                WallDownRight.SetActive(false);
                                c.WallUpLeft.SetActive(false);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            c = null;
        }
    }

    public void ResetAllWalls()
    {
        // Removes all six segments at once. Once destroyed, the field compares equal to null in
        // Unity, so a later SetupWalls builds a fresh set.
        Destroy(FortifiedWalls);
        M2Buffed = false;
    }

    private void OnDestroy()
    {
        if (FortifiedWalls != null)
        {
            // Walls are cleaned up here too, because a cell can be destroyed without going through
            // Kill.
            ResetAllWalls();
        }
        
        UpdateStamp.OnNewBuff -= NewBuff;
    }
}
