/*
 * Recalculates each selected employee's actual hourly performance from daily revenue and booked
 * hours, saves the changed values and shows a log. The parameterless entry point checks
 * permission, lets the user edit the shared static parameters, supplies a default employee list
 * and calls the worker overload. The worker reads revenues and bookings for the period once,
 * evaluates each employee against them and saves all changed employees in one update call.
 */
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class IstStundenleistung
    {
        /// <summary>
        /// Created once per process, so the dates are fixed at first use and every dialog edit,
        /// including the employee list, carries over to later runs.
        /// </summary>
        static VonBisMinimumStunden paramIstLeistung = new VonBisMinimumStunden() { MinimumStunden = 120, Startdatum = DateTime.Now.AddMonths(-12).Date, Stopdatum = DateTime.Now.AddDays(-1).Date, BestOf = 50, MaxStundenleistung = 300, Statusse = Program.Stamm.Statusse.Values.Where(x => x.Aktiv && x.Hauptstatus).ToList() };

        static string istStundenleistungenErrechnen(DateTime _von, DateTime _bis, DatenZentrum pDatasource, int minVkStunden, int nurDieBestenXTage, int maxStundenleistung, List<BOMitarbeiter> mL, IEnumerable<BOEinteilungStatus> sL, bool _dbNeuEinlesen)
        {
            if (_von > _bis)
                throw new ArgumentException("Zeitraum muss positiv sein.");

            var log = new List<string>();
            log.Add("Berechnungsschema: Pro Tag im ausgewählten Zeitraum wird Stundenleistung berechnet (Umsatz / Hauptstatus-Stunden). Übersteigt die Stundenleistung an einem Tag die max. Höchstgrenze, wird stattdessen mit der Höchstgrenze weitergerechnet. Von den besten x Tagen wird dann ein Durchschnitt gebildet.\nHinweis: Die zeitliche Lagerung wird ausser Acht gelassen. Ein Mitarbeiter der normal immer an einem schwachen Wochentag arbeitet, kann möglicherweise, wenn er mal an einem starken Wochentag eingeteilt ist, seine hier berechnete Stundenleistung deutlich übertreffen.");
            var AenderungenMA = new List<BOMitarbeiter>();

            // Both lookups are keyed by employee, so the loop needs no further reads;
            // _dbNeuEinlesen decides whether data is reloaded from the database.
            var umsaetze = Program.Stamm.Mitarbeiterumsaetze.get(new FilterBetweenDate<BOMitarbeiterumsatz>(_von, _bis), true, _dbNeuEinlesen).Values.ToLookup(x => x.Mitarbeiter);
            var alleEinteilungenImZeitraum = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(_von, _bis), true, _dbNeuEinlesen).Values.ToLookup(x => x.Mitarbeiter);

            foreach (var ma in mL)
            {
                var einteilungImZeitraum = alleEinteilungenImZeitraum[ma].Where(x => sL.Contains(x.Status)).ToList();
                var giveneinteilungTage = einteilungImZeitraum.GroupBy(x => x.Datum).ToList();
                var relevanteUmsaetze = umsaetze[ma].Where(x => x.Umsatz > 0).ToLookup(x => x.Datum);
                // One row per booked day: that day's revenue divided by its hours, capped at
                // maxStundenleistung, keeping the best nurDieBestenXTage rows. Example: 2400 over
                // 6 hours gives 400, capped to 300; a day without positive revenue rates 0. The
                // query is deferred and runs again for Count, Sum and Average.
                var besterTageÜberMin = giveneinteilungTage.Select(x => new { Day = x.Key, Stunden = x.Sum(y => y.StundenDauer), Umsatz = relevanteUmsaetze[x.Key].Sum(y => y.Umsatz) }).Select(x => new { Datum = x.Day, x.Stunden, x.Umsatz, Leistung = ((x.Umsatz / x.Stunden) > maxStundenleistung ? maxStundenleistung : (x.Umsatz / x.Stunden)) }).OrderByDescending(x => x.Leistung).Take(nurDieBestenXTage);

                if (besterTageÜberMin.Count() == 0)
                    log.Add($"Übersprungen: {ma.ToStringUserReadable()}. Stundenleistung auf {ma.IstStundenleistung} belassen, da keine anrechenbaren Stunden gefunden wurden.");
                else
                {
                    var umsatz = besterTageÜberMin.Sum(x => x.Umsatz);
                    // Revenue counts the best days only, but hours cover every qualifying booking,
                    // so the minimum-hours check sees the whole period.
                    var stunden = einteilungImZeitraum.Sum(x => x.StundenDauer);
                    // Plain mean of the capped daily rates, e.g. 300, 250 and 200 give 250;
                    // Convert.ToInt32 rounds halves to even.
                    int result = Convert.ToInt32(besterTageÜberMin.Average(x => x.Leistung));

                    // The hour minimum is checked first, so it is the reason logged even when
                    // revenue is also zero.
                    if (stunden < minVkStunden)
                        log.Add($"Übersprungen: {ma.ToStringUserReadable()}. Stundenleistung auf {ma.IstStundenleistung} belassen, da im Zeitraum nur {stunden} Stunden mit Hauptstatus (Stundenleistung läge bei {result}).");
                    else if (umsatz <= 0)
                        log.Add($"Übersprungen: {ma.ToStringUserReadable()}. Stundenleistung auf {ma.IstStundenleistung} belassen, da im Zeitraum nur {umsatz} Umsatz gemacht wurde (Stundenleistung läge bei {result}).");
                    else if (ma.IstStundenleistung == result)
                        log.Add($"Übersprungen: {ma.ToStringUserReadable()}. Stundenleistung unverändert bei {result}.");
                    else
                    {
                        log.Add($"{(result > ma.IstStundenleistung ? "Erhöht" : "Verringert")}: {ma.ToStringUserReadable()}. Stundenleistung von {ma.IstStundenleistung} auf {result} geändert.");
                        ma.IstStundenleistung = result;
                        // Marks the object as changed for the single update after the loop.
                        ma.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                        AenderungenMA.Add(ma);
                    }
                }
            }

            pDatasource.Mitarbeiter.InDBUpdaten(AenderungenMA);

            // Alphabetical sorting groups entries by their leading word and moves the scheme text
            // in among them.
            return string.Join("\n", log.OrderBy(x => x).ToArray());
        }

        internal static void istStundenleistungenErrechnen()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Stundenleistung neu ermitteln"))
                return;

            if (AktionParameters.ShowDialog(paramIstLeistung, "Ist-Stundenleistungen neu ermitteln", "Geben Sie den auszuwertenden Zeitraum ein") != null)
            {
                // The default list is written into the shared parameters and is reused by later
                // runs.
                if ((paramIstLeistung.Mitarbeiter?.Count ?? 0) == 0)
                    paramIstLeistung.Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.Standardstatus.Hauptstatus && (x.IstStundenleistung > 0 || x.NormalStundenAktuell.PraemieStundenleistungMinExkl > 0)).ToList();

                var log = istStundenleistungenErrechnen(paramIstLeistung.Startdatum, paramIstLeistung.Stopdatum, Program.Stamm, paramIstLeistung.MinimumStunden, paramIstLeistung.BestOf, paramIstLeistung.MaxStundenleistung, paramIstLeistung.Mitarbeiter, paramIstLeistung.Statusse, true);

                if (!string.IsNullOrEmpty(log))
                    TextMultiline.Show(log, "Ist-Leistung neu ermittelt", "Ist-Leistung Log", true, Program.Hauptfenster);
            }
        }
    }
}
