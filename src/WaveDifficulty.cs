/// <summary>
/// How hard a wave is meant to be.
/// </summary>
public enum WaveDifficulty
{
    Easy,
    Normal,
    Hard
}
