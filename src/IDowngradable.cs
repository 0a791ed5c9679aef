/// <summary>
/// A unit that can be turned back into the cell it was upgraded from.
/// </summary>
public interface IDowngradable
{
    void Downgrade();
}
