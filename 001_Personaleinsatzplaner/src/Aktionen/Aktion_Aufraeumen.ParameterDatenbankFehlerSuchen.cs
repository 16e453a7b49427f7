/*
 * Holds the settings for one run of the database error search: boolean switches that pick which
 * checks run, integer thresholds for the evaluations, a start and stop date, and the employees to
 * include. The System.ComponentModel attributes let a property editor such as a PropertyGrid show
 * these values, grouping them by Category and labelling them with DisplayName and Description.
 * TypeConverter and Editor attributes supply custom text conversion and picker dialogs for the
 * booleans, dates and lists. isValid is the class's only logic. It turns a null employee list into
 * an empty one and returns German error text for a bad date range, or an empty string when the
 * range is acceptable.
 */
namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        public partial class ParameterDatenbankFehlerSuchen
                : Tools.IParameterValidierung
        {
            /// <summary>
            /// Every boolean switch uses this same converter, so all switches show and parse the
            /// same way in the editor. The leading numbers in the category names ("4.", "5.", "6.",
            /// "7.") make the groups sort in that order when the editor sorts categories by name.
            /// </summary>
            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Category("4. Kontrollieren")]
            [System.ComponentModel.Description("Mitarbeiter arbeiten zu viele Stunden an einem Tag - Es fallen Zuschläge an")]
            [System.ComponentModel.DisplayName("Zuschlagspflichtige Tagstunden")]
            public bool GetTagstundenZuschlagspflichtig { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Category("4. Kontrollieren")]
            [System.ComponentModel.DisplayName("Unbestätigte Tageseinteilungen")]
            public bool GetTageseinteilungenUnbestaetigt { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Category("4. Kontrollieren")]
            [System.ComponentModel.DisplayName("Unbestätigte Stundeneinteilungen")]
            public bool GetStundeneinteilungenUnbestaetigt { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Category("4. Kontrollieren")]
            [System.ComponentModel.DisplayName("Unbestimmte Schulungseinteilungen")]
            public bool GetSchulungseinteilungenUndeffiniert { get; set; }

            /// <summary>
            /// Per its description, the minimum revenue expected for main-status hours comes from
            /// the program's settings, not from this parameter object.
            /// </summary>
            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Category("5. Plausibilität")]
            [System.ComponentModel.Description("Bei Hauptstatusstunden wird ein Umsatz erwartet. Min jener der unter Einstellungen festgelegt wurde")]
            [System.ComponentModel.DisplayName("Umsatzlose Verkaufseinteilungen")]
            public bool GetEinteilungenHauptstatusOhneUmsatz { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Description("Kontrolliert auf Abteilungsebene ob es für jeden geplanten Umsatz auch einen erreichten Umsatz gibt")]
            [System.ComponentModel.Category("5. Plausibilität")]
            [System.ComponentModel.DisplayName("Fehlende Umsätze")]
            public bool GetUmsaetzeFehlen { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Description("Kontrolliert auf Mitarbeiterebene ob es für jede Woche mit Normalstunden auch irgendeine Planung gibt")]
            [System.ComponentModel.Category("5. Plausibilität")]
            [System.ComponentModel.DisplayName("Fehlende Einteilungen")]
            public bool GetEinteilungenFehlen { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Description("(Nur) Aktive Mitarbeiter sollen Arbeitsvereinbarungen hinterlegt haben")]
            [System.ComponentModel.Category("5. Plausibilität")]
            [System.ComponentModel.DisplayName("Unstimmige Arbeitsvereinbarungen")]
            public bool GetNormalstundenUnpassend { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Description("Bei geänderten Arbeitsvereinbarungen auf Unregelmäßigkeiten beim Urlaubsanspruch hinweisen")]
            [System.ComponentModel.Category("5. Plausibilität")]
            [System.ComponentModel.DisplayName("Veränderung Urlaubsanspruch")]
            public bool GetVeraenderungUrlaubsanspruch { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Description("Schulungen die als privat markiert sind, sollten nicht als Zeit angerechnet werden. Ausserdem Fälle auflisten, wenn Mitarbeiter mit Schulung Plusstunden sammelt.")]
            [System.ComponentModel.Category("5. Plausibilität")]
            [System.ComponentModel.DisplayName("Anrechnung Schulungen")]
            public bool GetAnrechnungSchulungen { get; set; }

            /// <summary>
            /// Per the description, 0 switches this evaluation off, and the threshold is inclusive.
            /// With 10, an employee with exactly 10 sick days in the twelve months before DatumStop
            /// is listed.
            /// </summary>
            [System.ComponentModel.Category("6.1. Auswertungen / Krankenstände")]
            [System.ComponentModel.DisplayName("Kranktage gesamt min.")]
            [System.ComponentModel.Description("Anzahl Kranktage gesamt ab (inkl) denen Mitarbeiter aufgelistet werden sollen. Ausgewertet werden die letzten 12 Monate vor Stopdatum (gezählt werden Tageseinteilungen in deren Statusbezeichnung 'krank' vorkommt).\n0 = deaktiviert")]
            public int GetKrankenstandTageGesamtMin { get; set; }

            /// <summary>
            /// This threshold applies to each single sick leave rather than the yearly total. Per
            /// the description, only the statuses selected in GetKrankenstandStati count, so
            /// holidays at the edges of a sick leave need their own status to be included.
            /// </summary>
            [System.ComponentModel.Category("6.1. Auswertungen / Krankenstände")]
            [System.ComponentModel.DisplayName("Kranktage einzeln min.")]
            [System.ComponentModel.Description("Anzahl Kranktage einzelner Krankenstände ab (inkl) denen Mitarbeiter aufgelistet werden sollen. Ausgewertet werden die ausgewählten Krank-Stati der letzten 12 Monate vor Stopdatum\nEs kann sein, dass ein Krankenstand mit einem oder mehreren Feiertagen beginnt oder endet. Für diese Feiertags-/Kranktage sollte ein eigener Status verwendet werden, damit diese Tage hier richtig mitberücksichtigt werden können.\n0 = deaktiviert")]
            public int GetKrankenstandDauerEinzelnMin { get; set; }

            /// <summary>
            /// A custom converter and a selection dialog edit this status list. isValid does not
            /// touch it, so it stays null unless it is set elsewhere.
            /// </summary>
            [System.ComponentModel.Category("6.1. Auswertungen / Krankenstände")]
            [System.ComponentModel.DisplayName("Krank-Statusse Anspruch prüfen")]
            [System.ComponentModel.Description("Krank-Statusse für die möglicherweise ein Anspruch auf Rückerstattung noch möglich ist.")]
            [System.ComponentModel.TypeConverterAttribute(typeof(Personaleinsatzplaner.Presentation.Dialoge.StatusListConverter))]
            [System.ComponentModel.Editor(
                    typeof(Personaleinsatzplaner.Presentation.Dialoge.StatusAuswahlEditor),
                    typeof(System.Drawing.Design.UITypeEditor))]
            public System.Collections.Generic.List<BOEinteilungStatus> GetKrankenstandStati { get; set; }

            /// <summary>
            /// The unit is weeks, not days or hours, and 0 switches the listing off.
            /// </summary>
            [System.ComponentModel.Category("6. Auswertungen")]
            [System.ComponentModel.DisplayName("Hohe Salden")]
            [System.ComponentModel.Description("Zeitsaldo in Wochen ab dem Auflistung erfolgt. Listet Mitarbeiter die aufgrund von Urlaubsüberhang und Plusstunden 4 oder mehr Wochen Freizeitanspruch haben. 0 = Deaktiviert.")]
            public int GetSaldenHoch { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Category("6. Auswertungen")]
            [System.ComponentModel.DisplayName("Tageinteilung & Stundeneinteilung")]
            [System.ComponentModel.Description("Listet Mitarbeiter die zB an einem Feiertag arbeiteten ")]
            public bool GetTageinteilungenMitStundeneinteilungen { get; set; }

            /// <summary>
            /// Unlike the sick-leave thresholds, this one uses -1 to switch off, so 0 is an active
            /// setting here. Per the description, an employee is listed only when the count of
            /// forgotten punches goes beyond the tolerance.
            /// </summary>
            [System.ComponentModel.Category("6. Auswertungen")]
            [System.ComponentModel.DisplayName("Vergessene Stempelungen")]
            [System.ComponentModel.Description("Toleranzwert. [-1 = deaktiviert] Listet Mitarbeiter, die über die hier angegebene Toleranzanzahl hinaus öfter vergessen haben zu stempeln.")]
            public int GetVergesseneStempelungen { get; set; }

            /// <summary>
            /// -1 switches this off. Any other value is a number of days counted forward from the
            /// current date, not from DatumStart or DatumStop.
            /// </summary>
            [System.ComponentModel.Category("6. Auswertungen")]
            [System.ComponentModel.DisplayName("Geänderte Arbeitsvereinbarungen")]
            [System.ComponentModel.Description("[-1 = deaktiviert] Listet Mitarbeiter mit Wechsel der Arbeitsvereinbarung zwischen letztem Stundenübertrag und x Tage ab aktuellem Datum")]
            public int GetGeaenderteArbeitsvereinbarungenHinweise { get; set; }

            /// <summary>
            /// The unit is days and -1 switches this off. Per the description, only the one year
            /// before DatumStop is analysed.
            /// </summary>
            [System.ComponentModel.Category("7. Österreich")]
            [System.ComponentModel.DisplayName("Erweiterte Öffnungszeiten Freizeit")]
            [System.ComponentModel.Description("[-1 = deaktiviert] Nur in Österreich relevant: Listet Mitarbeiter die Anspruch auf zusammenhängende Freizeit haben, weil sie zB Sa Nachmittag während erweiterter Öffnungszeit gearbeitet haben. Nur grobe Prüfung. Es wird nur 1 Vorjahr vor Stopdatum analysiert und LaSa Korrektur aus Mitarbeiterstamm nicht berücksichtigt. Einstellung werden zu erraten versucht. Einheit: Tage")]
            public int GetErweiterteOeffnungszeitenFreizeit { get; set; }

            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Category("6. Auswertungen")]
            [System.ComponentModel.DisplayName("Ende Durchrechnungszeitraum")]
            [System.ComponentModel.Description("Listet Mitarbeiter die per Ende des Durchrechnungszeitraumes Plusstunden am Zeitkonto haben.")]
            public bool GetUebertragDurchrechnungszeitraum { get; set; }

            /// <summary>
            /// If it is never set, this is default(DateTime), which is DateTime.MinValue. isValid
            /// accepts a start and stop that are both left at that default.
            /// </summary>
            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
            [System.ComponentModel.Category("Wann")]
            [System.ComponentModel.DisplayName("Start")]
            public System.DateTime DatumStart { get; set; }

            /// <summary>
            /// isValid requires this to be on or after DatumStart and at most one calendar year
            /// number later.
            /// </summary>
            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
            [System.ComponentModel.Category("Wann")]
            [System.ComponentModel.DisplayName("Stop")]
            public System.DateTime DatumStop { get; set; }

            /// <summary>
            /// Defaults to false, so employees already closed off within the period are left out
            /// unless the user opts in.
            /// </summary>
            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Category("Wer")]
            [System.ComponentModel.Description("Ja, um auch Mitarbeiter zu berücksichtigen, die im Zeitraum bereits abgeschlossen sind.")]
            public bool Abgeschlossene { get; set; } = false;

            /// <summary>
            /// The employee selection is edited through a dialog that groups employees by
            /// department and employment. isValid replaces a null list with an empty one, so after
            /// validation consumers can iterate it without a null check.
            /// </summary>
            [System.ComponentModel.TypeConverter(typeof(Personaleinsatzplaner.Presentation.Dialoge.MitarbeiterListConverter))]
            [System.ComponentModel.Editor(
                    typeof(Personaleinsatzplaner.Presentation.Dialoge.MitarbeiterNachAbtUndBeschaeftigungAuswahlEditor),
                    typeof(System.Drawing.Design.UITypeEditor))]
            [System.ComponentModel.Category("Wer")]
            public System.Collections.Generic.List<BOMitarbeiter> Mitarbeiter { get; set; }

            /// <summary>
            /// Returns one line per failed rule, each ending in "\n", so an empty result means the
            /// parameters are valid. Both messages can appear together. This method also changes
            /// state, because it fills in a null Mitarbeiter list. Callers should therefore run it
            /// before they read that list.
            /// </summary>
            public string isValid()
            {
                string strTMP = string.Empty;

                // Only Mitarbeiter is normalised here; the other list property is left as it is.
                if (this.Mitarbeiter == null)
                {
                    Mitarbeiter = new System.Collections.Generic.List<BOMitarbeiter>();
                }

                // The check compares full date and time values. If both fields hold the same day
                // but Stop has an earlier time of day, the range still counts as reversed.
                if (DatumStop < DatumStart)
                {
                    strTMP += "Stop darf nicht vor Start liegen\n";
                }

                // Only the year numbers are compared, not the real length of the span. A start on
                // 1 January of year Y with a stop on 31 December of Y+1 passes, although the span
                // is almost two years. A start on 31 December of Y with a stop on 2 January of Y+2
                // fails, although the span is only a year and two days. When Stop lies in an
                // earlier year, the difference is negative, so this message is not added and only
                // the reversed-range message appears.
                if (DatumStop.Year - DatumStart.Year > 1)
                {
                    strTMP += "Stop darf max. im Folgejahr nach Start liegen\n";
                }

                // The text keeps its trailing newline, so the caller can show it as it is or add
                // more lines to it.
                return strTMP;
            }
        }
    }
}
