/*
 * Input for reporting an employee sick: who, who took the report, the reason, and the period from
 * Seit to BisVoraussichtlich. isValid appends one line per failed rule instead of stopping at the
 * first, and an empty result means the input is accepted.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TC = Tools.UITypeEditors;
using Tools;

namespace Personaleinsatzplaner.Parameter
{
    public class ParameterKrankmeldung : IParameterValidierung
    {
        [Category("Krankmeldung")]
        [DisplayName("4. Bis (voraussichtlich)")]
        [TypeConverter(typeof(TC.DateConverter))]
        public DateTime BisVoraussichtlich { get; set; }

        [Category("Krankmeldung")]
        [DisplayName("2. Grund")]
        [Description("Grund wird in Mails genannt, die sofort verschickt werden. In Ellemex wird der Grund nicht gespeichert.")]
        public string Grund { get; set; }

        [Category("Krankmeldung")]
        [DisplayName("5. Gemeldet bei")]
        [Description("zB: Mitarbeiter der Anruf entgegengenommen hat")]
        public BOMitarbeiter KrankgemeldetBei { get; set; }

        [Category("Krankmeldung")]
        [DisplayName("1. Mitarbeiter")]
        public BOMitarbeiter Mitarbeiter { get; set; }

        [Category("Krankmeldung")]
        [DisplayName("3. Seit")]
        [TypeConverter(typeof(TC.DateConverter))]
        public DateTime Seit { get; set; }

        #region IParameterValidierung Member


        public string isValid()
        {
            // All checks run even after a failure, so several messages can be returned together.
            var ret = string.Empty;

            DateTime minDatum, maxDatum;
            // The window is measured from today's date: Seit may lie at most 7 days back,
            // BisVoraussichtlich at most one calendar month ahead; from the 31st of a month,
            // AddMonths clamps to the last day of a shorter month.
            minDatum = DateTime.Now.Date.AddDays(-7);
            maxDatum = DateTime.Now.Date.AddMonths(1);

            if (Mitarbeiter == null) ret += "Kein Mitarbeiter angegeben!\n";
            if (KrankgemeldetBei == null) ret += "Kein Krankmelder angegeben!\n";
            // An equal start and end, a one-day report, passes.
            if (Seit > BisVoraussichtlich) ret += "Zeitspanne ist negativ!\n";

            if (!Seit.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                ret += "Startdatum ist ungültig\n";

            if (!BisVoraussichtlich.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                ret += "Stopdatum ist ungültig\n";

            // Seit on the very day of the last hour transfer already fails because of <=. When
            // this rule applies, the 7-day message is not added as well, since it sits in the else
            // branch.
            if (Mitarbeiter != null && Seit <= Mitarbeiter.PlusMinusKorrDatum)
                ret += string.Format("Startdatum ist ungültig - darf nicht vor letztem Stundenübertrag ({0:d}) liegen.\n",
                    Mitarbeiter.PlusMinusKorrDatum);
            else
                if (Seit < minDatum)
                {
                    ret += string.Format("Startdatum muss >= {0:d} sein (Krankmeldungen können, als Schutz vor Fehleingaben, auf diesem Weg max 7 Tage nachträglich gemeldet werden)\n", minDatum);
                }

            // Only the end date is capped; a Seit beyond maxDatum is caught only by the negative
            // span check.
            if (BisVoraussichtlich > maxDatum)
            {
                ret += string.Format("Stopdatum muss <= {0:d} sein (Krankmeldungen können, als Schutz vor Fehleingaben, auf diesem Weg max 1 Monat vorab gemeldet werden)\n", maxDatum);
            }

            return ret;
        }

        #endregion
    }
}
