namespace Effects
{
    /// <summary>
    /// How a stat's value is shown.
    /// </summary>
    public enum ValueUnit
    {
        None,
        PercentChange
    }
}
