/*
 * Holds what a user enters for a department assignment: an expected revenue, a short comment and
 * whether a calendar entry should be created. The category and display attributes number and group
 * these in a property grid. isValid checks only the comment length.
 */
using System.ComponentModel;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class EinteilungAbteilung : IParameterValidierung
    {
        [Category("2. Umsatz")]
        [DisplayName("2.1. Erwarteter Umsatz")]
        public decimal UmsatzErwartet { get; set; }

        [Category("1. Besonderheiten")]
        [DisplayName("1.1. Kommentar")]
        [Description("Kurzer Hinweis (max 100 Zeichen), der Umsatz oder Einsatzplanung erklärt.\nzB 'Einkaufsnacht' -> daher auch erhöhte Umsatz(prognose)")]
        public string Kommentar { get; set; }

        [Category("3. Aktion")]
        [DisplayName("3.1. Kalendereintrag erzeugen?")]
        [Description("Öffnet einen neuen Kalendereintrag in Ihrer Standard-Kalender-Software")]
        [DefaultValue(false)]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool CreateICal { get; set; }

        public string isValid()
        {
            // A null or empty comment passes. A comment of exactly 100 characters passes; one of
            // 101 returns the error text.
            if (!string.IsNullOrEmpty(this.Kommentar) && this.Kommentar.Length > 100)
                return "Kommentar darf max. 100 Zeichen lang sein.";
            return string.Empty;
        }
    }
}
