/*
 * Roles numbered 1 to 4, whose display labels sort in that order. There is no zero member, so
 * default(RolleInnerhalbAbteilung) matches no role.
 */
using Tools.Enums;

namespace Personaleinsatzplaner
{
    [System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
    public enum RolleInnerhalbAbteilung
    {
        [EnumConstantDisplayName("1. Führung")]
        Fuehrung = 1,
        [EnumConstantDisplayName("2. Mitarbeit")]
        Mitarbeit = 2,
        [EnumConstantDisplayName("3. Ausbildung")]
        Lehre = 3,
        [EnumConstantDisplayName("4. Nicht festgelegt")]
        NichtFestgelegt = 4
    }
}
