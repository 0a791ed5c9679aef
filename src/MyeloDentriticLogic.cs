/*
 * Runs a holding unit that grabs one nearby enemy at a time with its nearest tentacle and parks it
 * on a holder bone, where another unit can take it through OfferedEnemyGrabbed. The target field
 * stays set from the grab until that handoff or Kill, and FixedUpdate looks for a new enemy only
 * while it is null and the Grabber is idle. An enemy just handed off cannot be grabbed again until
 * a game-time cooldown expires. Once per second it also rebalances neutrophils among the stations
 * in its double neighborhood, moving one at a time from the most overfilled station to the least
 * filled.
 */
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;

[RequireComponent(typeof(Grabber))]
public class MyeloDentriticLogic : FriendlyUnit, IBasophilAffectable, IDowngradable, IKillable
{
    public List<Transform> Tentacles;

    [SerializeField]
    private Transform holderBone;

    //Tentacle movement
    private Enemy target;
    private Grabber grabber;
    private List<GameObject> neutrophilStationsInRange;
    /// <summary>
    /// Seconds of game time between neutrophil rebalancing passes.
    /// </summary>
    private readonly float balanceInterval = 1f;
    private ObdeliaTimer balanceNeutrophilStationsTimer;
    public float NeutrophilBalancingSpeed = 1f;
    /// <summary>
    /// Enemy most recently grabbed; together with lastgrabbedenemyTimer it blocks grabbing that
    /// same enemy again right after handing it off.
    /// </summary>
    private Enemy lastGrabbedEnemy;
    public float LastGrabbedDuration = 5f;
    private ObdeliaTimer lastgrabbedenemyTimer;
    private Transform targetPreviousParent;
    private bool isBasophilBoosted;
    private bool STAHP;
    private GameObject RemoveFromList;

    private void Start()
    {
        // Overrides any value set in the inspector, so the cooldown is always five seconds.
        LastGrabbedDuration = 5f;
        lastgrabbedenemyTimer = ObdeliaTimer.StartGametimeTimer(LastGrabbedDuration);
        lastGrabbedEnemy = null;
        neutrophilStationsInRange = new List<GameObject>();
        grabber = GetComponent<Grabber>();
        OnBuiltSound.PlaySound(transform);

        UpdateStamp.OnNewBuff += NewBuff;
        ApplyBuff();

        balanceNeutrophilStationsTimer = ObdeliaTimer.StartGametimeTimer(balanceInterval);
        // Stations are searched only here; stations that appear later are added through
        // AddNeutrophilStationInRange.
        FindNeutrophilStationsInRange();

        if (Tentacles == null || Tentacles.Count == 0)
        {
            // Fallback: every child transform whose object name contains "Tentacle".
            Tentacles =
                GetComponentsInChildren<Transform>().Where(x => x.gameObject.name.Contains("Tentacle")).ToList();
        }

        Singleton<AchievementManager>.Instance.AchievementDoNotFail(AchievementEnum.ThisIsAHoldup);
    }

    private void FixedUpdate()
    {
        if (DisableBehaviour)
            return;

        if (target == null)
        {
            if (!grabber.Busy)
            {
                if (isBasophilBoosted)
                {
                    var enemy = EnemyContainer.Instance.GetEnemyInNeighborhoodPrioritizeAntibodyButExclude(new[] { typeof(Allergen) }, MyFlatHexPoint);
                    target = enemy != null && enemy.TypeName != EnemyUnitNames.Gefilus ? enemy : null;
                }
                else
				{
					target = EnemyContainer.Instance.GetEnemyInNeighborhoodPrioritizeAntibody(MyFlatHexPoint);
				}

                // Same enemy as the last one held: skip it until the cooldown started in
                // OfferedEnemyGrabbed runs out.
                if (lastGrabbedEnemy != null && lastGrabbedEnemy == target)
                {
                    if (!lastgrabbedenemyTimer.TimerHasExpired)
                    {
                        target = null;
                    }
                }

                if (target != null)
                {
                    // Sorting by descending squared distance and taking the last entry picks the
                    // tentacle nearest the target's hex cell as the grabbing arm.
                    grabber.MyArm = Tentacles
                        .OrderByDescending(
                            x => Vector3.SqrMagnitude(x.transform.position - Singleton<GridDataContainer>.Instance.Map[target.MyFlatHexPoint]))
                        .Last().gameObject;
                    grabber.Grab(target, OfferEnemy);
                    lastGrabbedEnemy = target;
                    target.Holder = this;
                    // Counts how often this enemy has been grabbed; the achievement advances only
                    // on the grab that makes the count exactly equal the threshold.
                    target.AchHotPotato++;
                    if (target.AchHotPotato == Singleton<AchievementManager>.Instance.HotPotato)
                    {
                        Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.HotPotato);
                    }
                }
            }
        }
        // Runs whether or not a grab happened this step, and the timer is restarted after each
        // pass.
        if (balanceNeutrophilStationsTimer.TimerHasExpired)
        {
            BalanceNeutrophilStations();
            balanceNeutrophilStationsTimer = ObdeliaTimer.StartGametimeTimer(balanceInterval);
        }
    }

    private void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
    {
        if (neighborhood.Contains(MyFlatHexPoint))
        {
            ApplyBuff();
        }
    }

    private void ApplyBuff()
    {
    }

    public void OfferedEnemyGrabbed()
    {
        // The regrab cooldown starts at handoff, not at the grab.
        lastgrabbedenemyTimer = ObdeliaTimer.StartGametimeTimer(LastGrabbedDuration);
        // Restores the parent saved in OfferEnemy before the Grabber lets go.
        target.transform.parent = targetPreviousParent;
        target.transform.rotation = Quaternion.identity;
        grabber.ReleaseTarget(true);
        // Clearing target lets FixedUpdate look for a new enemy.
        target = null;
    }

    private void OfferEnemy()
    {
        // Grab callback; it does nothing if the target was cleared in the meantime.
        if (target == null)
        {
            return;
        }
        target.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
        // Saved so that OfferedEnemyGrabbed and Kill can put the enemy back under its earlier
        // parent.
        targetPreviousParent = target.transform.parent;
        target.transform.parent = holderBone;
        target.gameObject.transform.position = transform.parent.position + transform.parent.up*0.8f;
        target.IsReserved = false;
    }

    public void AddNeutrophilStationInRange(GameObject neutrophilStation)
    {
        neutrophilStationsInRange.Add(neutrophilStation);
    }

    private void BalanceNeutrophilStations()
    {
        // Drops destroyed stations first, then any object without a NeutrophilStationLogic child,
        // so the lookups below always find the component.
        neutrophilStationsInRange.RemoveAll(x => x == null);
        neutrophilStationsInRange.RemoveAll(x => x.GetComponentInChildren<NeutrophilStationLogic>() == null);
        // With zero or one station there is nothing to move between.
        if (neutrophilStationsInRange.Count <= 1)
        {
            return;
        }
        GameObject max = null;
        GameObject min = null;

        // A station's surplus is its active neutrophils minus MaxCount. max ends with the largest
        // surplus and min with the smallest, and the strict comparisons keep the earlier station
        // on ties.
        foreach (var station in neutrophilStationsInRange)
        {
            if (max != null)
            {
                if (
                    station.GetComponentInChildren<NeutrophilStationLogic>().CurrentlyActiveNeutrophils.Count -
                    station.GetComponentInChildren<NeutrophilStationLogic>().MaxCount >
                    max.GetComponentInChildren<NeutrophilStationLogic>().CurrentlyActiveNeutrophils.Count -
                    max.GetComponentInChildren<NeutrophilStationLogic>().MaxCount)
                {
                    max = station;
                }
            }
            else
            {
                max = station;
            }
            if (min != null)
            {
                {
                    if (
                        station.GetComponentInChildren<NeutrophilStationLogic>().CurrentlyActiveNeutrophils.Count -
                        station.GetComponentInChildren<NeutrophilStationLogic>().MaxCount <
                        min.GetComponentInChildren<NeutrophilStationLogic>().CurrentlyActiveNeutrophils.Count -
                        min.GetComponentInChildren<NeutrophilStationLogic>().MaxCount)
                    {
                        min = station;
                    }
                }
            }
            else
            {
                min = station;
            }
        }
        // Moves a neutrophil only when the gap is at least two, so a move cannot just swap the
        // imbalance. Example: surpluses 1 and -3 give 0 > -3, so one moves; surpluses 0 and -1
        // give -1 > -1, which is false, so none moves. When all surpluses are equal, max and min
        // are the same first station.
        if (max != min && max.GetComponentInChildren<NeutrophilStationLogic>().CurrentlyActiveNeutrophils.Count - 1 - max.GetComponentInChildren<NeutrophilStationLogic>().MaxCount > min.GetComponentInChildren<NeutrophilStationLogic>().CurrentlyActiveNeutrophils.Count - min.GetComponentInChildren<NeutrophilStationLogic>().MaxCount)
        {
            var neutrophilToSwitch = max.GetComponentInChildren<NeutrophilStationLogic>().CurrentlyActiveNeutrophils.First().GetComponentInChildren<NeutrophilLogic>();
            // The first active neutrophil of the fullest station is sent to the emptiest one, with
            // this unit's object and the balancing speed passed along.
            neutrophilToSwitch.SwitchStations(min, gameObject, NeutrophilBalancingSpeed);
        }
    }

    private void FindNeutrophilStationsInRange()
    {
        var neutrophilStations = FriendlyContainer.Instance.GetFriendliesOfType<NeutrophilStationLogic>();
        var neighbors = MyFlatHexPoint.GetDoubleNeighborhood();
        foreach (var station in neutrophilStations)
        {
            // A station counts when the hex cell under its position lies in this unit's double
            // neighborhood.
            if (neighbors.Contains(Singleton<GridDataContainer>.Instance.Map[station.transform.position]))
            {
                neutrophilStationsInRange.Add(station);
            }
        }
    }

    public void Kill()
    {
        UpdateStamp.OnNewBuff -= NewBuff;
        if (target != null)
        {
            // A held enemy is dropped at this unit's position at ground height (y = 0), and its
            // earlier parent and upright rotation are restored before release.
            var posCache = transform.position;
            posCache.y = 0;
            target.transform.position = posCache;
            target.transform.parent = targetPreviousParent;
            target.transform.rotation = Quaternion.identity;
            grabber.ReleaseTarget(true);
        }

        Destroy(gameObject);
    }

    public void Downgrade()
    {
        Kill();
    }


    public void BeBasophilBoosted(BasophilLogic sender)
    {
        isBasophilBoosted = true;
    }

    public void StopBeingBasophilBoosted(BasophilLogic sender)
    {
        isBasophilBoosted = false;
    }

}
