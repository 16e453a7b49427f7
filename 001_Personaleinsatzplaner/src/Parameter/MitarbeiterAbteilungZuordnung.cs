/*
 * Carries the inputs for assigning extra departments to employees: a minimum share in percent
 * below which shares are ignored, plus start and stop dates.
 */
using System;
using System.ComponentModel;

namespace Personaleinsatzplaner.Parameter
{
    public class MitarbeiterAbteilungZuordnung
    {
        [DisplayName("Mindestanteil")]
        [Description("Angabe in Prozent (zB 5)\nWie viel Zeit muss ein Mitarbeiter anteilig in einer Abteilung gearbeitet haben, bevor eine Zusatzabteilung angelegt werden soll")]
        public int IgnoriereAnteileKleiner { get; set; }
        public DateTime Start { get; set; }
        public DateTime Stop { get; set; }
    }
}
