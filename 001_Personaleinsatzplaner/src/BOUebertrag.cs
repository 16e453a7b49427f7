/*
 * Stores and restores snapshots of an employee's carried-over balances: overtime hours, vacation
 * balance, carry-over date and vacation-year end. Each snapshot carries the moment of its backup,
 * split into a date and a decimal hour. The constructor copies the values from a BOMitarbeiter,
 * and UebertragenAufMa copies them back and marks the employee as changed. The GUI restore methods
 * group the stored snapshots by backup moment and let the user pick one. They build the preview
 * before copying, then persist the employees with InDBUpdaten. The server setting UrlaubInStunden
 * decides whether the vacation balance is read and written in hours or in days.
 */
using Cliver;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Toolsammlung;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    public class BOUebertrag : datenbankKlasse, IDatenfeldMitarbeiter, IDatenfeldDatum
    {
        #region Filters
        /// <summary>
        /// Row type for the snapshot table report; the XmlElement Order values fix the element
        /// order when a row is XML-serialized.
        /// </summary>
        public class ReportZeile
        {
            [XmlElement(Order = 1), DisplayName("Stichtag")]
            public string StichtagFormatiert { get; set; }
            [XmlElement(Order = 2), DisplayName("Backup Zeitpunkt")]
            public DateTime BackupZeitpunkt { get; set; }
            [XmlElement(Order = 3), DisplayName("Stunden-Stand")]
            public decimal StundenStand { get; set; }
            [XmlElement(Order = 4), DisplayName("Urlaub-Stand")]
            public decimal UrlaubStand { get; set; }
            /// <summary>
            /// Returns without a report when the range dialog yields null. The dialog edits the
            /// static ZeitraumAuswertung in place, so the chosen range is kept for the next call.
            /// </summary>
            public static void GUIPrint(BOMitarbeiter mitarbeiter)
            {
                if (AktionParameters.ShowDialog(ZeitraumAuswertung, "Öffnen", "Geben Sie einen Zeitraum an") == null)
                    return;

                // A snapshot is kept when at least one of its two dates is on or after the start
                // and at least one is on or before the stop. For example, with range 1–31 of a
                // month, a backup dated the 2nd of the next month with a carry-over date in the
                // previous month still passes: the backup date satisfies the start and the
                // carry-over date satisfies the stop. Rows are sorted newest carry-over date
                // first, then by backup date and time. The vacation column takes the unit from the
                // setting, so the throwing getter of the other unit is not touched.
                var rows = Program.Stamm.Uebertrag.SelectE(mitarbeiter).Where(x =>
                (x.Datum >= ZeitraumAuswertung.Startdatum || x.PlusMinusKorrDatum >= ZeitraumAuswertung.Startdatum) &&
                (x.Datum <= ZeitraumAuswertung.Stopdatum || x.PlusMinusKorrDatum <= ZeitraumAuswertung.Stopdatum))
                .OrderByDescending(x => x.PlusMinusKorrDatum).ThenByDescending(x => x.Datum).ThenByDescending(x => x.Uhrzeit).ToList()
                .Select(x => new ReportZeile { BackupZeitpunkt = x.Datum.Add(TimeSpan.FromHours((double)x.Uhrzeit)), StichtagFormatiert = x.PlusMinusKorrDatum.ToString("d"), StundenStand = x.PlusMinusStundenKorrektur, UrlaubStand = Program.ConfigServer.UrlaubInStunden ? x.PlusMinusUrlaubKorrektur : x.PlusMinusUrlaubKorrekturTage });

                // One data set with an empty sum list; the title carries the employee and today's
                // date.
                TableReportHelper<ReportZeile>.GUIAskUser(new List<TableReportWriter<ReportZeile>.TRWDataSet>() { new TableReportWriter<ReportZeile>.TRWDataSet() { DataList = rows, SumList = new List<ReportZeile>() } }, false, string.Empty, $"Stundenüberträge {mitarbeiter} per {DateTime.Now.Date:d}", false, false);
            }
            /// <summary>
            /// Starts at the supported minimum and maximum, so the first dialog offers the widest
            /// range.
            /// </summary>
            private static VonBis ZeitraumAuswertung = new VonBis { Startdatum = statischeVariablen.SUPPORTED_DATETIME_MIN, Stopdatum = statischeVariablen.SUPPORTED_DATETIME_MAX };
        }
        #endregion
        #region Actions
        /// <summary>
        /// Restores one backup run for several employees at once. It needs both permissions, and it
        /// stops at the first check that fails.
        /// </summary>
        public static void GUIStundenstaendeZuerucksetzen()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen, "Stundenstände zurücksetzen"))
                return;

            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Stundenstände zurücksetzen"))
                return;

            // Grouping by the rebuilt backup moment (date plus decimal hours) turns one backup run
            // covering many employees into one choice; the newest run is offered first.
            var liste = Program.Stamm.Uebertrag.SelectE(true).GroupBy(x => x.Datum.Add(TimeSpan.FromHours((double)x.Uhrzeit))).OrderByDescending(x => x.Key);

            if (liste.Count() > 0)
            {
                // Each option lists the distinct carry-over dates in that run in ascending order,
                // so mixed carry-over dates are visible before choosing.
                var auswahl = liste.Select(x => $"Backup Zeit: {x.Key}: Stundenstände per {string.Join(", ", x.Select(y => y.PlusMinusKorrDatum).Distinct().OrderBy(y => y).Select(y => y.ToString("d")).ToArray())}").ToArray();
                // The index refers to the same ordering as liste; only a non-negative index
                // proceeds.
                var auswahlIndex = Cliver.Message.Ask("Welchen Stand möchten Sie wiederherstellen?", 0, auswahl);
                if (auswahlIndex >= 0)
                {
                    var selected = liste.ElementAt(auswahlIndex);
                    var selectedMaList = selected.Select(x => x.Mitarbeiter);

                    // The dialog is preselected with every employee contained in the chosen run.
                    var parameter = new ParamMitarbeiterMultiple { Mitarbeiter = selectedMaList.ToList() };
                    if (AktionParameters.ShowDialog(parameter, $"Stand zurücksetzen auf {selected.Key}", "Für welche Mitarbeiter?") == null)
                        return;

                    // Any employee added in the dialog who has no snapshot in this run aborts the
                    // whole restore before any value is changed.
                    var fehlend = parameter.Mitarbeiter.Except(selectedMaList);
                    var fehlendString = string.Join("\n", fehlend.Select(x => x.ToStringUserReadable()).ToArray());
                    if (fehlend.Count() > 0)
                    {
                        Cliver.Message.Error($"Folgende Mitarbeiter haben per {selected.Key} keinen Stundenstand gespeichert:\n{fehlendString}");
                        return;
                    }

                    var fuerUebertragungAuswahl = selected.Where(x => parameter.Mitarbeiter.Contains(x.Mitarbeiter));
                    var fuerUebertragungAuswahlString = string.Join("\n", fuerUebertragungAuswahl.Select(x => x.ToStringUserReadable()).ToArray());
                    if (Cliver.Message.YesNo("Sicher, dass Sie folgende Stände wiederherstellen möchten:\n" + fuerUebertragungAuswahlString, dangerButton: false))
                    {
                        var vorschauTotal = new StringBuilder();
                        foreach (var ma in parameter.Mitarbeiter)
                        {
                            // Expects exactly one snapshot per employee within the chosen run.
                            var stand = fuerUebertragungAuswahl.Single(x => x.Mitarbeiter == ma);
                            // The preview is taken before UebertragenAufMa so that its left side
                            // still shows the current values.
                            vorschauTotal.AppendLine(stand.GetVorschauBericht()).AppendLine();
                            stand.UebertragenAufMa();
                        }
                        TextMultiline.Show(vorschauTotal.ToString(), "Salden zurückgesetzt", showCloseButton: false, form: Program.Hauptfenster);
                        // The copied values only live in memory until this call writes all
                        // selected employees.
                        Program.Stamm.Mitarbeiter.InDBUpdaten(parameter.Mitarbeiter);
                    }
                }
            }
        }

        /// <summary>
        /// Single-employee variant; only the monthly-transfer permission is required. maxStichtag
        /// drops snapshots whose carry-over date lies after it. Returns true only when a snapshot
        /// was actually restored and saved.
        /// </summary>
        public static bool GUIStundenstaendeZuerucksetzenEinzelnerMa(BOMitarbeiter ma, DateTime? maxStichtag = null)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen, "Stundenstände zurücksetzen"))
                return false;

            var laden = Program.Stamm.Uebertrag.SelectE(true).Where(x => x.Mitarbeiter == ma).ToList();
            if (maxStichtag != null)
                laden = laden.Where(x => x.PlusMinusKorrDatum <= maxStichtag).ToList();

            var liste = laden.GroupBy(x => x.Datum.Add(TimeSpan.FromHours((double)x.Uhrzeit))).OrderByDescending(x => x.Key);
            if (liste.Count() > 0)
            {
                // For one employee each backup moment is expected to hold exactly one snapshot,
                // hence Single.
                var auswahl = liste.Select(x => $"Stundenstand per {x.Single().PlusMinusKorrDatum:d} Backup Zeit: {x.Key}").ToArray();
                var auswahlIndex = Cliver.Message.Ask($"Welchen Stand von {ma} möchten Sie wiederherstellen?", 0, auswahl);
                if (auswahlIndex >= 0)
                {
                    BOUebertrag stand = liste.ElementAt(auswahlIndex).Single();

                    if (Cliver.Message.YesNo("Sicher, dass Sie folgenden Stand wiederherstellen möchten:\n" + stand.ToStringUserReadable(), dangerButton: false))
                    {
                        var vorschau = stand.GetVorschauBericht();
                        stand.UebertragenAufMa();
                        TextMultiline.Show(vorschau, "Salden zurückgesetzt", showCloseButton: false, form: Program.Hauptfenster);
                        Program.Stamm.Mitarbeiter.InDBUpdaten(ma);
                        return true;
                    }
                }
            }
            else
                Cliver.Message.Inform($"Es wurden für {ma} scheinbar noch keine Stundenüberträge gemacht.");

            return false;
        }

        /// <summary>
        /// Builds "current --&gt; backup" lines for the referenced employee. It must run before
        /// UebertragenAufMa, otherwise both sides show the same values.
        /// </summary>
        public string GetVorschauBericht()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine($"Salden zurücksetzen für {Mitarbeiter.ToStringUserReadable()}");
            sb.AppendLine($"Stand aktuell {DateTime.Now} --> Stand aus Backup vom { Datum.Add(TimeSpan.FromHours((double)Uhrzeit)) }");
            sb.AppendLine($"Letzter Stundenübertrag: { Mitarbeiter.PlusMinusKorrDatum:d} --> {PlusMinusKorrDatum:d}");
            sb.AppendLine($"Offene Überstunden: { Mitarbeiter.PlusMinusStundenKorrektur} --> {PlusMinusStundenKorrektur}");
            // Only the vacation unit chosen in the settings is shown, matching the getter that
            // does not throw.
            if (Program.ConfigServer.UrlaubInStunden)
                sb.AppendLine($"Offener Urlaubsanspruch (Stunden): {Mitarbeiter.PlusMinusUrlaubKorrektur} --> {PlusMinusUrlaubKorrektur}");
            else
                sb.AppendLine($"Offener Urlaubsanspruch (Tage): {Mitarbeiter.PlusMinusUrlaubKorrekturTage} --> {PlusMinusUrlaubKorrekturTage}");
            sb.AppendLine($"Urlaubsjahr Ende: { Mitarbeiter.UrlaubsanspruchBis:d} --> {UrlaubsanspruchBis:d}");

            return sb.ToString();
        }

        /// <summary>
        /// Copies this snapshot onto the referenced employee and flags it as changed so a later
        /// InDBUpdaten writes it. Only the vacation field of the configured unit is overwritten;
        /// the other one keeps its value.
        /// </summary>
        internal void UebertragenAufMa()
        {
            Mitarbeiter.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            Mitarbeiter.PlusMinusKorrDatum = this.PlusMinusKorrDatum;
            Mitarbeiter.PlusMinusStundenKorrektur = this.PlusMinusStundenKorrektur;
            if (Program.ConfigServer.UrlaubInStunden)
                Mitarbeiter.PlusMinusUrlaubKorrektur = this.PlusMinusUrlaubKorrektur;
            else
                Mitarbeiter.PlusMinusUrlaubKorrekturTage = this.PlusMinusUrlaubKorrekturTage;
            Mitarbeiter.UrlaubsanspruchBis = this.UrlaubsanspruchBis;
        }
        #endregion

        /// <summary>
        /// Backing fields for the unit-guarded vacation properties; isEigenschaftenKomplett reads
        /// them directly to bypass the guards.
        /// </summary>
        decimal _plusMinusUrlaubKorrekturStunden, _plusMinusUrlaubKorrekturTage;
        DateTime _plusMinusKorrDatum, _urlaubsanspruchBis;

        #region Attributes

        /// <summary>
        /// The setter strips the time part.
        /// </summary>
        [Category("40 ±Stundenstand"), DisplayName("42 Letzter Stundenübertrag"), Description("Datum des Stundenübertrages. Datum an dem die Zwischensummen von +-Stunden und Urlaubsstunden gebildet wurde (der Zeitpunkt liegt am Ende des Tages! - um 24:00). Muss <= UrlaubsanspruchBis sein."),
         TypeConverter(typeof(DateConverter))]
        public DateTime PlusMinusKorrDatum { get { return _plusMinusKorrDatum; } set { _plusMinusKorrDatum = value.Date; } }

        [Category("Allgemein"), DisplayName("Durchführungsdatum"), Description("Datum an dem Übertrag durchgeführt wurde"),
         TypeConverter(typeof(DateConverter))]
        public DateTime Datum { get; set; }

        /// <summary>
        /// Decimal hours since midnight, e.g. 13.75 is 13:45; combined with Datum it forms the
        /// grouping key of a backup run.
        /// </summary>
        [Category("Allgemein"), DisplayName("Datum des Stands"), Description("Uhrzeit des Stands"),
        TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        public decimal Uhrzeit { get; set; }

        public BOMitarbeiter Mitarbeiter { get; set; }

        [Category("40 ±Stundenstand"), DisplayName("41 Offene Überstunden"), Description("Offene Überstunden (kann auch negativer Betrag sein)")]
        public decimal PlusMinusStundenKorrektur { get; set; }

        [Category("40 ±Stundenstand"), DisplayName("43 Offener Urlaubsanspruch"), Description("Offener Urlaubsanspruch in Stunden (kann auch negativ sein)")]
        public decimal PlusMinusUrlaubKorrektur
        {
            // Reading hours while the settings use days throws, except for deleted records.
            get
            {
                if (DatenbankStatus != BOStatus.deleted && !Program.ConfigServer.UrlaubInStunden)
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                return _plusMinusUrlaubKorrekturStunden;
            }
            set { _plusMinusUrlaubKorrekturStunden = value; }
        }

        [Category("40 ±Stundenstand"), DisplayName("43 Offener Urlaubsanspruch (Tage)"), Description("Offener Rest-Urlaubsanspruch in Tagen (kann auch negativ sein)."), UrlaubInStunden(false)]
        public decimal PlusMinusUrlaubKorrekturTage
        {
            get
            {
                // The mirror guard: reading days while the settings use hours throws, again except
                // for deleted records.
                if (DatenbankStatus != BOStatus.deleted && Program.ConfigServer.UrlaubInStunden)
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
                return _plusMinusUrlaubKorrekturTage;
            }
            set { _plusMinusUrlaubKorrekturTage = value; }
        }

        [Category("40 ±Stundenstand"), DisplayName("44 Urlaubsanspruch bis"), Description("Offene Urlaubsstunden sind bis zu diesem Datum gültig, danach erhöht sich der Anspruch wieder um Jahresanspruch. Achtung, wenn Sie Datum hier ändern, wird Urlaubsanspruch nicht neu berechnet. Nutzen Sie dafür die Funktion 'Urlaub-Bis verändern' (Kontextmenü)"),
            TypeConverter(typeof(DateConverter))]
        public DateTime UrlaubsanspruchBis { get => _urlaubsanspruchBis; set => _urlaubsanspruchBis = value.Date; }

        #endregion


        #region Konstruktoren

        public BOUebertrag()
        {

        }

        /// <summary>
        /// Splits the backup moment into Datum and a decimal hour rounded to four places. For
        /// example, 02:30:15 gives 2 + 0.5 + 0.0041667 = 2.5042. Snapshots made with the same
        /// moment therefore get identical keys and group together.
        /// </summary>
        public BOUebertrag(BOMitarbeiter m, DateTime backupzeitpunkt)
        {
            Datum = backupzeitpunkt.Date;
            Uhrzeit = (decimal)Math.Round(backupzeitpunkt.TimeOfDay.TotalHours, 4);
            Mitarbeiter = m;
            PlusMinusKorrDatum = m.PlusMinusKorrDatum;
            UrlaubsanspruchBis = m.UrlaubsanspruchBis;
            PlusMinusStundenKorrektur = m.PlusMinusStundenKorrektur;
            // Copies only the vacation balance of the configured unit, so the guarded getter of
            // the other unit is never called.
            if (Program.ConfigServer.UrlaubInStunden)
                PlusMinusUrlaubKorrektur = m.PlusMinusUrlaubKorrektur;
            else
                PlusMinusUrlaubKorrekturTage = m.PlusMinusUrlaubKorrekturTage;
        }

        #endregion

        #region DB-Methoden

        public override string GruppenName
        {
            get { return "Übertrag"; }
        }

        /// <summary>
        /// Snapshots belong to the Uebertrag container of the given data centre.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Uebertrag;
        }

        [Browsable(false)]
        public BOUebertrag Self { get { return this; } }

        public override string TabellenName
        {
            get
            {
                return "tbl_uebertrag";
            }
        }

        /// <summary>
        /// Picks the text by the vacation unit so that only the non-throwing getter is read.
        /// </summary>
        public override string ToStringUserReadable()
        {
            if (Program.ConfigServer.UrlaubInStunden)
                return $"{Mitarbeiter}: Backup vom {Datum:dd.MM.yyyy} {Uhrzeit.ToTimeStringRoundedHmmSS()}: Stichtag Übertrag: {PlusMinusKorrDatum:dd.MM.yyyy}, Zeitausgleichkonto: {PlusMinusStundenKorrektur} Std., Urlaubskonto: {PlusMinusUrlaubKorrektur} Std. bis {UrlaubsanspruchBis:dd.MM.yy}";
            return $"{Mitarbeiter}: Backup vom {Datum:dd.MM.yyyy} {Uhrzeit.ToTimeStringRoundedHmmSS()}: Stichtag Übertrag: {PlusMinusKorrDatum:dd.MM.yyyy}, Zeitausgleichkonto: {PlusMinusStundenKorrektur} Std., Urlaubskonto: {PlusMinusUrlaubKorrekturTage} Tage. bis {UrlaubsanspruchBis:dd.MM.yy}";
        }

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            var result = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            // Flags a record holding both an hourly and a daily vacation balance; the message is
            // appended to the base result on its own line.
            if (_plusMinusUrlaubKorrekturStunden != 0 && _plusMinusUrlaubKorrekturTage != 0)
                result += $"Es gibt sowohl einen stundenweisen Urlaubsstand ({_plusMinusUrlaubKorrekturStunden}), als auch eine tageweise Urlaubsstand ({_plusMinusUrlaubKorrekturTage})\n";

            return result;
        }
        #endregion
    }
}
