/// <summary>
/// A unit that goes away when its cell is upgraded to the next unit.
/// </summary>
public interface IUpgradable
{
    void KillWhenUpgraded();
}
