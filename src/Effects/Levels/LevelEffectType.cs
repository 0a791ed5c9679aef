namespace Effects.Levels
{
    /// <summary>
    /// The kinds of level effect, by which LevelEffectsManager finds and removes them.
    /// </summary>
    public enum LevelEffectType
    {
        None,
        HardenedUnits
    }
}
