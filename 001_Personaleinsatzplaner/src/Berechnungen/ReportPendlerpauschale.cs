/*
 * Counts, for each selected employee, the distinct dates in a period that carry one of the chosen
 * statuses, either as a day assignment or as an hour assignment. After a permission check, it lets
 * the user edit one shared parameter object, whose defaults are set once by the static
 * constructor. Because the object is shared, later calls start from the values chosen in the
 * previous call. The counts are shown as plain text in a multiline window.
 */
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using System.Linq;
using System.Text;

namespace Personaleinsatzplaner.Berechnungen
{
    static class ReportPendlerPauschale
    {
        /// <summary>
        /// A single instance is created by the static constructor and reused on every call, so
        /// edits made in the dialog persist for the life of the process.
        /// </summary>
        private static PendlerpauschaleTageReportParam parameterPendlerPauschale;
        internal static void GenerateReport()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungUnsensibelEinsehen, "Auswertung Pendlerpauschale"))
            {
                return;
            }
            // A null result leaves without a report; otherwise the parameter object is read as the
            // dialog left it.
            if (AktionParameters.ShowDialog(parameterPendlerPauschale, "Tage mit bestimmten Status zählen", "Wählen Sie Filterkriterien aus") == null)
            {
                return;
            }

            var mastersTage = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterTag>(parameterPendlerPauschale.Startdatum, parameterPendlerPauschale.Stopdatum, parameterPendlerPauschale.Mitarbeiter), true, true).Values;
            // Filtering by status before building the lookup means that only qualifying
            // assignments count.
            var tageLookupMitarbeiter = mastersTage.Where(x => parameterPendlerPauschale.Stati.Contains(x.Status)).ToLookup(x => x.Mitarbeiter);

            var mastersStunden = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterStunde>(parameterPendlerPauschale.Startdatum, parameterPendlerPauschale.Stopdatum, parameterPendlerPauschale.Mitarbeiter), true, true).Values;
            var stundenLookupMitarbeiter = mastersStunden.Where(x => parameterPendlerPauschale.Stati.Contains(x.Status)).ToLookup(x => x.Mitarbeiter);

            StringBuilder s = new StringBuilder();
            s.AppendLine("Auswertung: Tage mit bestimmten Stati zählen");
            s.AppendFormat("Stati: {0}", string.Join(", ",parameterPendlerPauschale.Stati.Select(x=>x.Bezeichnung).ToArray())).AppendLine();
            s.AppendFormat("Auswertungszeitraum: {0:d}-{1:d}", parameterPendlerPauschale.Startdatum, parameterPendlerPauschale.Stopdatum).AppendLine();
            s.AppendLine("--------------------");
            foreach (var item in parameterPendlerPauschale.Mitarbeiter.OrderBy(x => x.Bezeichnung))
            {
                // Dates from both sources are merged and made distinct, so a day with a day status
                // and several hour entries counts once; employees without any match show 0.
                s.AppendFormat("{0}: {1} Tage", item, tageLookupMitarbeiter[item].Select(x=>x.Datum).Concat(stundenLookupMitarbeiter[item].Select(x=>x.Datum)).Distinct().Count()).AppendLine();
            }
            Forms.TextMultiline.Show(s.ToString(), "Tage mit bestimmten Status zählen", "Tage mit bestimmten Status zählen", false, Program.Hauptfenster);
          
        }

        /// <summary>
        /// The defaults cover the whole previous calendar month: the first of the current month
        /// minus one month, up to the first of the current month minus one day.
        /// </summary>
        static ReportPendlerPauschale()
        {
            var p = new PendlerpauschaleTageReportParam();
            p.Startdatum = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddMonths(-1);
            p.Stopdatum = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddDays(-1);
            // By default, the statuses offered are all active statuses whose hours are credited.
            p.Stati = Program.Stamm.Statusse.Values.Where(x => x.Aktiv && x.StundenWerdenAngerechnet).ToList();
            parameterPendlerPauschale = p;
        }
    }
}
