/*
 * Writes the hours carry-over to a CSV file for payroll. The input rows are sorted, each one is
 * flattened into one read-only StundenuebertragExport object, and the objects are turned into CSV
 * text by TableReportWriter. A warning line is then appended and the file is written as UTF-8. The
 * constructor copies the employee, branch, hours, correction and vacation values. It fills weekly
 * hours and hourly wage only when they are unambiguous. It adds a note when the corrections don't
 * add up, and fills either the hour-based or the day-based vacation columns, depending on the
 * server setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Tools.Database;

namespace Personaleinsatzplaner.Berechnungen
{
    public class StundenuebertragExport
    {
        /// <summary>
        /// Appended as the last line of every exported file, below the CSV rows.
        /// </summary>
        private const string Hinweis = "!ACHTUNG! Dieser Export wurde neu entwickelt. Der Export muss manuell geprüft und angepasst werden und ist nicht für den direkten Import in Lohnprogramme geeignet. Speziell bei nachträglichen Korrekturen, Sonderzahlungen, Zuschlägen und dergleichen muss darauf geachtet werden, was an die Lohnverrechnung übergeben wird.";

        /// <summary>
        /// The name holds the cutoff date and the current time to the second. Exports made in
        /// different seconds therefore get different names.
        /// </summary>
        public static string GetFilename(DateTime stichtag)
        {
            return $"Uebertrag_{stichtag:yyyy-MM-dd}_{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
        }

        public static bool ExportStundenuebertragLohnSuccess(List<StundenuebertragZeile> uebertragsdaten, string targetFile)
        {
            // Sorting by a bool in descending order puts rows with a non-zero
            // MonatStundenVariabelMax first. They are then sorted by firm, employment type and
            // employee name. The Select is lazy, so the constructors run only when the CSV writer
            // enumerates the rows.
            IEnumerable<StundenuebertragExport> uebertragsdatenEx = uebertragsdaten.OrderByDescending(x => x.MonatStundenVariabelMax != decimal.Zero)
                .ThenBy((x) => x.Mitarbeiter.Firma)
                .ThenBy((x) => x.Mitarbeiter.Beschaeftigungstyp)
                .ThenBy((x) => x.Mitarbeiter.Bezeichnung)
                .Select((x) => new StundenuebertragExport(x));

            // The single dataset is flattened again with SelectMany, so only its rows reach
            // FromObjectListToCsvString. The Titel set here is not passed on.
            StringBuilder sb = new StringBuilder(TableReportWriter<StundenuebertragExport>.FromObjectListToCsvString(new List<TableReportWriter<StundenuebertragExport>.TRWDataSet>() {
                new TableReportWriter<StundenuebertragExport>.TRWDataSet()
                { DataList = uebertragsdatenEx, Titel = "Stundenuebertrag" }
            }.SelectMany(x => x.DataList), true, false));
            sb.AppendLine(Hinweis);
            // Overwrites targetFile if it exists. A write failure comes out as an exception from
            // File.WriteAllText, not as a false result.
            System.IO.File.WriteAllText(targetFile, sb.ToString(), Encoding.UTF8);

            // The method has no path that returns false.
            return true;
        }

        /// <summary>
        /// Reads Mitarbeiter and ParentFiliale without null checks, so the input row must have both
        /// set.
        /// </summary>
        public StundenuebertragExport(StundenuebertragZeile orig)
        {

            Vorname = orig.Mitarbeiter.Vorname;
            Nachname = orig.Mitarbeiter.Nachname;
            MitarbeiterEllemexId = orig.Mitarbeiter.ID;
            MitarbeiterLohnId = orig.Mitarbeiter.LohnId;
            BeschaeftigungstypBezeichnung = orig.Mitarbeiter.Beschaeftigungstyp.Bezeichnung;
            FilialeBezeichnung = orig.Mitarbeiter.ParentFiliale.Bezeichnung;
            FilialeEllemexId = orig.Mitarbeiter.ParentFiliale.ID;
            FilialeLohnKostenstelle = orig.Mitarbeiter.ParentFiliale.LohnbueroKostenstelle;
            //Stundensaldo
            AngerechneteStunden = orig.Angerechnet;
            // Distinct positive weekly hours over all agreements in the period. Agreements with
            // 20, 20 and 0 hours give just {20}.
            var nachweisbareStunden = orig.ArbeitsvereinbarungenImZeitraum.Select(x => x.Wochenstunden).Where(x => x > 0).Distinct().ToList();
            // Filled only when exactly one value is found. With 20 and 30 hours in the period, or
            // with none, Wochenstunden stays null.
            Wochenstunden = nachweisbareStunden.Count() == 1 ? (decimal?)nachweisbareStunden.First() : null;
            WochenstundenGanzerZeitraum = orig.Normalstunden;
            VariabelBisMax_AktuellerMonat = orig.KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMax;
            VariabelBisMax_AbbauVormonate = orig.KorrekturVariableMonatstundenBisMax_Helper_Saldenabbau;
            //zu vereinbarende Korrekturen
            KorrekturVariableMonatstundenBisMax = orig.KorrekturVariableMonatstundenBisMax;
            KorrekturKontoausgleich = orig.KorrekturKontoausgleich;
            KorrekturPauschalierung = orig.KorrekturPauschalierung;
            KorrekturStundenNormalstundenMonatsweise = orig.KorrekturStundenNormalstundenMonatsweise;
            KorrekturStundenSumme = orig.KorrekturStundenSumme;
            KorrekturStundenUeberstundenzuschlaege = orig.KorrekturStundenUeberstundenzuschlaege;
            KorrekturStundenManuell = orig.KorrekturStundenManuell;

            var nachweisbareStundenloehne = orig.ArbeitsvereinbarungenImZeitraum.Select(x => x.Stundenlohn).Where(x => x > 0).Distinct().ToList();
            // Same rule as for weekly hours: two different positive wages in the period give null.
            Stundenlohn = nachweisbareStundenloehne.Count() == 1 ? (decimal?)nachweisbareStundenloehne.First() : null;
            // When a variable monthly maximum is set, the correction sum is expected to be the
            // negated total of the two variable parts. For example, parts of 3 and 2 require a sum
            // of -5, and any other value adds the warning.
            if (orig.MonatStundenVariabelMax > 0 && orig.KorrekturStundenSumme * -1 != VariabelBisMax_AktuellerMonat + VariabelBisMax_AbbauVormonate)
            {
                ExportAnmerkung = "Achtung, scheinbar gab es abweichende Korrekturen! Bitte mit Ellemex Stundenübertrag abgleichen.";
            }
            // Null when the row has no correction entry.
            Anmerkung = orig.UebertragKorrekturEintrag?.Anmerkung;
            //******************** Von
            Start = orig.start.ToString("dd.MM.yyyy");
            StundenZuletzt = orig.StundenZuletzt;
            //******************** Bis
            Stop = orig.stop.ToString("dd.MM.yyyy");
            StundenNeu = orig.StundenNeu;
            LetztesUrlBisDatum = orig.LetztesUrlBisDatum.ToString("dd.MM.yyyy");
            NeuesUrlBisDatum = orig.NeuesUrlBisDatum.ToString("dd.MM.yyyy");
            // Only one set of vacation columns is filled, in hours or in days, depending on the
            // server configuration. The other set keeps decimal's default of 0.
            if (Program.ConfigServer.UrlaubInStunden)
            {
                UrlaubStundenZuletzt = orig.UrlaubStundenZuletzt;
                UrlaubVerbraucht = orig.UrlaubVerbraucht;
                KorrekturUrlaubManuell = orig.KorrekturUrlaubManuell;
                KorrekturUrlaubNeuanspruch = orig.KorrekturUrlaubNeuanspruch;
                UrlaubStundenNeu = orig.UrlaubStundenNeu;

            }
            else
            {
                UrlaubTageZuletzt = orig.UrlaubTageZuletzt;
                UrlaubTageVerbraucht = orig.UrlaubTageVerbraucht;
                KorrekturUrlaubManuellTage = orig.KorrekturUrlaubManuellTage;
                KorrekturUrlaubNeuanspruchTage = orig.KorrekturUrlaubNeuanspruchTage;
                UrlaubTageNeu = orig.UrlaubTageNeu;
            }

        }

        /// <summary>
        /// By their Order values, Start and Stop (1, 2) come before the employee columns that begin
        /// at 11.
        /// </summary>
        [XmlElement(Order = 11)]
        public string Vorname { get; }
        [XmlElement(Order = 12)]
        public string Nachname { get; }
        [XmlElement(Order = 13)]
        public int MitarbeiterEllemexId { get; }
        [XmlElement(Order = 14)]
        public string MitarbeiterLohnId { get; }
        [XmlElement(Order = 15)]
        public string FilialeBezeichnung { get; }
        [XmlElement(Order = 16)]
        public string BeschaeftigungstypBezeichnung { get; }
        [XmlElement(Order = 17)]
        public int FilialeEllemexId { get; }
        [XmlElement(Order = 18)]
        public string FilialeLohnKostenstelle { get; }
        /// <summary>
        /// Null when the period has no positive wage or more than one different wage.
        /// </summary>
        [XmlElement(Order = 21)]
        public decimal? Stundenlohn { get; } // für Bruttolohnsimulation: informativ!
        [XmlElement(Order = 22)]
        public decimal? Wochenstunden { get; } //informativ! für mitnehmen. 
        [XmlElement(Order = 23)]
        public decimal WochenstundenGanzerZeitraum { get; }
        [XmlElement(Order = 31)]
        public decimal AngerechneteStunden { get; } //für Lohn und Sonstiges
        [XmlElement(Order = 41)]
        public decimal KorrekturStundenManuell { get; }
        [XmlElement(Order = 42)]
        public decimal KorrekturPauschalierung { get; }
        [XmlElement(Order = 43)]
        public decimal KorrekturStundenNormalstundenMonatsweise { get; }
        [XmlElement(Order = 44)]
        public decimal KorrekturKontoausgleich { get; }
        [XmlElement(Order = 45)]
        public decimal KorrekturStundenUeberstundenzuschlaege { get; }

        [XmlElement(Order = 46)]
        public decimal KorrekturStundenSumme { get; } //Bruttolohnsimulation

        [XmlElement(Order = 51)]
        public decimal KorrekturVariableMonatstundenBisMax { get; }

        [XmlElement(Order = 52)]
        public decimal VariabelBisMax_AktuellerMonat { get; }

        [XmlElement(Order = 53)]
        public decimal VariabelBisMax_AbbauVormonate { get; }

        [XmlElement(Order = 1)]
        public string Start { get; }
        [XmlElement(Order = 2)]
        public string Stop { get; }
        [XmlElement(Order = 61)]
        public decimal StundenZuletzt { get; }
        [XmlElement(Order = 62)]
        public decimal StundenNeu { get; }
        [XmlElement(Order = 71)]
        public string LetztesUrlBisDatum { get; }
        [XmlElement(Order = 72)]
        public string NeuesUrlBisDatum { get; }
        /// <summary>
        /// Hour and day vacation columns share Order values 73 to 77 in pairs, because only one of
        /// each pair is filled for a given configuration.
        /// </summary>
        [XmlElement(Order = 73)]
        public decimal UrlaubStundenZuletzt { get; }
        [XmlElement(Order = 73)]
        public decimal UrlaubTageZuletzt { get; }
        [XmlElement(Order = 74)]
        public decimal UrlaubStundenNeu { get; }
        [XmlElement(Order = 74)]
        public decimal UrlaubTageNeu { get; }
        [XmlElement(Order = 75)]
        public decimal UrlaubVerbraucht { get; }
        [XmlElement(Order = 75)]
        public decimal UrlaubTageVerbraucht { get; }
        [XmlElement(Order = 76)]
        public decimal KorrekturUrlaubManuell { get; }
        [XmlElement(Order = 76)]
        public decimal KorrekturUrlaubManuellTage { get; }
        [XmlElement(Order = 77)]
        public decimal KorrekturUrlaubNeuanspruch { get; }
        [XmlElement(Order = 77)]
        public decimal KorrekturUrlaubNeuanspruchTage { get; }
        [XmlElement(Order = 91)]
        public string Anmerkung { get; }
        /// <summary>
        /// Stays null unless the correction-sum check in the constructor fails.
        /// </summary>
        [XmlElement(Order = 92)]
        public string ExportAnmerkung { get; }
    }
}
