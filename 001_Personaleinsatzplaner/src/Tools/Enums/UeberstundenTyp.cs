/*
 * Classifies hours as normal or as overtime by day, week, DZ or Art/Lage, with unknown and mixed
 * cases; each value carries its display text in an attribute.
 */
namespace Tools.Enums
{
    public enum UeberstundenTyp
    {
        [EnumConstantDisplayName("Unbekannt")] Unbekannt,
        [EnumConstantDisplayName("Überstunde (Tag)")] Tag,
        [EnumConstantDisplayName("Überstunde (Woche)")] Woche,
        [EnumConstantDisplayName("Überstunde (DZ)")] DZ,
        [EnumConstantDisplayName("Überstunde (Art/Lage)")] ArtLage,
        [EnumConstantDisplayName("Normalstunde")] Normalstunde,
        [EnumConstantDisplayName("Gemischt (Empfehlung: Aufteilen)")] Gemischt
    }
}
