/*
 * Fills the level-won menu with the score, best score, time and score breakdown from ScoreTracker
 * and ScoreDataManager, and saves the score when it beats the stored best for the last loaded
 * level. It also shows or hides the bonus explanation and moves on to the next level, opening the
 * no-more-charges menu when a charge cannot be used.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameWonMenuController : BaseMenuController
{
    public Text ScoreBest;
    public Text ScoreCurrent;
    public Text ScoreBreakdown;
    public Text TimeTaken;
    public GameObject BonusExplanation;
    public GameObject NoMoreChargeMenu;

    public void RefreshContent()
    {
        var comingSoon = "\nGlobal Best: \nComing Soon...";
        // The score is floored before comparing, and the comparison is strict: score 1234.7 counts
        // as 1234, so it beats a best of 1200, while a score equal to the best is not a record.
        if (Mathf.FloorToInt(ScoreTracker.Instance.Score) >
            ScoreDataManager.Instance.BestScore(GameManager.Instance.LastLoadedLevel))
        {
            //New high score
            ScoreCurrent.text = "New Record! \n" +
                                ScoreTracker.Instance.Score;
            // The previous best is read before SaveScore runs below, so this text shows the old
            // record rather than the new one.
            ScoreBest.text = "Previous best: \n" +
                             ScoreDataManager.Instance.BestScore(GameManager.Instance.LastLoadedLevel) +
                             comingSoon;
            ScoreDataManager.Instance.SaveScore(GameManager.Instance.LastLoadedLevel);
        }
        else
        {
            // The current score is printed unfloored, as its default string form, on both the
            // record and non-record paths.
            ScoreCurrent.text = "Score:\n" + ScoreTracker.Instance.Score;
            ScoreBest.text = "Best Score: \n" +
                             ScoreDataManager.Instance.BestScore(GameManager.Instance.LastLoadedLevel) +
                             comingSoon;
        }

        // The int cast truncates, so 59.9 seconds is shown as "Time 59 seconds".
        TimeTaken.text = "Time " +
                         (int) ScoreTracker.Instance.LevelDuration + " seconds";
        ScoreBreakdown.text = "Enemies dissolved................. " +
                              ScoreTracker.Instance.EnemiesKilled +
                              "\nEnemies base value............... " + ScoreTracker.Instance.EnemyScore +
                              "\nEffective bonuses................. " + ScoreTracker.Instance.EffectiveScore +
                              "\nFriendly cells lost penalty... " + ScoreTracker.Instance.FriendlyDeathPenalty;
    }

    /// <summary>
    /// Show/hide the bonus explanation textbox
    /// </summary>
    public void ToggleBonusExplanation()
    {
        // The toggle reads activeInHierarchy, so while a parent is inactive every call sets the
        // object active instead of flipping it.
        BonusExplanation.SetActive(!BonusExplanation.activeInHierarchy);
    }

    public void OnPlayNextLevel()
    {
        // When charges are disabled, no charge is spent. Otherwise TryToUseCharge is expected to
        // spend the next level's cost only when it returns true.
        if (ChargeManager.Instance.Disabled || ChargeManager.Instance.TryToUseCharge(
                LevelManager.Instance.GetNextLevel().Data.Cost))
        {
            GameManager.Instance.GamePaused = false;
            LevelManager.Instance.PlayNextLevel();
        }
        else
        {
            NoMoreChargeMenu.SetActive(true);
        }
    }
}
