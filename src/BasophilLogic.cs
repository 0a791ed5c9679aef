/*
 * Runs a support unit that boosts neighbouring friendly units and removes that boost when it is
 * killed. At start it boosts the current neighbours, then listens for path changes and rechecks
 * when a change hits one of its cached neighbour hexes. Boosting reaches every IBasophilAffectable
 * component under each friendly unit in the neighbourhood and passes this basophil as the source,
 * so the same source can later be removed. It subscribes to two static UpdateStamp events and
 * unsubscribes from both in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Gamelogic.Grids;

public class BasophilLogic : FriendlyUnit, IDowngradable, IKillable
{
    private SugarGenerator sugarGenerator;

    private List<FlatHexPoint> neighborhood;

    // Use this for initialization
    private void Start ()
    {
        OnBuiltSound.PlaySound(this.transform);
        Debug.Log("I'm basophil!");
        UpdateStamp.OnNewBuff += NewBuff;
        ApplyBuff();
        
        sugarGenerator = GetComponent<SugarGenerator>();

        // The generator is only checked and logged here; nothing in this class uses it afterwards.
        if (sugarGenerator == null)
        {
            Debug.LogError(this.gameObject + " needs a SugarGenerator component.", this);
        }


        CheckForBoostableUnits();

        UpdateStamp.OnPathChanged += CheckForBoostableUnits;

        // Neighbour hexes are cached once, because a basophil's position does not change after it
        // is built.
        neighborhood = GridDataContainer.Instance.Grid.GetNeighbors(MyFlatHexPoint).ToList();

    }

    private void CheckForBoostableUnits(FlatHexPoint point)
    {
        // Path changes are broadcast for any hex, so boosts are recomputed only when a
        // neighbouring hex changed.
        if (neighborhood.Contains(point))
        {
            CheckForBoostableUnits();
        }
    }

    public void CheckForBoostableUnits()
    {
        foreach (var friendlyToBoost in FriendlyContainer.Instance.GetFriendliesInNeighborhood(MyFlatHexPoint))
        {
            var boostables = friendlyToBoost.GetIComponentsInChildren<IBasophilAffectable>();

            foreach (var boostable in boostables)
            {
                // The basophil itself is passed so each affected component can track which sources
                // boost it.
                boostable.BeBasophilBoosted(this);
            }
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

    private void OnDestroy()
    {
        UpdateStamp.OnNewBuff -= NewBuff;
        UpdateStamp.OnPathChanged -= CheckForBoostableUnits;
    }

    public void Kill()
    {
        // The singletons may already be gone, for example during teardown, so the un-boost is
        // skipped and only the object is destroyed.
        if (FriendlyContainer.Instance != null && GridDataContainer.Instance != null)
        {
            foreach (var unit in FriendlyContainer.Instance.GetFriendliesInNeighborhood(MyFlatHexPoint))
            {
                foreach (IBasophilAffectable boostable in unit.GetIComponentsInChildren<IBasophilAffectable>())
                {
                    boostable.StopBeingBasophilBoosted(this);
                }
            }
        }
        Destroy(this.gameObject);
    }

    public void Downgrade()
    {
        Kill();
    }
}
