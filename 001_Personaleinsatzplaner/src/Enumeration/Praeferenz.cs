/*
 * Preference grades that rise from Ungerne at 0 to SehrGerne at 3, so a higher number means a
 * stronger preference. The negative values Unbekannt and Standard are hidden from property grids
 * by Browsable(false).
 */
using Tools.Enums;

namespace Personaleinsatzplaner.Enumeration
{
    [System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
    public enum Praeferenz
    {

        [EnumConstantDisplayName("Unbekannt")]
        [System.ComponentModel.Browsable(false)]
        Unbekannt = -2,
        [EnumConstantDisplayName("Standard (siehe Stammdaten)")]
        [System.ComponentModel.Browsable(false)]
        Standard = -1,

        [EnumConstantDisplayName("Ungerne (Bestätigung erforderlich)")]
        Ungerne = 0,
        [EnumConstantDisplayName("Wenig gerne")]
        WenigGerne = 1,
        [EnumConstantDisplayName("Gerne")]
        Gerne = 2,
        [EnumConstantDisplayName("Sehr gerne")]
        SehrGerne = 3
    }
}
