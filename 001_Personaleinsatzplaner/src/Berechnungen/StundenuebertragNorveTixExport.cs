/*
 * Turns monthly hour-transfer lines into rows of a semicolon-separated payroll import text and
 * writes them to a file. ExportStundenuebertragLohnSuccess first rejects data that spans more than
 * one month, then calls Generate for each transfer line. Generate uses GenerateBase to copy
 * employee and period details and adds one row per cost center with its hours. The file holds the
 * constant text from GetHeader followed by the rows, rendered as CSV by TableReportWriter.
 * GetFilename builds a name for that file from the database name, a reference date and the current
 * time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Tools;
using Tools.Database;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Exportzeile pro Lohndatenzeile
    /// </summary>
    internal class StundenuebertragNorveTixExport
    {
        /// <summary>
        /// Beabeitungssschluessel fuer Urlaub Fixwert!
        /// </summary>
        private const string beabeitungssschluesselUrlaub = "71";

        /// <summary>
        /// Lohndaten
        /// </summary>
        private const string beabeitungssschluesselLohn = "1";

        /// <summary>
        /// Lohnart fuer Minijobber
        /// </summary>
        private const string lohnartMinijobberStundenlohn = "10";

        /// <summary>
        /// Lohnart fuer Urlaub
        /// </summary>
        private const string lohnartUrlaub = "";

        /// <summary>
        /// immer gleicher Hinweistext
        /// </summary>
        private const string Hinweis = "!ACHTUNG! Dieser Export wurde für eine Standardabrechung bei einem Kunden entwickelt für die Abrechnung von Stundenlöhnern, Übergabe von Urlaubsdaten und Auswertung von Kostenstellen. Der Export muss manuell geprüft und angepasst werden und ist nicht für den direkten Import in Lohnprogramme geeignet. Speziell bei nachträglichen Korrekturen, Sonderzahlungen, Zuschlägen und dergleichen muss darauf geachtet werden, was an die Lohnverrechnung übergeben wird.";

        /// <summary>
        /// gibt den konstanten Header zurueck
        /// </summary>
        public static string GetHeader()
        {
            // The record description line equals the DisplayName texts of the seven ordered
            // properties below, joined by semicolons. AbrechnungMonatsErster is formatted
            // dd.MM.yyyy to fit the declared Datumsformat.
            return @"[Allgemein]
Ziel=LODAS
Version_SST=1.0
Version_DB=9.3
BeraterNr=1000001
MandantenNr=10001
Datumsformat=TT.MM.JJJJ
Stringbegrenzer=""
StammdatenGueltigAb=01.11.2024
Kommentarkennzeichen=*
Feldtrennzeichen=;
Zahlenkomma=,
BetrieblichePNrVerwenden=Ja
[Satzbeschreibung]
1;u_lod_bwd_buchung_standard;pnr_betriebliche#psd;abrechnung_zeitraum#bwd;bs_wert_butab#bwd;bs_nr#bwd;la_eigene#bwd;kostenstelle#bwd;
[Bewegungsdaten]";
        }

        /// <summary>
        /// Payroll client id of the employee's company, or empty when no company is set.
        /// </summary>
        [Browsable(false)]
        public string Mandant { get; set; }

        /// <summary>
        /// GenerateBase sets this to "1", the record number that opens the header's record
        /// description line.
        /// </summary>
        [DisplayName("1;u_lod_bwd_buchung_standard")]
        [XmlElement(Order = 1)] public string Satzbeschreibung { get; set; }

        /// <summary>
        /// pnr_betriebliche#psd;
        /// </summary>
        [XmlElement(Order = 2)] [DisplayName("pnr_betriebliche#psd")] public string Personalnummer { get; set; }

        /// <summary>
        /// abrechnung_zeitraum#bwd;
        /// </summary>
        [DisplayName("abrechnung_zeitraum#bwd")]
        [XmlElement(Order = 3)] public string AbrechnungMonatsErster { get; set; }

        /// <summary>
        /// bs_wert_butab#bwd;
        /// </summary>
        [XmlElement(Order = 4)] [DisplayName("bs_wert_butab#bwd")] public decimal Wert { get; set; }

        /// <summary>
        /// bs_nr#bwd;
        /// </summary>
        [XmlElement(Order = 5)] [DisplayName("bs_nr#bwd")] public string Bearbeitungsschluessel { get; set; }

        /// <summary>
        /// la_eigene#bwd;
        /// </summary>
        [XmlElement(Order = 6)] [DisplayName("la_eigene#bwd")] public string Lohnart { get; set; }

        /// <summary>
        /// kostenstelle#bwd;
        /// </summary>
        [XmlElement(Order = 7)] [DisplayName("kostenstelle#bwd")] public string Kostenstelle { get; set; }

        /// <summary>
        /// Internal employee ID. This and the following Browsable(false) properties are filled in
        /// GenerateBase and have no field in the header's record description.
        /// </summary>
        [Browsable(false)] public int MitarbeiterEllemexId { get; set; }

        [Browsable(false)] public string MitarbeiterBezeichnung { get; set; }

        [Browsable(false)] public string Beschaeftigungstyp { get; set; }

        [Browsable(false)] public int StammfilialeId { get; set; }

        [Browsable(false)] public DateTime StartDatumInkl { get; set; }

        [Browsable(false)] public DateTime StopDatumInkl { get; set; }

        [Browsable(false)] public string Firmenbezeichnung { get; set; }

        /// <summary>
        /// Copied from the transfer line; Generate only emits rows when this is nonzero.
        /// </summary>
        [Browsable(false)] public decimal MonatStundenVariabelMax { get; set; }

        /// <summary>
        /// Holds -1 when the transfer line has no weekly hours value.
        /// </summary>
        [Browsable(false)] public decimal Wochenstunden { get; set; }

        [Browsable(false)] public string Anmerkung { get; set; }

        /// <summary>
        /// Space-joined text of this line's hour corrections, built by StundenKorrekturenToString.
        /// </summary>
        [Browsable(false)] public string StundenKorrekturZusammensetzung { get; set; }

        /// <summary>
        /// generiert aus einer StundenuebertragZeile mehrere Exportzeilen
        /// </summary>
        public static List<StundenuebertragNorveTixExport> Generate(StundenuebertragZeile stundenuebertragZeile)
        {
            // Stays empty, and so adds nothing to the export, when the line has no variable
            // monthly maximum.
            List<StundenuebertragNorveTixExport> returnValue = new List<StundenuebertragNorveTixExport>();

            if (stundenuebertragZeile.MonatStundenVariabelMax != decimal.Zero)
            {
                // Hours of the current month up to the maximum, keyed by cost center; one export
                // row is produced per entry.
                var kv = stundenuebertragZeile.KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMaxNachKostenstelle();
                // A positive balance reduction is booked onto exactly one cost center; zero or
                // negative values are ignored.
                if (stundenuebertragZeile.KorrekturVariableMonatstundenBisMax_Helper_Saldenabbau > decimal.Zero)
                {
                    if (kv.Any())
                    {
                        // Sorting on the boolean puts the employee's home payroll cost center
                        // first if it is present; otherwise the stable sort keeps the first entry
                        // in enumeration order. Example: {A: 10, B: 5}, home B, reduction 3 gives
                        // B = 8; with home C, A becomes 13.
                        var keyMax = kv.OrderByDescending(x => x.Key == stundenuebertragZeile.Mitarbeiter.ParentFiliale.LohnbueroKostenstelle).First();
                        kv[keyMax.Key] = keyMax.Value + stundenuebertragZeile.KorrekturVariableMonatstundenBisMax_Helper_Saldenabbau;
                    }
                    else
                    {
                        // With no cost center hours at all, the whole reduction goes to the home
                        // payroll cost center.
                        kv.Add(stundenuebertragZeile.Mitarbeiter.ParentFiliale.LohnbueroKostenstelle, stundenuebertragZeile.KorrekturVariableMonatstundenBisMax_Helper_Saldenabbau);
                    }
                }
                // Each cost center becomes its own row with the hourly wage type and processing
                // key "1".
                foreach (var kostenstelleStundenKvp in kv)
                {
                    var xmlExportableZeile = GenerateBase(stundenuebertragZeile);
                    xmlExportableZeile.Wert = kostenstelleStundenKvp.Value;  //*Kostenstellenanteil!
                    xmlExportableZeile.Lohnart = lohnartMinijobberStundenlohn;
                    xmlExportableZeile.Bearbeitungsschluessel = beabeitungssschluesselLohn;
                    xmlExportableZeile.Kostenstelle = kostenstelleStundenKvp.Key; //mehrere Kostenstellen möglich!
                    returnValue.Add(xmlExportableZeile);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// erstellt das Basisobjekt, welches im Anschluss noch modifiziert wird
        /// </summary>
        private static StundenuebertragNorveTixExport GenerateBase(StundenuebertragZeile stundenuebertragZeile)
        {
            // Returns a fresh object on every call, so each cost center row can be changed without
            // affecting the others. Wert, Lohnart, Bearbeitungsschluessel and Kostenstelle are
            // left for the caller. A missing company gives an empty Mandant and a warning text as
            // company name.
            return new StundenuebertragNorveTixExport
            {
                Satzbeschreibung = beabeitungssschluesselLohn,
                AbrechnungMonatsErster = stundenuebertragZeile.start.GetMonth().StartOfMonth.ToString("dd.MM.yyyy"),
                Personalnummer = stundenuebertragZeile.Mitarbeiter.LohnId,
                MitarbeiterEllemexId = stundenuebertragZeile.Mitarbeiter.ID,
                StundenKorrekturZusammensetzung = string.Join(" ", StundenuebertragZeile.StundenKorrekturenToString(new List<StundenuebertragZeile> { stundenuebertragZeile }, true)),
                Anmerkung = stundenuebertragZeile.UebertragKorrekturEintrag?.Anmerkung ?? string.Empty,
                StopDatumInkl = stundenuebertragZeile.stop,
                StartDatumInkl = stundenuebertragZeile.start,
                MitarbeiterBezeichnung = stundenuebertragZeile.Mitarbeiter.Bezeichnung,
                Beschaeftigungstyp = stundenuebertragZeile.Mitarbeiter.Beschaeftigungstyp.Bezeichnung,
                StammfilialeId = stundenuebertragZeile.Mitarbeiter.Abteilung.Filiale.ID,
                Mandant = stundenuebertragZeile.Mitarbeiter.Firma?.LohnbueroMandantId ?? string.Empty,
                Firmenbezeichnung = stundenuebertragZeile.Mitarbeiter.Firma?.Bezeichnung ?? @"!Achtung keine Firma hinterlegt!",
                MonatStundenVariabelMax = stundenuebertragZeile.MonatStundenVariabelMax,
                Wochenstunden = stundenuebertragZeile.Wochenstunden.GetValueOrDefault(decimal.MinusOne)
            };
        }

        /// <summary>
        /// Exportiert Daten ins CSV NorveTix
        /// </summary>
        public static bool ExportStundenuebertragLohnSuccess(List<StundenuebertragZeile> uebertragsdaten, string targetFile)
        {
            // Collects the months of every start and stop date and requires exactly one distinct
            // month. An empty list (zero months) is therefore rejected, just like data spanning
            // two months.
            if (uebertragsdaten.Select(x => x.start).Concat(uebertragsdaten.Select(x => x.stop)).Select(x => x.GetMonth()).ToHashSet().Count != 1)
            {
                MessageBox.Show($"Es dürfen nur Daten aus einem Monat exportiert werden.");
                return false;
            }
            // Lines with a variable maximum are sorted first. SelectMany is lazy, so Generate runs
            // only when the CSV writer enumerates the rows.
            var rows = uebertragsdaten.OrderByDescending(x => x.MonatStundenVariabelMax != decimal.Zero).SelectMany(x => Generate(x));
            // The rows are wrapped in one titled data set, and the CSV call below flattens the
            // data sets back into a single row sequence.
            var scs = new List<TableReportWriter<StundenuebertragNorveTixExport>.TRWDataSet>
            {
                new TableReportWriter<StundenuebertragNorveTixExport>.TRWDataSet { DataList = rows, Titel = "Stundenuebertrag" }
            };
            // The header comes first, followed by a line break, so the rows start on the line
            // after [Bewegungsdaten].
            StringBuilder stringBuilder = new StringBuilder(GetHeader()).AppendLine();
            stringBuilder.AppendLine(TableReportWriter<StundenuebertragNorveTixExport>.FromObjectListToCsvString(scs.SelectMany(x => x.DataList), false, true));
            // Overwrites any existing file, and Encoding.UTF8 writes a byte order mark. Write
            // errors are thrown rather than returned as false, so false only signals a rejected
            // month range.
            File.WriteAllText(targetFile, stringBuilder.ToString(), Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// generiert einen passenden Dateinamen
        /// </summary>
        public static string GetFilename(DateTime stichtag)
        {
            // The timestamp down to the second keeps repeated exports for the same reference date
            // from sharing a name, unless they run within the same second.
            return $@"Uebertrag_{Program.Stamm.DBName}_MinijobVariabel_{stichtag:yyyy-MM-dd}_NorveTix_{DateTime.Now:yyyy-MM-dd_HHmmss}.txt";
        }
    }
}
