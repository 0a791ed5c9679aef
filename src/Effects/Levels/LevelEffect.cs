namespace Effects.Levels
{
    /// <summary>
    /// Base class for all level effects, which are changes to the level caused by upgrades and status effects of units.
    /// </summary>
	public class LevelEffect : Effect<LevelEffectType> { }
}
