/*
 * Collects plausibility findings from several sources: residence titles that are about to expire,
 * missing revenue per department and day, unexplained gaps between planned and stamped time,
 * statuses whose name suggests short-time work without being set up as such, and minimum staffing
 * templates that still name inactive employees. Each method builds a new list of Inplausibilitaet
 * with department, employee, date, group, detail text, tip and an Autokorrektur delegate that the
 * caller can invoke later to open the matching form or run a fix. Several methods read global
 * state from Program (current user, master data Stamm) and compare dates against DateTime.Now, so
 * the results depend on who runs them and when.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Cliver;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Presentation.Forms;
using Tools;
using Tools.Database;
using Message = Cliver.Message;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Yields at most one finding per employee, built from the title returned by
        /// GetMaxAufenthaltstitel, and only when all four conditions hold.
        /// </summary>
        public static List<Inplausibilitaet> GetAufenthaltstitelImpolausibilitaet( IEnumerable<BOMitarbeiter> mL )
        {
            var result = new List<Inplausibilitaet>();

            foreach (var m in mL)
            {
                var mga = m.GetMaxAufenthaltstitel();
                // The null check comes first so that no property is read on an employee who has no
                // title.
                if (mga != null && mga.Aktiv && mga.EndeNahtOderUeberfaellig && mga.KeinPassendesAustrittsdatum)
                {
                    // Kritisch holds when the stop date is no more than 40 days from now, and
                    // overdue titles count too. Running on day D with a stop date of D+30 gives
                    // critical, while D+50 does not.
                    var i = new Inplausibilitaet()
                    {
                        Mitarbeiter = mga.Mitarbeiter,
                        Abteilung = mga.Mitarbeiter.Abteilung,
                        Datum = mga.Stopdatum,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Kritisch = mga.Stopdatum <= DateTime.Now.AddDays(40)
                    };

                    // When the title belongs to the logged-in user's own employee record, the
                    // detail and the tip speak to that user directly.
                    if (mga.Mitarbeiter == Program.BenutzerAktuell.Mitarbeiter)
                    {
                        i.Detail = $"Achtung: dein Aufenthaltstitel läuft per {mga.Stopdatum:d} aus";
                        i.Tipp = "Informiere deinen Vorgesetzten ob dein Aufenthaltstitel verlängert wird";
                    }
                    else
                    {
                        i.Detail = $"Achtung: Aufenthaltstitel von {mga.Mitarbeiter.ToStringUserReadable()} läuft per {mga.Stopdatum:d} aus";
                        i.Tipp = "Nachweis für Verlängerung einholen oder Austritt organisieren.";
                    }

                    // Users with the right to change master data get a delegate that opens the
                    // title editor. Everyone else only sees the tip in a message box. The lambda
                    // captures i, so Tipp is read when the delegate is invoked.
                    if (Program.BenutzerAktuell.BenutzerGruppe.StammdatenAendern)
                        i.Autokorrektur =
                            () =>
                            {
                                mga.GUIEditieren(null, EventArgs.Empty);
                            };
                    else i.Autokorrektur = () => MessageBox.Show("Tipp: " + i.Tipp);

                    result.Add(i);
                }
            }

            return result;
        }

        /// <summary>
        /// Rückmeldung muss bei Heute noch immer korrigiert werden können, deswegen Grenze "<=Now"
        /// </summary>
        public static List<Inplausibilitaet> GetUmsaetzeFehlen(List<BOEinteilungAbteilung> eaL)
        {
            var result = new List<Inplausibilitaet>();

            // Only rows dated up to today with positive planned revenue count. They are grouped by
            // date, and a day is kept when at least one row has reached revenue of zero or less.
            // For example, departments at 100, 0 and 50 keep the day, but 100, 80 and 50 drop it.
            var ungültigeEinteilung =
                eaL.Where(x => x.Datum <= DateTime.Now.Date && x.UmsatzPlan > 0)
                    .GroupBy(x => x.Datum)
                    .ToList()
                    .Where(x => x.FirstOrDefault(z => z.UmsatzErreicht <= 0) != null)
                    .ToList();

            //Suchen welche Tage wirklich keinen Umsatz hatten
            var tageOhneUmsatz =
                ungültigeEinteilung
                    .Where(x => x.All(z => z.UmsatzErreicht <= 0))
                    .ToList();

            //Folgende Abteilungen hatten nie Umsatz (wenn vorhanden ignorieren)
            var abteilungenOhneJeglichenUmsatz =
                eaL.GroupBy(x => x.Abteilung)
                    .Where(x => x.All(y => y.UmsatzErreicht == 0) && x.Any(y => y.UmsatzPlan > 0))
                    .Select(x => x.Key)
                    .ToHashSet();

            //Alle ungultigen Tage - die Tage ohne Umsatz
            var tageOhneUmsatzAberMitBruechenInDerMitte =
                ungültigeEinteilung
                    .Except(tageOhneUmsatz)
                    .ToList();

            // Days on which every department failed give one finding per day, not per department.
            // Abteilung is simply the first row's department, and the correction opens all
            // departments in eaL whose UmsatzFilialeAnteilFaktor is positive.
            foreach (var tag in tageOhneUmsatz)
                result.Add(new Inplausibilitaet()
                {
                    Abteilung = tag.First().Abteilung,
                    Mitarbeiter = null,
                    Datum = tag.Key,
                    Gruppe = "Fehlende Umsätze",
                    Wert = 0,
                    Kritisch = false,
                    Tipp = "Umsatzimport manuell durchführen. Wenn Automatik eingerichtet ist prüfen warum diese nicht funktioniert hat",
                    Detail = $"0 Umsatz erreicht, obwohl Umsatz geplant wurde",
                    Autokorrektur = () =>
                    {
                        Forms.Einsatzplanung.OpenFormAndNavigateToUmsatzErreicht(tag.Key, eaL.Select(x => x.Abteilung).Where(x => x.UmsatzFilialeAnteilFaktor > 0).Distinct().ToList());
                    }
                });

            // Partly failed days give one finding per department row with revenue of zero or less.
            // Departments in the never-had-revenue set are skipped here so that they are reported
            // only once, further below.
            foreach (var tag in tageOhneUmsatzAberMitBruechenInDerMitte)
            {
                foreach (var abt in tag.Where(x => x.UmsatzErreicht <= 0 && !abteilungenOhneJeglichenUmsatz.Contains(x.Abteilung)))
                    result.Add(new Inplausibilitaet()
                    {
                        Abteilung = abt.Abteilung,
                        Mitarbeiter = null,
                        Datum = tag.Key,
                        Gruppe = "Fehlende Umsätze",
                        Wert = abt.UmsatzErreicht,
                        Kritisch = false,
                        Tipp = "Prüfen ob Umsätze aus Warenwirtschaft beim Import in richtiger Abteilung landen. Wenn Abteilung so klein, dass sie nicht jeden Tag Umsatz macht, Fusionierung mit anderer Abteilung andenken.",
                        Detail = $"{abt.UmsatzErreicht} Umsatz, obwohl {abt.UmsatzPlan} geplant wurde",
                        Autokorrektur = () =>
                        {
                            Forms.Einsatzplanung.OpenFormAndNavigateToUmsatzErreicht(tag.Key, new List<BOAbteilung>() { abt.Abteilung });
                        }
                    });
            }

            // That set requires reached revenue of exactly zero on every row plus at least one
            // planned row. Negative values therefore exclude a department from it while still
            // counting as missing per day.
            foreach (var a in abteilungenOhneJeglichenUmsatz)
            {
                // The date is the latest planned-revenue date across all of eaL, not only across
                // this department, and it is not capped at today. The sequence cannot be empty
                // because each department in the set has a planned row.
                var tagOhneUmsatzObwohlPlan =
                    eaL
                        .Where(x => x.UmsatzPlan > 0)
                        .Max(x => x.Datum);

                result.Add(new Inplausibilitaet()
                {
                    Abteilung = a,
                    Mitarbeiter = null,
                    Datum = tagOhneUmsatzObwohlPlan,
                    Gruppe = "Fehlende Umsätze",
                    Wert = 0,
                    Kritisch = false,
                    Tipp = "Prüfen ob Umsätze aus Warenwirtschaft beim Import in richtiger Abteilung landen. Sofern es noch keinen Import gibt, andenken ob möglich/sinnvoll.",
                    Detail = $"Keine Umsätze im Zeitraum {eaL.Min(x => x.Datum):d} bis {eaL.Max(x => x.Datum):d} verfügbar, obwohl Umsatz geplant wurde.",
                    Autokorrektur = () =>
                    {
                        Forms.Einsatzplanung.OpenFormAndNavigateToUmsatzErreicht(tagOhneUmsatzObwohlPlan, new List<BOAbteilung>() { a });
                    }
                });
            }
            return result;
        }

        /// <summary>
        /// Cuts every input to dates up to today, keys each one by employee and hands them to
        /// GetZeitvergleichAbweichungen. Each deviation it returns becomes one non-critical
        /// finding.
        /// </summary>
        public static List<Inplausibilitaet> GetZeitabweichungenUngeklaert(List<BOEinteilungMitarbeiterStunde> eL, List<BOZeitaufzeichnung> zL, List<BOZeitstempel> sL, List<ZeitvergleichAbgeschlossen> ignoreList, List<BOMitarbeiter> mL)
        {
            var result = new List<Inplausibilitaet>();

            //Gibt's schreckliche Abweichungen zwischen geplanter und gestempelter Zeit (nur bis heute. Danach Plan natürlich immer höher/später)
            foreach (var e in SollIstZeitVergleich.GetZeitvergleichAbweichungen(
                         true, true, 0.02M, mL,
                         zL.Where(x => x.Datum <= DateTime.Now.Date).ToLookup(x => x.Mitarbeiter),
                         eL.Where(x => x.Datum <= DateTime.Now.Date).ToLookup(x => x.Mitarbeiter),
                         sL.Where(x => x.Datum <= DateTime.Now.Date).ToLookup(x => x.Mitarbeiter),
                         ignoreList.Where(x => x.Datum <= DateTime.Now.Date).ToLookup(x => x.Mitarbeiter)))
            {
                // Without NachfragenNoetig the detail only asks for a check on the stamping.
                // Otherwise it lists the planned and stamped intervals, each sorted by start time
                // and joined with "; ". The correction opens time matching for that one day in the
                // employee's department.
                result.Add(new Inplausibilitaet()
                {
                    Abteilung = e.Mitarbeiter.Abteilung,
                    Datum = e.Datum,
                    Mitarbeiter = e.Mitarbeiter,
                    Gruppe = "Ungeklärte Zeitabweichungen",
                    Kritisch = false,
                    Wert = e.AbweichungStunden,
                    Detail = !e.NachfragenNoetig ? "Prüfen Sie, ob vollständig gestempelt wurde." : $"{e.AbweichungStunden} Stunden Abweichung zwischen geplanter und gestempelter Zeit (Plan: {string.Join("; ", e.SollZeit.OrderBy(x => x.Startzeit).Select(x => x.Startzeit.ToTimeStringRoundedHmm() + "-" + x.Stopzeit.ToTimeStringRoundedHmm()).ToArray())} / Gestempelt: {string.Join("; ", e.IstZeit.OrderBy(x => x.Startzeit).Select(x => x.Startzeit.ToTimeStringRoundedHmm() + "-" + x.Stopzeit.ToTimeStringRoundedHmm()).ToArray())})",
                    Tipp = $"Klären und in der Tagesplanung Zeitabgleich durchführen",
                    Autokorrektur = () =>
                    {
                        Forms.Einsatzplanung.OpenFormAndNavigateToZeitabgleich(e.Datum, e.Datum, e.Mitarbeiter.Abteilung);
                    }
                    
                });
            }
            
            return result;
        }

        /// <summary>
        /// Returns one finding per master-data status whose name suggests short-time work but whose
        /// IstKurzarbeit is false. Each finding is dated today and has no department and no
        /// employee.
        /// </summary>
        public static IEnumerable<Inplausibilitaet> GetKurzarbeitStatiDubios()
        {
            List<Inplausibilitaet> result = new List<Inplausibilitaet>();

            //Der Status den wir für Kurzarbeit hernehmen ist "bestes eingestelltes-Kurzarbeits-Prügel" (zB unserer beachtet keinen Urlaub oder macht keinen Umsatz)
            var alleKugStati = Program.Stamm.Statusse.Values.Where(x => x.BezeichnungDeutetAufKurzarbeit).ToList();
            // An empty result here produces an empty list.
            var dennochKeineKurzarbeit = alleKugStati.Where(x => !x.IstKurzarbeit).ToList();
            
            foreach (var status in dennochKeineKurzarbeit)
            {
                result.Add(new Inplausibilitaet()
                {
                    Abteilung = null,
                    Datum = DateTime.Now.Date,
                    Mitarbeiter = null,
                    Gruppe = "Fehlerhafte Stammdaten",
                    Kritisch = false,
                    Wert = 0,
                    Detail = "Der Status '" + status.Bezeichnung + "' klingt nach Kurzarbeit, aber die Einstellungen scheinen nicht optimal zu sein. Bitte überarbeiten Sie die Stammdaten dazu.",
                    Tipp = "Kurzarbeit enthält in der Bezeichnung 'kurzarbeit', 'kug' oder 'kua'. Es muss eine angerechnete Nichtleistungszeit sein, die sich nicht stempeln lässt, Urlaub nicht reduziert, keinen Umsatz bringt und nicht gleichzeitig mit anderen Einteilungen stattfinden kann.",
                    Autokorrektur = () =>
                    {
                        // Every finding opens the same status: the first entry of the whole list,
                        // with active statuses first because true sorts above false when ordering
                        // descending by a bool.
                        Personaleinsatzplaner.Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(dennochKeineKurzarbeit.OrderByDescending(x => x.Aktiv).First(), false);
                    }
                });
            }

            return result;
        }

        /// <summary>
        /// Instance method. It reports every minimum staffing template whose employee is inactive,
        /// one finding per template.
        /// </summary>
        IEnumerable<Inplausibilitaet> GetMinimalbesetzungOhneAktivenMitarbeiter()
        {
            var result = new List<Inplausibilitaet>();

            var vorlagenVonInaktiven = Program.Stamm.Minimalvorlage.Values.Where(x => !x.Mitarbeiter.Aktiv).ToList();
            
            foreach (var m in vorlagenVonInaktiven)
            {
                result.Add(new Inplausibilitaet()
                {
                    Abteilung = m.Abteilung,
                    Datum = DateTime.Now.Date,
                    Mitarbeiter = m.Mitarbeiter,
                    Gruppe = "Fehlerhafte Stammdaten",
                    Kritisch = false,
                    Wert = 0,
                    Detail = $"'{m.Mitarbeiter}' ist noch in der Minimalbesetzung '{m}' enthalten",
                    Tipp = "In Stammdaten der Abteilung bei der Minimalbesetzung einen aktiven Mitarbeiter hinterlegen.",
                    Autokorrektur = () =>
                    {
                        // The full list is passed along so that the fix can offer to delete all
                        // affected templates at once.
                        FixMinimalbesetzungOhneAktivenMitarbeiter(vorlagenVonInaktiven, m);
                    }
                });
            }

            return result;
        }

        /// <summary>
        /// Acts only on a template in the saved state. Any other state just shows that state and
        /// leaves the data untouched.
        /// </summary>
        static void FixMinimalbesetzungOhneAktivenMitarbeiter(List<Minimalvorlage> alle, Minimalvorlage ausgewaehlt)
        {
            if (ausgewaehlt.DatenbankStatus != BOStatus.saved)
            {
                Message.Inform("Kann gerade nicht bearbeitet werden. Status: " + ausgewaehlt.DatenbankStatus);
                return;
            }
            
            // The bulk-delete set is limited to saved entries, so templates that are unsaved or
            // being edited are never removed together with the others. Its count is shown on the
            // third button.
            var alleBetroffeneEintraege = alle.Where(x => x.DatenbankStatus == BOStatus.saved).ToList();
            // Without the permission the method ends silently, with no message.
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
            {
                // The button index decides the action: 0 edits the selected template, 1 deletes
                // only that template, and 2 deletes every saved affected template. Any other
                // result code does nothing.
                int resultCode = Message.Ask("", 0, "Bearbeiten", "Löschen", $"Alle betroffenen {alleBetroffeneEintraege.Count()} Einträge löschen");

                if (resultCode == 0)
                    ausgewaehlt.GUIEditieren(null, EventArgs.Empty);
                else if (resultCode == 1)
                    ausgewaehlt.Loeschen(false);
                else if (resultCode == 2)
                {
                    // Removes the entries from the master-data collection and deletes them in the
                    // database in a single call.
                    Program.Stamm.Minimalvorlage.RemoveRangeInklInDBLoeschen(alleBetroffeneEintraege);
                }
            }
        }
    }
}
