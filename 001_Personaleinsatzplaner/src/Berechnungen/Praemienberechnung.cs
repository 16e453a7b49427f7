/*
 * Builds a semicolon-separated bonus list for employees. GenerateReport checks the permission,
 * asks for a date range and loads hour assignments, day assignments and revenue for that range. It
 * passes active employees to GetPraemienauflistung, which gets one PraemienberechnungElement per
 * employee from GetPraemienberechnung, or one per employee and month when PraemieMonatlich is set.
 * The text is shown in a multiline window with csv as the file type. The bonus is actual minus
 * target revenue times the configured factor; it is zero if the difference is not positive or the
 * employee is not flagged for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;

namespace Personaleinsatzplaner.Berechnungen
{
    public static class Praemienberechnung
    {
        /// <summary>
        /// Keeps the last chosen range between calls, so the dialog reopens with the previous
        /// choice; it is null only before the first report.
        /// </summary>
        private static VonBis praemienlisteParam = null;
        static List<PraemienberechnungElement> GetPraemienberechnung(List<BOMitarbeiter> mL, List<BOEinteilungMitarbeiterStunde> eL, List<BOEinteilungMitarbeiterTag> aL, List<BOMitarbeiterumsatz> uL)
        {
            // A lookup returns an empty sequence for an employee without entries, so every sum
            // below is 0 rather than failing. Only assignments whose Status.Hauptstatus is true
            // count toward the target.
            var uLLU = uL.ToLookup(x => x.Mitarbeiter);
            var eLLU = eL.Where(x => x.Status.Hauptstatus).ToLookup(x => x.Mitarbeiter);
            var aLLU = aL.Where(x => x.Status.Hauptstatus).ToLookup(x => x.Mitarbeiter);
            if (Program.ConfigServer.PraemieMonatlich)
            {
                // Months come from the dates of all three lists, de-duplicated and sorted; dates
                // in late December and early January yield (December, previous year) then
                // (January). Every employee gets a row for every such month, with zeros if they
                // have no data in it.
                List<(int Year, int Month)> months = eL.Select(x => x.Datum).Concat(aL.Select(x => x.Datum)).Concat(uL.Select(x => x.Datum)).Select(x => (x.Year, x.Month)).Distinct().OrderBy(x => x.Year).ThenBy(x => x.Month).ToList();
                List<PraemienberechnungElement> praemien = new List<PraemienberechnungElement>();
                foreach (var month in months)
                    praemien.AddRange(mL.Select(x => new PraemienberechnungElement() { Mitarbeiter = x, Jahr = month.Year, Monat = month.Month, UmsatzIst = uLLU[x].Where(y => y.Datum.Year == month.Year && y.Datum.Month == month.Month).Sum(y => y.Umsatz), UmsatzSoll = eLLU[x].Where(y => y.Datum.Year == month.Year && y.Datum.Month == month.Month).Sum(y => y.UmsatzFuerPraemie) + aLLU[x].Where(y => y.Datum.Year == month.Year && y.Datum.Month == month.Month).Sum(y => y.UmsatzFuerPraemie), Teile = uLLU[x].Where(y => y.Datum.Year == month.Year && y.Datum.Month == month.Month).Sum(y => y.Teile), Bons = uLLU[x].Where(y => y.Datum.Year == month.Year && y.Datum.Month == month.Month).Sum(y => y.Bons) }));
                return praemien;
            }
            else
                return mL.Select(x => new PraemienberechnungElement() { Mitarbeiter = x, UmsatzIst = uLLU[x].Sum(y => y.Umsatz), UmsatzSoll = eLLU[x].Sum(y => y.UmsatzFuerPraemie) + aLLU[x].Sum(y => y.UmsatzFuerPraemie) }).ToList();
        }

        static string GetPraemienauflistung(List<BOMitarbeiter> mL, List<BOEinteilungMitarbeiterStunde> eL, List<BOEinteilungMitarbeiterTag> aL, List<BOMitarbeiterumsatz> uL)
        {
            List<PraemienberechnungElement> praemien = GetPraemienberechnung(mL, eL, aL, uL);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (Program.ConfigServer.PraemieMonatlich)
            {
                sb.AppendLine("Mitarbeiter;EllemexId;LohnId;Filiale;Jahr;Monat;Prämie;Umsatz Ist;Umsatz Soll;Teile;Bons;TeileJeBon");
                foreach (var p in praemien.OrderBy(x => x.Mitarbeiter.Bezeichnung).ThenBy(x => x.Jahr).ThenBy(x => x.Monat))
                    sb.AppendLine($"{p.Mitarbeiter.Bezeichnung};{p.Mitarbeiter.ID};{p.Mitarbeiter.LohnId};{p.Mitarbeiter.ParentFiliale.ID};{p.Jahr.Value};{p.Monat.Value};{p.UmsatzPraemie:0};{p.UmsatzIst:0};{p.UmsatzSoll:0};{p.Teile:0};{p.Bons:0};{p.TeileJeBon:0.00}");
            }
            else
            {
                sb.AppendLine("Mitarbeiter;Prämie;Umsatz Ist;Umsatz Soll");
                foreach (var p in praemien.OrderBy(x => x.Mitarbeiter.Bezeichnung).ThenBy(x => x.Jahr).ThenBy(x => x.Monat))
                    sb.AppendLine($"{p.Mitarbeiter};{p.UmsatzPraemie:0};{p.UmsatzIst:0};{p.UmsatzSoll:0}");
            }

            return sb.ToString();
        }

        public static void GenerateReport()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSehrSensibelEinsehen, "Auswertung Prämienliste"))
                return;

            // Defaults: the stop is the last day of the previous month; the start is the first of
            // the previous month in monthly mode, else 1 January of the current year. Run in
            // March, that gives February only, or January through February.
            if (praemienlisteParam == null)
                praemienlisteParam = new VonBis() { Stopdatum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddDays(-1), Startdatum = (Program.ConfigServer.PraemieMonatlich ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1) : new DateTime(DateTime.Now.Year, 1, 1)) };

            // A null result from the dialog ends the report without output; otherwise the fields
            // of praemienlisteParam are read below.
            if (AktionParameters.ShowDialog(praemienlisteParam, "Prämienliste", "Wählen Sie einen Zeitraum aus") == null)
                return;

            List<BOEinteilungMitarbeiterStunde> eL = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(praemienlisteParam.Startdatum, praemienlisteParam.Stopdatum), true, true).Values.ToList();
            List<BOEinteilungMitarbeiterTag> aL = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDate<BOEinteilungMitarbeiterTag>(praemienlisteParam.Startdatum, praemienlisteParam.Stopdatum), true, true).Values.ToList();
            List<BOMitarbeiterumsatz> uL = Program.Stamm.Mitarbeiterumsaetze.get(new FilterBetweenDate<BOMitarbeiterumsatz>(praemienlisteParam.Startdatum, praemienlisteParam.Stopdatum), true, true).Values.ToList();
            // Only employees that are Aktiv and for which isNslAktivImZeitraumIrgendwann holds for
            // the range are listed.
            string praemienauflistung = GetPraemienauflistung(Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.isNslAktivImZeitraumIrgendwann(praemienlisteParam.Startdatum, praemienlisteParam.Stopdatum)).ToList(), eL, aL, uL);

            Forms.TextMultiline.Show($"Prämienliste von {praemienlisteParam.Startdatum:d}-{praemienlisteParam.Stopdatum:d}\r\n{praemienauflistung}", "Prämienliste", "Prämienliste", false, Program.Hauptfenster, "csv");
        }
    }

    public class PraemienberechnungElement
    {
        public BOMitarbeiter Mitarbeiter { get; set; } = null;
        public int? Jahr { get; set; } = null;
        public int? Monat { get; set; } = null;
        public decimal UmsatzIst { get; set; } = 0;
        public decimal UmsatzSoll { get; set; } = 0;
        public decimal UmsatzPraemie
        {
            get
            {
                decimal d = UmsatzIst - UmsatzSoll;
                // Mitarbeiter must be set. Example: Ist 12000, Soll 10000 and factor 0.05 give
                // 2000 × 0.05 = 100.
                if (d <= 0 || !Mitarbeiter.PraemieBerechnen)
                    return 0;
                return d * Program.ConfigServer.PraemienFaktor;
            }
        }
        public int Teile { get; set; } = 0;
        public int Bons { get; set; } = 0;
        /// <summary>
        /// Example: 7 parts over 3 receipts give 2.33; no receipts give 0 instead of a division by
        /// zero.
        /// </summary>
        public decimal TeileJeBon => Bons <= 0 ? 0 : (Teile / (decimal)Bons).RoundTo2Digits();
    }
}
