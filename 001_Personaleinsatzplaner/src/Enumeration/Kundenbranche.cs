/*
 * Customer industries numbered 0 to 2 with display labels. Fashion retail is the zero default.
 */
using Tools.Enums;

namespace Personaleinsatzplaner.Enumeration
{
    public enum Kundenbranche
    {
        [EnumConstantDisplayName("Einzelhandel - Mode")]
        Einzelhandel_Mode = 0,
        [EnumConstantDisplayName("Einzelhandel - Bäcker")]
        Einzelhandel_Baecker = 1,
        [EnumConstantDisplayName("Andere Branche")]
        AndereBranche = 2
    }
}
