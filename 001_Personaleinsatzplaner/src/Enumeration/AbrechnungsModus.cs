/*
 * Settlement modes converted through EnumTypeConverter. Arbeitsvereinbarung has no display-name
 * attribute, unlike the other two.
 */
using Tools.Enums;

namespace Personaleinsatzplaner.Enumeration
{
    [System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
    public enum AbrechnungsModus
    {
        Arbeitsvereinbarung,
        [EnumConstantDisplayName("Kontoausgleich (auf 0 stellen)")]
        Kontoausgleich,
        [EnumConstantDisplayName("Manuell")]
        Manuell

    }
}
