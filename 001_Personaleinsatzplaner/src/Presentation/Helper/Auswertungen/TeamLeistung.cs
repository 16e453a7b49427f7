/*
 * Builds the data behind a team performance report in a WinForms ReportViewer.
 * ReportViewerBefuellen loads revenue, department plan and staffing entries from Program.Stamm,
 * covering the prior year and the current year up to the Stichtag, and groups them by year, month,
 * branch, department and employee. It then walks all twelve months of both years, asking
 * ReportViewerMiTeamtLeistung_OrgaUnitMonat for an overall row, one row per branch and optional
 * department rows; for the Stichtag month it also adds per-employee rows. Every row uses the flat
 * Teamentwicklungsblatt type and goes to the report in one list. The ParameterTeamleistung
 * instance held in a field is edited through the IAuswertung methods and checked by isValid.
 */
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;
using Personaleinsatzplaner.Berechnungen;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Tools;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    /// <summary>
    /// One evaluation behind the IAuswertung interface. Its settings live in the
    /// parameterTeamleistung field, which the property grid and the branch tree edit between calls.
    /// ReportViewerBefuellen reads those settings each time it runs.
    /// </summary>
    public class TeamLeistung : IAuswertung
    {
        /// <summary>
        /// A single flat row type serves both kinds of report row. Org-unit/month rows fill the
        /// upper block of properties; employee rows fill Mitarbeiter, Abteilung and the Ma* values.
        /// Values are nullable, so anything a row leaves unset stays null rather than zero.
        /// </summary>
        class Teamentwicklungsblatt : ICloneable
        {
            public int Monat { get; set; }
            public string OrgaUnit { get; set; }
            public decimal? Umsatz { get; set; }
            public decimal? PlanUmsatzKummuliert { get; set; }
            public decimal? UmsatzKummuliert { get; set; }
            public decimal? TeileJeBon { get; set; }
            public int? Neukunden { get; set; }
            public decimal? StundenVK { get; set; }
            public decimal? StundenVW { get; set; }
            public decimal? Umsatzplan { get; set; }
            public decimal? EuroProStunde { get; set; }
            public decimal? VorjahrUmsatz { get; set; }
            public decimal? VorjahrTeileJeBon { get; set; }
            public int? VorjahrNeukunden { get; set; }
            public decimal? VorjahrStundenVK { get; set; }
            public decimal? VorjahrStundenVW { get; set; }
            public decimal? StundenPlanKummuliert { get; set; }
            public decimal? StundenVKUndVWKummuliert { get; set; }
            public decimal? VorjahrEuroProStunde { get; set; }
            public decimal? UmsatzPlanAnteilErfuellt { get; set; }
            public decimal? KostenVKAnteil { get; set; }
            public decimal? KostenVWAnteil { get; set; }
            public decimal? Anwesenheitsgrad { get; set; }
            public decimal? AnwesenheitsgradTatsaechlich { get; set; }

            /// <summary>
            /// Set only on employee rows; org-unit rows leave this and the Ma* fields below at
            /// their defaults.
            /// </summary>
            public string Mitarbeiter { get; set; }
            public string Abteilung { get; set; }
            public bool? AbteilungMitUmsatz { get; set; }
            public decimal? MaPlusstundenTage { get; set; }
            public decimal? MaUrlaubsueberhangTage { get; set; }
            public decimal? MaTeileJeBon { get; set; }
            public decimal? MaEuroProStunde { get; set; }
            public decimal? MaBonsProStunde { get; set; }
            public decimal? MaEuroProStundeSoll { get; set; }
            public int? MaNeukunden { get; set; }
            public decimal? MaTeileJeBonJahrKum { get; set; }
            public decimal? MaEuroProStundeJahrKum { get; set; }
            public decimal? MaBonsProStundeJahrKum { get; set; }
            public int? MaNeukundenJahrKum { get; set; }
            /// <summary>
            /// True when the employee was active at some point since January 1 but not at any time
            /// in the Stichtag month.
            /// </summary>
            public bool MaInaktivLetztesMonat { get; set; }

            /// <summary>
            /// Shallow copy via MemberwiseClone. Every member is a value type, a nullable value
            /// type or an immutable string, so the copy can be changed without touching the source
            /// row.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }
        }


        /// <summary>
        /// Picks the default holiday mode from the share of active employees whose entitlement
        /// period ends on 31 December. If more than half match, the mode is Simpel; otherwise it is
        /// Ueberhang. For example, 6 of 10 gives 0.6 and Simpel, while 5 of 10 gives exactly 0.5,
        /// which is not greater than 0.5, and so Ueberhang.
        /// </summary>
        static UrlaubUndZeitkonto.UrlaubanspruchMode getDefaultUrlaubAnspruchMode()
        {
            var kernMas = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).ToList();

            return (decimal)kernMas.Where(x => x.UrlaubsanspruchBis.Month == 12 && x.UrlaubsanspruchBis.Day == 31).ToList().Count / (decimal)kernMas.Count > 0.5m ? UrlaubUndZeitkonto.UrlaubanspruchMode.Simpel : UrlaubUndZeitkonto.UrlaubanspruchMode.Ueberhang;
        }

        /// <summary>
        /// Reads all settings from parameterTeamleistung, builds the row list and hands it to the
        /// viewer. Rows come out year by year (prior year first), then month 1 to 12, and within a
        /// month in this order: overall row, branch rows, department rows, employee rows.
        /// </summary>
        public void ReportViewerBefuellen(Microsoft.Reporting.WinForms.ReportViewer _reportViewer)
        {
            DatenZentrum stamm = Program.Stamm;

            DateTime _Stichtag = parameterTeamleistung.Stichtag;
            System.Collections.Generic.IEnumerable<BOFiliale> _Filialen = parameterTeamleistung.Filialen;
            int _NeukundenSollMin = parameterTeamleistung.NeukundenSollMin;
            bool _Abteilungsebene = parameterTeamleistung.Abteilungsebene;
            int _BenchmarkVkKosten = parameterTeamleistung.BenchmarkVkKosten;
            int _BenchmarkVwKosten = parameterTeamleistung.BenchmarkVwKosten;
            UrlaubUndZeitkonto.UrlaubanspruchMode _urlaubsberechnung = parameterTeamleistung.Urlaubsberechnung;

            // dieserMonatBeginn is the first day of the Stichtag month in the Stichtag year.
            // Employee rows are only built for the month that equals it, so they appear once, in
            // the current year.
            DateTime dieserMonatBeginn = new DateTime(_Stichtag.Year, _Stichtag.Month, 1);
            DateTime JahrStart = new DateTime(_Stichtag.Year, 1, 1);
            DateTime JahrEnd = new DateTime(_Stichtag.Year, 12, 31);
            DateTime JahrStartVorjahr = JahrStart.AddYears(-1);

            // An empty branch selection means all active branches, matching the rule isValid
            // applies.
            if (_Filialen.Count() == 0)
                _Filialen = stamm.Filialen.get(new FilterByActive<BOFiliale>(true)).Values;

            // Only active departments of the chosen branches take part. They decide the department
            // rows and which employees count.
            List<BOAbteilung> _abteilungen = stamm.Abteilungen.get(new FilterByActive<BOAbteilung>(true)).Values.Where(x => _Filialen.Contains(x.Filiale)).ToList();
            // Core employees are those in those departments who were active at some time between
            // January 1 and the Stichtag. Someone who left in spring is still listed.
            List<BOMitarbeiter> kernmas = stamm.Mitarbeiter.Values.Where(x => _abteilungen.Contains(x.Abteilung) && x.isNslAktivImZeitraumIrgendwann(JahrStart, _Stichtag)).ToList();
            // Only employees whose plus/minus correction date is on or before the Stichtag get
            // time-account and holiday figures further down.
            List<BOMitarbeiter> korrigierendeMas = kernmas.Where(x => x.PlusMinusKorrDatum <= _Stichtag).ToList();

            // Revenue and hour entries run from January 1 of the prior year to the Stichtag. Plan
            // entries run to 31 December of the current year, so planned cumulative values exist
            // for months after the Stichtag too. Each set is keyed by calendar year so the year
            // loop can pick its slice.
            ILookup<int, BOMitarbeiterumsatz> Umsaetze = stamm.Mitarbeiterumsaetze.get(new FilterBetweenDate<BOMitarbeiterumsatz>(JahrStartVorjahr, _Stichtag), true, true).Values.ToLookup(x => x.Datum.Year);
            ILookup<int, BOEinteilungAbteilung> Plan = stamm.EinteilungAbteilung.get(new FilterBetweenDate<BOEinteilungAbteilung>(JahrStartVorjahr, JahrEnd), true, true).Values.ToLookup(x => x.Datum.Year);
            // Hour entries are kept only when their status counts toward hours or is performance
            // time. Day entries are split into per-department shares by GetAbteilungsAufteilung
            // before grouping.
            ILookup<int, BOEinteilungMitarbeiterStunde> EinStd = stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(JahrStartVorjahr, _Stichtag), true, true).Values.Where(x => x.Status.StundenWerdenAngerechnet || x.Status.Leistungszeit).ToLookup(x => x.Datum.Year);
            ILookup<int, BOEinteilungMitarbeiterTagAbteilungKalk> EinTg = stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDate<BOEinteilungMitarbeiterTag>(JahrStartVorjahr, _Stichtag), true, true).Values.Where(x => x.Status.StundenWerdenAngerechnet || x.Status.Leistungszeit).SelectMany(x => x.GetAbteilungsAufteilung()).ToLookup(x => x.Datum.Year);
            List<Teamentwicklungsblatt> reportMonatsliste = new List<Teamentwicklungsblatt>();

            // Current-year entries up to and including the Stichtag month, which means January 1
            // up to the Stichtag. These cumulative sets are handed to every month call in both
            // years; only current-year rows use them.
            IEnumerable<BOEinteilungMitarbeiterStunde> leb1 = EinStd[_Stichtag.Year].Where(x => x.Datum.Month <= _Stichtag.Month);
            IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> leb2 = EinTg[_Stichtag.Year].Where(x => x.Datum.Month <= _Stichtag.Month);

            // VK means entries with the main status. VW below means performance time without the
            // main status, so an entry falls into at most one of the two.
            IEnumerable<BOEinteilungMitarbeiterStunde> leb1VK = leb1.Where(x => x.Status.Hauptstatus);
            IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> leb2VK = leb2.Where(x => x.Status.Hauptstatus);

            IEnumerable<BOEinteilungMitarbeiterStunde> leb1VW = leb1.Where(x => !x.Status.Hauptstatus && x.Status.Leistungszeit);
            IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> leb2VW = leb2.Where(x => !x.Status.Hauptstatus && x.Status.Leistungszeit);

            // Each cumulative set is pre-grouped by branch and by department. The loops then pull
            // a group by key, and a key with no entries yields an empty sequence rather than
            // failing.
            ILookup<BOFiliale, BOEinteilungMitarbeiterStunde> leb1ByFil = leb1.ToLookup(x => x.Abteilung.Filiale);
            // Day shares are grouped by the employee's home branch, while hour
            // entries use the entry's own department. An employee lent to another branch is
            // therefore counted differently for the two kinds.
            ILookup<BOFiliale, BOEinteilungMitarbeiterTagAbteilungKalk> leb2ByFil = leb2.ToLookup(x => x.Mitarbeiter.Abteilung.Filiale);

            ILookup<BOFiliale, BOEinteilungMitarbeiterStunde> leb1VKByFil = leb1VK.ToLookup(x => x.Abteilung.Filiale);
            ILookup<BOFiliale, BOEinteilungMitarbeiterTagAbteilungKalk> leb2VKByFil = leb2VK.ToLookup(x => x.Mitarbeiter.Abteilung.Filiale);

            ILookup<BOFiliale, BOEinteilungMitarbeiterStunde> leb1VWByFil = leb1VW.ToLookup(x => x.Abteilung.Filiale);
            ILookup<BOFiliale, BOEinteilungMitarbeiterTagAbteilungKalk> leb2VWByFil = leb2VW.ToLookup(x => x.Mitarbeiter.Abteilung.Filiale);

            ILookup<BOAbteilung, BOEinteilungMitarbeiterStunde> leb1ByAb = leb1.ToLookup(x => x.Abteilung);
            ILookup<BOAbteilung, BOEinteilungMitarbeiterTagAbteilungKalk> leb2ByAb = leb2.ToLookup(x => x.Abteilung);

            ILookup<BOAbteilung, BOEinteilungMitarbeiterStunde> leb1VKByAb = leb1VK.ToLookup(x => x.Abteilung);
            ILookup<BOAbteilung, BOEinteilungMitarbeiterTagAbteilungKalk> leb2VKByAb = leb2VK.ToLookup(x => x.Abteilung);

            ILookup<BOAbteilung, BOEinteilungMitarbeiterStunde> leb1VWByAb = leb1VW.ToLookup(x => x.Abteilung);
            ILookup<BOAbteilung, BOEinteilungMitarbeiterTagAbteilungKalk> leb2VWByAb = leb2VW.ToLookup(x => x.Abteilung);

            // The holiday calculators are created once for all correcting employees, choosing
            // hours or days by server setting. They stay null when nobody is correcting. That is
            // harmless: they are only indexed for an employee whose correction date is on or
            // before the Stichtag, and that employee is in korrigierendeMas, so the list was not
            // empty.
            UrlaubsStundenRechner urlaubsStundenRechner = null;
            UrlaubsTageRechner urlaubsTageRechner = null;
            if (Program.ConfigServer.UrlaubInStunden)
            {
                if (korrigierendeMas.Count > 0)
                    urlaubsStundenRechner = new UrlaubsStundenRechner(Program.Stamm, _Stichtag, korrigierendeMas, false);
            }
            else if (korrigierendeMas.Count > 0)
                urlaubsTageRechner = new UrlaubsTageRechner(Program.Stamm, _Stichtag, korrigierendeMas, false);

            // Runs over two years, prior year then Stichtag year. isVorjahr switches the month
            // call between filling the Vorjahr* fields and the current figures.
            for (int JJJJ = _Stichtag.Year - 1; JJJJ <= _Stichtag.Year; JJJJ++)
            {
                bool isVorjahr = JJJJ < _Stichtag.Year;

                // Per-month lookups for this year, indexed by month number 1 to 12 inside the
                // month loop.
                ILookup<int, BOMitarbeiterumsatz> Umsaetze_moByByMonat = Umsaetze[JJJJ].ToLookup(x => x.Datum.Month);
                ILookup<int, BOEinteilungAbteilung> Plan_moByByMonat = Plan[JJJJ].ToLookup(x => x.Datum.Month);
                ILookup<int, BOEinteilungMitarbeiterStunde> EinStd_moByByMonat = EinStd[JJJJ].ToLookup(x => x.Datum.Month);
                ILookup<int, BOEinteilungMitarbeiterTagAbteilungKalk> EinTg_moByByMonat = EinTg[JJJJ].ToLookup(x => x.Datum.Month);

                // Per-employee lookups over the whole loaded year. For the current year that range
                // is January 1 up to the Stichtag, which is what the JahrKum values need.
                ILookup<BOMitarbeiter, BOMitarbeiterumsatz> Umsaetze_moByByMitarbeiter = Umsaetze[JJJJ].ToLookup(x => x.Mitarbeiter);
                ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> EinStd_moByByMitarbeiter = EinStd[JJJJ].ToLookup(x => x.Mitarbeiter);
                ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTagAbteilungKalk> EinTg_moByByMitarbeiter = EinTg[JJJJ].ToLookup(x => x.Mitarbeiter);

                for (int MM = 1; MM <= 12; MM++)
                {
                    DateTime moBeginn = new DateTime(JJJJ, MM, 1);
                    // Last day of the month: the first of the next month minus one day.
                    DateTime moEnde = moBeginn.AddMonths(1).AddDays(-1);

                    // Cumulative sets from January through month MM of this year, for example
                    // months 1 to 4 when MM is 4.
                    IEnumerable<BOMitarbeiterumsatz> Kumuliert_Umsaetze = Umsaetze[JJJJ].Where(x => x.Datum.Month <= MM);
                    IEnumerable<BOEinteilungAbteilung> Kumuliert_Plan = Plan[JJJJ].Where(x => x.Datum.Month <= MM);

                    ILookup<BOFiliale, BOMitarbeiterumsatz> Kumuliert_UmsaetzeByFil = Kumuliert_Umsaetze.ToLookup(x => x.Abteilung.Filiale);
                    ILookup<BOFiliale, BOEinteilungAbteilung> Kumuliert_PlanByFil = Kumuliert_Plan.ToLookup(x => x.Abteilung.Filiale);

                    ILookup<BOAbteilung, BOMitarbeiterumsatz> Kumuliert_UmsaetzeByAbt = Kumuliert_Umsaetze.ToLookup(x => x.Abteilung);
                    ILookup<BOAbteilung, BOEinteilungAbteilung> Kumuliert_PlanByAbt = Kumuliert_Plan.ToLookup(x => x.Abteilung);

                    // Data of month MM alone, split into VK and VW below, then grouped by branch,
                    // department and employee.
                    IEnumerable<BOMitarbeiterumsatz> mtmUmsaetze = Umsaetze_moByByMonat[MM];
                    IEnumerable<BOEinteilungMitarbeiterStunde> mtmLeb1 = EinStd_moByByMonat[MM];
                    IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> mtmLeb2 = EinTg_moByByMonat[MM];

                    IEnumerable<BOEinteilungMitarbeiterStunde> mtmLeb1VK = mtmLeb1.Where(x => x.Status.Hauptstatus);
                    IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> mtmLeb2VK = mtmLeb2.Where(x => x.Status.Hauptstatus);

                    IEnumerable<BOEinteilungMitarbeiterStunde> mtmLeb1VW = mtmLeb1.Where(x => !x.Status.Hauptstatus && x.Status.Leistungszeit);
                    IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> mtmLeb2VW = mtmLeb2.Where(x => !x.Status.Hauptstatus && x.Status.Leistungszeit);

                    ILookup<BOFiliale, BOMitarbeiterumsatz> mtmUmsaetzeByFil = mtmUmsaetze.ToLookup(x => x.Abteilung.Filiale);
                    ILookup<BOFiliale, BOEinteilungAbteilung> mtmPlanByFil = Plan_moByByMonat[MM].ToLookup(x => x.Abteilung.Filiale);

                    ILookup<BOFiliale, BOEinteilungMitarbeiterStunde> mtmLeb1VKByFil = mtmLeb1VK.ToLookup(x => x.Abteilung.Filiale);
                    ILookup<BOFiliale, BOEinteilungMitarbeiterTagAbteilungKalk> mtmLeb2VKByFil = mtmLeb2VK.ToLookup(x => x.Mitarbeiter.Abteilung.Filiale);

                    ILookup<BOFiliale, BOEinteilungMitarbeiterStunde> mtmLeb1VWByFil = mtmLeb1VW.ToLookup(x => x.Abteilung.Filiale);
                    ILookup<BOFiliale, BOEinteilungMitarbeiterTagAbteilungKalk> mtmLeb2VWByFil = mtmLeb2VW.ToLookup(x => x.Mitarbeiter.Abteilung.Filiale);

                    ILookup<BOAbteilung, BOMitarbeiterumsatz> mtmUmsaetzeByAb = mtmUmsaetze.ToLookup(x => x.Abteilung);
                    ILookup<BOAbteilung, BOEinteilungAbteilung> mtmPlanByAb = Plan_moByByMonat[MM].ToLookup(x => x.Abteilung);

                    ILookup<BOAbteilung, BOEinteilungMitarbeiterStunde> mtmLeb1VKByAb = mtmLeb1VK.ToLookup(x => x.Abteilung);
                    ILookup<BOAbteilung, BOEinteilungMitarbeiterTagAbteilungKalk> mtmLeb2VKByAb = mtmLeb2VK.ToLookup(x => x.Abteilung);

                    ILookup<BOAbteilung, BOEinteilungMitarbeiterStunde> mtmLeb1VWByAb = mtmLeb1VW.ToLookup(x => x.Abteilung);
                    ILookup<BOAbteilung, BOEinteilungMitarbeiterTagAbteilungKalk> mtmLeb2VWByAb = mtmLeb2VW.ToLookup(x => x.Abteilung);

                    ILookup<BOMitarbeiter, BOMitarbeiterumsatz> mtmUmsaetzeByMa = mtmUmsaetze.ToLookup(x => x.Mitarbeiter);
                    ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> mtmLeb1VKByMa = mtmLeb1VK.ToLookup(x => x.Mitarbeiter);
                    ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTagAbteilungKalk> mtmLeb2VKByMa = mtmLeb2VK.ToLookup(x => x.Mitarbeiter);

                    // The overall row is added only when more than one branch is chosen; with one
                    // branch it would just repeat the branch row. Every set is filtered to the
                    // chosen branches through the entry's own department. The label lists branch
                    // IDs cut to 30 characters: IDs 1 to 12 join to more than 30 characters, so
                    // the label shows "1, 2, 3, 4, 5, 6, 7, 8, 9, 10," followed by "...".
                    if (_Filialen.Count() > 1)
                    {
                        string fils = string.Join(", ", _Filialen.Select(x => x.ID.ToString()).ToArray());
                        Teamentwicklungsblatt mth = ReportViewerMiTeamtLeistung_OrgaUnitMonat(" Gesamt (Fil: " + (fils.Length <= 30 ? fils : fils.Substring(0, 30) + "...") + ")", isVorjahr, MM, _Stichtag, leb1.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), leb2.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), leb1VK.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), leb2VK.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), leb1VW.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), leb2VW.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), Kumuliert_Umsaetze.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), Kumuliert_Plan.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), mtmUmsaetze.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), Plan_moByByMonat[MM].Where(x => _Filialen.Contains(x.Abteilung.Filiale)), mtmLeb1VK.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), mtmLeb2VK.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), mtmLeb1VW.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), mtmLeb2VW.Where(x => _Filialen.Contains(x.Abteilung.Filiale)), parameterTeamleistung.KostenZeigen);
                        reportMonatsliste.Add(mth);
                    }

                    // One row per chosen branch, taking each branch's groups from the lookups
                    // built above.
                    foreach (BOFiliale f in _Filialen)
                    {
                        int fi = f.ID;
                        Teamentwicklungsblatt mth = ReportViewerMiTeamtLeistung_OrgaUnitMonat(fi.ToString() + ", " + f.Bezeichnung, isVorjahr, MM, _Stichtag, leb1ByFil[f], leb2ByFil[f], leb1VKByFil[f], leb2VKByFil[f], leb1VWByFil[f], leb2VWByFil[f], Kumuliert_UmsaetzeByFil[f], Kumuliert_PlanByFil[f], mtmUmsaetzeByFil[f], mtmPlanByFil[f], mtmLeb1VKByFil[f], mtmLeb2VKByFil[f], mtmLeb1VWByFil[f], mtmLeb2VWByFil[f], parameterTeamleistung.KostenZeigen);
                        reportMonatsliste.Add(mth);
                    }

                    // Department rows are added only when the department level is switched on, one
                    // per active department of the chosen branches.
                    if (_Abteilungsebene)
                        foreach (BOAbteilung mad in _abteilungen)
                        {
                            Teamentwicklungsblatt mtt = ReportViewerMiTeamtLeistung_OrgaUnitMonat(mad.BezeichnungMitFilialeVorangestellt, isVorjahr, MM, _Stichtag, leb1ByAb[mad], leb2ByAb[mad], leb1VKByAb[mad], leb2VKByAb[mad], leb1VWByAb[mad], leb2VWByAb[mad], Kumuliert_UmsaetzeByAbt[mad], Kumuliert_PlanByAbt[mad], mtmUmsaetzeByAb[mad], mtmPlanByAb[mad], mtmLeb1VKByAb[mad], mtmLeb2VKByAb[mad], mtmLeb1VWByAb[mad], mtmLeb2VWByAb[mad], parameterTeamleistung.KostenZeigen);
                            reportMonatsliste.Add(mtt);
                        }

                    // Employee rows exist only in the Stichtag month of the current year. Each
                    // core employee gets one row labelled with their branch.
                    if (moBeginn == dieserMonatBeginn)
                        foreach (BOMitarbeiter s in kernmas)
                        {
                            Teamentwicklungsblatt mma = new Teamentwicklungsblatt
                            {
                                OrgaUnit = string.Format("{0}, {1}", s.ParentFiliale.ID, s.ParentFiliale.Bezeichnung),
                                Mitarbeiter = s.Bezeichnung,
                                MaInaktivLetztesMonat = !s.isNslAktivImZeitraumIrgendwann(moBeginn, moEnde),
                                Abteilung = s.Abteilung.Bezeichnung,
                                AbteilungMitUmsatz = s.Abteilung.UmsatzFilialeAnteilFaktor > 0,
                                Monat = moBeginn.Month
                            };
                            reportMonatsliste.Add(mma);

                            if (moBeginn == dieserMonatBeginn)
                            {
                                IEnumerable<BOMitarbeiterumsatz> UmsaetzeDm = mtmUmsaetzeByMa[s];
                                IEnumerable<BOEinteilungMitarbeiterStunde> mtmStd = mtmLeb1VKByMa[s];
                                IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> mtmTg = mtmLeb2VKByMa[s];
                                // Stundenleistung base for the month: VK hours from hour entries
                                // plus the VK shares of day entries.
                                decimal mtmGesamt = mtmStd.Sum(x => x.StundenDauer) + mtmTg.Sum(x => x.StundenDauer);

                                decimal moUmsatz = UmsaetzeDm.Sum(x => x.Umsatz);
                                decimal moBons = UmsaetzeDm.Sum(x => x.Bons);
                                decimal moTeile = UmsaetzeDm.Sum(x => x.Teile);
                                int moNeukunden = UmsaetzeDm.Sum(x => x.NeuKunden);

                                // The normal-hours entry valid on the Stichtag gives the target
                                // per-hour value and the hours-per-day basis used for the
                                // conversion into days below.
                                BONormalstunden mtmNormalStunden = s.GetNormalStundenEintragFuerTag(_Stichtag);
                                mma.MaEuroProStundeSoll = mtmNormalStunden.PraemieStundenleistungMinExkl;
                                // Ratios fall back to 0 when the divisor is 0. For example, 4000
                                // revenue over 80 VK hours gives 50 per hour, and 300 parts over
                                // 200 receipts gives 1.5 parts per receipt.
                                mma.MaEuroProStunde = mtmGesamt > 0 ? moUmsatz / mtmGesamt : 0;
                                mma.MaBonsProStunde = mtmGesamt > 0 ? moBons / mtmGesamt : 0;
                                mma.MaTeileJeBon = moBons > 0 ? moTeile / moBons : 0;
                                mma.MaNeukunden = moNeukunden;
                                // Balances are shown only for correcting employees. The plus/minus
                                // hours are turned into working days; when the conversion returns
                                // null, 0 is stored.
                                if (s.PlusMinusKorrDatum <= _Stichtag)
                                {
                                    mma.MaPlusstundenTage = mtmNormalStunden.ConvertStundenToArbeitsTage(s.GetPlusMinusStunden(_Stichtag, false, false)) ?? 0;
                                    // Hours-based holiday accounting reads the day values from the
                                    // hours calculator; otherwise the days calculator is used.
                                    // Simpel shows the new balance, Ueberhang the new surplus. Any
                                    // other mode leaves the field null.
                                    if (Program.ConfigServer.UrlaubInStunden)
                                    {
                                        if (_urlaubsberechnung == UrlaubUndZeitkonto.UrlaubanspruchMode.Simpel)
                                            mma.MaUrlaubsueberhangTage = urlaubsStundenRechner[s, _Stichtag].NeuerStandTage;
                                        else if (_urlaubsberechnung == UrlaubUndZeitkonto.UrlaubanspruchMode.Ueberhang)
                                            mma.MaUrlaubsueberhangTage = urlaubsStundenRechner[s, _Stichtag].NeuerStandUeberhangTage;
                                    }
                                    else
                                    {
                                        if (_urlaubsberechnung == UrlaubUndZeitkonto.UrlaubanspruchMode.Simpel)
                                            mma.MaUrlaubsueberhangTage = urlaubsTageRechner[s, _Stichtag].NeuerStand;
                                        else if (_urlaubsberechnung == UrlaubUndZeitkonto.UrlaubanspruchMode.Ueberhang)
                                            mma.MaUrlaubsueberhangTage = urlaubsTageRechner[s, _Stichtag].NeuerStandUeberhang;
                                    }
                                }

                                // Year-to-date values use every entry of this employee in the
                                // current year, limited by the load range to the Stichtag. Only
                                // main-status hours count, and ratios again fall back to 0 when
                                // the divisor is 0.
                                IEnumerable<BOMitarbeiterumsatz> UmsaetzeDy = Umsaetze_moByByMitarbeiter[s];
                                IEnumerable<BOEinteilungMitarbeiterStunde> ytdStd = EinStd_moByByMitarbeiter[s];
                                IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> ytdTg = EinTg_moByByMitarbeiter[s];
                                decimal ytdGesamt = ytdStd.Where(x => x.Status.Hauptstatus).Sum(x => x.StundenDauer) + ytdTg.Where(x => x.Status.Hauptstatus).Sum(x => x.StundenDauer);

                                decimal ytdUmsatz = UmsaetzeDy.Sum(x => x.Umsatz);
                                decimal ytdBons = UmsaetzeDy.Sum(x => x.Bons);
                                decimal ytdTeile = UmsaetzeDy.Sum(x => x.Teile);
                                int ytdNeukunden = UmsaetzeDy.Sum(x => x.NeuKunden);

                                mma.MaEuroProStundeJahrKum = ytdGesamt > 0 ? ytdUmsatz / ytdGesamt : 0;
                                mma.MaBonsProStundeJahrKum = ytdGesamt > 0 ? ytdBons / ytdGesamt : 0;
                                mma.MaTeileJeBonJahrKum = ytdBons > 0 ? ytdTeile / ytdBons : 0;
                                mma.MaNeukundenJahrKum = ytdNeukunden;
                            }

                            // With the department level on, a copy of the employee row is added
                            // under the department's label, so the employee appears under both the
                            // branch and the department.
                            if (_Abteilungsebene)
                            {
                                Teamentwicklungsblatt mta = (Teamentwicklungsblatt)mma.Clone();
                                mta.OrgaUnit = s.Abteilung.BezeichnungMitFilialeVorangestellt;
                                reportMonatsliste.Add(mta);
                            }
                        }
                }
            }


            // Binds the row list to the report's "FilialAuswertung" data source and passes the
            // benchmarks as report parameters. The title shows year and month when the Stichtag
            // equals its month's StopOfMonth, otherwise the full date. View_UrlaubAlsUeberhang
            // tells the report which holiday mode filled MaUrlaubsueberhangTage.
            ReportViewerHelper.UpdateReportViewerSource(_reportViewer, "FilialAuswertung", reportMonatsliste, "Personaleinsatzplaner.Presentation.Reports.TeamLeb.rdlc", new List<ReportParameter> {
                new ReportParameter("Titel", _Stichtag.GetMonth().StopOfMonth == _Stichtag?_Stichtag.ToString("yyyy MMMM"):_Stichtag.ToString("dd. MMMM yyyy")),
                new ReportParameter("NeukundenSollMin", _NeukundenSollMin.ToString()),
                new ReportParameter("BonsProStundeFleissigAb", parameterTeamleistung.BonsProStundeFleissigAb.ToString()),
                new ReportParameter("BonsProStundeMin", parameterTeamleistung.BonsProStundeMin.ToString()),
                new ReportParameter("BenchmarkVwKosten", _BenchmarkVwKosten.ToString()),
                new ReportParameter("BenchmarkVkKosten",_BenchmarkVkKosten.ToString()),
                new ReportParameter("View_UrlaubAlsUeberhang", (_urlaubsberechnung==UrlaubUndZeitkonto.UrlaubanspruchMode.Ueberhang).ToString())
            }, GetBezeichnung());
        }

        /// <summary>
        /// Builds one org-unit row for one month from pre-filtered sets. The kum* sets are the
        /// current year up to the Stichtag, kumUmsaetze and kumPlan run January through the given
        /// month, and the mo* and vk/vw sets cover only that month. Prior-year calls fill only
        /// Vorjahr* fields. Current-year calls fill plan totals for every month, actual values only
        /// up to the Stichtag month, and presence and cost shares only in the Stichtag month
        /// itself.
        /// </summary>
        private static Teamentwicklungsblatt ReportViewerMiTeamtLeistung_OrgaUnitMonat(string orgaUnit, bool isVorjahr, int dieserMonat, DateTime pEndStichtagInkl,
            IEnumerable<BOEinteilungMitarbeiterStunde> kumStunden, IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> kumTage,
            IEnumerable<BOEinteilungMitarbeiterStunde> kumVkStunden, IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> kumVkTage,
            IEnumerable<BOEinteilungMitarbeiterStunde> kumVwStunden, IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> kumVwTage,
            IEnumerable<BOMitarbeiterumsatz> kumUmsaetze, IEnumerable<BOEinteilungAbteilung> kumPlan,
            IEnumerable<BOMitarbeiterumsatz> moUmsaetze, IEnumerable<BOEinteilungAbteilung> moPlan,
            IEnumerable<BOEinteilungMitarbeiterStunde> vkMoStunden, IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> vkMoTage,
            IEnumerable<BOEinteilungMitarbeiterStunde> vwMoStunden, IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> vwMoTage, bool kostenZeigen)
        {
            Teamentwicklungsblatt mtm = new Teamentwicklungsblatt { Monat = dieserMonat, OrgaUnit = orgaUnit };

            // Monthly hours are VK and VW totals, each made of hour entries plus day-entry shares.
            decimal mieMoGesamtStdVK = vkMoStunden.Sum(x => x.StundenDauer) + vkMoTage.Sum(x => x.StundenDauer);
            decimal mieMoGesamtStdVW = vwMoStunden.Sum(x => x.StundenDauer) + vwMoTage.Sum(x => x.StundenDauer);
            decimal mieMoAnzGesamtUmsatz = moUmsaetze.Sum(x => x.Umsatz);

            // Distinct day/branch pairs on which VK hours were booked. The anonymous type compares
            // by value, so duplicates collapse.
            var tageMitVkStunden = vkMoStunden.Select(x => new { x.Datum, x.Abteilung.Filiale }).Distinct().ToList();
            // Revenue counted only on days where the same branch has VK hours. Days without VK
            // hours would otherwise inflate the per-hour value. FirstOrDefault returns null when
            // there is no match, which drops that revenue.
            decimal moGesamtUmsatzOmmitWeekendsOhneVKStd = moUmsaetze.Where(x => tageMitVkStunden.FirstOrDefault(y => y.Datum == x.Datum && y.Filiale == x.ParentFiliale) != null).Sum(x => x.Umsatz);
            decimal mieAnzGesamtBons = moUmsaetze.Sum(x => (decimal)x.Bons);
            decimal mieAnzGesamtTeile = moUmsaetze.Sum(x => (decimal)x.Teile);
            int mieAnzNeukunden = moUmsaetze.Sum(x => x.NeuKunden);
            decimal moPlanGesamt = moPlan.Sum(x => x.UmsatzPlan);

            decimal mieKuAnzGesamtUmsatz = kumUmsaetze.Sum(x => x.Umsatz);
            decimal mieKuAnzGesamtPlan = kumPlan.Sum(x => x.UmsatzPlan);
            decimal meeKuGesamtPlanStd = kumPlan.Sum(x => x.Planstunden);

            // Prior-year rows keep only monthly values. Each is set only when its base is
            // positive, so an empty month stays blank in the report.
            if (isVorjahr)
            {
                if (mieMoGesamtStdVK > 0)
                {
                    mtm.VorjahrStundenVK = mieMoGesamtStdVK;
                    if (moGesamtUmsatzOmmitWeekendsOhneVKStd > 0)
                    {
                        // For example, 30,000 revenue on staffed days over 200 VK hours gives 150
                        // per hour.
                        mtm.VorjahrEuroProStunde = moGesamtUmsatzOmmitWeekendsOhneVKStd / mieMoGesamtStdVK;
                        // Plausibility cap: a value above twice the highest IstStundenleistung of
                        // any employee is blanked. If that maximum is 150, anything over 300
                        // becomes null.
                        decimal maxVorjahreProStunde = (decimal)Program.Stamm.Mitarbeiter.Values.Max(x => x.IstStundenleistung) * 2;
                        if (mtm.VorjahrEuroProStunde > maxVorjahreProStunde)
                            mtm.VorjahrEuroProStunde = null;
                    } 
                    
                }
                if (mieMoGesamtStdVW > 0)
                    mtm.VorjahrStundenVW = mieMoGesamtStdVW;

                // Customer figures are set only if the month has any revenue, receipts, parts or
                // new customers. Otherwise they stay null rather than 0.
                if (mieMoAnzGesamtUmsatz > 0 || mieAnzGesamtBons > 0 || mieAnzGesamtTeile > 0 || mieAnzNeukunden > 0)
                {
                    mtm.VorjahrNeukunden = mieAnzNeukunden;
                    mtm.VorjahrTeileJeBon = mieAnzGesamtBons > 0 ? mieAnzGesamtTeile / mieAnzGesamtBons : 0;
                    mtm.VorjahrUmsatz = mieMoAnzGesamtUmsatz;
                }
            }
            else
            {
                // Plan totals are set for every current-year month, including months after the
                // Stichtag, because plan data is loaded to year end.
                mtm.PlanUmsatzKummuliert = mieKuAnzGesamtPlan;
                mtm.StundenPlanKummuliert = meeKuGesamtPlanStd;
                // Actual figures stop at the Stichtag month; later months keep only the plan
                // values.
                if (dieserMonat <= pEndStichtagInkl.Month)
                {
                    if (mieMoGesamtStdVK > 0)
                    {
                        mtm.StundenVK = mieMoGesamtStdVK;
                        if (mieMoAnzGesamtUmsatz > 0)
                            mtm.EuroProStunde = mieMoAnzGesamtUmsatz / mieMoGesamtStdVK;
                    }
                    if (mieMoGesamtStdVW > 0)
                        mtm.StundenVW = mieMoGesamtStdVW;

                    // Cumulative hours are set only when the month itself has hours. They sum hour
                    // entries, not day entries, whose status is both performance time and counted,
                    // from January through this month.
                    if (mieMoGesamtStdVW + mieMoGesamtStdVK > 0)
                        mtm.StundenVKUndVWKummuliert = kumStunden.Where(x => x.Status.Leistungszeit && x.Status.StundenWerdenAngerechnet && x.Datum.Month <= dieserMonat).Sum(x => x.StundenDauer);

                    if (mieMoAnzGesamtUmsatz > 0 || mieAnzGesamtBons > 0 || mieAnzGesamtTeile > 0 || mieAnzNeukunden > 0)
                    {
                        mtm.Neukunden = mieAnzNeukunden;
                        mtm.TeileJeBon = mieAnzGesamtBons > 0 ? mieAnzGesamtTeile / mieAnzGesamtBons : 0;
                        mtm.Umsatz = mieMoAnzGesamtUmsatz;
                    }

                    // Monthly plan and cumulative revenue are set even when both are 0.
                    mtm.Umsatzplan = moPlanGesamt;
                    mtm.UmsatzKummuliert = mieKuAnzGesamtUmsatz;

                    // Presence and cost shares are computed only for the Stichtag month, from the
                    // year-to-Stichtag sets.
                    if (dieserMonat == pEndStichtagInkl.Month)
                    {
                        // StundenWert totals over all kept entries, and the part of them with
                        // non-performance status.
                        decimal meeKuGesamtArbeitszeit = kumStunden.Sum(x => x.StundenWert) + kumTage.Sum(x => x.StundenWert);
                        decimal meeKuGesamtPausenzeit = kumStunden.Where(x => x.Status.NichtLeistungszeit).Sum(x => x.StundenWert) + kumTage.Where(x => x.Status.NichtLeistungszeit).Sum(x => x.StundenWert);

                        // The non-performance share of total time, with actual presence as its
                        // complement. For example, 80 of 1000 hours gives 0.08 and a presence of
                        // 0.92. With no hours the share is 0, so presence is 1.
                        decimal aiAnwesenheitsgradEff = meeKuGesamtArbeitszeit > 0 ? (meeKuGesamtPausenzeit / meeKuGesamtArbeitszeit) : 0;
                        decimal aiAnwesenheitsgradTat = 1 - aiAnwesenheitsgradEff;
                        decimal meeuBenchmarkAnwesenheitsgrad = Program.ConfigServer.BenchmarkAnwensenheitsFaktor;
                        decimal moGesamtStdWertVk = kumVkStunden.Sum(x => x.StundenWertKosten) + kumVkTage.Sum(x => x.StundenWertKosten);
                        decimal moGesamtStdWertVw = kumVwStunden.Sum(x => x.StundenWertKosten) + kumVwTage.Sum(x => x.StundenWertKosten);
                        // Plan revenue up to the Stichtag date only, so a mid-month Stichtag
                        // compares with the matching part of the plan.
                        decimal gesamtUmsatzZumMonatsende = kumPlan.Where(x => x.Datum <= pEndStichtagInkl).Sum(x => x.UmsatzPlan);

                        // Cost shares appear only when costs may be shown and there is revenue.
                        // Cost value is divided by the benchmark presence factor, then by
                        // cumulative revenue: 20,000 cost, factor 0.8 and 200,000 revenue give
                        // 25,000 / 200,000 = 0.125.
                        if (mieKuAnzGesamtUmsatz > 0 && kostenZeigen)
                        {
                            mtm.KostenVKAnteil = moGesamtStdWertVk / meeuBenchmarkAnwesenheitsgrad / mieKuAnzGesamtUmsatz;
                            mtm.KostenVWAnteil = moGesamtStdWertVw / meeuBenchmarkAnwesenheitsgrad / mieKuAnzGesamtUmsatz;
                        }
                        mtm.AnwesenheitsgradTatsaechlich = aiAnwesenheitsgradTat;
                        mtm.Anwesenheitsgrad = meeuBenchmarkAnwesenheitsgrad;
                        // Share of plan reached, for example 90,000 actual over 100,000 planned
                        // gives 0.9; it is 0 when there is no plan.
                        mtm.UmsatzPlanAnteilErfuellt = gesamtUmsatzZumMonatsende > 0 ? mieKuAnzGesamtUmsatz / gesamtUmsatzZumMonatsende : 0;
                    }
                }
            }
            return mtm;
        }

        /// <summary>
        /// No description text is offered for this evaluation.
        /// </summary>
        public string GetBeschreibung()
        {
            return string.Empty;
        }

        public string GetBezeichnung()
        {
            return "Leistungsentwicklung Team";
        }

        /// <summary>
        /// Defaults when the class is created: the branches the current user administers, including
        /// their own, and cost display allowed only with the very-sensitive evaluation right.
        /// </summary>
        private ParameterTeamleistung parameterTeamleistung = new ParameterTeamleistung()
        {
            Filialen = BOFilialeMitverwaltung.getZuVerwaltendeFilialenInklSelf(Program.BenutzerAktuell.Mitarbeiter.ParentFiliale, true, true).ToList(),
            KostenZeigen = Program.BenutzerAktuell.BenutzerGruppe.AuswertungSehrSensibelEinsehen
        };

        /// <summary>
        /// Hands out the same instance that ReportViewerBefuellen reads, so edits made through it
        /// take effect on the next run.
        /// </summary>
        public IParameterValidierung GetParameter()
        {
            return parameterTeamleistung;
        }

        /// <summary>
        /// The tree is used to pick branches. Of the seven root flags only the fourth is switched
        /// on.
        /// </summary>
        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.SetVisibleRoots(false, false, false, true, false, false, false);
        }

        /// <summary>
        /// Checks the tree nodes for the branches currently stored in the parameters.
        /// </summary>
        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.setCheckedObjekte(parameterTeamleistung.Filialen);
        }

        /// <summary>
        /// Running this evaluation needs the sensitive-evaluation right; showing costs also needs
        /// the very-sensitive right, which isValid checks.
        /// </summary>
        public Berechtigungstypen GetBerechtigungstyp()
        {
            return Berechtigungstypen.AuswertungSensibelEinsehen;
        }

        /// <summary>
        /// Copies the branches checked in the tree back into the parameters. An empty result later
        /// means all active branches.
        /// </summary>
        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
            parameterTeamleistung.Filialen = controllStammdatenTree1.getCheckedFilialen();
        }

        /// <summary>
        /// Settings object shown in a property grid; the Category, DisplayName and Description
        /// attributes shape how each property appears there.
        /// </summary>
        public class ParameterTeamleistung : Tools.IParameterValidierung
        {
            /// <summary>
            /// Hidden from the property grid, because branches are chosen through the tree instead.
            /// </summary>
            [Browsable(false)]
            public List<BOFiliale> Filialen { get; set; }

            private DateTime stichtag;

            /// <summary>
            /// Holds only a date part and never a future date.
            /// </summary>
            [Description("Empfehlung: Ende Vormonat.\nMitarbeiter deren Stundenübertrag danach gemacht wurde zählen bei den Grafiken mit, scheinen aber nicht auf der Saldenliste auf.")]
            [Category("Wann")]
            public DateTime Stichtag
            {
                get { return stichtag; }
                set
                {
                    // Dates up to today are accepted and their time part is dropped; later dates
                    // throw ArgumentOutOfRangeException and keep the old value.
                    if (value <= DateTime.Now.Date)
                        stichtag = value.Date;
                    else throw new ArgumentOutOfRangeException("Datum muss <= Heute sein, damit Umsätze ausgewertet werden können.");
                }
            }

            /// <summary>
            /// Passed to the report as the lower bound for new customers.
            /// </summary>
            private int neukundenSollMin;
            [DisplayName("Neukunden min.")]
            [Category("Benchmarks")]
            [Description("Untergrenze")]
            [Browsable(false)]
            public int NeukundenSollMin
            {
                get { return neukundenSollMin; }
                set
                {
                    // Negative values are ignored and the previous value stays.
                    if (value >= 0)
                        neukundenSollMin = value;
                }
            }

            [DisplayName("Bons/Std. Hoch")]
            [Category("Benchmarks")]
            [Description("Besonders gut ab")]
            public decimal BonsProStundeFleissigAb { get; set; }

            [DisplayName("Bons/Std. Niedrig")]
            [Category("Benchmarks")]
            [Description("Untergrenze")]
            public decimal BonsProStundeMin { get; set; }

            /// <summary>
            /// The TypeConverter shows the flag in German in the property grid.
            /// </summary>
            [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [DisplayName("Abteilungsebene zeigen")]
            [Category("Was")]
            public bool Abteilungsebene { get; set; }

            [DisplayName("Verwaltungskosten %")]
            [Category("Benchmarks")]
            public int BenchmarkVwKosten { get; set; }

            [DisplayName("Verkaufskosten %")]
            [Category("Benchmarks")]
            public int BenchmarkVkKosten { get; set; }

            [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [DisplayName("Kosten zeigen")]
            [Category("Was")]
            public bool KostenZeigen { get; set; }

            /// <summary>
            /// Chooses which holiday balance the employee rows show: Simpel gives the new balance,
            /// Ueberhang the new surplus.
            /// </summary>
            [Description("Simpel: Basiert auf letzten Übertrag und berücksichtigt seitheriges\nÜberhang: Alliquoter Anspruch - empfohlen, wenn Urlaubsanspruch-Bis nicht bei allen der 31.12 ist")]
            [Category("Was")]
            public UrlaubUndZeitkonto.UrlaubanspruchMode Urlaubsberechnung { get; set; }

            /// <summary>
            /// The default Stichtag is the day before the first of the current month, so a run in
            /// any March defaults to the last day of February. Cost benchmarks come from the server
            /// configuration, truncated to whole percent. The holiday mode follows the majority
            /// rule of getDefaultUrlaubAnspruchMode.
            /// </summary>
            public ParameterTeamleistung()
            {
                this.stichtag = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddDays(-1);
                this.neukundenSollMin = 2;
                this.Abteilungsebene = false;
                this.BenchmarkVkKosten = (int)Program.ConfigServer.BenchmarkFremdMaKostenProzHauptstatus;
                this.BenchmarkVwKosten = (int)Program.ConfigServer.BenchmarkFremdMaKostenProzMiscstatus;
                this.Urlaubsberechnung = getDefaultUrlaubAnspruchMode();
                this.BonsProStundeMin = 1;
                this.BonsProStundeFleissigAb = 2;
            }

            /// <summary>
            /// Returns an empty string when the settings pass, or the first message explaining why
            /// not. A Stichtag off month-end only triggers an informational message and still
            /// passes.
            /// </summary>
            public string isValid()
            {
                if (this.Stichtag != this.Stichtag.GetMonth().StopOfMonth)
                    Cliver.Message.Inform("Stichtag liegt nicht am Monatsende. Die Vergleichswerte aus dem Vorjahr zeigen dennoch immer volle Monate.");

                // Without the very-sensitive right, costs are refused. Then every chosen branch is
                // checked twice, first against the department revenue plan scope and then against
                // the general scope, and the first refusal message found is returned.
                if (!Program.BenutzerAktuell.BenutzerGruppe.AuswertungSehrSensibelEinsehen)
                {
                    if (this.KostenZeigen)
                        return "Um Kosten auswerten zu dürfen benötigen Sie die Berechtigung für sehr sensible Auswertungen.";
                    // An empty selection stands for all active branches, so those are checked.
                    List<BOFiliale> fils = Filialen.Count == 0 ? Program.Stamm.Filialen.get(new FilterByActive<BOFiliale>(true)).Values.ToList() : Filialen;
                    string[] checkAbt = fils.Select(x => BerechtigungsCheck.IsBerechtigtFuerFiliale(Program.BenutzerAktuell, x, Program.BenutzerAktuell.BenutzerGruppe.AuswertungAbteilungsumsatzplanWo, "Teamleistung auswerten", Program.Stamm)).Where(x => !String.IsNullOrEmpty(x)).Distinct().ToArray();
                    if (checkAbt.Length > 0)
                        return checkAbt.First();
                    string[] check = fils.Select(x => BerechtigungsCheck.IsBerechtigtFuerFiliale(Program.BenutzerAktuell, x, Program.BenutzerAktuell.BenutzerGruppe.Wo, "Teamleistung auswerten", Program.Stamm)).Where(x => !String.IsNullOrEmpty(x)).Distinct().ToArray();
                    if (check.Length > 0)
                        return check.First();
                }
                return "";
            }
        }
    }
}
