/*
 * Holds the options for an employee birthday listing: employees, year, how age is shown, branch
 * colouring and numbering, and whether employee consent is checked. isValid never rejects input.
 * It only replaces a null employee list with an empty one, so later code can iterate the list
 * without a null check.
 */
using static System.FormattableString;
using System.Collections.Generic;
using System.ComponentModel;
using Tools;
using Tools.UITypeEditors;
using Personaleinsatzplaner.Presentation.Dialoge;

namespace Personaleinsatzplaner.Parameter
{
    public class ParamMitarbeiterGeburtstage : IParameterValidierung
    {
        [TypeConverter(typeof(MitarbeiterListConverter))]
        [Editor(typeof(MitarbeiterNachAbtAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Wer")]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }


        [Category("Darstellung")]
        public Altersangabemodus Altersangabe { get; set; }


        [DisplayName("Jahr")]
        [ Category("Wann")]
        public int Jahr { get; set; }


        [DisplayName("Filiale einfärben")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [ Category("Darstellung")]
        public bool FilEinfaerben { get; set; }

        [DisplayName("Filial-Nr anführen")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [ Category("Darstellung")]
        public bool FilNummerZeigen { get; set; }

        [Description("Siehe Stammdaten eines Mitarbeiter, Feld '15.2 Geburtstagskalender zugestimmt'")]
        [DisplayName("Zustimmung prüfen")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [ Category("Wer")]
        public bool ZustimmungVonMitarbeiterPruefen { get; set; }

        /// <summary>
        /// Always returns an empty string; the useful effect is the guaranteed non-null list.
        /// </summary>
        public string isValid()
        {
            if (this.Mitarbeiter == null)
                this.Mitarbeiter = new List<BOMitarbeiter>();
            return string.Empty;
        }

        /// <summary>
        /// Gives three choices for the Altersangabe display setting.
        /// </summary>
        public enum Altersangabemodus { Keine, Alter, Jahrgang }

        
    }
}
