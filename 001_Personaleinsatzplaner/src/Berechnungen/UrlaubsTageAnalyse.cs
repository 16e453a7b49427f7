/*
 * Builds a day-based vacation summary for one employee over a period, by default a calendar year,
 * evaluated at a cutoff date clamped into that period. All work happens in the constructor. It
 * compares two entitlement calculations and loads hour and day assignments that have reducing
 * statuses. It then splits those assignments at the cutoff into used and planned days and, when
 * the dates allow, takes a per-employee result from UrlaubsTageRechner. Several properties keep
 * their default values when a branch is skipped.
 */
using System;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsTageAnalyse
    {
        public UrlaubsTageAnalyse(BOMitarbeiter m, int kalenderjahr, bool dbforceupdate)
            : this(m, new DateTime(kalenderjahr, 1, 1), new DateTime(kalenderjahr, 12, 31), dbforceupdate)
        { }

        public UrlaubsTageAnalyse(BOMitarbeiter m, DateTime start, DateTime stop, bool dbforceupdate)
        {
            // The cutoff is today, but no later than stop and no earlier than the day before
            // start. For a period lying wholly in the future, every assignment therefore lands in
            // the planned part.
            if (DateTime.Now.Date > stop) { this.Stichtag = stop; }
            else if (System.DateTime.Now.Date < start.AddDays(-1)) { this.Stichtag = start.AddDays(-1); }
            else { this.Stichtag = System.DateTime.Now.Date; }

            this.UrlaubsNeuanspruchAliquot = UrlaubsanspruchTage.getUrlaubAnspruchTageAliquot(start, stop, m);
            this.UrlaubsNeuanspruchNeuEntstehung = UrlaubsanspruchTage.getUrlaubAnspruchTageNeuEntstehung(start, stop, m, false);
            // Only when the vacation year does not end on 31 December are the two entitlement
            // figures compared.
            this.UrlJahrGleichKalenderjahr = m.UrlaubsanspruchBis.Month == 12 && m.UrlaubsanspruchBis.Day == 31;
            if (!this.UrlJahrGleichKalenderjahr)
            {
                this.UrlaubNeuAliquotDifferenz = this.UrlaubsNeuanspruchAliquot - this.UrlaubsNeuanspruchNeuEntstehung;
                if (this.UrlaubNeuAliquotDifferenz != 0)
                {
                    var j = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(m, start, stop).Select(x => x.UrlaubJaehrlichTage).Distinct();
                    // SchaltjahrHinweis is set only when the period has a single yearly day value
                    // equal to the NeuEntstehung figure and the difference is at most that value
                    // divided by 364. Example: 25 days allows a difference of up to about 0.069
                    // days.
                    if (j.Count() == 1 && this.UrlaubsNeuanspruchNeuEntstehung == j.FirstOrDefault() && this.UrlaubsNeuanspruchNeuEntstehung / 364 >= Math.Abs(this.UrlaubNeuAliquotDifferenz))
                    { this.SchaltjahrHinweis = true; }
                }
            }
            var statiL = UrlaubsanspruchTage.getUrlaubReduzierStati();
            // With no reducing statuses nothing is loaded; both day counts stay 0 and
            // UrlaubsanspruchStop24UhrAliquot stays null.
            if (statiL.Count() > 0)
            {
                var eAll = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(start, stop, m, statiL, true, dbforceupdate);
                // Assignments dated on the Stichtag count as used; later ones count as planned.
                var eMe = eAll.Where(x => x.Datum <= this.Stichtag);
                var eMv = eAll.Where(x => x.Datum > this.Stichtag);
                var aAll = Program.Stamm.EinteilungMitarbeiterTag.SelectE(start, stop, m, statiL, true, dbforceupdate);
                var aMe = aAll.Where(x => x.Datum <= this.Stichtag);
                var aMv = aAll.Where(x => x.Datum > this.Stichtag);
                this.TageVerplantBisInklStichtag = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(aMe, eMe);
                this.TageVerplantAbExklStichtag = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(aMv, eMv);
                // Skipped when the entitlement end or stop lies before the last transfer, leaving
                // UrlaubsanspruchStop24UhrAliquot null.
                if (m.UrlaubsanspruchBis >= m.PlusMinusKorrDatum && stop >= m.PlusMinusKorrDatum)
                {
                    var u = new UrlaubsTageRechner(Program.Stamm, stop, m, dbforceupdate);
                    this.UrlaubsanspruchStop24UhrAliquot = u[m, stop];
                }
            }
        }

        public decimal TageVerplantBisInklStichtag { get; private set; }

        public decimal TageVerplantAbExklStichtag { get; private set; }

        public UrlaubsTageRechnung UrlaubsanspruchStop24UhrAliquot { get; private set; }

        public decimal UrlaubsNeuanspruchAliquot { get; set; }

        public decimal UrlaubsNeuanspruchNeuEntstehung { get; set; }

        public bool SchaltjahrHinweis { get; private set; }

        public bool UrlJahrGleichKalenderjahr { get; private set; }

        public decimal UrlaubNeuAliquotDifferenz { get; private set; }

        public DateTime Stichtag { get; private set; }
    }
}
