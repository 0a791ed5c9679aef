/*
 * Names each encyclopedia page: the immune cells first, then the pathogens and toxins, then the
 * story.
 */
namespace Encyclopedia
{
    /// <summary>
    /// The encyclopedia's pages. Saved as numbers: append only.
    /// </summary>
    public enum PageNames
    {
        /// <summary>
        /// StemCell is 0 and each later member is one more, so inserting, moving or removing one
        /// renumbers every page after it.
        /// </summary>
        StemCell,
        Leukocyte,
        Monocyte,
        Lymphocyte,
        Myeloblast,
        MyeloidDentritic,
        M1Macrophage,
        M2Macrophage,
        Basophil,
        Eosinophil,
        Neutrophil,
        BCell,
        THelper,
        NKCell,
        Salmonella,
        AeromonasHydrophila,
        Cholera,
        Mycobacterium,
        ClostridiumTetani,
        TheKingBacteria,
        Gefilus,
        VirusCold,
        VirusEbola,
        VirusFlu,
        VirusFactory,
        Allergen,
        Toxin,
        KingToxin,
        StoryPart1
    }
}
