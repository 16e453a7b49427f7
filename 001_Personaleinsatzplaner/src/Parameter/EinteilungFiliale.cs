/*
 * Holds a branch's planning inputs for a property grid: a short comment, planned and reached
 * revenue shown read-only, an editable expected revenue, and a flag to open a calendar entry.
 * isValid returns an error text or string.Empty.
 */
using System.ComponentModel;
using Tools;
using TC = Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class EinteilungFiliale : IParameterValidierung
    {
        [DisplayName("1.1. Kommentar")]
        [Category("1. Besonderheiten")]
        [Description("Kurzer Hinweis (max 100 Zeichen), der Umsatz oder Einsatzplanung erklärt.\nzB 'Einkaufsnacht' -> daher auch erhöhte Umsatz(prognose)")]
        public string Kommentar { get; set; }

        [DisplayName("2.3. Erreichter Umsatz")]        
        [ReadOnly(true)]
        [Category("2. Umsatz")]
        public decimal UmsatzErreicht { get; set; }
        [DisplayName("2.2. Plan Umsatz")]        
        [ReadOnly(true)]
        [Category("2. Umsatz")]
        public decimal UmsatzPlan { get; set; }
        [DisplayName("2.1. Erwarteter Umsatz")]
        [Category("2. Umsatz")]
        [Description("Standardmäßig gilt Planumsatz, hier kann davon abweichend eine aktuellere Einschätzung abgegeben werden - zB wegen schlechtem Wetter oder kurzfristig geplantem Event.")]        
        public decimal UmsatzErwartet { get; set; }

        /// <summary>
        /// DefaultValue only marks false as the grid's default; the property itself starts false
        /// anyway as a bool.
        /// </summary>
        [DisplayName("3.1 Kalendereintrag erzeugen?")]
        [DefaultValue(false)]
        [TypeConverter(typeof(TC.BooleanconverterDE))]
        [Category("3. Aktion")]
        [Description("Öffnet einen neuen Kalendereintrag in Ihrer Standard-Kalender-Software")]
        public bool CreateICal { get; set; }

        #region IParameterValidierung Member

        /// <summary>
        /// A null or empty comment passes; exactly 100 characters passes, 101 returns the error
        /// text.
        /// </summary>
        public string isValid()
        {
            if (!string.IsNullOrEmpty(this.Kommentar) && Kommentar.Length > 100)
                return "Kommentar darf max. 100 Zeichen lang sein.";
            return string.Empty;
        }

        #endregion
    }
}
