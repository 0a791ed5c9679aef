/*
 * Keeps one lazily created list of friendly units and answers queries about it for callers. The
 * neighborhood queries walk hex positions around a grid point: one ring comes from the grid's
 * GetNeighbors and two rings from GetDoubleNeighborhood. Each position is matched against every
 * unit's MyFlatHexPoint, and the typed variants first filter units by a component of type T on the
 * unit or its children. Other queries return infected units, find the unit nearest a grid point in
 * world space, and sell the unit on a cell by refunding its cost and killing it. Units are added
 * and removed by other code.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;

public class FriendlyContainer
{
    /// <summary>
    /// Set on the first read of Instance and reused after that, with no locking.
    /// </summary>
    static FriendlyContainer instance;

    public static FriendlyContainer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FriendlyContainer();
            }
            return instance;
        }
    }

    List<FriendlyUnit> friendlies;
    /// <summary>
    /// Creates the list on first read; the members below read it through this getter or check
    /// the field for null first.
    /// </summary>
    public List<FriendlyUnit> Friendlies { get { return friendlies = friendlies ?? new List<FriendlyUnit>(); } }

    public List<GameObject> GetFriendliesInNeighborhood(FlatHexPoint point)
    {
        IEnumerable neighborPositions = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(point);

        return GetFriendliesInNeighborhood(neighborPositions);
    }

    public List<GameObject> GetFriendliesInNeighborhood(IEnumerable neighborhood)
    {
        List<GameObject> friendliesInNeighborhood = new List<GameObject>();

        // Each element is cast to FlatHexPoint, so an element of another type throws. All units on
        // a point are added, and a point listed twice adds its units twice.
        foreach (FlatHexPoint p in neighborhood)
        {
            var search = from x in Friendlies where x.MyFlatHexPoint == p select x.gameObject;

            if (search != null)
            {
                friendliesInNeighborhood.AddRange(search);
            }
        }

        return friendliesInNeighborhood;
    }

    public List<GameObject> GetFriendliesInDoubleNeighborhood(FlatHexPoint point)
    {
        IEnumerable doubleNeighborPositions = point.GetDoubleNeighborhood();

        return GetFriendliesInNeighborhood(doubleNeighborPositions);
    }

    #region Friendly getters by class
    public List<GameObject> GetFriendliesOfTypeInNeighborHood<T>(FlatHexPoint point) where T : FriendlyUnit
    {
        // If the list was never created, this returns an empty list without creating it. Null
        // entries are skipped here but not in the double-neighborhood variant.
        if (friendlies == null) return new List<GameObject>();

        List<FriendlyUnit> friendliesOfType = friendlies.Where(x => x != null && x.GetComponentInChildren<T>() != null).ToList(); // these components are on children, not the main object

        IEnumerable neighborPositions = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(point);

        List<FriendlyUnit> friendliesInNeighborhood = new List<FriendlyUnit>();

        foreach (FlatHexPoint p in neighborPositions)
        {
            IEnumerable<FriendlyUnit> search = friendliesOfType.Where(x => x.MyFlatHexPoint == p);

            if (search != null)
            {
                friendliesInNeighborhood.AddRange(search);
            }
        }

        // Results are grouped by neighbor position in the grid's order, and keep list order within
        // each position.
        return friendliesInNeighborhood.Select(x => x.gameObject).ToList();
    }

    public List<GameObject> GetFriendliesOfTypeInDoubleNeighborHood<T>(FlatHexPoint point) where T : FriendlyUnit
    {
        List<FriendlyUnit> friendliesOfType = Friendlies.Where(x => x.GetComponentInChildren<T>() != null).ToList(); // these components are on children, not the main object

        IEnumerable doubleNeighborPositions = point.GetDoubleNeighborhood();

        List<FriendlyUnit> friendliesInNeighborhood = new List<FriendlyUnit>();

        foreach (FlatHexPoint p in doubleNeighborPositions)
        {
            IEnumerable<FriendlyUnit> search = friendliesOfType.Where(x => x.MyFlatHexPoint == p);

            if (search != null)
            {
                friendliesInNeighborhood.AddRange(search);
            }
        }

        return friendliesInNeighborhood.Select(x => x.gameObject).ToList();
    }

    public List<FriendlyUnit> GetInfectedFriendlies()
    {
        // Looks for Infection only on the unit's own object, while the typed filters also search
        // children.
        return Friendlies.Where(x => x.gameObject.GetComponent<Infection>() != null).ToList();
    }

    public GameObject CalculateClosestFriendly(List<FriendlyUnit> friendliesToCheck, FlatHexPoint myPosition)
    {
        // The closestFriendly == null test makes the first unit win even though this starts at 0.
        // After that, only a strictly smaller distance replaces it, so with distances 3, 1, 1 the
        // second unit is returned. An empty list returns null.
        float closestDistance = 0;
        GameObject closestFriendly = null;

        foreach (FriendlyUnit f in friendliesToCheck)
        {
            float distance = Vector3.Distance(f.transform.position.V3toV2(), Singleton<GridDataContainer>.Instance.Map[myPosition].V3toV2());

            if (distance < closestDistance || closestFriendly == null)
            {
                closestDistance = distance;
                closestFriendly = f.gameObject;
            }
        }

        return closestFriendly;
    }
    #endregion

    public int SellFriendlyUnit(FlatHexPoint position)
    {
        // Only the first unit on the position is sold.
        FriendlyUnit f = Friendlies.FirstOrDefault(x => x.MyFlatHexPoint == position);

        if (f != null)
        {
            // The refund is the full Cost of the CellWall's current state, so the unit's root
            // object must carry a CellWall. The refund and splat read the unit before it is
            // killed.
            int costOfRemovedUnit = f.GetComponent<CellWall>().CurrentState.Cost;

            SugarBank.Instance.AddSugar(costOfRemovedUnit);

            Singleton<SplatManager>.Instance.ShowSplat(SplatType.SugarRefunded, f.transform.position, costOfRemovedUnit);

            f.GetComponent<HealthSystem>().InstakillFriendly();

            return costOfRemovedUnit;
        }

        // 0 signals that no unit stands on the position.
        return 0;
    }

    // for upgrades
    public List<GameObject> GetFriendliesOfType<T>() where T : FriendlyUnit
    {
        List<FriendlyUnit> friendliesOfType = Friendlies.Where(x => x.GetComponentInChildren<T>() != null).ToList(); // these components are on children, not the main object

        return friendliesOfType.Select(x => x.gameObject).ToList();
    }
}
