/*
 * Collects the department, employees and date range for a home office days report, each edited in
 * a property grid. isValid runs every check and joins the messages. An empty string means the
 * input is valid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Personaleinsatzplaner.Presentation.Dialoge;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class HomeofficeTageReportParam : IParameterValidierung
    {
        [Category("Wo")]
        public BOAbteilung Abteilung { get; set; }

        [TypeConverter(typeof(MitarbeiterListConverter))]
        [Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungAuswahlEditor), typeof(UITypeEditor))]
        [Category("Was")]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Startdatum { get; set; }

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Stopdatum { get; set; }

        public string isValid()
        {
            // Errors are appended one after another, each ending in a newline, so the user sees
            // every failed check at once rather than only the first.
            string fehler = string.Empty;
            // Equal start and stop dates pass, so a single-day report is allowed.
            if (Startdatum > Stopdatum)
            {
                fehler += "Startdatum muss kleiner gleich Stopdatum sein\n";
            }
            if (Abteilung == null)
            {
                fehler += "Es muss eine Abteilung ausgewählt werden\n";
            }
            // A null list and an empty list are both rejected.
            if (Mitarbeiter == null || Mitarbeiter.Count == 0)
            {
                fehler += "Es muss min. 1 Mitarbeiter ausgewählt werden\n";
            }
            return fehler;
        }
    }
}
