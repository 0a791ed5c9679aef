/// <summary>
/// The friendly units. CellWall means no upgrade; Leukocyte is the bare cell. Saved as numbers: append only.
/// </summary>
public enum UnitNames
{
    CellWall,
    Leukocyte,
    Monocyte,
    M1Macrophage,
    M2Macrophage,
    MyeloidDentritic,
    Myeloblast,
    Neutrophil,
    Basophil,
    Eosinophil,
    Lymphocyte,
    BCell,
    THelper,
    NKCell
}
