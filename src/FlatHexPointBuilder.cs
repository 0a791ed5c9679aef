/*
 * Holds serializable integer x and y coordinates and turns them into a FlatHexPoint when asked.
 */
using System;
using AntidoteServer.Responses;
using UnityEngine;

[Serializable]
public class FlatHexPointBuilder
{
    public int x;
    public int y;

    public Gamelogic.Grids.FlatHexPoint BuildHexPoint()
    {
        return new Gamelogic.Grids.FlatHexPoint(this.x, this.y);
    }
}
