/*
 * Holds the settings for a weekly vacation-plan overview: year, grouping, chosen departments,
 * colouring rule, absence-listing threshold and absence probability. isValid first runs the
 * annotation-based validation on the whole object, which is where the Range attribute takes
 * effect, and then appends its own checks. Every message ends in a newline, and all failures are
 * collected instead of stopping at the first.
 */
using Personaleinsatzplaner.Enumeration;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Tools;
using Tools.UITypeEditors;
using Personaleinsatzplaner.Presentation.Dialoge;
using System.Drawing.Design;
using static System.FormattableString;

namespace Personaleinsatzplaner.Parameter
{
    public class ParameterUrlaubsplanWochenueberblick : IParameterValidierung
    {
        [Category("Wann")]
        public int Jahr { get; set; }

        [Category("Wo")]
        [DisplayName("Gruppierung")]
        public FilialeAbteilungKeine Gruppierung { get; set; }

        [Category("Darstellung")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("Erläuterung zeigen")]
        [Description("Beschreibung der Auswertung auf Auswertung anführen.")]
        public bool BeschreibungZeigen { get; set; }

        [Category("Wo")]
        [Editor(typeof(AbteilungsAuswahlEditor), typeof(UITypeEditor)), TypeConverter(typeof(AbteilungsListConverter))]
        [DisplayName("Auswahl")]
        [Description("Abteilungen für die ein Urlaubsplan erstellt werden soll")]
        public List<BOAbteilung> Abteilungen { get; set; }

        [Category("Wie")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("Mit Rot sparen")]
        [Description("Rot erst dann zeigen wenn Planstunden nicht mehr mit Normalstunden gedeckt werden können. " +
                    "Andernfalls wird ein Sicherheitsbuffer von 1x Wochenöffnungszeit verlangt, bevor die rote Zone verlassen wird.")]
        public bool RotErstAbInkl0 { get; set; }

        [Category("Wie")]
        [DisplayName("Abwesende auflisten ab Tage")]
        [Description("Empfehlung: 3. Einzelne Tage hier irrelevant. Liste Mitarbeiter auf, die länger fort sind")]
        [System.ComponentModel.DataAnnotations.Range(0,7,ErrorMessage ="Muss zwischen 0 und 7 liegen")]
        public int ZeigeFortAbAbwesendeTage { get; set; }

        /// <summary>
        /// A whole-number percentage; isValid requires it to lie between 0 and 100.
        /// </summary>
        [Category("Wie")]
        [DisplayName("Abwesenheitswahrscheinlichkeit")]
        [Description("zB 10% wenn im Winter 1 von 10 krank ist oder 5% wenn 1 von 20 krank ist")]
        public int Abwesenheitswahrscheinlichkeit { get; set; }

        public string isValid()
        {
            // The result starts from the annotation check's output, and further messages are
            // appended to it.
            string res = datenbankKlasse.ValidatePropertiesByAnnotations(this);
            if (!this.Abwesenheitswahrscheinlichkeit.IsBetweenII(0, 100))

                res += "Abwesenheitswahrscheinlichkeit muss zwischen 0 und 100 liegen\n";
             
            if (this.Abteilungen == null || this.Abteilungen.Count == 0)
                res += "Es muss zumindest eine Abteilung ausgewählt werden.\n";

            // Empty only when no check added text.
            return res;
        }
    }
}
