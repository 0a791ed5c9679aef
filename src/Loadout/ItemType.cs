namespace Loadout
{
    /// <summary>
    /// The kinds of loadout item, one per modifier kind, in the order of the ItemList prefabs.
    /// Persisted as ints: append only.
    /// </summary>
    public enum ItemType
    {
        Score,
        Digestion,
        EnemyDamage,
        EnemyPoints,
        EnemySpeed,
        Health,
        Spawner,
        StemCell,
        SugarGeneration
    }
}
