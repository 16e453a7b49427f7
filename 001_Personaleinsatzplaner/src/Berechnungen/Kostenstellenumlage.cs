/*
 * Reports, for a chosen date range, the credited hours each employee worked in departments of
 * branches other than their home branch, in total and per foreign branch, after a permission
 * check.
 */
using System;
using System.Linq;
using System.Text;

namespace Personaleinsatzplaner.Berechnungen
{
    public static class Kostenstellenumlage
    {
        /// <summary>
        /// Kept between calls; by default it runs from the day after the same day last month
        /// through yesterday, e.g. on the 15th it covers the 16th of the previous month to the
        /// 14th.
        /// </summary>
        static Parameter.VonBis parameter = new Parameter.VonBis() { Startdatum = DateTime.Now.Date.AddMonths(-1).AddDays(1), Stopdatum = DateTime.Now.Date.AddDays(-1) };

        public static void AuswertungKostenstellenumlage()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSensibelEinsehen, "Auswertung Kostenstellenumlage"))
                return;

            if (Forms.AktionParameters.ShowDialog(parameter, "Kostenstellenumlage", "Geben Sie den auszuwertenden Zeitraum ein") != null)
            {
                // Reloads bookings from the database, keeps those whose department's branch
                // differs from the employee's home branch and groups them by employee, sorted by
                // home branch and then name.
                var tausche = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(parameter.Startdatum, parameter.Stopdatum), true, true).Values.Where(x => x.Mitarbeiter.ParentFiliale != x.Abteilung.Filiale).GroupBy(x => x.Mitarbeiter).OrderBy(x => x.Key.ParentFiliale).ThenBy(x => x.Key.Bezeichnung);
                var logger = new StringBuilder();
                logger.AppendLine("Kostenstellenumlage");
                logger.AppendLine("~~~~~~~~~~~~~~~~~~~");
                logger.AppendLine("Einteilungen von Mitarbeitern ausserhalb der jeweiligen Stammfiliale:");
                logger.AppendLine("~~~~~~~~~~~~~~~~~~~");
                foreach (var each in tausche)
                {
                    // Total outside the home branch, followed by one indented line per foreign
                    // branch.
                    var stunden = each.Sum(x => x.StundenAngerechnet);
                    logger.AppendLine($"{each.Key.ToStringUserReadable()}: {stunden}");

                    foreach (var filialeGroup in each.GroupBy(x => x.Abteilung.Filiale))
                    {
                        var stundenFiliale = filialeGroup.Sum(x => x.StundenAngerechnet);
                        logger.AppendLine($"   {filialeGroup.Key.ToStringUserReadable()}: {stundenFiliale}");
                    }
                    logger.AppendLine();
                }
                Forms.TextMultiline.Show(logger.ToString(), "Auswertung", "Auswertung Kostenstellenumlage", true, Program.Hauptfenster);
            }
        }
    }
}
