namespace GameEndConditions
{
    /// <summary>
    /// What meeting a game end condition means; a Lose outranks a Win.
    /// </summary>
    public enum ConditionType
    {
        Win,
        Lose
    }
}
