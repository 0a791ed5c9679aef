/// <summary>
/// The enemy types, named as their prefabs and as their encyclopedia pages.
/// </summary>
public enum EnemyUnitNames
{
    AeromonasHydrophila,
    Cholera,
    ClostridiumTetani,
    Mycobacterium,
    Salmonella,
    TheKingBacteria,
    Gefilus,
    VirusCold,
    VirusEbola,
    VirusFlu,
    Toxin
}
