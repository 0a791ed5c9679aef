/// <summary>
/// Whether encyclopedia pages are offered as buttons or shown at once.
/// </summary>
public enum ShowMode
{
    Buttons,
    ShowPages
}
