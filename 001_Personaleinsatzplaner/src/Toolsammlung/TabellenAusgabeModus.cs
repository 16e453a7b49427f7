using System.ComponentModel;
using Tools.Enums;

namespace Personaleinsatzplaner.Toolsammlung
{
    /// <summary>
    /// EnumTypeConverter supplies display names; Druckvorschau has no attribute.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum TabellenAusgabeModus
    {
        Druckvorschau,

        /// <summary>
        /// Shown as "CSV-Datei" instead of the member name.
        /// </summary>
        [EnumConstantDisplayName("CSV-Datei")]
        CSV,

        /// <summary>
        /// HTML page opened in the browser, like Druckvorschau.
        /// </summary>
        [EnumConstantDisplayName("HTML5 (Browser)")]
        Html5
    }
}
