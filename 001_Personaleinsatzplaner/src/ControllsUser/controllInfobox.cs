/*
 * Builds the planning summary text shown in a read-only multiline text box, in one of three views:
 * a branch with all its departments, a single department, or one employee on one day. The two
 * department-level Set overloads load revenue and hour records through Program.Stamm. They sum
 * those records over day, week, month-to-date and year-to-date windows, pass the totals to
 * FillPlanungshilfe and append the branch's opening-hours description. The employee overload
 * builds its own text from hour and day records, normal hours, plus-minus balances, vacation
 * figures and the neighbouring days. Every view writes a permission error text instead of the
 * summary when its check returns one. tb_Changed reacts to every text or size change of the box
 * and picks scroll bars from the measured text size, using the busy field to ignore nested calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tools;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Presentation.Helper;
using System.Drawing;

namespace Personaleinsatzplaner.ControllsUser
{
    public partial class controllInfobox : controllCollapsable
    {
        public controllInfobox()
        {
            // Creates the text box and wires tb_Changed to its TextChanged and ClientSizeChanged
            // events, so it must run before any Set or Clear call.
            InitializeComponent();
        }
        /// <summary>
        /// zum verkleinern
        /// </summary>
        public void Clear()
        {
            // Setting the text raises TextChanged, so tb_Changed re-evaluates the scroll bars for
            // the now empty box.
            this.labelMitarbeiterinfo.Text = "";
        }
        /// <summary>
        /// Summary for branch f on day d, summed over every department whose Filiale is f;
        /// _dbpessimistic is handed unchanged to each SelectE call.
        /// </summary>
        public void Set(DateTime d, BOFiliale f, bool _dbpessimistic)
        {
            // The week is used for the week totals, its end bounds the main load, and 1 January of
            // d's year starts the year-to-date window.
            Tools.Time.Week woche = d.GetWeek();
            DateTime firstofyear = new DateTime(year: d.Year, month: 1, day: 1);
            // Comparison days one and two years back, produced by getComparableDate with offsets
            // -1 and -2.
            DateTime dVorjahr = Tools.Time.Day.getComparableDate(d, -1);
            DateTime dVorVorjahr = Tools.Time.Day.getComparableDate(d, -2);
            // Deferred query: Count() and each SelectE call enumerate it again and re-filter all
            // departments each time.
            IEnumerable<BOAbteilung> abteilungen = Program.Stamm.Abteilungen.Values
                .Where(x => x.Filiale == f);
            // Without departments there is nothing to sum, so the box shows a hint naming the
            // branch through its string form and nothing is loaded.
            if (abteilungen.Count() == 0)
            {
                this.labelMitarbeiterinfo.Text = String.Format("Die Filiale {0} hat keine Abteilungen --> Bitte Abteilung anlegen!", f);
                return;
            }
            // A null or empty result means the user may plan this branch; any other text is shown
            // as is and ends the method.
            string berechtigungsCheckError = BerechtigungsCheck.IsBerechtigtFilialeZuPlanen(Program.BenutzerAktuell, f, Program.Stamm);
            if (!String.IsNullOrEmpty(berechtigungsCheckError))
            {
                this.labelMitarbeiterinfo.Text = berechtigungsCheckError;
                return;
            }
            // Opening-hours entry for day d; its description becomes the last line of the text.
            BOOeffnungszeitRegel.OeffnungszeitGrouper.OGTagProxy ogtp = f.OeffnungszeitenProxyNeu()[d];

            // One query covers all three days; the three records are picked by date below and each
            // is null when that day has no branch record.
            IEnumerable<BOEinteilungFiliale> eiflTagEtagV = Program.Stamm.EinteilungFiliale.SelectE<BOEinteilungFiliale>(new List<DateTime>() { d, dVorjahr, dVorVorjahr }, f, true, _dbpessimistic);
            // Only the Kommentar of these branch records is used in this overload.
            BOEinteilungFiliale einflT = eiflTagEtagV.FirstOrDefault(x => x.Datum == d);
            BOEinteilungFiliale einflTagV = eiflTagEtagV.FirstOrDefault(x => x.Datum == dVorjahr);
            BOEinteilungFiliale einflTagVV = eiflTagEtagV.FirstOrDefault(x => x.Datum == dVorVorjahr);




            // This single load from 1 January to the end of d's week feeds the year, month, week
            // and day subsets below, so its range must cover all of them.
            IEnumerable<BOEinteilungAbteilung> entDatenamTatT = Program.Stamm.EinteilungAbteilung.SelectE<BOEinteilungAbteilung>(firstofyear, woche.StopOfWeek, abteilungen, true, _dbpessimistic);
            /*zum errechnen der Entwicklung*/
            IEnumerable<BOEinteilungAbteilung> entDatenamTatVj = Program.Stamm.EinteilungAbteilung.SelectE<BOEinteilungAbteilung>(new List<DateTime>() { dVorjahr, dVorVorjahr }, abteilungen, true, _dbpessimistic);

            // ToList runs the filter once, so the two Sum calls on this subset do not filter
            // again.
            IEnumerable<BOEinteilungAbteilung> entDatenamTatTSeitJahresbeginn = entDatenamTatT.Where(x => x.Datum <= d).ToList();
            // Comparing only the month number is enough because every record here lies on or after
            // 1 January of d's year and, after the Datum <= d filter, in the same year as d.
            IEnumerable<BOEinteilungAbteilung> entDatenamTatTSeitMonatsbeginn = entDatenamTatT.Where(x => (x.Datum.Month == d.Month && x.Datum <= d)).ToList();
            // Unlike the year and month subsets, the week subset keeps days after d up to the end
            // of the week, because the load already ends at StopOfWeek.
            IEnumerable<BOEinteilungAbteilung> entDatenamTatTSaW = entDatenamTatT.Where(x => x.Datum >= woche.StartOfWeek).ToList();
            // Deferred filter, evaluated again by each Sum below.
            IEnumerable<BOEinteilungAbteilung> entDatenamTatT1 = entDatenamTatTSaW.Where(x => x.Datum == d);

            /*alle zeiträume auswerten*/
            IEnumerable<BOEinteilungMitarbeiterStunde> eingesatzteMaStundenAll = Program.Stamm.EinteilungMitarbeiterStunde
                .SelectE<BOEinteilungMitarbeiterStunde>(woche.StartOfWeek, woche.StopOfWeek, abteilungen, true, _dbpessimistic);
            // Employee hour records of day d, taken from the week load so that the week totals and
            // the day totals come from the same data.
            IEnumerable<BOEinteilungMitarbeiterStunde> eingesatzteMaStundenTag = eingesatzteMaStundenAll
                .Where(x => x.Datum == d)
                .ToList();


            /* umsatz*/
            decimal ud = entDatenamTatT1.Sum(x => x.UmsatzPlan);
            // Per record, expected revenue replaces plan only when it is above zero, e.g. plan
            // 1000 with expected 0 counts as 1000, and with expected 1200 it counts as 1200.
            decimal ue = entDatenamTatT1.Sum(x => x.UmsatzErwartet > decimal.Zero ? x.UmsatzErwartet : x.UmsatzPlan /* Erwartet sollte eigentlich hier immer die Logik von findePlanVAWunschUmsatz haben aber abgesichert ist abgesichert*/);
            decimal ux = entDatenamTatT1.Sum(x => x.UmsatzErreicht);
            // Actual revenue of the two comparison days; both stay zero when no record exists, and
            // FillPlanungshilfe then omits their lines.
            decimal uxVj = entDatenamTatVj.Where(x => x.Datum == dVorjahr).Sum(x => x.UmsatzErreicht);
            decimal uVVj = entDatenamTatVj.Where(x => x.Datum == dVorVorjahr).Sum(x => x.UmsatzErreicht);

            /*für Entwicklung*/
            decimal UmsatzErreichtSeitJahresbeginn = entDatenamTatTSeitJahresbeginn.Sum(x => x.UmsatzErreicht);
            // Plan and actual sums up to d are the numerator and denominator of the cumulative
            // year percentage.
            decimal UmsatzPlanSeitJahresbeginn = entDatenamTatTSeitJahresbeginn.Sum(x => x.UmsatzPlan);

            // Month-to-date sums, used for the month percentage in the same way.
            decimal UmsatzErreichtSeitMonatsbeginn = entDatenamTatTSeitMonatsbeginn.Sum(x => x.UmsatzErreicht);
            decimal UmsatzPlanSeitMonatsbeginn = entDatenamTatTSeitMonatsbeginn.Sum(x => x.UmsatzPlan);

            /*angerechnet*/

            decimal uaS = Math.Round(eingesatzteMaStundenTag.Sum(x => x.UmsatzNachIstLeistung), 0, MidpointRounding.AwayFromZero);/*aktuell ist das: was tatsächlich für angerechnete Stunden anfällt wenn alle da sind; und damit für den Ist-Umsatz im Interval wenn alle 'richtig' kommen*/
            // Both day sums are rounded to whole units, midpoints away from zero, e.g. 1234.5
            // becomes 1235 and -2.5 becomes -3.
            decimal uaP = Math.Round(eingesatzteMaStundenTag.Sum(x => x.UmsatzFuerPraemie), 0, MidpointRounding.AwayFromZero);/*aktuell ist das: was tatsächlich für angerechnete Stunden anfällt im Soll-Einsatz um die Soll-Leistung zu bringen (mit Überstunden)*/


            // Plan hours of the day and of the whole week, taken from the department records.
            decimal lstPT = entDatenamTatT1.Sum(x => x.Planstunden);
            decimal lstPW = entDatenamTatTSaW.Sum(x => x.Planstunden);
            // Actual credited hours count only hour records whose status is flagged Leistungszeit,
            // for the day and for the week.
            decimal lstIT = eingesatzteMaStundenTag.Where(x => x.Status.Leistungszeit).Sum(x => x.StundenAngerechnet);
            decimal lstIW = eingesatzteMaStundenAll.Where(x => x.Status.Leistungszeit).Sum(x => x.StundenAngerechnet);

            /*Kommentare*/
            string Abteilungskommentar = einflT?.Kommentar ?? string.Empty;
            // Comparison-day comments come from the branch records and are empty when a day has no
            // record.
            string VJKommentar = einflTagV?.Kommentar ?? string.Empty;
            string VVJKommentar = einflTagVV?.Kommentar ?? string.Empty;

            // Only records with a main status count here; stundenAll becomes the divisor for every
            // €/Std value and stundenLeistung the full-cost figure, both rounded to two decimals.
            var eine = eingesatzteMaStundenTag.Where(x => x.Status.Hauptstatus);
            decimal stundenAll = Math.Round(eine.Sum(x => x.StundenDauer), 2, MidpointRounding.AwayFromZero);
            decimal stundenLeistung = Math.Round(eine.Sum(x => x.StundenWertZuVollKosten), 2, MidpointRounding.AwayFromZero);

            // In the branch view the header label is the branch ID, where the department view uses
            // the department name.
            String abtId = f.ID.ToString();

            // FillPlanungshilfe returns its StringBuilder, so the opening-hours line can be
            // appended before the text is assigned; the assignment raises tb_Changed.
            this.labelMitarbeiterinfo.Text = FillPlanungshilfe(d, dVorjahr, dVorVorjahr, abtId, Abteilungskommentar, ud, ue, ux, uxVj, uVVj, UmsatzErreichtSeitJahresbeginn, UmsatzPlanSeitJahresbeginn, uaS, uaP, VJKommentar, VVJKommentar, stundenAll, stundenLeistung, lstPT, lstPW, lstIT, lstIW, UmsatzErreichtSeitMonatsbeginn, UmsatzPlanSeitMonatsbeginn)

                .AppendLine(ogtp.GetBeschreibung())
                .ToString();
        }

        /// <summary>
        /// Called on every text or client-size change of the box; it measures the whole text and
        /// turns each scroll bar on only when the text exceeds that direction.
        /// </summary>
        private void tb_Changed(object sender, EventArgs e)
        {
            // Changing ScrollBars can change the client area and so raise ClientSizeChanged while
            // this handler is still running; the flag makes that nested call return at once.
            if (this.busy) return;
            this.busy = true;
            // The sender is the designer's text box, the only control wired to this handler.
            var targetTextbox = sender as TextBox;
            // MeasureText without a width limit measures lines as they are, breaking only at line
            // breaks, so long lines yield a wide size rather than more height.
            var textSize = TextRenderer.MeasureText(targetTextbox.Text, targetTextbox.Font);
            //Does the textbox internal area (text area) height need a vertical scroll bar?
            bool showVertScrollBar = (targetTextbox.ClientSize.Height < (textSize.Height + Convert.ToInt32(targetTextbox.Font.Size)));
            //Does the textbox internal area (text area) width need a horizontal scroll bar?
            bool showHorizScrollBar = (targetTextbox.ClientSize.Width < textSize.Width);
            // The four combinations of the two checks map one to one onto the ScrollBars values.
            if (showVertScrollBar && showHorizScrollBar)
                targetTextbox.ScrollBars = ScrollBars.Both;
            else if (!showVertScrollBar && !showHorizScrollBar)
                targetTextbox.ScrollBars = ScrollBars.None;
            else if (showVertScrollBar && !showHorizScrollBar)
                targetTextbox.ScrollBars = ScrollBars.Vertical;
            else if (!showVertScrollBar && showHorizScrollBar)
                targetTextbox.ScrollBars = ScrollBars.Horizontal;
            sender = targetTextbox;
            this.busy = false;
        }
        /// <summary>
        /// Re-entrancy flag for tb_Changed; it is true only while that handler runs.
        /// </summary>
        private bool busy;

        /// <summary>
        /// Summary for one department on day d. Unlike the branch view, it loads its data before
        /// the permission check, rejects duplicate day records and falls back to branch comments
        /// when the department has none.
        /// </summary>
        public void Set(DateTime d, BOAbteilung pAbteilung, bool _dbpessimistic)
        {
            // Opening hours come from the department's branch.
            BOOeffnungszeitRegel.OeffnungszeitGrouper.OGTagProxy ogtp = pAbteilung.Filiale.OeffnungszeitenProxyNeu()[d];
            Tools.Time.Week woche = d.GetWeek();
            DateTime firstofyear = new DateTime(year: d.Year, month: 1, day: 1);
            DateTime dVorjahr = Tools.Time.Day.getComparableDate(d, -1);
            DateTime dVorVorjahr = Tools.Time.Day.getComparableDate(d, -2);

            /*Kommentar fürs Geschäft*/
            IEnumerable<BOEinteilungFiliale> eiflTagEtagV = Program.Stamm.EinteilungFiliale.SelectE<BOEinteilungFiliale>(new List<DateTime>() { d, dVorjahr, dVorVorjahr }, pAbteilung.Filiale, true, _dbpessimistic);
            BOEinteilungFiliale einflT = eiflTagEtagV.FirstOrDefault(x => x.Datum == d);
            BOEinteilungFiliale einflTagV = eiflTagEtagV.FirstOrDefault(x => x.Datum == dVorjahr);
            BOEinteilungFiliale einflTagVV = eiflTagEtagV.FirstOrDefault(x => x.Datum == dVorVorjahr);

            // Same ranges as in the branch view, but filtered to this one department.
            IEnumerable<BOEinteilungAbteilung> entDatenamTatT = Program.Stamm.EinteilungAbteilung.SelectE<BOEinteilungAbteilung>(firstofyear, woche.StopOfWeek, pAbteilung, true, _dbpessimistic);
            /*zum errechnen der Entwicklung*/
            IEnumerable<BOEinteilungAbteilung> entDatenamTatVj = Program.Stamm.EinteilungAbteilung.SelectE<BOEinteilungAbteilung>(new List<DateTime>() { dVorjahr, dVorVorjahr }, pAbteilung, true, _dbpessimistic);

            // Year-to-date subset; the same-year reasoning of the branch view applies to the month
            // filter below.
            IEnumerable<BOEinteilungAbteilung> entDatenamTatTSeitJahresbeginn = entDatenamTatT.Where(x => x.Datum <= d).ToList();
            IEnumerable<BOEinteilungAbteilung> entDatenamTatTSeitMonatsbeginn = entDatenamTatT.Where(x => (x.Datum.Month == d.Month && x.Datum <= d)).ToList();
            // Week subset including days after d, with the day subset taken from it.
            IEnumerable<BOEinteilungAbteilung> entDatenamTatTSaW = entDatenamTatT.Where(x => x.Datum >= woche.StartOfWeek).ToList();
            IEnumerable<BOEinteilungAbteilung> entDatenamTatT1 = entDatenamTatTSaW.Where(x => x.Datum == d);

            // The department's record for day d, or null; its comment is preferred over the branch
            // comment.
            BOEinteilungAbteilung entDatenamTag = entDatenamTatT1.FirstOrDefault();

            /*bei einem Filter auf eine AB auch nur ein einen Datensatz gibt*/
            BOEinteilungAbteilung entDatenamTagAbteilungVj = BOEinteilungAbteilung.getVergleichsjahr(d, pAbteilung, -1, false);
            // Comparison-year department records from getVergleichsjahr are used only for
            // comments; the comparison revenue comes from entDatenamTatVj.
            BOEinteilungAbteilung entDatenamTagAbteilungVVj = BOEinteilungAbteilung.getVergleichsjahr(d, pAbteilung, -2, false);

            // Hour records of this department for the whole week; the day subset is derived from
            // them.
            IEnumerable<BOEinteilungMitarbeiterStunde> eingesatzteMaStundenWeek = Program.Stamm.EinteilungMitarbeiterStunde
                .SelectE<BOEinteilungMitarbeiterStunde>(woche.StartOfWeek, woche.StopOfWeek, pAbteilung, true, _dbpessimistic);
            // Deferred filter, evaluated again by every Sum below.
            IEnumerable<BOEinteilungMitarbeiterStunde> eingesatzteMaStundenTag = eingesatzteMaStundenWeek.Where(x => x.Datum == d);

            // A department must have at most one record per day. More than one throws here, before
            // the permission check, so even an unauthorised user gets the exception.
            if (entDatenamTatT1.Count() > 1) throw new InvalidOperationException("sollte nur eine BOEinteilungAbteilung je abteilung/tag geben");

            // Permission is checked at branch level, for the department's branch.
            string berechtigungsCheckError = BerechtigungsCheck.IsBerechtigtFilialeZuPlanen(Program.BenutzerAktuell, pAbteilung.Filiale, Program.Stamm);
            if (!String.IsNullOrEmpty(berechtigungsCheckError))
            {
                this.labelMitarbeiterinfo.Text = berechtigungsCheckError;
                return;
            }

            /* umsatz*/
            decimal ud = entDatenamTatT1.Sum(x => x.UmsatzPlan);
            // Same plan fallback as in the branch view, e.g. expected 0 with plan 800 counts as
            // 800.
            decimal ue = entDatenamTatT1.Sum(x => x.UmsatzErwartet > decimal.Zero ? x.UmsatzErwartet : x.UmsatzPlan /* Erwartet sollte eigentlich hier immer die Logik von findePlanVAWunschUmsatz haben aber abgesichert ist abgesichert*/);
            decimal ux = entDatenamTatT1.Sum(x => x.UmsatzErreicht);
            decimal uxVj = entDatenamTatVj.Where(x => x.Datum == dVorjahr).Sum(x => x.UmsatzErreicht);
            decimal uVVj = entDatenamTatVj.Where(x => x.Datum == dVorVorjahr).Sum(x => x.UmsatzErreicht);

            /*für Entwicklung*/
            decimal UmsatzErreichtSeitJahresbeginn = entDatenamTatTSeitJahresbeginn.Sum(x => x.UmsatzErreicht);
            decimal UmsatzPlanSeitJahresbeginn = entDatenamTatTSeitJahresbeginn.Sum(x => x.UmsatzPlan);

            decimal UmsatzErreichtSeitMonatsbeginn = entDatenamTatTSeitMonatsbeginn.Sum(x => x.UmsatzErreicht);
            decimal UmsatzPlanSeitMonatsbeginn = entDatenamTatTSeitMonatsbeginn.Sum(x => x.UmsatzPlan);

            /*angerechnet*/
            decimal uaS = Math.Round(eingesatzteMaStundenTag.Sum(x => x.UmsatzNachIstLeistung), 0, MidpointRounding.AwayFromZero);
            decimal uaP = Math.Round(eingesatzteMaStundenTag.Sum(x => x.UmsatzFuerPraemie), 0, MidpointRounding.AwayFromZero);

            // Plan hours of the day and of the whole week, from the department records.
            decimal lstT = entDatenamTatT1.Sum(x => x.Planstunden);
            decimal lstW = entDatenamTatTSaW.Sum(x => x.Planstunden);
            // Credited hours count only Leistungszeit statuses, for the day and for the week.
            decimal lstIT = eingesatzteMaStundenTag.Where(x => x.Status.Leistungszeit).Sum(x => x.StundenAngerechnet);
            decimal lstIW = eingesatzteMaStundenWeek.Where(x => x.Status.Leistungszeit).Sum(x => x.StundenAngerechnet);


            /*Kommentare*/
            /*Tageskommentare*/
            string Abteilungskommentar = entDatenamTag?.Kommentar ?? String.Empty;
            /*...falls keiner auf der Abteilung eingetragen --> von der Filiale übernehmen !alles andere haben wir jetzt anders gelöst*/
            if (String.IsNullOrEmpty(Abteilungskommentar) && !String.IsNullOrEmpty(einflT?.Kommentar))
            {
                // The branch comment is used only when the department comment is empty, and the
                // parentheses mark it as taken from the branch, e.g. an empty department comment
                // and a branch comment "Sale" give "(Sale)".
                Abteilungskommentar = "(" + einflT?.Kommentar + ")";
            }
            string VJKommentar = entDatenamTagAbteilungVj?.Kommentar ?? String.Empty;
            if (String.IsNullOrEmpty(VJKommentar) && !String.IsNullOrEmpty(einflTagV?.Kommentar))
            {
                // Same fallback for the prior-year day: the department's comparison record first,
                // then the branch record of dVorjahr.
                VJKommentar = "(" + einflTagV?.Kommentar + ")";
            }
            string VVJKommentar = entDatenamTagAbteilungVVj?.Kommentar ?? String.Empty;
            if (String.IsNullOrEmpty(VVJKommentar) && !String.IsNullOrEmpty(einflTagVV?.Kommentar))
            {
                // Same fallback for the day two years back.
                VVJKommentar = "(" + einflTagVV?.Kommentar + ")";
            }

            // Main-status hours and their full-cost value, rounded to two decimals, as in the
            // branch view.
            var hauptstatusStunden = eingesatzteMaStundenTag.Where(x => x.Status.Hauptstatus);
            decimal stundenAll = Math.Round(hauptstatusStunden.Sum(x => x.StundenDauer), 2, MidpointRounding.AwayFromZero);
            decimal stundenLeistung = Math.Round(hauptstatusStunden.Sum(x => x.StundenWertZuVollKosten), 2, MidpointRounding.AwayFromZero);

            // The header label here is the department name with its branch placed in front.
            string bezeichnung = pAbteilung.BezeichnungMitFilialeVorangestellt;
            // Same assembly as in the branch view: shared summary text, then the opening-hours
            // line.
            this.labelMitarbeiterinfo.Text = FillPlanungshilfe(d, dVorjahr, dVorVorjahr, bezeichnung, Abteilungskommentar, ud, ue, ux, uxVj, uVVj, UmsatzErreichtSeitJahresbeginn, UmsatzPlanSeitJahresbeginn, uaS, uaP, VJKommentar, VVJKommentar, stundenAll, stundenLeistung, lstT, lstW, lstIT, lstIW, UmsatzErreichtSeitMonatsbeginn, UmsatzPlanSeitMonatsbeginn)
                .AppendLine(ogtp.GetBeschreibung())
                .ToString();
        }

        /// <summary>
        /// Builds the shared summary text. It omits lines whose values add nothing and shows zero
        /// €/Std when there are no main-status hours, which avoids dividing by zero. It returns the
        /// StringBuilder so callers can append more lines.
        /// </summary>
        private static StringBuilder FillPlanungshilfe(DateTime d, DateTime dVorjahr, DateTime dVorVorjahr, string bezeichnung, string kommentar, decimal umsatzPlan, decimal umsatzErwartet, decimal umsatzErreicht, decimal uVorjahr, decimal uVorVorjahr, decimal umsatzErreichtSeitJahresbeginn, decimal umsatzPlanSeitJahresbeginn, decimal UmsatzbeiIstLeistung, decimal umsatzFuerPraemie, string vorjahrKommentar, string vorVorJahrKommentar, decimal hauptstatusStunden, decimal hauptstatusWertZuVollkosten, decimal lStundenPlanTag, decimal lStundenPlanWoche, decimal lStundenIstTag, decimal lStundenIstWoche, decimal umsatzErreichtSeitMonatsBeginn, decimal umsatzPlanSeitMonatsBeginn)
        {
            StringBuilder sb = new StringBuilder();
            // Header: abbreviated weekday and dd.MM.yy in the current culture, a slash, then the
            // label; a comment follows after a semicolon when present.
            sb.AppendFormat("{0:ddd dd.MM.yy}/{1}", d, bezeichnung);
            if (!String.IsNullOrEmpty(kommentar)) sb.Append("; " + kommentar);
            sb.AppendLine();
            sb.AppendLine("Umsatz...");
            // Per-hour values divide by the main-status hours and print without decimals, e.g.
            // plan 12000 over 80 hours shows 150 €/Std.
            sb.Append($"...Plan: {umsatzPlan:###,##0} ({(hauptstatusStunden > decimal.Zero ? umsatzPlan / hauptstatusStunden : decimal.Zero):0} €/Std)").AppendLine();
            // The expected line appears only when it differs from plan, which includes every day
            // where the plan fallback applied.
            if (umsatzPlan != umsatzErwartet)
            {
                sb.Append($"...Erwartet: {umsatzErwartet:###,##0} ({(hauptstatusStunden > decimal.Zero ? umsatzErwartet / hauptstatusStunden : decimal.Zero):0} €/Std)").AppendLine();
            }
            sb.Append($"...Möglich: {UmsatzbeiIstLeistung:###,##0} ({(hauptstatusStunden > decimal.Zero ? UmsatzbeiIstLeistung / hauptstatusStunden : decimal.Zero):0} €/Std)").AppendLine();
            sb.Append($"...für Soll-Leistung: {umsatzFuerPraemie:###,##0} ({(hauptstatusStunden > decimal.Zero ? umsatzFuerPraemie / hauptstatusStunden : decimal.Zero):0} €/Std)").AppendLine();
            // Actual revenue is shown only once it is non-zero, so days without figures omit the
            // line.
            if (umsatzErreicht != decimal.Zero)
            {
                sb.Append($"...Erreicht: {umsatzErreicht:###,##0} ({(hauptstatusStunden > decimal.Zero ? umsatzErreicht / hauptstatusStunden : decimal.Zero):0} €/Std)").AppendLine();
            }

            // Shown when either plan sum is positive. Each percentage has its own guard, so a zero
            // plan prints 0 there, e.g. 45000 reached of 50000 planned gives 90%.
            if (umsatzPlanSeitJahresbeginn > decimal.Zero || umsatzPlanSeitMonatsBeginn > decimal.Zero)
            {
                sb.Append($"...Kum. Jahr {(umsatzPlanSeitJahresbeginn > decimal.Zero ? umsatzErreichtSeitJahresbeginn / umsatzPlanSeitJahresbeginn * 100 : decimal.Zero):##0.##}% | Monat {(umsatzPlanSeitMonatsBeginn > decimal.Zero ? umsatzErreichtSeitMonatsBeginn / umsatzPlanSeitMonatsBeginn * 100 : decimal.Zero):##0.##}%").AppendLine();
            }
            // Comparison days are listed only with non-zero actual revenue, followed by that day's
            // comment.
            if (uVorjahr != decimal.Zero)
            {
                sb.AppendFormat("{0:dd.MM.yy} Erreicht: {1:###,##0}; {2}", dVorjahr, uVorjahr, vorjahrKommentar).AppendLine();
            }
            if (uVorVorjahr != decimal.Zero)
            {
                sb.AppendFormat("{0:dd.MM.yy} Erreicht: {1:###,##0}; {2}", dVorVorjahr, uVorVorjahr, vorVorJahrKommentar).AppendLine();
            }


            // The #00.00 format keeps at least two integer digits, e.g. 7.5 hours print as 07.50.
            sb.AppendLine("Angerechnete Leistungs-Stunden...");
            // The budget line needs plan hours for the week; a week without plan hours omits it.
            if (lStundenPlanWoche != decimal.Zero)
            {
                sb.AppendFormat("...Budget:    {0:###,#00.00} ({1:###,#00.00}/Woche)", lStundenPlanTag, lStundenPlanWoche).AppendLine();
            }
            // The planned line always appears, even with zero hours.
            sb.AppendFormat("...Verplant:  {0:###,#00.00} ({1:###,#00.00}/Woche)", lStundenIstTag, lStundenIstWoche).AppendLine();

            // Main-status hours are printed without decimals here, although they were rounded to
            // two.
            sb.AppendFormat("Hauptstatus Std: {0:###,##0}", hauptstatusStunden).AppendLine();
            // Cost figures are shown only to users holding the AuswertungSehrSensibelEinsehen
            // permission.
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSehrSensibelEinsehen))
            {
                sb.AppendFormat("Hauptstatus Vollkosten: {0:###,##0}", hauptstatusWertZuVollkosten).AppendLine();

                // The cost share uses the first positive revenue among actual, expected and plan,
                // e.g. cost 3000 on actual 20000 gives 15.00%. With none positive no share is
                // printed.
                if (umsatzErreicht > decimal.Zero)
                {
                    sb.AppendFormat("...{0:0.00}% vom Ist-Umsatz", 100 * hauptstatusWertZuVollkosten / umsatzErreicht).AppendLine();
                }
                else if (umsatzErwartet > decimal.Zero)
                {
                    sb.AppendFormat("...{0:0.00}% vom erwarteten Umsatz", 100 * hauptstatusWertZuVollkosten / umsatzErwartet).AppendLine();
                }
                else if (umsatzPlan > decimal.Zero)
                {
                    sb.AppendFormat("...{0:0.00}% vom Plan-Umsatz", 100 * hauptstatusWertZuVollkosten / umsatzPlan).AppendLine();
                }
            }
            return sb;
        }

        /// <summary>
        /// Convenience form for exactly one comparison number.
        /// </summary>
        public static string PadTwoNumbersEqualyLeftWith2Decimals(decimal mainNumber, decimal otherNumber, int MinToalLength)
        {
            return PadNumbersEqualyLeftWith2Decimals(mainNumber, new[] { otherNumber }, MinToalLength);
        }

        /// <summary>
        /// Formats mainNumber with as many decimals (0 to 2) as the most precise of all the given
        /// numbers needs. It left-pads it with en spaces to the width of the widest formatted
        /// number or MinToalLength, whichever is larger, so paired values line up.
        /// </summary>
        public static string PadNumbersEqualyLeftWith2Decimals(decimal mainNumber, decimal[] otherNumbers, int MinToalLength)
        {
            int numberOfDecimalsNeeded = otherNumbers.ToList().Append(mainNumber).Select(
                num =>
                {
                    // The fraction is taken in whole hundredths and truncated, e.g. 7.25 gives 25
                    // (two decimals), 7.5 gives 50 (one), 7.001 gives 0 (none); for -7.5 the
                    // fraction is 0.5, so one decimal.
                    var decimalss = (int)((num - Math.Floor(num)) * 100);
                    if (decimalss == 0) return 0;
                    else if (decimalss % 10 != 0) return 2;
                    else return 1;
                }
            ).Max();

            // Yields "0", "0.0" or "0.00".
            string format = numberOfDecimalsNeeded == 0 ? "0" : "0." + new string('0', numberOfDecimalsNeeded);

            // Despite its name, this list collects every formatted number, the main one included,
            // only to find the widest.
            var mainNumberStringPadded = otherNumbers.Select(x => x.ToString(format)).ToList();
            var mainNumberString = mainNumber.ToString(format);
            mainNumberStringPadded.Add(mainNumberString);

            // Width example: numbers 8.5 and 40 format as "8.5" and "40.0", and with minimum 5 the
            // result is 5 characters wide.
            int requiredPadding = Math.Max(MinToalLength, mainNumberStringPadded.Max(x => x.Length));

            // Without decimals the padding ends with one regular space at the far left: "8" at
            // width 3 becomes a regular space, an en space and "8". With decimals only en spaces
            // are used.
            if (numberOfDecimalsNeeded == 0)
                return mainNumberString.PadLeft(requiredPadding - 1, '\u2002').PadLeft(requiredPadding, ' ');
            else
                return mainNumberString.PadLeft(requiredPadding, '\u2002');
        }

        /// <summary>
        /// Summary for one employee on pDatum: credited and normal hours, vacation, plus-minus
        /// balance, revenue and the neighbouring days. The show flags add the month column, the
        /// edit note and the area description; pForceDbUpdate is passed to every load.
        /// </summary>
        public void Set(BOMitarbeiter pMitarbeiter, DateTime pDatum, bool pForceDbUpdate, bool showMonatStunden, bool showMaBearbeitungsvermerk, bool showMaAufgabengebietbeschreibung)
        {
            // Checked before any load, so a refused user causes no data access.
            string darfStundenkontoSehenErrMsg = BerechtigungsCheck.DarfMitarbeiterStundenkontoSehen(pMitarbeiter, pDatum);
            if (!String.IsNullOrEmpty(darfStundenkontoSehenErrMsg))
            {
                this.labelMitarbeiterinfo.Text = darfStundenkontoSehenErrMsg;
                return;
            }

            Tools.Time.Week woche = pDatum.GetWeek();
            Tools.Time.Month monat = pDatum.GetMonth();
            // The range is widened to cover the month only when requested. A week crossing a month
            // border extends it on either side. One extra day on each end keeps the neighbour-day
            // lookups further down inside the loaded data.
            var from = (showMonatStunden && monat.StartOfMonth < woche.StartOfWeek ? monat.StartOfMonth : woche.StartOfWeek).AddDays(-1);
            var to = (showMonatStunden && monat.StopOfMonth > woche.StopOfWeek ? monat.StopOfMonth : woche.StopOfWeek).AddDays(1);

            // Hour and day records of the employee over the widened range; the week, day, month
            // and neighbour-day subsets below all come from these two lists.
            var eimsall = Program.Stamm.EinteilungMitarbeiterStunde.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(from, to, pMitarbeiter), true, pForceDbUpdate).Values.ToList();
            var eimtall = Program.Stamm.EinteilungMitarbeiterTag.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(from, to, pMitarbeiter), true, pForceDbUpdate).Values.ToList();


            // Week subset of both lists; the day subsets come from it in turn.
            var eims = eimsall.Where(x => x.Datum.IsBetweenII(woche.StartOfWeek, woche.StopOfWeek)).ToList();
            var eimt = eimtall.Where(x => x.Datum.IsBetweenII(woche.StartOfWeek, woche.StopOfWeek)).ToList();

            var eimsday = eims.Where(x => x.Datum == pDatum).ToList();
            var eimtday = eimt.Where(x => x.Datum == pDatum).ToList();

            //kommentare
            var mitarbeiterumsaetze = Program.Stamm.Mitarbeiterumsaetze.@get(new FilterByDateEmployee<BOMitarbeiterumsatz>(pDatum, pMitarbeiter), true, pForceDbUpdate).Values.ToList();

            /* Tageskommentar holen*/
            var mitarbeiterBeschreibung =
                Program.Stamm.EinteilungMitarbeiterBeschreibung.@get(new FilterByDateEmployee<BOEinteilungMitarbeiterBeschreibung>(pDatum, pMitarbeiter), true, pForceDbUpdate).Values.FirstOrDefault();

            // Credited hours need both hour and day records; the week and day values use the same
            // method on different subsets.
            decimal angerechnetWoche = BOMitarbeiter.getStundenAngerechnet(eims, eimt);
            // Week target from the employee's normal hours, compared with the credited week hours
            // in the table.
            decimal soll = pMitarbeiter.GetNormalStundenFuerZeitraum(woche.StartOfWeek, woche.StopOfWeek, false);
            decimal angerechnetTag = BOMitarbeiter.getStundenAngerechnet(eimsday, eimtday);

            // Normal-hours entry valid on pDatum; its weekday indexer gives the target for that
            // single day.
            BONormalstunden mn = BONormalstunden.getAusMitarbeiterFuerDatum(pMitarbeiter, pDatum);
            decimal sollTag = mn[pDatum.DayOfWeek];

            // ut is the actual revenue, usT the revenue possible at actual performance and upT the
            // revenue for target performance, all for pDatum.
            decimal ut = mitarbeiterumsaetze.Sum(x => x.Umsatz);
            decimal usT = eimsday.Sum(x => x.UmsatzNachIstLeistung);
            decimal upT = eimsday.Sum(x => x.UmsatzFuerPraemie);

            // Plus-minus balance stored as of PlusMinusKorrDatum, the starting point for the
            // current balance computed below.
            decimal plMiTaAb = pMitarbeiter.PlusMinusStundenKorrektur;
            // The hours are only read (and only allowed) when vacation is kept in hours.
            decimal urllMiTaAb = Program.ConfigServer.UrlaubInStunden ? pMitarbeiter.PlusMinusUrlaubKorrektur : 0m;
            DateTime plusMinusKorrDatum = pMitarbeiter.PlusMinusKorrDatum;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:ddd dd.MM.yy}/{1}", pDatum, pMitarbeiter.Bezeichnung).AppendLine();
            // The description line appears only when a record exists and at least one of its two
            // fields has text; it is printed as "Bezeichnung; Beschreibung".
            if (mitarbeiterBeschreibung != null)
            {
                if (!String.IsNullOrEmpty(mitarbeiterBeschreibung.Bezeichnung) || !String.IsNullOrEmpty(mitarbeiterBeschreibung.Beschreibung))
                {
                    sb.AppendFormat("{0}; {1}", mitarbeiterBeschreibung.Bezeichnung, mitarbeiterBeschreibung.Beschreibung).AppendLine();
                }
            }
            // The optional notes are trimmed first, so text of only spaces adds no line.
            if (showMaBearbeitungsvermerk)
            {
                if (!String.IsNullOrEmpty(pMitarbeiter.Bearbeitungsvermerk?.Trim()))
                {
                    sb.AppendLine(pMitarbeiter.Bearbeitungsvermerk.Trim());
                }
            }
            if (showMaAufgabengebietbeschreibung)
            {
                if (!String.IsNullOrEmpty(pMitarbeiter.Aufgabengebietbeschreibung?.Trim()))
                {
                    sb.AppendLine(pMitarbeiter.Aufgabengebietbeschreibung.Trim());
                }
            }

            // Three-column table with the day, the week and the month; without this flag a
            // two-value layout is used.
            if (showMonatStunden)
            {
                var eimsmonth = eimsall.Where(x => x.Datum.IsBetweenII(monat.StartOfMonth, monat.StopOfMonth)).ToList();
                var eimtmonth = eimtall.Where(x => x.Datum.IsBetweenII(monat.StartOfMonth, monat.StopOfMonth)).ToList();
                decimal angerechnetMonat = BOMitarbeiter.getStundenAngerechnet(eimsmonth, eimtmonth);

                var normalstudenMonat = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(pMitarbeiter, monat.StartOfMonth, monat.StopOfMonth);
                // Any entry with fixed monthly hours in the month switches the month target to
                // that fixed value.
                var hatMonatsstundenBNetwasHinterlegt = normalstudenMonat.Any(x => x.MonatsStundenFix > decimal.Zero);

                // No fixed hours gives the computed normal hours of the month. Exactly one entry
                // with fixed hours gives its fixed value. Fixed hours spread over several entries
                // give null, so no percentage is shown and the columns show 0.
                var sollMonat = !hatMonatsstundenBNetwasHinterlegt
                    ? pMitarbeiter.GetNormalStundenFuerZeitraum(monat.StartOfMonth, monat.StopOfMonth, false)
                    : normalstudenMonat.Count() != 1
                        ? (decimal?)null
                        : normalstudenMonat.First().MonatsStundenFix;

                // Floored percentage, e.g. 130 of 160 hours gives 81.25, shown as "081%" by D3; a
                // missing or zero target gives no percentage.
                var verplantInProzent = sollMonat.HasValue && sollMonat > decimal.Zero
                    ? (int?)Math.Floor(angerechnetMonat * 100 / sollMonat.Value)
                    : null;

                sb.AppendLine((verplantInProzent.HasValue ? $"Verplant: {verplantInProzent:D3}% " : "                        ") + "Tag  | Woche | Monat");
                // Each cell formats its pair with matching decimals and width, with minimum widths
                // 3, 6 and 5 for the day, the week and the month.
                sb.AppendLine("Angerechnet:    " + PadTwoNumbersEqualyLeftWith2Decimals(angerechnetTag, sollTag, 3) + " | " + PadTwoNumbersEqualyLeftWith2Decimals(angerechnetWoche, soll, 6) + " | " + PadTwoNumbersEqualyLeftWith2Decimals(angerechnetMonat, sollMonat.GetValueOrDefault(), 5));

                // The month target cell, marked " fix" when fixed monthly hours were found.
                var monEtrXtr = PadTwoNumbersEqualyLeftWith2Decimals(sollMonat.GetValueOrDefault(), angerechnetMonat, 5) + (hatMonatsstundenBNetwasHinterlegt ? " fix" : string.Empty);

                // A positive variable maximum replaces the whole month target cell with that
                // maximum and " max".
                if (mn.VariabelBisMaxMonatStunden > decimal.Zero)
                {
                    monEtrXtr = $"{mn.VariabelBisMaxMonatStunden:0.##} max";
                }
                sb.AppendLine("Normalstunden: " + PadTwoNumbersEqualyLeftWith2Decimals(sollTag, angerechnetTag, 3) + " | " + PadTwoNumbersEqualyLeftWith2Decimals(soll, angerechnetWoche, 6) + " | " + monEtrXtr);
            }
            else
            {
                // Without the month column, the week values follow the day values in parentheses.
                sb.AppendLine("Angerechnet:    " + PadTwoNumbersEqualyLeftWith2Decimals(angerechnetTag, sollTag, 3) + " (" + PadTwoNumbersEqualyLeftWith2Decimals(angerechnetWoche, soll, 6) + "/Woche)");
                sb.AppendLine("Normalstunden: " + PadTwoNumbersEqualyLeftWith2Decimals(sollTag, angerechnetTag, 3) + " (" + PadTwoNumbersEqualyLeftWith2Decimals(soll, angerechnetWoche, 6) + "/Woche)");
            }

            // Vacation used on pDatum is counted in hours or in days, matching the UrlaubInStunden
            // setting; zero adds no line.
            if (Program.ConfigServer.UrlaubInStunden)
            {
                decimal urlaubBistezen = UrlaubsanspruchStunden.getUrlaubStundenVerbraucht(eimtday, eimsday);
                if (urlaubBistezen != decimal.Zero)
                {
                    sb.AppendFormat("Urlaub verbraucht: {0:###0.##} Std.", urlaubBistezen);
                    sb.AppendLine();
                }
            }
            else
            {
                var urlTageBistezen = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(eimtday, eimsday);
                if (urlTageBistezen != decimal.Zero)
                {
                    sb.AppendFormat("Urlaub verbraucht: {0:###0.##} Tage", urlTageBistezen);
                    sb.AppendLine();
                }
            }
            sb.AppendLine("~~~~~~~~");

            /*mit Stunden*/
            bool liegtPlusMinusinFutur = pDatum > plusMinusKorrDatum;
            // The baseline balance is always printed with its date.
            sb.Append($"±Stunden\r\n Per {plusMinusKorrDatum:dd.MM.yy}: {plMiTaAb:0.##}").AppendLine();

            // A current balance is computed only when pDatum lies after the correction date, from
            // the records between the two.
            if (liegtPlusMinusinFutur)
            {
                // A separate load from the day after the correction date to the end of pDatum's
                // month; it can start long before the range loaded above.
                IEnumerable<BOEinteilungMitarbeiterTag> einTagea = Program.Stamm.EinteilungMitarbeiterTag
                    .@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(plusMinusKorrDatum.AddDays(1), monat.StopOfMonth, pMitarbeiter), true, pForceDbUpdate).Values.ToList();
                IEnumerable<BOEinteilungMitarbeiterStunde> einStundenea = Program.Stamm.EinteilungMitarbeiterStunde
                    .@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(plusMinusKorrDatum.AddDays(1), monat.StopOfMonth, pMitarbeiter), true, pForceDbUpdate).Values.ToList();
                // Records up to pDatum give the balance on pDatum itself.
                var einTage = einTagea.Where(x => x.Datum <= pDatum).ToList();
                var einStunden = einStundenea.Where(x => x.Datum <= pDatum).ToList();
                var plusminusAk = pMitarbeiter.GetPlusMinusStunden(pDatum, einTage, einStunden, true);

                sb.Append($" Per {pDatum:dd.MM.yy}: {plusminusAk:0.##}");
                // With fixed monthly hours the label tells which basis applies: "Monat-Fix!" when
                // pDatum is the last day of its month (the next day is the 1st), otherwise
                // "Wochenstd.".
                if (mn.MonatsStundenFix > decimal.Zero)
                {
                    sb.Append(" (" + ((pDatum.AddDays(1).Day == 1) ? "Monat-Fix!" : "Wochenstd.") + ")");
                }
                sb.AppendLine();
                // The month-end balance is added only in the month view and only when pDatum is
                // not already the last day of the month; it uses all records loaded up to month
                // end.
                if (showMonatStunden && pDatum.AddDays(1).Month == pDatum.Month)
                {
                    var plusminusAlt = pMitarbeiter.GetPlusMinusStunden(monat.StopOfMonth, einTagea, einStundenea, true);
                    sb.Append($" Per {monat.StopOfMonth:dd.MM.yy}: {plusminusAlt:0.##}");
                    if (mn.MonatsStundenFix > decimal.Zero)
                    {
                        sb.Append($" (Monat-Fix!)");
                    }
                    sb.AppendLine();
                }
            }
            // Blank line between the plus-minus block and the vacation block.
            sb.AppendLine();
            /*mit Urlaub*/
            IEnumerable<DateTime> dateddlist = new List<DateTime>() { pDatum, pMitarbeiter.UrlaubsanspruchBis }.Distinct();
            if (Program.ConfigServer.UrlaubInStunden)
            {
                // The calculators run only when both pDatum and the end of the entitlement period
                // lie on or after the correction date; otherwise the stored correction value is
                // shown as of that date.
                if (pDatum >= pMitarbeiter.PlusMinusKorrDatum && pMitarbeiter.UrlaubsanspruchBis >= pMitarbeiter.PlusMinusKorrDatum)
                {
                    // The calculator is built for the date list and then read by employee and
                    // date; NeuerStand is the remaining balance on that date.
                    var stdrechner = new UrlaubsStundenRechner(Program.Stamm, dateddlist, pMitarbeiter, pForceDbUpdate);
                    var urlStundenChk0 = stdrechner[pMitarbeiter, pDatum];
                    var urlStundenChk1 = stdrechner[pMitarbeiter, pMitarbeiter.UrlaubsanspruchBis];

                    // The entitlement end shown depends on pDatum through GetUrlStopByStichtag.
                    sb.AppendLine($"Offener Urlaub (bis: {UrlaubsanspurchAendern.GetUrlStopByStichtag(pMitarbeiter.UrlaubsanspruchBis, pDatum):dd.MM})");
                    sb.Append($" Per {pDatum:dd.MM.yy}: {urlStundenChk0.NeuerStand:0.##} Std");
                    // The approximate day count appears only when working time is stored, rounded
                    // to whole days away from zero.
                    if (mn.HatNormalstundenBzwArbeitszeitHinterlegt) sb.AppendFormat(" (~{0:0} Tage)", Math.Round(urlStundenChk0.NeuerStandTage, 0, MidpointRounding.AwayFromZero));
                    sb.AppendLine();
                    // The second date is printed only when it differs from pDatum.
                    if (pMitarbeiter.UrlaubsanspruchBis != pDatum)
                    {
                        sb.Append($" Per {pMitarbeiter.UrlaubsanspruchBis:dd.MM.yy}: {urlStundenChk1.NeuerStand:0.##} Std");
                        if (mn.HatNormalstundenBzwArbeitszeitHinterlegt) sb.AppendFormat(" (~{0:0} Tage)", Math.Round(urlStundenChk1.NeuerStandTage, 0, MidpointRounding.AwayFromZero));
                        sb.AppendLine();
                    }
                }
                else
                {
                    sb.AppendFormat("Offener Urlaub (bis: {0:dd.MM})", pMitarbeiter.UrlaubsanspruchBis).AppendLine();
                    sb.AppendFormat(" Per {0:dd.MM.yy}: {1:0.##} Std", plusMinusKorrDatum, urllMiTaAb);
                    // The hours-to-days conversion is called only after the stored-working-time
                    // check above.
                    if (mn.HatNormalstundenBzwArbeitszeitHinterlegt) sb.AppendFormat(" (~{0:0} Tage)", Math.Round(mn.ConvertStundenToArbeitsTage(urllMiTaAb)!.Value, 0, MidpointRounding.AwayFromZero));
                    sb.AppendLine();
                }
            }
            else
            {
                // Day-based variant with the same date condition as the hours variant.
                if (pDatum >= pMitarbeiter.PlusMinusKorrDatum && pMitarbeiter.UrlaubsanspruchBis >= pMitarbeiter.PlusMinusKorrDatum)
                {
                    var tagerechner = new UrlaubsTageRechner(Program.Stamm, dateddlist, pMitarbeiter, pForceDbUpdate);
                    var urlTAgeChk0 = tagerechner[pMitarbeiter, pDatum];
                    var urlTAgeChk1 = tagerechner[pMitarbeiter, pMitarbeiter.UrlaubsanspruchBis];

                    sb.AppendLine($"Offener Urlaub (bis: {UrlaubsanspurchAendern.GetUrlStopByStichtag(pMitarbeiter.UrlaubsanspruchBis, pDatum):dd.MM})");
                    sb.AppendLine($" Per {pDatum:dd.MM.yy}: {urlTAgeChk0.NeuerStand:0.##} Tage");
                    if (pMitarbeiter.UrlaubsanspruchBis != pDatum)
                    {
                        sb.AppendLine($" Per {pMitarbeiter.UrlaubsanspruchBis:dd.MM.yy}: {urlTAgeChk1.NeuerStand:0.##} Tage");
                    }
                    // Only the day-based view shows the aliquoted overhang as of pDatum.
                    sb.AppendLine("Aliquotierter Urlaub Überhang");
                    sb.AppendLine($" Per {pDatum:dd.MM.yy}: {urlTAgeChk0.NeuerStandUeberhang:0.##} Tage");
                }
                else
                {
                    sb.AppendLine($"Offener Urlaub (bis: {pMitarbeiter.UrlaubsanspruchBis:dd.MM})");
                    // Without a calculation the stored day correction is shown as of the
                    // correction date.
                    sb.AppendLine($" Per {plusMinusKorrDatum:dd.MM.yy}: {pMitarbeiter.PlusMinusUrlaubKorrekturTage:0.##} Tage");
                }
            }
            sb.AppendLine("~~~~~~~~");

            // The calculation trace and the surcharge appear only when the day has any hour or day
            // record.
            if (eimsday.Any() || eimtday.Any())
            {
                // Hour records are passed in start order with the first day record, which may be
                // null.
                string stundenVerrechnetBerechnung = StundenAngerechnetRechenweg.GetStundenVerrechnetBerechnung(eimsday.OrderBy(x => x.Startzeit).ToList(), eimtday.FirstOrDefault(), false);
                sb.AppendFormat("Stundenberechnung: {0}", stundenVerrechnetBerechnung).AppendLine();

                decimal sumZuschlagTagWoche = eimsday.Sum(x => x.ZuschlagTagWoche);
                if (sumZuschlagTagWoche != decimal.Zero)
                {
                    // For days after the correction date the surcharge gets a note that it may
                    // still change.
                    sb.AppendLine($"Überstundenzuschlag: {sumZuschlagTagWoche} {(pDatum > pMitarbeiter.PlusMinusKorrDatum ? "(wird erst bei Stundenübertrag errechnet - kann sich im nicht abgeschlossenen Bereich noch ändern)" : string.Empty)}");
                }
                sb.AppendLine("~~~~~~~~");
            }
            // The revenue block appears when possible or target revenue is positive or actual
            // revenue is non-zero.
            if (usT > decimal.Zero || upT > decimal.Zero || ut != decimal.Zero)
            {
                // Per-hour values divide by the day's main-status duration and show 0 when it is
                // zero.
                decimal allIstStundenTag = eimsday.Where(x => x.Status.Hauptstatus).Sum(x => x.StundenDauer);
                sb.AppendLine("Umsatz");
                sb.Append($"...Möglich: {usT:###,##0} ({(allIstStundenTag > decimal.Zero ? usT / allIstStundenTag : decimal.Zero):0} €/Std)").AppendLine();
                sb.Append($"...für Soll-Leistung: {upT:###,##0} ({(allIstStundenTag > decimal.Zero ? upT / allIstStundenTag : decimal.Zero):0} €/ Std)").AppendLine();
                // Actual revenue is shown for past days even at zero, and for today or later only
                // when non-zero.
                if (pDatum < DateTime.Now.Date || ut != decimal.Zero)
                {
                    sb.Append($"...Erreicht: {ut:###,##0} ({(allIstStundenTag > decimal.Zero ? ut / allIstStundenTag : decimal.Zero):0} €/ Std)").AppendLine();
                }
                sb.AppendLine("~~~~~~~~");
            }

            // Status names are shortened to 12 characters when a time is shown with them and to 18
            // when not.
            var lengthTime = 12;
            var lengthType = 18;

            // The previous day's last hour record, by stop time, with the day record as fallback;
            // the range loaded one day early contains this day.
            BOEinteilungMitarbeiterStunde letzterStunde = eimsall.Where(x => x.Datum == pDatum.AddDays(-1)).OrderBy(x => x.Stopzeit).LastOrDefault();
            if (letzterStunde is not null)
            {
                sb.AppendLine($"« {letzterStunde.Datum:ddd}: bis {letzterStunde.Stopzeit.ToTimeStringRoundedHHmm()}: {letzterStunde.Status.Bezeichnung.SimpleTrim(lengthTime, _aggressiveShortening: true)}");
            }
            else
            {
                // Day records are the fallback when the previous day has no hour records.
                var letzterTag = eimtall.Where(x => x.Datum == pDatum.AddDays(-1)).LastOrDefault();
                if (letzterTag is not null)
                {
                    sb.AppendLine($"« {letzterTag.Datum:ddd}: {letzterTag.Status.Bezeichnung.SimpleTrim(lengthType, _aggressiveShortening: true)}");
                }
            }

            // The next day's first hour record, by start time, with the same day-record fallback;
            // the range loaded one day late contains it.
            BOEinteilungMitarbeiterStunde ersterStunde = eimsall.Where(x => x.Datum == pDatum.AddDays(1)).OrderBy(x => x.Startzeit).FirstOrDefault();
            if (ersterStunde is not null)
            {
                sb.AppendLine($"» {ersterStunde.Datum:ddd}: ab {ersterStunde.Startzeit.ToTimeStringRoundedHHmm()}: {ersterStunde.Status.Bezeichnung.SimpleTrim(lengthTime, _aggressiveShortening: true)}");
            }
            else
            {
                var ersterTag = eimtall.Where(x => x.Datum == pDatum.AddDays(1)).LastOrDefault();
                if (ersterTag is not null)
                {
                    sb.AppendLine($"» {ersterTag.Datum:ddd}: {ersterTag.Status.Bezeichnung.SimpleTrim(lengthType, _aggressiveShortening: true)}");
                }
            }

            // Assigning the text raises tb_Changed, which adjusts the scroll bars to the new
            // content.
            this.labelMitarbeiterinfo.Text = sb.ToString();
        }
    }
}
