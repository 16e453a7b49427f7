/*
 * Provides the evaluation for time off after long Saturdays. ParameterLasa holds the period, the
 * factor, the overtime types that earn entitlement, the statuses that use it up, and the rest
 * statuses. GetDefault fills it from master data once, when this evaluation is created. The
 * property grid edits it through the attributes, and the tree methods exchange overtime types,
 * consuming statuses and employees with the master-data tree. isValid guards the run, and
 * ReportViewerBefuellen hands the whole object to ReportErweiterteOeffnungszeitFreizeit.GUIStart.
 */
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Presentation.Dialoge;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    /// <summary>
    /// reports lange Samstag Zeitausgleich
    /// </summary>
    public class LangeSamstage : IAuswertung
    {
        public class ParameterLasa : IParameterValidierung
        {
            public DateTime Start { get; set; }
            public DateTime Stop { get; set; }
            /// <summary>
            /// Shown but not editable in the grid; GetDefault sets it to 0.3.
            /// </summary>
            [ReadOnly(true)]
            public decimal Faktor { get; set; }
            [TypeConverter(typeof(BooleanconverterDE))]
            [DisplayName("Lasa Korrektur")]
            [Description("Soll die Lasa Korrektur laut Mitarbeiterstamm in das Ergebnis miteinfließen?)")]
            public bool Monatsuebertrag { get; set; }
            /// <summary>
            /// Read-only in the grid, so this list changes only through GetDefault or
            /// StammbaumSelektierungUebernehmen.
            /// </summary>
            [Editor(typeof(ZuschlagtypAuswahlEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(ZuschlagtypListConverter))]
            [ReadOnly(true)]
            [Description("Unter erweitere Öffnungszeiten fallen in Österreich Montag bis Freitag zwischen 18.30 Uhr und 20 Uhr und am Samstag zwischen 13.00 Uhr und 18.00. Dies sollte mit folgenden automatisch ermittelten Zuschlagszeiten (mit Faktor 1,3 und StartZeit == 13 oder 18:30) abgedeckt sein. Wenn nicht, prüfen Sie bitte Ihre Zuschlagsregeln und nehmen Sie Kontakt mit Ihrem Ellemex-Supporter auf.")]
            [DisplayName("Zuschlagszeiten")]
            public List<BOUeberstundentyp> Ueberstundentypen { get; set; }
            [Editor(typeof(StatusAuswahlEditor), typeof(UITypeEditor))]
            [ReadOnly(false)]
            [TypeConverter(typeof(StatusListConverter))]
            [DisplayName("Abbauzeiten")]
            [Description("zB Zeitausgleich, 'Brauche frei' oder 'Freizeit LaSa'")]
            public List<BOEinteilungStatus> StatuseLasaVerbrauch { get; set; }
            /// <summary>
            /// Not part of the tree exchange, so after GetDefault this list changes only through
            /// its grid editor; isValid does not check it.
            /// </summary>
            [ReadOnly(false)]
            [DisplayName("Ruhezeiten")]
            [Description("Derzeit nur Test-Option! Wöchentliche Ruhezeit oder eine Feiertagsruhe. zB Sonntag, 'Feiertag', 'Superlanges Wochenende'")]
            [Editor(typeof(StatusAuswahlEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(StatusListConverter))]
            public List<BOEinteilungStatus> Ruhezeiten { get; set; }
            [DisplayName("Automatische Ermittlung")]
            [Description("Sollen mögliche Abbau-Tage automatisch ermittelt werden? (Anhand Sonntagen, Feiertagen etc.)")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool AutomatischeErmittlung { get; set; }

            [Browsable(false)]
            public DatenZentrum Datasource { get; set; }
            [Browsable(false)]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }
            /// <summary>
            /// Builds a one-line summary. The rest list leaves out every status that is also a
            /// consuming status, so with the defaults it shows the counted groups of GetDefault.
            /// All three lists must be non-null here.
            /// </summary>
            public override string ToString()
            {
                string zu = string.Join(", ", Ueberstundentypen.Select(x => x.Bezeichnung).ToArray());
                string ab = string.Join(", ", StatuseLasaVerbrauch.Select(x => x.Bezeichnung).ToArray());
                string ru = string.Join(", ", Ruhezeiten.Except(StatuseLasaVerbrauch).Select(x => x.Bezeichnung).ToArray());
                return $"{Start:d}-{Stop:d}: Faktor {Faktor} für {zu}; Verbrauch durch ungeplante Zeit oder {ab} am Wochenende oder nach Ruhetagen: {ru}.";
            }
            internal static ParameterLasa GetDefault()
            {
                // The three filters share !Leistungszeit, !Hauptstatus and
                // !TrainingZuteilungEmpfehlen. They differ only in the other two flags: counted
                // and reducing leave, counted and not reducing, or neither. They are mutually
                // exclusive, so concatenating them puts no status into two groups.
                var _statiAbbau = Program.Stamm.Statusse.Values.Where(x => x.StundenWerdenAngerechnet && !x.Leistungszeit && !x.Hauptstatus && x.ReduziertUrlaubsanspruch     && !x.TrainingZuteilungEmpfehlen);
                var _statiRuhe1 = Program.Stamm.Statusse.Values.Where(x => x.StundenWerdenAngerechnet && !x.Leistungszeit && !x.Hauptstatus && !x.ReduziertUrlaubsanspruch && !x.TrainingZuteilungEmpfehlen);
                var _statiRuhe2 = Program.Stamm.Statusse.Values.Where(x => !x.StundenWerdenAngerechnet && !x.Leistungszeit && !x.Hauptstatus && !x.ReduziertUrlaubsanspruch && !x.TrainingZuteilungEmpfehlen);
                return new ParameterLasa()
                              {
                                  Datasource = Program.Stamm,
                                  Start = statischeVariablen.SUPPORTED_DATETIME_MIN.AddDays(1),
                                  Stop = DateTime.Now.Date,
                                  Faktor = 0.3m,
                                  Mitarbeiter = Program.Stamm.Mitarbeiter.SelectE(true, true, false).ToList(),
                                  Ueberstundentypen = Program.Stamm.Ueberstundentypen.Values
                                      .Where(x => x.Faktor == 1.3m && (x.StartZeit == 13 || x.StartZeit == 18.5m))
                                      .ToList(),
                                  Ruhezeiten = _statiAbbau.Concat(_statiRuhe1).Concat(_statiRuhe2).ToList(),
                                  StatuseLasaVerbrauch = Program.Stamm.Statusse.Values.Where(x => !x.StundenWerdenAngerechnet && !x.Leistungszeit && !x.Hauptstatus && !x.ReduziertUrlaubsanspruch && !x.TrainingZuteilungEmpfehlen)
                                      .Except(new List<BOEinteilungStatus>() {Program.ConfigServer.StatusSuperWochenende })
                                      .ToList(),
                              };
            }

            /// <summary>
            /// Runs the checks in fixed order and returns the first message, or an empty string;
            /// Start equal to Stop passes as a one-day period.
            /// </summary>
            public string isValid()
            {
                if (Ueberstundentypen.Count == 0)
                {
                    return "Geben Sie Überstundentypen an, bei denen Anspruch entsteht";
                }
                if (StatuseLasaVerbrauch.Count == 0)
                {
                    return "Geben Sie Statusse an, die den Anspruch verbrauchen";
                }
                if (Mitarbeiter.Count == 0)
                {
                    return "Geben Sie Mitarbeiter an, für die die Auswertung erstellt werden soll";
                }
                if (Start > Stop)
                {
                    return "Start darf nicht größer als Stop sein (Kein negativer Zeitraum)";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Defaults are evaluated once per instance; later edits from grid or tree stay on this
        /// object.
        /// </summary>
        private ParameterLasa parameterLaSa = ParameterLasa.GetDefault();

        public void ReportViewerBefuellen(ReportViewer _reportViewer)
        {
            // The report is started from the parameter object alone, so it must have passed
            // isValid beforehand.
            ReportErweiterteOeffnungszeitFreizeit.GUIStart(parameterLaSa);
        }
        public string GetBeschreibung()
        {
            return "";
        }

        public string GetBezeichnung()
        {
            return "Zeitausgleich für lange Samstage";
        }

        public IParameterValidierung GetParameter()
        {
            return parameterLaSa;
        }

        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.ShowNurAktive = true;
            // Active entries only; the seven flags choose which root nodes the tree shows.
            controllStammdatenTree1.SetVisibleRoots(true, true, true, true, true, false, false);
        }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
            // Collects overtime types, consuming statuses and employees into one list of the
            // common base type, so a single setCheckedObjekte call checks all of them; null lists
            // are skipped and Ruhezeiten is not included.
            List<datenbankKlasse> alleMoeglichenstatus = new List<datenbankKlasse>();
            if (parameterLaSa.Ueberstundentypen != null) alleMoeglichenstatus.AddRange(parameterLaSa.Ueberstundentypen.Cast<datenbankKlasse>());
            if (parameterLaSa.StatuseLasaVerbrauch != null) alleMoeglichenstatus.AddRange(parameterLaSa.StatuseLasaVerbrauch.Cast<datenbankKlasse>());
            if (parameterLaSa.Mitarbeiter != null) alleMoeglichenstatus.AddRange(parameterLaSa.Mitarbeiter.Cast<datenbankKlasse>());
            controllStammdatenTree1.setCheckedObjekte(alleMoeglichenstatus);
        }

        public Berechtigungstypen GetBerechtigungstyp()
        {
            return Berechtigungstypen.AuswertungUnsensibelEinsehen;
        }

        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
            // Overwrites all three lists from the tree, even with empty lists, which isValid then
            // reports; period, factor, flags and Ruhezeiten keep their values.
            parameterLaSa.Ueberstundentypen = controllStammdatenTree1.getCheckedUeberstundentypen();
            parameterLaSa.StatuseLasaVerbrauch = controllStammdatenTree1.getCheckedStatuse();
            parameterLaSa.Mitarbeiter = controllStammdatenTree1.getCheckedMitarbeiter();
        }
    }
}
