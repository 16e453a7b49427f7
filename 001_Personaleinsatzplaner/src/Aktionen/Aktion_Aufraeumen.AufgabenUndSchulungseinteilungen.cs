/*
 * Builds lists of Inplausibilitaet findings for a cleanup pass over planning data. It flags tasks
 * on days an employee had no hour assignment, unconfirmed hour and day assignments, trainings that
 * don't match an assignment, sales-status hours with too little revenue, and hour assignments that
 * could be merged. Each finder takes already-loaded lists, filters or groups them with LINQ and
 * returns a new list. Every finding except the merge report carries an Autokorrektur delegate that
 * runs later, when invoked: it opens a planning form at the right date, or deletes or confirms
 * records after a permission check.
 */
using Cliver;
using Personaleinsatzplaner.Aktionen.Simple;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.ControllsUser;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Flags tasks that have no hour assignment in eL for the same Mitarbeiter and Datum. For
        /// example, a task for employee A on Monday is flagged if eL holds A only on Tuesday.
        /// </summary>
        public static List<Inplausibilitaet> FixAufgabenBereinigen(List<BOEinteilungMitarbeiterStunde> eL, List<BOEinteilungMitarbeiterAufgabe> azL)
        {
            List<Inplausibilitaet> ret = new List<Inplausibilitaet>();

            // Only tasks dated today or earlier are checked, so future tasks whose hour plan may
            // not exist yet are not reported.
            List<BOEinteilungMitarbeiterAufgabe> azLOhneZuku = azL.Where(x => x.Datum <= DateTime.Now.Date).ToList();

            List<BOEinteilungMitarbeiterAufgabe> azLLoeschen = azLOhneZuku.Where(az => eL.Any(x => x.Mitarbeiter == az.Mitarbeiter && x.Datum == az.Datum) == false).ToList();

            // Each finding's correction captures the whole azLLoeschen list, so the user can
            // delete all flagged tasks from any one of them.
            foreach (var az in azLLoeschen)
                ret.Add(new Inplausibilitaet() { Abteilung = az.Mitarbeiter.Abteilung, Datum = az.Datum, Mitarbeiter = az.Mitarbeiter, Wert = 0, Kritisch = false, Gruppe = "Aufgaben bereinigen", Detail = $"Die Aufgabe {az.ToStringUserReadable()} kann gelöscht werden, da Mitarbeiter laut Stundeneinteilung nicht in der Filiale war", Tipp = "Wenn ein Mitarbeiter ausfällt daran denken, die Aufgaben an anderen Mitarbeiter zu übertragen.", Autokorrektur = new Action(() => FixAufgabenBereinigen_AutoKorr(az, azLLoeschen)) });

            return ret;
        }

        /// <summary>
        /// Deletes the task, or every still-present task in azL, after several guards. A
        /// non-default DatenbankStatus is treated as "already deleted". Without StammdatenAendern
        /// permission it returns silently.
        /// </summary>
        static void FixAufgabenBereinigen_AutoKorr(BOEinteilungMitarbeiterAufgabe az, IEnumerable<BOEinteilungMitarbeiterAufgabe> azL)
        {
            if(az.DatenbankStatus != default(Tools.Database.BOStatus))
            {
                MessageBox.Show("Dieser Eintrag wurde bereits gelöscht. Haben Sie ihn kürzlich gelöscht? Wenn Sie keine Erklärung dafür haben, starten Sie das Programm bitte neu. Wenn sich das Problem wiederholt, wenden Sie Sich bitte an den Ellemex Support.");
                return;
            }

            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) == false)
                return;

            // Entries deleted since the check no longer have the default status, so they are left
            // out of the count and the bulk delete.
            List<BOEinteilungMitarbeiterAufgabe> azLeigene = azL.Where(x => x.DatenbankStatus == default(Tools.Database.BOStatus)).ToList();

            // A count of one or less means az is the only task left, so it is deleted without
            // asking.
            if (azLeigene.Count <= 1)
            {
                az.GUILoeschen(null, EventArgs.Empty);
                return;
            }

            // Answer 0 is "Ja" (this task only) and 1 is "Ja, alle N". Any other return value
            // falls through both branches, and nothing is deleted.
            int userFrage = Cliver.Message.Ask("Aufgabe löschen?", 0, "Ja", $"Ja, alle { azLeigene.Count}");

            if (userFrage == 0)
            {
                az.GUILoeschen(null, EventArgs.Empty);
                return;
            }

            if (userFrage == 1)
            {
                // A second confirmation lists every task before the bulk removal, which also
                // deletes them from the database.
                if (Cliver.Message.YesNo($"{azLeigene.Count} Aufgaben löschen?\n\n" + string.Join("\n", azLeigene.Select(x => x.ToStringUserReadable()).ToArray())) == false)
                    return;

                Program.Stamm.EinteilungMitarbeiterAufgabe.RemoveRangeInklInDBLoeschen(azLeigene);
            }
        }

        /// <summary>
        /// Reports each unconfirmed hour assignment with its hours as Wert. Findings are sorted by
        /// date, then Filiale, then department. The correction opens Einsatzplanung at that date
        /// and department.
        /// </summary>
        public static List<Inplausibilitaet> GetStundeneinteilungenUnbestaetigt(List<BOEinteilungMitarbeiterStunde> eL)
        {
            List<Inplausibilitaet> ret = new List<Inplausibilitaet>();

            foreach (BOEinteilungMitarbeiterStunde e in eL.Where(x => x.Bestaetigt == false).OrderBy(x => x.Datum).ThenBy(x => x.Abteilung.Filiale).ThenBy(x => x.Abteilung).ToList())
                ret.Add(new Inplausibilitaet() { Abteilung = e.Abteilung, Mitarbeiter = e.Mitarbeiter, Datum = e.Datum, Wert = e.StundenDauer, Kritisch = false, Gruppe = "Unbestätigte Stundeneinteilungen", Detail = $"{e.StundenDauer} Stunden sind noch nicht bestätigt. ({e.ToStringUserReadable()})", Tipp = "Einteilung in Tagesplanung bestätigen.", Autokorrektur = new Action(() => Forms.Einsatzplanung.OpenFormAndNavigateToPlan(e.Datum, e.Abteilung)) });

            return ret;
        }

        public static List<Inplausibilitaet> GetTageseinteilungenUnbestaetigt(List<BOEinteilungMitarbeiterTag> aL)
        {
            List<Inplausibilitaet> ret = new List<Inplausibilitaet>();

            List<BOEinteilungMitarbeiterTag> aLUnb = aL.Where(x => x.Bestaetigt == false).ToList();

            // The filter pins the status to the configured StatusSuperWochenende, so the grouping
            // below yields at most one summary finding. That finding is dated with the latest day,
            // has the day count as Wert and shows the date range.
            IEnumerable<BOEinteilungMitarbeiterTag> aNormKarenz = aLUnb.Where(x => x.Status.StundenWerdenAngerechnet == false && x.Status == Program.ConfigServer.StatusSuperWochenende);

            // The batch confirmation runs only if the user has StammdatenAendern permission at the
            // time of the double click.
            foreach (var a in aNormKarenz.GroupBy(x => x.Status))
                ret.Add(new Inplausibilitaet { Abteilung = null, Mitarbeiter = null, Datum = a.Max(x => x.Datum), Wert = a.Count(), Kritisch = false, Gruppe = "Unbestätigte Tageseinteilungen", Detail = $"{a.Count()} Tage mit Status {a.Key} sind im Zeitraum ({a.Min(x => x.Datum):d}-{a.Max(x => x.Datum):d}) noch nicht bestätigt", Tipp = "Jetzt mit Doppelklick alle bestätigen.", Autokorrektur = new Action(() => { if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern)) StapelBestaetigung.Bestaetigen(a.ToList(), true); }) });

            // All other unconfirmed day entries are reported one by one and open Tageseinteilungen
            // for that single day and employee.
            foreach (var a in aLUnb.Except(aNormKarenz))
                ret.Add(new Inplausibilitaet() { Abteilung = a.Mitarbeiter.Abteilung, Mitarbeiter = a.Mitarbeiter, Datum = a.Datum, Wert = a.GetStundenDauer(), Kritisch = false, Gruppe = "Unbestätigte Tageseinteilungen", Detail = $"{a.GetStundenDauer()} Stunden sind noch nicht bestätigt. ({a.ToStringUserReadable()})", Tipp = "Einteilung in Monatsplanung bestätigen.", Autokorrektur = new Action(() => Forms.Tageseinteilungen.OpenFormAndNavigateTo(a.Datum, a.Datum, a.Mitarbeiter)) });

            return ret;
        }

        /// <summary>
        /// Combines three training checks in a fixed order: first day assignments without a
        /// training record, then hour assignments without one, then training records without an
        /// assignment.
        /// </summary>
        public static List<Inplausibilitaet> GetSchulungseinteilungenUndeffiniert(List<BOEinteilungMitarbeiterStunde> eL, List<BOEinteilungMitarbeiterTag> aL, List<BOEinteilung_mitarbeiter_training> tL)
        {
            List<Inplausibilitaet> ret = new List<Inplausibilitaet>();

            ret.AddRange(GetMissingTrainingInfo(aL, tL));
            ret.AddRange(GetMissingTrainingInfo(eL, tL));
            ret.AddRange(GetMissingTrainingEinteilungStundeOderTag(eL, aL, tL));

            return ret;
        }

        /// <summary>
        /// A training record is flagged when neither a day assignment nor an hour assignment for
        /// the same employee and date has a status with TrainingZuteilungEmpfehlen set. Wert is 0
        /// because no hours are known.
        /// </summary>
        public static List<Inplausibilitaet> GetMissingTrainingEinteilungStundeOderTag(List<BOEinteilungMitarbeiterStunde> eL, List<BOEinteilungMitarbeiterTag> aL, List<BOEinteilung_mitarbeiter_training> tL)
        {
            List<Inplausibilitaet> ret = new List<Inplausibilitaet>();

            List<BOEinteilung_mitarbeiter_training> tLMissing = tL.Where(a => !aL.Exists(x => x.Mitarbeiter == a.Mitarbeiter && x.Datum == a.Datum && x.Status.TrainingZuteilungEmpfehlen) &&
                                                                              !eL.Exists(x => x.Mitarbeiter == a.Mitarbeiter && x.Datum == a.Datum && x.Status.TrainingZuteilungEmpfehlen)).ToList();

            if (tLMissing.Count > 0)  //diese Schulungseinteilungen müssen dem User gemeldet werden, damit er weiß, dass es sich noch nicht um Sonderstatus Training handelt
            {
                // Collects the departments of all flagged trainings, duplicates included. Every
                // correction passes this whole list, so the form opens with all affected
                // departments, not just one.
                List<BOAbteilung> abts = tLMissing.Select(x => x.Mitarbeiter.Abteilung).ToList();

                foreach (var a in tLMissing)
                    ret.Add(new Inplausibilitaet() { Abteilung = a.Mitarbeiter.Abteilung, Mitarbeiter = a.Mitarbeiter, Datum = a.Datum, Wert = 0, Kritisch = false, Gruppe = "Unbestimmte Schulungseinteilungen", Detail = "Training ohne Einteilung. (" + a.ToStringUserReadable() + ")", Tipp = "Wenn die Zeit bezahlt wird: Schulungs-Einteilung in Tagesplanung hinterlegen.", Autokorrektur = new Action(() => Forms.Einsatzplanung.OpenFormAndNavigateToTraining(a.Datum, abts)) });
            }

            return ret;
        }

        /// <summary>
        /// Generic over day and hour assignments through the listed interfaces. It flags items
        /// whose status recommends a training assignment but have no training record for the same
        /// employee and date. For example, an hour assignment for B on the 5th with a training
        /// status and no training for B that day is reported with its hours.
        /// </summary>
        static List<Inplausibilitaet> GetMissingTrainingInfo<T>(List<T> aL, List<BOEinteilung_mitarbeiter_training> tL) where T : datenbankKlasse, Interface.IDatenfeldMitarbeiter, Interface.IDatenfeldDatum, Interface.IDatenfeldStatus, Interface.IStundendauer, Interface.IGetAbteilung
        {
            List<Inplausibilitaet> ret = new List<Inplausibilitaet>();

            List<T> aLMissing = aL.Where(a => a.Status.TrainingZuteilungEmpfehlen && !tL.Exists(x => x.Mitarbeiter == a.Mitarbeiter && x.Datum == a.Datum)).ToList();

            if (aLMissing.Count > 0)  //diese Schulungseinteilungen müssen dem User gemeldet werden, damit er weiß, dass es sich noch nicht um Sonderstatus Training handelt
            {
                List<BOAbteilung> abts = aLMissing.Select(x => x.Abteilung).ToList();

                foreach (var a in aLMissing)
                    ret.Add(new Inplausibilitaet() { Abteilung = a.Abteilung, Mitarbeiter = a.Mitarbeiter, Datum = a.Datum, Wert = a.GetStundenDauer(), Kritisch = false, Gruppe = "Unbestimmte Schulungseinteilungen", Detail = $"{a.GetStundenDauer()} Schulungsstunden in unbekanntem Training. ({a.ToStringUserReadable()})", Tipp = "Schulung in Tagesplanung hinterlegen.", Autokorrektur = new Action(() => Forms.Einsatzplanung.OpenFormAndNavigateToTraining(a.Datum, abts)) });
            }

            return ret;
        }

        public static List<Inplausibilitaet> GetEinteilungenHauptstatusOhneUmsatz(List<BOEinteilungMitarbeiterStunde> eL, List<BOMitarbeiterumsatz> uL, List<BOZeitaufzeichnung> zL, bool auchWarnenWennAnwesenheitBestaetigt)
        {
            List<Inplausibilitaet> ret = new List<Inplausibilitaet>();

            // With no positive revenue at all, the check returns an empty list, so days before
            // revenue has been imported raise no warnings.
            if (uL.Any(x => x.Umsatz > 0))
            {
                // Departments with any non-zero revenue count, including negative values.
                HashSet<BOAbteilung> abteilungenMitUmsatz = uL.Where(x => x.Umsatz != 0).Select(x => x.Abteilung).ToHashSet();

                // Keeps hour assignments up to today whose own status and whose employee's
                // standard status are both Hauptstatus, in departments with revenue.
                IEnumerable<BOEinteilungMitarbeiterStunde> curEinteilungen = eL.Where(x => x.Status.Hauptstatus && x.Mitarbeiter.Standardstatus.Hauptstatus && x.Datum <= DateTime.Now.Date && abteilungenMitUmsatz.Contains(x.Abteilung));

                // The lookups by employee avoid rescanning the full revenue and time lists for
                // each group.
                ILookup<BOMitarbeiter, BOMitarbeiterumsatz> uL2 = uL.ToLookup(x => x.Mitarbeiter);
                ILookup<BOMitarbeiter, BOZeitaufzeichnung> zL2 = zL.ToLookup(x => x.Mitarbeiter);

                // Groups by date and employee into: hours, revenue that day, warning limit = hours
                // × WarnungBeiStundenleistungUnter, and attendance as the summed Dauer of time
                // records. For example, 6 hours with a factor of 100 gives a limit of 600, and
                // revenue of 450 is flagged. Results are sorted by attendance, so days without
                // stamps come first.
                List<(DateTime Datum, BOMitarbeiter Mitarbeiter, decimal Stunden, decimal Umsatz, decimal Warngrenze, decimal Anwesenheitszeit)> falscheEinteilungen = curEinteilungen.GroupBy(x => (x.Datum, x.Mitarbeiter)).Select(x => (x.Key.Datum, x.Key.Mitarbeiter, x.Sum(y => y.StundenDauer), uL2[x.Key.Mitarbeiter].Where(y => y.Datum == x.Key.Datum).Sum(y => y.Umsatz), x.Sum(y => y.StundenDauer) * Program.ConfigServer.WarnungBeiStundenleistungUnter, zL2[x.Key.Mitarbeiter].Where(y => y.Datum == x.Key.Datum).Sum(y => y.Dauer))).Where(x => x.Item5 > x.Item4).OrderBy(x => x.Item6).ToList();

                // Works on the value from CreateTempClone with the revenue-reached column switched
                // on. The same view object is shared by every filter built below.
                BOPlanansichtmodus anzeigeOhneExtraSpalten = Program.ConfigServer.StandardAnsichtPlanungPAM.CreateTempClone();
                anzeigeOhneExtraSpalten.Einstellungen.ShowSpalteUmsatzErreicht = true;

                foreach (var e in falscheEinteilungen)
                {
                    // Each filter covers one date and the employee's department, with empty branch
                    // and employee lists.
                    EventArtsAuswahlFilter eaaf = new EventArtsAuswahlFilter(new List<DateTime> { e.Datum }, new List<BOFiliale>(), new List<BOAbteilung> { e.Mitarbeiter.Abteilung }, new List<BOMitarbeiter>(), anzeigeOhneExtraSpalten, Program.Stamm);

                    // With no attendance recorded, the finding is always added. With some
                    // attendance, it is added only when auchWarnenWennAnwesenheitBestaetigt is
                    // set.
                    if (e.Anwesenheitszeit == 0)
                        ret.Add(new Inplausibilitaet() { Abteilung = e.Mitarbeiter.Abteilung, Datum = e.Datum, Mitarbeiter = e.Mitarbeiter, Wert = e.Stunden, Kritisch = false, Gruppe = "Umsatzlose Verkaufseinteilungen", Detail = $"{ e.Stunden:0.##} Stunden im Verkauf und nur {e.Umsatz:0} € Umsatz gemacht.", Tipp = "Prüfen ob Mitarbeiter tatsächlich an dem Tag so lange da war bzw. prüfen ob Mitarbeiter in Verwaltung statt im Verkauf war", Autokorrektur = new Action(() => Forms.Einsatzplanung.OpenFormAndNavigateToPlan(eaaf)) });
                    else if (auchWarnenWennAnwesenheitBestaetigt)
                        ret.Add(new Inplausibilitaet() { Abteilung = e.Mitarbeiter.Abteilung, Datum = e.Datum, Mitarbeiter = e.Mitarbeiter, Wert = e.Stunden, Kritisch = false, Gruppe = "Umsatzlose Verkaufseinteilungen", Detail = $"{ e.Stunden:0.##} Stunden im Verkauf und nur {e.Umsatz:0} € Umsatz gemacht. (Es wurde jedoch zumindest teilweise gestempelt)", Tipp = "Prüfen ob Mitarbeiter in Verwaltung statt im Verkauf war", Autokorrektur = new Action(() => Forms.Einsatzplanung.OpenFormAndNavigateToPlan(eaaf)) });
                }
            }

            return ret;
        }

        /// <summary>
        /// Delegates merging to EinteilungenKomprimieren.Ausfuehren. If anything was merged, it
        /// returns one finding dated with the last merged entry, using the report text as detail
        /// and no Autokorrektur.
        /// </summary>
        public static List<Inplausibilitaet> FixEinteilungenKomprimieren(List<BOEinteilungMitarbeiterStunde> pZuKomprimieren)
        {
            List<Inplausibilitaet> ret = new List<Inplausibilitaet>();

            EinteilungenKomprimieren einsparung = EinteilungenKomprimieren.Ausfuehren(pZuKomprimieren);

            if (einsparung.Eingespart.Count() > 0)
            {
                ret.Add(new Inplausibilitaet() { Kritisch = false, Datum = einsparung.Eingespart.Last().Datum, Gruppe = "Einteilungen verschmelzen", Detail = einsparung.Bericht, Tipp = "Beim Komprimieren wurden Einteilungen die aneinander anstoßen nach Möglichkeit verschmolzen" });
            }

            return ret;
        }
    }
}
