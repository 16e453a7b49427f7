/*
 * Describes a rebooking of scheduled hours. The selection consists of employees, original
 * statuses, original departments and a date range, and the target is a department and/or a status.
 * isValid checks both dates against the supported range, then requires non-empty selections and at
 * least one target. It returns only the first failure found. The class is internal to its
 * assembly.
 */
using Personaleinsatzplaner.Presentation.Dialoge;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tools;
using static System.FormattableString;

namespace Personaleinsatzplaner.Parameter
{
    internal class StundenUmbuchen : IParameterValidierung
    {
        [Category("Selektierung")]
        [Editor(typeof(MitarbeiterNachAbtAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(MitarbeiterListConverter))]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }

        [Category("Selektierung")]
        [Editor(typeof(StatusAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(StatusListConverter))]
        [DisplayName("Status ursprünglich")]
        public List<BOEinteilungStatus> StatusseAlt { get; set; }

        [Category("Selektierung")]
        [DisplayName("Abteilung Ursprung")]
        [Editor(typeof(AbteilungsAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AbteilungsListConverter))]
        public List<BOAbteilung> AbteilungenAlt { get; set; }

        [Category("Selektierung")]
        [DisplayName("Datum Start")]
        public DateTime DatumStart { get; set; }

        [Category("Selektierung")]
        [DisplayName("Datum Stop")]
        public DateTime DatumStop { get; set; }

        [Category("Ziel")]
        [DisplayName("Abteilung Ziel")]
        public BOAbteilung AbteilungNeu { get; set; }

        [Category("Ziel")]
        [DisplayName("Status Ziel")]
        public BOEinteilungStatus StatusNeu { get; set; }


        public string isValid()
        {
            // Each date must lie between SUPPORTED_DATETIME_MIN and SUPPORTED_DATETIME_MAX. The
            // message names the offending date and the bound it breaks.
            if (DatumStart < statischeVariablen.SUPPORTED_DATETIME_MIN)
                return $"Datum ({DatumStart:d}) ist zu klein (muss >= {statischeVariablen.SUPPORTED_DATETIME_MIN:d} sein)\n";
            else if (DatumStart > statischeVariablen.SUPPORTED_DATETIME_MAX)
                return $"Datum ({DatumStart:d}) ist zu groß (muss <= {statischeVariablen.SUPPORTED_DATETIME_MAX:d} sein)\n";

            if (DatumStop < statischeVariablen.SUPPORTED_DATETIME_MIN)
                return $"Datum ({DatumStop:d}) ist zu klein (muss >= {statischeVariablen.SUPPORTED_DATETIME_MIN:d} sein)\n";
            else if (DatumStop > statischeVariablen.SUPPORTED_DATETIME_MAX)
                return $"Datum ({DatumStop:d}) ist zu groß (muss <= {statischeVariablen.SUPPORTED_DATETIME_MAX:d} sein)\n";

            if (Mitarbeiter == null || Mitarbeiter.Count == 0)
                return Invariant($"Sie müssen mindestens 1 Mitarbeiter auswählen");


            if (StatusseAlt == null || StatusseAlt.Count == 0)
                return Invariant($"Sie müssen mindestens 1 Status auswählen");

            // For a null list, the lifted comparison null > 0 is false, and the negation makes it
            // true. Null and empty lists therefore both return this message.
            if (!(AbteilungenAlt?.Count > 0))
                return Invariant($"Sie müssen mindestens 1 Ursprungs-Abteilung auswählen");

            // Either target alone is enough; the input is rejected only when both are null.
            if (AbteilungNeu == null && StatusNeu == null)
                return Invariant($"Sie müssen eine Ziel-Abteilung und/oder einen Ziel-Status auswählen");

            return string.Empty;
        }
    }
}
