using Persistence;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// This class handles the score saving
/// </summary>
public class ScoreDataManager : Singleton<ScoreDataManager>
{
    /// <summary>
    /// A static access to the last best score the player received on this level, without the need to instantiate this class
    /// </summary>
    /// <param name="sceneName">The name of the scene, to compare relevant scores</param>
    /// <returns>Returns the last best score for a level of a given scene, -1 if there is no score for that level</returns>
    public static int BestScoreStatic(string sceneName)
    {
        // Returns null when no level has this Id, so the caller gets -1 and any real score of zero
        // or more beats it.
        var lvlData = AntidoteData.Instance.LevelData.Levels.Find(x => x.Id == sceneName);
        return lvlData?.Score ?? -1;
    }

    /// <summary>
    /// Gets the last best score the player received on this level.
    /// </summary>
    /// <param name="sceneName">The name of the scene, to compare relevant scores</param>
    /// <returns>Returns the last best score for a level of a given scene, -1 if there is no score for that level</returns>
    public int BestScore(string sceneName)
    {
        return BestScoreStatic(sceneName);
    }

    /// <summary>
    /// Saves the given score in persistence when it is greater than the level's recorded best.
    /// </summary>
    /// <param name="sceneName">The name of the scene, to store in the relevant XML doc.</param>
    /// <returns>Returns true if the score was saved (larger than previous value) otherwise it returns false.</returns>
    public bool SaveScore(string sceneName)
    {
        // The stored best is compared with the raw running score, not CalculateFinalScore, so the
        // health scaling plays no part in what gets saved.
        if (BestScore(sceneName) < ScoreTracker.Instance.Score)
        {
            // Find only returns null when no level has this Id. In that case BestScore is -1, so a
            // score above -1 gets here with nothing to save it to, and is not saved.
            var lvlData = AntidoteData.Instance.LevelData.Levels.Find(x => x.Id == sceneName);
            if (lvlData == null)
            {
                return false;
            }
            // Score is already an int, so FloorToInt only converts it back from float and does not
            // change the value.
            lvlData.Score = Mathf.FloorToInt(ScoreTracker.instance.Score);
            return true;
        }
        return false;
    }
}
