using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static System.DateTime;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    /// <summary>
    /// Staffing need per employee and department on the reference date. One row is produced per
    /// active assignment of an employee to a department.
    /// </summary>
    public class PersonalBedarfsPlan : IAuswertung
    {
        #region Report

        public void ReportViewerBefuellen(Microsoft.Reporting.WinForms.ReportViewer _reportViewer)
        {
            #region E1

            ParameterPBP _b = parameterPBP;
            var _dateTime = _b.Stichtag;
            var _ds = _b.Datasource;
            decimal _af = _b.Anwesenheitsfaktor;

            // For a reference date in year Y, j to j2 is 1 January to 31 December of Y. The loads
            // below start at 1 January of Y-1, so they also cover the rolling year before the
            // reference date.
            var j = new DateTime(_dateTime.Year, 1, 1);
            var j2 = j.AddYears(1).AddDays(-1);
            _ds.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(j.AddYears(-1), j2));
            _ds.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(j.AddYears(-1), j2));

            List<PersonalBedarfsPlanungAnteil> _i2 = new List<PersonalBedarfsPlanungAnteil>();

            // Only employees whose normal hours are active on the reference date get rows. An
            // employee with several departments gets one row each.
            foreach (var _item in BOMitarbeiterZusatzabteilung.getOverviewAktive().Where(x => x.Mitarbeiter.isNslAktiv(_dateTime)))
            {
                // The row receives AnteilProzent as a fraction. For example, 40 becomes 0.4.
                _i2.Add(new PersonalBedarfsPlanungAnteil(_item.Mitarbeiter, _item.Abteilung, _dateTime, false, _af, (decimal)_item.AnteilProzent / 100));
            }

            #endregion

            // The data set name "pep" must match the data set in PersonalBedarfCheck.rdlc.
            ReportViewerHelper.UpdateReportViewerSource(_reportViewer, "pep",
                _i2, @"Personaleinsatzplaner.Presentation.Reports.PersonalBedarfCheck.rdlc", GetBezeichnung());
        }

        #endregion

        #region Registrierung_am_SpLa

        public override string ToString()
        {
            return GetBezeichnung();
        }

        private ParameterPBP parameterPBP = new ParameterPBP
        {
            Stichtag = DateTime.Now.Date,
            Anwesenheitsfaktor = Program.ConfigServer.BenchmarkAnwensenheitsFaktor,
            Datasource = Program.Stamm,
        };

        /// <summary>
        /// Stellt die Eingabe-Parameter für die Auswertung zur Verfügung. Bedienung dann mittels
        /// Application <see cref="Program"/> beim Aufruf von Auswertung <see cref="_frmAuswertungen"/>
        /// </summary>
        /// <returns></returns>
        public Tools.IParameterValidierung GetParameter()
        {
            return parameterPBP;
        }

        /// <summary>
        /// Erläuterung wofür die Auswertung verwendet wird
        /// </summary>
        /// <returns></returns>
        public string GetBeschreibung()
        {
            return "";
        }

        /// <summary>
        /// Titel der Auswertung im SpLa
        /// </summary>
        /// <returns></returns>
        public string GetBezeichnung()
        {
            return "Personal-Bedarf-Check";
        }

        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            // All roots are hidden, so this report takes no tree selection. The two selection
            // methods below are empty for that reason.
            controllStammdatenTree1.ShowNurAktive = false;
            controllStammdatenTree1.SetVisibleRoots(false, false, false, false, false, false, false);
        }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
        }

        public Personaleinsatzplaner.Berechtigungstypen GetBerechtigungstyp()
        {
            return Personaleinsatzplaner.Berechtigungstypen.AuswertungSehrSensibelEinsehen;
        }


        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
        }
        #endregion
        public class ParameterPBP : Tools.IParameterValidierung
        {
            [Description("Rechne mit Normalstunden des Stichtages. Diese werden auf mehrere Abteilungen aufgeteilt, wenn ein Mitarbeiter eine Zusatzabteilung hat. Angezeigter Auswertungszeitraum ist das Jahr des Stichtages (vom 1.1. bis 31.12). Die Verteilung Verkaufs-/Verwaltungs-Zeit wird basierend auf 1 Jahr rollierend vor Stichtag ermittelt")]
            public DateTime Stichtag { get; set; }
            public decimal Anwesenheitsfaktor { get; set; }
            [Browsable(false)]
            public DatenZentrum Datasource { get; set; }
            public string isValid()
            {
                return "";
            }
        }

        /// <summary>
        /// Vergleich von Ist und Soll-Besetzung inklusive der Leistungskennzahlen.
        /// </summary>
        /// <remarks>Erstellt: 05.07.2021</remarks>
        public class PersonalBedarfsPlanungAnteil
        {
            /// <summary>
            /// Kept private. The report reads only the Bezeichnung properties built from it.
            /// </summary>
            BOAbteilung Abteilung { get; set; }
            public string AbteilungBezeichnung => Abteilung.Bezeichnung;
            public string FilialBezeichnung => Abteilung.Filiale.Bezeichnung;

            public decimal Jahreskosten { get; set; }

            BOMitarbeiter Mitarbeiter { get; set; }

            public string MitarbeiterBezeichnung => Mitarbeiter.Bezeichnung;

            public decimal UmsatzAufgrundAbteilungPlanIstleistungAliquot { get; set; }
            public decimal UmsatzNachIstleistung { get; set; }
            public decimal UmsatzNachPraemienleistung { get; set; }
            public string UnternehmenBezeichnung => "Unternehmen";

            public decimal VollzeitHauptstatusMitarbeiterAlliquote { get; set; }
            public decimal Wochenstunden { get; set; }
            public decimal WochenstundenAnwesend { get; set; }
            public decimal WochenstundenAnwesendMitHauptstatus { get; set; }

            /// <summary>
            /// Stunden aufgrund von Nebenstatus, KRANKHEIT, ...
            /// </summary>
            public decimal WochenstundenAnwesendOhneHauptstatus { get; set; }

            /// <summary>
            /// Computes all values of one row from the employee's normal hours on the reference
            /// date and the department's planned revenue for the reference date's calendar year.
            /// </summary>
            public PersonalBedarfsPlanungAnteil(BOMitarbeiter _m, BOAbteilung _a, DateTime _stichtag, bool _dbNeuEinlesen, decimal _anwensenheitsfaktor, decimal _abteilungsAnteil)
            {
                #region E1

                var _jahrEingrenzung = _stichtag.Date;
                var j = new DateTime(_jahrEingrenzung.Year, 1, 1);
                var j2 = j.AddYears(1).AddDays(-1);

                #endregion

                Mitarbeiter = _m;
                Abteilung = _a;

                // im konkreten Jahr gab es Abteilungs-Umsatz 
                decimal _abtUmsatzIstLeistung = Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDateDepartment<BOEinteilungAbteilung>(j, j2, _a), true, false).Values.Sum(x => x.UmsatzPlan);

                var _nsl = BONormalstunden.getAusMitarbeiterFuerDatum(Mitarbeiter, _jahrEingrenzung);


                // Weekly hours are split by department share. For example, 40 h with a share of
                // 0.5 gives 20 h.
                Wochenstunden = _nsl.WochenStundenKontrollzahl * _abteilungsAnteil;

                // For example, 20 h with a factor of 0.8 gives 16 h present.
                WochenstundenAnwesend = Wochenstunden * _anwensenheitsfaktor;
                // When the department has no planned revenue for the year, the row counts no hours
                // with Hauptstatus, and all present hours fall under OhneHauptstatus.
                if (_abtUmsatzIstLeistung <= 0)
                    // kein Umsatz, keine benötigte Person! => War früher aber nicht so → verstehe aber nicht mehr warum nicht??
                    WochenstundenAnwesendMitHauptstatus = 0;
                else
                {
                    // Anteil des Mitarbeiters am Umsatz
                    decimal _anteilMitarbeiterHauptstatus = PBPgetAnwesendMitHauptstatusAnteil(_m, _a, _stichtag, false);
                    // For example, a share of 0.75 of 16 h gives 12 h with Hauptstatus, which
                    // leaves 4 h without.
                    WochenstundenAnwesendMitHauptstatus = _anteilMitarbeiterHauptstatus * WochenstundenAnwesend;
                }
                WochenstundenAnwesendOhneHauptstatus = WochenstundenAnwesend - WochenstundenAnwesendMitHauptstatus;

                // wenn Anwesnd mit Hauptstauts kleiner-gleich 0 (was sind die Gründe?), dann 0 ausweisen, sonst einen neg. Betrag
                VollzeitHauptstatusMitarbeiterAlliquote = WochenstundenAnwesendMitHauptstatus <= 0 ? 0 : WochenstundenAnwesendMitHauptstatus / Program.ConfigServer.BenchmarkAnwensenheitsFaktor / Program.ConfigServer.NormaleWochenstundenanzahl;

                // 52.1775 is 365.2425 / 7, the average number of weeks per year. The same constant
                // is used in all annual figures here.
                Jahreskosten = _nsl.Stundenlohn * Wochenstunden * 52.1775m;

                // The employee's weekly actual output in this department is compared with the
                // whole department's weekly output. The department's planned revenue is then split
                // in that ratio.
                var _anteilJazuAbteilung = WochenstundenAnwesendMitHauptstatus * _m.IstStundenleistung;
                var _aktuellerIstDurchschnitt = PBPgetIstStundenleistungProWoche(Abteilung, _jahrEingrenzung, false, _anwensenheitsfaktor);
                // If the department has no output, the ratio is set to 0 to avoid dividing by
                // zero, and the revenue share becomes 0.
                decimal _anteilJazuAbteilungAlliquot = _aktuellerIstDurchschnitt <= 0 ? 0 : _anteilJazuAbteilung / _aktuellerIstDurchschnitt;
                UmsatzAufgrundAbteilungPlanIstleistungAliquot = _abtUmsatzIstLeistung * _anteilJazuAbteilungAlliquot;
                // Uses only hours with Hauptstatus, so an employee without Hauptstatus hours gets
                // zero revenue here.
                UmsatzNachIstleistung = WochenstundenAnwesendMitHauptstatus * 52.1775m * System.Convert.ToDecimal(Mitarbeiter.IstStundenleistung);
                UmsatzNachPraemienleistung = WochenstundenAnwesendMitHauptstatus * 52.1775m * _nsl.PraemieStundenleistungMinExkl;
            }

            /// <summary>
            /// Liefert den Anteil des gespb. Mitarbeiters zu Abteilung am angenommen zu 100% aufgelaufenen Hauptstatus.
            /// Bsp.: Von Oktober bis letzter Stichtag ist jährlich im Mittel 40% des Hauptstatus durch den Mitarbeiter gedeckt
            /// </summary>
            private static decimal PBPgetAnwesendMitHauptstatusAnteil(BOMitarbeiter _m, BOAbteilung _a, DateTime _stichtag, bool _dbEinlesen)
            {
                // The window is the year up to the reference date, with the reference date itself
                // excluded.
                var _j = _stichtag.AddYears(-1);
                var _j2 = _stichtag.AddDays(-1);

                #region Anwesend laut Plan

                var _ergEinteilungMitarbeiterStunde = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(_j, _j2, _m), true, _dbEinlesen);
                // Only performance-time entries booked to this department count. Entries for other
                // departments do not dilute the share.
                var _ergEinteilungMitarbeiterStunde2 = _ergEinteilungMitarbeiterStunde.Values.Where(x => x.Status.Leistungszeit && x.Abteilung == _a).ToList();
                decimal _sumAnwesendStunden = _ergEinteilungMitarbeiterStunde2.Sum(x => x.StundenWert);
                var _sumAnwesendMitHauptstatus = _ergEinteilungMitarbeiterStunde2.Where(x => x.Status.Hauptstatus).Sum(x => x.StundenWert);
                decimal _sumAnwesendMitHauptstatusAnteil;
                // Without any booked hours, the employee's standard status decides: 1 if it is a
                // Hauptstatus, otherwise 0.
                if (_sumAnwesendStunden <= 0 && _m.Standardstatus.Hauptstatus)
                {
                    _sumAnwesendMitHauptstatusAnteil = 1;
                }
                else if (_sumAnwesendStunden <= 0)
                {
                    _sumAnwesendMitHauptstatusAnteil = 0;
                }
                else
                {
                    // For example, 300 h with Hauptstatus out of 400 h performance time gives
                    // 0.75.
                    _sumAnwesendMitHauptstatusAnteil = _sumAnwesendMitHauptstatus / _sumAnwesendStunden;
                }

                #endregion

                return _sumAnwesendMitHauptstatusAnteil;
            }

            /// <summary>
            /// Gibt die pro Abteilung als Ist-Leistung ausgewertete, anwesende Leistungszeit in Stunden zurück.
            /// Anhand der Zusatzabteilung wird Proratahierung durchgeführt.
            /// </summary>
            /// <param name="_m">Mitarbeiterobjekt, welches ausgewertet werden soll.</param>
            /// <param name="_a">Abteilung, für welche die Auswertung durchgeführt werden soll.</param>
            /// <param name="_stichtag">Alle Mitarbeiter die an diesem Stichtag nicht anwesend sind, werden übergangen bzw ergibt die Auswertung 0.</param>
            /// <returns></returns>
            private static decimal PBPgetIstStundenleistungProWoche(BOMitarbeiter _m, BOAbteilung _a, DateTime _stichtag, bool _dbEinlesen, decimal _anwesenheitsFaktor)
            {
                // Uses normal hours on the reference date, not an average over the year.
                var _nslstd = BONormalstunden.getAusMitarbeiterFuerDatum(_m, _stichtag).WochenStundenKontrollzahl * _anwesenheitsFaktor;

                var _anwesenheitsAnteil = PBPgetAnwesendMitHauptstatusAnteil(_m, _a, _stichtag, false);

                return _anwesenheitsAnteil * _nslstd * _m.IstStundenleistung;
            }

            /// <summary>
            /// Gibt die pro Abteilung als Ist-Leistung ausgewertete, anwesende Leistungszeit in Stunden zurück.
            /// Anhand der Zusatzabteilung wird Proratahierung durchgeführt.
            /// </summary>
            /// <param name="_a">Abteilung, für welche die Auswertung durchgeführt werden soll.</param>
            /// <param name="_stichtag">Alle Mitarbeiter die an diesem Stichtag nicht anwesend sind, werden übergangen bzw ergibt die Auswertung 0.</param>
            /// <returns></returns>
            private static decimal PBPgetIstStundenleistungProWoche(BOAbteilung _a, DateTime _stichtag, bool _dbEinelsen, decimal _anwesenheitsFaktor)
            {
                decimal _ret = 0;

                // Sums over all active assignments to the department, each weighted by its share.
                // This gives the department total that each row's output is divided by.
                foreach (var _item in BOMitarbeiterZusatzabteilung.getOverviewAktive().Where(x => x.Abteilung == _a))
                {
                    _ret += PBPgetIstStundenleistungProWoche(_item.Mitarbeiter, _a, _stichtag, _dbEinelsen, _anwesenheitsFaktor) * _item.AnteilProzent / 100;
                }

                return _ret;
            }
        }


    }

}
