/*
 * Recomputes a fire-rate multiplier for a BCellLogic unit from the antidote units on its
 * neighbouring hex cells. The neighbourhood is fixed at Start from MyUnit.MyFlatHexPoint. The buff
 * is rebuilt at Start and whenever UpdateStamp reports a path change on one of those cells.
 */
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;

public class BCellBuff : MonoBehaviour
{
    public BCellLogic MyUnit;

    [Header("BCell Assignable Buffs: ")]
    public float FireRateBuffFromMyeloidDentriticCell;

    private IEnumerable<FlatHexPoint> neighborhood;

    private List<UnitNames> neighbors;

    private float buffFireRate = 1f;

    private void Start()
    {
        if (MyUnit == null)
        {
            MyUnit = GetComponent<BCellLogic>();
        }

        UpdateStamp.OnPathChanged += HandleOnPathChanged;
        neighborhood = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(MyUnit.MyFlatHexPoint);
        neighbors = new List<UnitNames>();

        UpdateBuffs();
    }

    /// <summary>
    /// The multiplier resets to 1 and is multiplied once per matching neighbour. For example, two
    /// MyeloidDentritic neighbours at 0.8 give 0.64, which goes into BuffedFireInterval.
    /// </summary>
    private void UpdateBuffs()
    {
        UpdateNeighbors();

        buffFireRate = 1f;
        foreach (var n in neighbors)
        {
            UpdateBuffOf(n);
        }

        MyUnit.BuffedFireInterval = buffFireRate;
    }

    private void HandleOnPathChanged(FlatHexPoint p)
    {
        if (neighborhood.Contains(p))
        {
            UpdateBuffs();
        }
    }

    /// <summary>
    /// Neighbours are collected in a list, not a set, so each matching cell counts separately.
    /// </summary>
    private void UpdateNeighbors()
    {
        neighbors.Clear();
        foreach (var fhp in neighborhood)
        {
            var fc = Singleton<GridDataContainer>.Instance.Grid[fhp];
            var antidoteObject = fc.AntidoteObject;

            if (antidoteObject != null)
            {
                neighbors.Add(antidoteObject.GetComponent<CellWall>().CurrentState.Identifier);
            }
        }
    }

    private void UpdateBuffOf(UnitNames n)
    {
        if (n == UnitNames.MyeloidDentritic)
        {
            buffFireRate *= FireRateBuffFromMyeloidDentriticCell;
        }
    }
}
