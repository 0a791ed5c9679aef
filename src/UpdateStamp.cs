/*
 * Keeps a global counter that rises on every path change. A caller saves CurrentUpdateStamp next
 * to a computed path cost and later passes it to IsPathChanged, which returns true once any change
 * has happened since. Two static events broadcast path changes and new buffs. Each starts as an
 * empty delegate, so raising it needs no null check.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Gamelogic.Grids;


/// <summary>
/// Global register of path changes for implementing delayed
/// path cost computations
/// </summary>
public static class UpdateStamp 
{   
    public delegate void PathChangedDelegate(FlatHexPoint point);
    public static event PathChangedDelegate OnPathChanged = delegate {};

    public delegate void NewBuffDelegate(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood);
    public static event NewBuffDelegate OnNewBuff = delegate {};                                              

    [HideInInspector]
    public static int CurrentUpdateStamp 
    {
        get
        {
            return currentUpdateStamp;
        }
    }

    private static int currentUpdateStamp = 0;

    public static void PathChanged(FlatHexPoint point)
    {
        // The increment happens before handlers run, so a handler reading CurrentUpdateStamp
        // already sees the new value. For example, a cost saved at stamp 3 is stale after one
        // change, because IsPathChanged(3) compares against 4.
        currentUpdateStamp++;
        OnPathChanged(point);
    }

    public static bool IsPathChanged(int stamp)
    {
        return stamp != currentUpdateStamp;
    }

    public static void Initialize()
    {
        currentUpdateStamp = 0;
        // Reassigning an empty delegate drops every subscriber, so listeners must subscribe again
        // after Initialize.
        OnPathChanged = delegate {};
        OnNewBuff = delegate {};
    }

    public static void NewBuff(FlatHexPoint point, IEnumerable<FlatHexPoint> neighborhood)
    {       
        OnNewBuff(point, neighborhood);
    }

    public static void ClearOnNewBuff()
    {
        OnNewBuff = delegate {};
    }

}
