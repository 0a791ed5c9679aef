/// <summary>
/// Records which enemy an antibody targets and how often it was prepared.
/// </summary>
public class AntibodyData
{
    public Enemy EnemyType;
    public int TimesPrepared;
}
