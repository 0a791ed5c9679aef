/// <summary>
/// Something that dies: HealthSystem calls Kill when its hitpoints run out.
/// </summary>
public interface IKillable
{
    void Kill();
}
