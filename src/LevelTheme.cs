/// <summary>
/// The body system a level is set in; it picks the level's music.
/// </summary>
public enum LevelTheme
{
    Cardiovascular,
    Skeletal,
    Digestive,
    Nervous
}
