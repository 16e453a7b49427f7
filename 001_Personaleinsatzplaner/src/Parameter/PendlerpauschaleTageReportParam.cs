/*
 * Holds the inputs for a report of commuter-allowance days: statuses, employees, and a start and
 * stop date. isValid runs every check and appends each failing message with a trailing newline, so
 * one call can report several problems. An empty result means every check passed.
 */
using Personaleinsatzplaner.Presentation.Dialoge;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Tools;
using Tools.UITypeEditors;
using static System.FormattableString;

namespace Personaleinsatzplaner.Parameter
{
    public class PendlerpauschaleTageReportParam : IParameterValidierung
    {
        [Editor(typeof(StatusAuswahlEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(StatusListConverter))]
        [Category("Was")]
        public List<BOEinteilungStatus> Stati { get; set; }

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
            string res = string.Empty;
            // Equal dates pass.
            if (this.Startdatum > this.Stopdatum)
                res += "Startdatum muss kleiner gleich Stopdatum sein\n";

            // Example: a start date before SUPPORTED_DATETIME_MIN adds this message on top of any
            // order message from above.
            if (!this.Startdatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                res += "Startdatum nicht im gültigen Bereich\n";

            if (!this.Stopdatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                res += "Stopdatum nicht im gültigen Bereich\n";

            // Unlike in the export settings, an empty status list is an error here.
            if (this.Stati == null || this.Stati.Count == 0)

                res += "Es muss min. 1 Status ausgewählt werden\n";

            if (this.Mitarbeiter == null || this.Mitarbeiter.Count == 0)

                res += "Es muss min. 1 Mitarbeiter ausgewählt werden\n";

            return res;
        }
    }
}
