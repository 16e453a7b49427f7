/*
 * Analyses one employee's vacation hours for a period, using a reference date that is held between
 * the day before start and stop. It compares the pro-rata entitlement with the newly arising
 * entitlement and may set a hint when they differ slightly. Absences whose status reduces vacation
 * are then split into hours and distinct days up to and including the reference date, and after
 * it. The calendar-year constructor simply forwards the first and last day of that year.
 */
using System;
using System.Linq;
using ToolSammlung;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsStundenAnalyse
    {
        public decimal StundenVerplantBisInklStichtag { get; private set; }
        public int TageVerplantBisInklStichtag { get; private set; }

        public decimal StundenVerplantAbExklStichtag { get; private set; }
        public int TageVerplantAbExklStichtag { get; private set; }

        public UrlaubsStundenRechnung UrlaubsanspruchStop24UhrAliquot { get; private set; }
        public decimal UrlaubsNeuanspruchAliquot { get; set; }
        public decimal UrlaubsNeuanspruchNeuEntstehung { get; set; }

        public bool SchaltjahrHinweis { get; private set; }
        public bool UrlJahrGleichKalenderjahr { get; private set; }
        public decimal UrlaubNeuAliquotDifferenz { get; private set; }

        public DateTime Stichtag { get; private set; }


        public UrlaubsStundenAnalyse(BOMitarbeiter m, int kalenderjahr, bool dbforceupdate) :
            this(m, new DateTime(kalenderjahr, 1, 1), new DateTime(kalenderjahr, 12, 31), dbforceupdate)
        {
        }

        public UrlaubsStundenAnalyse(BOMitarbeiter m, DateTime start, DateTime stop, bool dbforceupdate)
        {
            // If today is after stop, everything counts as up to the reference date. If today is
            // before the day preceding start, the reference date becomes start minus one day.
            if (DateTime.Now.Date > stop)
                Stichtag = stop;
            else if (DateTime.Now.Date < start.AddDays(-1))
                Stichtag = start.AddDays(-1);
            else
                Stichtag = DateTime.Now.Date;

            UrlaubsNeuanspruchAliquot = UrlaubsanspruchStunden.getUrlaubAnspruchAliquot(start, stop, m);
            UrlaubsNeuanspruchNeuEntstehung = UrlaubsanspruchStunden.getUrlaubAnspruchNeuEntstehung(start, stop, m, false);

            // The comparison below runs only when the entitlement year does not end on 31
            // December. Otherwise the difference stays 0 and the hint stays false.
            UrlJahrGleichKalenderjahr = m.UrlaubsanspruchBis.Month == 12 && m.UrlaubsanspruchBis.Day == 31;

            if (!UrlJahrGleichKalenderjahr)
            {
                UrlaubNeuAliquotDifferenz = UrlaubsNeuanspruchAliquot - UrlaubsNeuanspruchNeuEntstehung;

                if (UrlaubNeuAliquotDifferenz != 0)
                {
                    var urlaubshoehen = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(m, start, stop).Select(x => x.UrlaubJaehrlichStunden).Distinct();
                    // The hint is set only when one annual vacation value applies across the
                    // period, the new entitlement equals it, and the gap is at most a 364th of it.
                    // For example, 200 hours allows a gap of up to about 0.549.
                    if (urlaubshoehen.Count() == 1 &&
                        UrlaubsNeuanspruchNeuEntstehung == urlaubshoehen.FirstOrDefault() &&
                        UrlaubsNeuanspruchNeuEntstehung / (364) >= Math.Abs(UrlaubNeuAliquotDifferenz))
                    {
                        SchaltjahrHinweis = true;
                    }
                }
            }


            var abwesenheiten = UrlaubsanspruchStunden.getUrlaubReduzierStati();

            // With no reducing statuses, every planned figure stays 0 and
            // UrlaubsanspruchStop24UhrAliquot stays null.
            if (abwesenheiten.Count() > 0)
            {
                var abwesenheitenVerplanteTage = Program.Stamm.EinteilungMitarbeiterTag.SelectE(start, stop, m, abwesenheiten, true, dbforceupdate);
                var abwesenheitenVerplanteStd = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(start, stop, m, abwesenheiten, true, dbforceupdate);

                var a1 = abwesenheitenVerplanteStd.Where(x => x.Datum <= Stichtag);
                var a2 = abwesenheitenVerplanteTage.Where(x => x.Datum <= Stichtag);

                var b1 = abwesenheitenVerplanteStd.Where(x => x.Datum > Stichtag); 
                var b2 = abwesenheitenVerplanteTage.Where(x => x.Datum > Stichtag);

                this.StundenVerplantBisInklStichtag = a1.Sum(x => x.StundenAngerechnet) + a2.Sum(x => x.StundenAngerechnet);
                // A date that has both an hour entry and a day entry counts as one day.
                this.TageVerplantBisInklStichtag = a1.Select(x => x.Datum).Concat(a2.Select(x => x.Datum)).Distinct().Count();

                this.StundenVerplantAbExklStichtag = b1.Sum(x => x.StundenAngerechnet) + b2.Sum(x => x.StundenAngerechnet);
                this.TageVerplantAbExklStichtag = b1.Select(x => x.Datum).Concat(b2.Select(x => x.Datum)).Distinct().Count();

                // The calculator runs only when both the entitlement end and stop fall on or after
                // the correction date. Otherwise the property stays null.
                if (m.UrlaubsanspruchBis >= m.PlusMinusKorrDatum && stop >= m.PlusMinusKorrDatum)
                {
                    var rechner = new UrlaubsStundenRechner(Program.Stamm, stop, m, dbforceupdate);
                    this.UrlaubsanspruchStop24UhrAliquot = rechner[m, stop];
                }
            }
        }
    }
}
