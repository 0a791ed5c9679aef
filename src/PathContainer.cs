/*
 * A singleton that chooses a mover's next grid cell toward the Goal cell. It returns the current
 * cell to hold in place when the next cell is being built on, or when that cell is occupied and
 * moveIntoCell is false.
 */
using Gamelogic.Grids;
using UnityEngine;

public class PathContainer : Singleton<PathContainer>
{
    public FlatHexPointBuilder Goal;

    public FlatHexPoint GetNextStepInPath (FlatHexPoint currentCell, out bool waitingForPath,
		bool moveIntoCell, ref FlatHexPoint toBeNextCell)
    {
		FlatHexPoint output = Singleton<GridDataContainer>.Instance.Grid [currentCell].GetNextPathPoint (currentCell, Goal.BuildHexPoint());

        if (Singleton<GridDataContainer>.Instance.Grid[output].IsBeingBuiltOn)
        {
            waitingForPath = false;
            toBeNextCell = output;
            return currentCell;
        }

        if (Singleton<GridDataContainer>.Instance.Grid [output].AntidoteObject != null)
        {
			if (moveIntoCell)
            {
				waitingForPath = false;
				toBeNextCell = output;
				return output;
			} 
            else
            {
				// Only this case reports waiting; the building case also holds but returns false.
				waitingForPath = true;
				toBeNextCell = output;
				return currentCell;
			}
		} 
        else
        {
			// toBeNextCell keeps the caller's value on this path.
			waitingForPath = false;
			return output;
		}
	}
}
