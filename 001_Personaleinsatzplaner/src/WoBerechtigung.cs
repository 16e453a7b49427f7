/*
 * Branch permission scopes with explicit values 0, 1, 3 and 5, leaving 2 and 4 unnamed. The values
 * rise as the scope widens from nowhere to all branches.
 */
using Tools.Enums;

namespace Personaleinsatzplaner
{
    [System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
    public enum WoBerechtigung
    {
        [EnumConstantDisplayName("Keine Berechtigung")]
        Nirgendwo = 0,
        [EnumConstantDisplayName("Eigene Stamm-Filiale")]
        EigeneStammFiliale = 1,
        [EnumConstantDisplayName("Eigene Stamm-&Springer-Filialen")]
        EigeneStammUndSpringerFilialen = 3,
        [EnumConstantDisplayName("Alle Filialen")]
        AlleFilialen = 5,
    }
}
