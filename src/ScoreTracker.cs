using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Keeps track of the player's score in the current level scene, it destroys itself when it loads
/// and persistently remembers the score after the scene has finished. Use ScoreDataManager to get the right score if so required.
/// </summary>
public class ScoreTracker : Singleton<ScoreTracker>
{
    /// <summary>
    /// The score delegate, used to calculate the extra value of a score when an event occurs
    /// (For now, only used for the kill score of an enemy to be boosted when weak against antibodies.)
    /// </summary>
    /// <param name="amount">Amount to be added to the score.</param>
    public delegate void ScoreAddingEventHandler(ref float amount);

    private int score;
    private float scoreMultiplier = 1;

    public int AntibodyMultiplier;
    public int SlowedMultiplier;
    public int THelperMultiplier;
    public int BasophilMultiplier;

    public int FriendlyDeathMultiplier;
    public int CellWallDeathMultiplier;

    [HideInInspector]
    public int EnemyScore;
    public int EffectiveScore;

    public int FriendlyDeathPenalty;

    /// <summary>
    /// The elapsed level time.
    /// </summary>
    public float LevelDuration;

    public int EnemiesKilled;
    private float damageTaken;

    private bool scoring;

    /// <summary>
    /// A static no-op subscriber means OnScoreAdding is never null at the point of invocation. This
    /// holds as long as nobody assigns null to it, so AddScore needs no null check.
    /// </summary>
    private static ScoreAddingEventHandler noOpHandler = ScoreTracker.NoOp;
    /// <summary>
    /// A delegate that is invoked before a score is added to the total. Subscribers can modify how much is finally added with the ref amount.
    /// </summary>
    public event ScoreAddingEventHandler OnScoreAdding = noOpHandler;

    /// <summary>
    /// The score achieved so far in the level.
    /// </summary>
    public int Score { get { return score; } }
    /// <summary>
    /// The damage taken by the player in the level.
    /// </summary>
    public float DamageTaken { get { return damageTaken; } }
    /// <summary>
    /// Returns whether the score tracker is actively adding points.
    /// </summary>
    public bool Scoring { get { return scoring; } }

    [UsedImplicitly]
    private void Awake()
    {
        // Awake resets the per-level counters, but EnemiesKilled and damageTaken are left alone
        // here.
        scoring = true;
        score = 0;
        LevelDuration = 0;
        EnemyScore = 0;
        EffectiveScore = 0;
        FriendlyDeathPenalty = 0;
    }


    private void Update()
    {
        // The timer runs on scaled time, so a speed-up makes LevelDuration grow faster than real
        // time.
        if (scoring)
            LevelDuration += Time.deltaTime;
    }

    /// <summary>
    /// Increments the level score by the given amount, rounded on the decimal. Displaying will then be rounded on the whole.<br/>
    /// This raises the OnScoreAdding event, which can modify the final amount added to the score with the by reference parameter;
    /// Values multipliers and TryAdding are attached to this event.
    /// </summary>
    /// <param name="amount">The amount to be added to the score.</param>
    public void AddScore(float amount)
    {
        if (!scoring)
            return;
        // Subscribers may rewrite amount before the multiplier is applied. The event fires even
        // for negative amounts, such as penalties.
        OnScoreAdding(ref amount);
        // The result is floored after multiplying: 7.5 with a multiplier of 1.5 gives 11.25, which
        // becomes 11. Negative values floor toward minus infinity, so -2.5 becomes -3.
        score += Mathf.FloorToInt(amount * scoreMultiplier);
    }

    /// <summary>
    /// Adds to the damage taken so far on this level.
    /// </summary>
    /// <param name="amount">The amount of damage taken.</param>
    public void AddDamageTaken(float amount)
    {
        damageTaken += amount;
    }

    /// <summary>
    /// Increases the score multiplier by {increase}. 1 means the score is doubled etc. Added to the current multiplier.
    /// </summary>
    /// <param name="increase">the amount of score to ADD</param>
    public void IncreaseScoreMultiplier(float increase)
    {
        // The multiplier is additive: it starts at 1, and an increase of 1 makes it 2, which
        // doubles the score.
        scoreMultiplier += increase;
    }

    /// <summary>
    /// Starts the ingame timer and resumes adding score.
    /// </summary>
    public void StartScoring()
    {
        scoring = true;
    }

    /// <summary>
    /// Stops the ingame timer and halts adding score.
    /// </summary>
    public void StopScoring()
    {
        scoring = false;
    }

    /// <summary>
    /// Called when an enemy is killed. Applies extra score multipliers, updates score counters.
    /// </summary>
    /// <param name="en">The killed enemy</param>
    /// <param name="tHelper">Whether the tHelper score multiplier should be applied.</param>
    /// <param name="basophilBoosted">Whether the Basophil score multiplier should be applied.</param>
    public void ScoreEnemy(Enemy en, bool tHelper, bool basophilBoosted)
    {
        EnemiesKilled++;

        // This local shadows the score field. Only the multiplied local value is passed to
        // AddScore.
        int score = en.PointsValue;
        // EnemyScore sums base points only. EffectiveScore records the extra that the multipliers
        // added on top.
        EnemyScore += en.PointsValue;

        // The multipliers are integers and stack by product. A multiplier left at 0 wipes out the
        // kill's points, so 10 points with antibody 2 and slowed 3 gives 60.
        if (en.IsMarkedByAntibody)
            score *= AntibodyMultiplier;
        if (en.Slowed)
            score *= SlowedMultiplier;
        if (tHelper)
            score *= THelperMultiplier;
        if (basophilBoosted)
            score *= BasophilMultiplier;

        EffectiveScore += score - en.PointsValue;

        AddScore(score);
    }

    /// <summary>
    /// Called when a friendly effector/the stem cell dies.
    /// </summary>
    /// <param name="unit">The unit to be lost.</param>
    public void UnitLost(Upgrade unit)
    {
        if (unit.Identifier == UnitNames.CellWall)
        {
            // A cell wall costs a flat penalty. Other units cost the multiplier times the unit's
            // Cost.
            AddScore(-CellWallDeathMultiplier);
        }
        else
        {
            AddScore(-FriendlyDeathMultiplier * unit.Cost);
        }
    }

    /// <summary>
    /// The score is scaled by the stem cell's remaining health fraction: 1000 points at 30 of 60
    /// health gives 500. It needs a current stem cell with a HealthSystem.
    /// </summary>
    public int CalculateFinalScore()
    {
        return Mathf.FloorToInt(score * (StemCell.CurrentStemCell.GetComponent<HealthSystem>().GetHealth() / StemCell.CurrentStemCell.GetComponent<HealthSystem>().GetMaxHealth()));
    }

    /// <summary>
    /// Default handler so the score event always has a subscriber.
    /// </summary>
    /// <param name="amount"></param>
    static void NoOp(ref float amount) { }

}
