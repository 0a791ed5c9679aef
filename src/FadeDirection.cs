/// <summary>
/// Which way a fade goes.
/// </summary>
public enum FadeDirection
{
    FadeIn,
    FadeOut
}
