/// <summary>
/// The kinds of text splat that SplatManager shows.
/// </summary>
public enum SplatType
{
    SugarGenerated,
    SugarSpent,
    SugarRefunded,
    FriendlyDamaged,
    NotEnoughSugar,
    MaxUpgradesReached
}
