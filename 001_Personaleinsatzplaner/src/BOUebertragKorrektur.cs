/*
 * Records a correction to an employee's hours and vacation carry-over as of a date. Vacation is
 * kept in two backing fields, one in hours and one in days, and
 * Program.ConfigServer.UrlaubInStunden decides which one may be read. The public getters throw for
 * the other unit unless the record is deleted, while validation and
 * GetKorrekturUrlaubStundenEvenWhenUrlInTagen read the fields directly. The nested ReportZeile
 * turns an employee's corrections within a date range into rows for a table report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Korrektur des Stunden- bzw. Urlaubsübertrags eines Mitarbeiters zu einem Stichtag
    /// </summary>
    public class BOUebertragKorrektur : datenbankKlasse, Interface.IDatenfeldMitarbeiter, Interface.IDatenfeldDatum
    {
        /// <summary>
        /// These backing fields hold the vacation correction in hours and in days. Only the one
        /// that matches the configured unit is meant to be non-zero, which isEigenschaftenKomplett
        /// checks.
        /// </summary>
        private decimal korrekturUrlaubStunden;
        private decimal korrekturUrlaubTage;

        public DateTime Datum { get; set; }

        [Browsable(false)]
        public int KorrekturUlraubsanspruchBisTage { get; set; }

        public BOMitarbeiter Mitarbeiter { get; set; }

        public decimal KorrekturStunden { get; set; }

        /// <summary>
        /// Urlaubskorrektur in Stunden, nur zulässig wenn Urlaub laut Einstellungen in Stunden geführt wird
        /// </summary>
        public decimal KorrekturUrlaubStunden
        {
            get
            {
                // Deleted records can be read in either unit. For live records, reading hours
                // while vacation is kept in days throws.
                if (DatenbankStatus != Tools.Database.BOStatus.deleted && !Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                }
                return korrekturUrlaubStunden;
            }
            set
            {
                korrekturUrlaubStunden = value;
            }
        }

        /// <summary>
        /// Returns the hour value without the unit check, for callers that must read it regardless
        /// of configuration.
        /// </summary>
        public decimal GetKorrekturUrlaubStundenEvenWhenUrlInTagen()
        {
            return korrekturUrlaubStunden;
        }

        /// <summary>
        /// Urlaubskorrektur in Tagen, nur zulässig wenn Urlaub laut Einstellungen in Tagen geführt wird
        /// </summary>
        public decimal KorrekturUrlaubTage
        {
            get
            {
                // This is the mirror check of the hours getter: reading days while vacation is
                // kept in hours throws unless the record is deleted.
                if (DatenbankStatus != Tools.Database.BOStatus.deleted && Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
                }
                return korrekturUrlaubTage;
            }
            set
            {
                korrekturUrlaubTage = value;
            }
        }

        public string Anmerkung { get; set; }

        public bool IstLeereintrag_KannManLoeschen(bool UrlaubInStunden)
        {
            // An entry counts as empty when the note is null or whitespace and both the hour
            // correction and the vacation correction in the given unit are zero. The flag selects
            // which guarded getter is read, so it has to match the configuration unless the record
            // is deleted.
            return string.IsNullOrEmpty(Anmerkung?.Trim())
                && KorrekturStunden == decimal.Zero
                && (UrlaubInStunden && KorrekturUrlaubStunden == decimal.Zero || !UrlaubInStunden && KorrekturUrlaubTage == decimal.Zero);
        }

        public BOUebertragKorrektur()
        {
        }

        public override string GruppenName
        {
            get { return "Übertragkorrekturen"; }
        }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.UebertragKorrekturen;
        }

        [Browsable(false)]
        public BOUebertragKorrektur Self
        {
            get { return this; }
        }

        public override string TabellenName
        {
            get { return "tbl_uebertrag_korrektur"; }
        }

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string fehler = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            // The backing fields are read directly so this check never hits the unit guard. For
            // example, 8 hours together with 1 day appends an error line to the base result.
            if (korrekturUrlaubTage != decimal.Zero && korrekturUrlaubStunden != decimal.Zero)
            {
                fehler += string.Format("Es gibt sowohl eine stundenweise Urlaubskorrektur ({0}), als auch eine tageweise Urlaubskorrektur ({1})\n", korrekturUrlaubStunden, korrekturUrlaubTage);
            }
            return fehler;
        }

        public override string ToStringUserReadable()
        {
            string text = string.Format("Korrektur per {0:dd.MM.yyyy} bei {1}: ", Datum, Mitarbeiter);
            if (KorrekturStunden != decimal.Zero)
            {
                // The format puts a sign on non-zero values, so 2.5 prints "+2.5" and -1.25 prints
                // "-1.25". Each appended part ends with ", ".
                text += string.Format("{0:+0.##;-0.##;0} Stunden, ", KorrekturStunden);
            }
            // The configuration test comes first, so the guarded KorrekturUrlaubStunden getter is
            // only reached in hour mode and cannot throw here.
            if (Program.ConfigServer.UrlaubInStunden && KorrekturUrlaubStunden != decimal.Zero)
            {
                text += string.Format("{0:+0.##;-0.##;0} Urlaubs-Std., ", GetKorrekturUrlaubStundenEvenWhenUrlInTagen());
            }
            if (!Program.ConfigServer.UrlaubInStunden && KorrekturUrlaubTage != decimal.Zero)
            {
                text += string.Format("{0:+0.##;-0.##;0} Urlaubs-Tage, ", KorrekturUrlaubTage);
            }
            return text;
        }

        /// <summary>
        /// Zeile für den Bericht der Übertragkorrekturen eines Mitarbeiters
        /// </summary>
        public class ReportZeile
        {
            [XmlElement(Order = 1)]
            [DisplayName("Stichtag")]
            public string StichtagFormatiert { get; set; }

            [XmlElement(Order = 2)]
            [DisplayName("Stunden-Korrektur")]
            public decimal StundenKorrektur { get; set; }

            [XmlElement(Order = 3)]
            [DisplayName("Urlaub-Korrektur")]
            public decimal UrlaubKorrektur { get; set; }

            [XmlElement(Order = 4)]
            public string Anmerkung { get; set; }

            /// <summary>
            /// Fragt den Zeitraum ab und gibt die Korrekturen des Mitarbeiters als Bericht aus
            /// </summary>
            public static void GUIPrint(BOMitarbeiter mitarbeiter)
            {
                // The dialog is shown on the static ZeitraumAuswertung, and a null result means
                // cancel. The filter below reads that same object, so its values are shared by
                // every call.
                if (Forms.AktionParameters.ShowDialog(ZeitraumAuswertung, "Öffnen", "Geben Sie einen Zeitraum an") == null)
                {
                    return;
                }
                // Both bounds are inclusive and rows are ordered newest first. ToList fixes the
                // filtered set, but the projection stays lazy, so UrlaubKorrektur is read in the
                // configured unit when the report enumerates the rows.
                IEnumerable<ReportZeile> zeilen = BOContainerTExtensions.SelectE<BOUebertragKorrektur>(Program.Stamm.UebertragKorrekturen, mitarbeiter, true, true)
                    .Where(x => x.Datum >= ZeitraumAuswertung.Startdatum && x.Datum <= ZeitraumAuswertung.Stopdatum)
                    .OrderByDescending(x => x.Datum)
                    .ToList()
                    .Select(x => new ReportZeile
                    {
                        StichtagFormatiert = x.Datum.ToString("d"),
                        StundenKorrektur = x.KorrekturStunden,
                        UrlaubKorrektur = Program.ConfigServer.UrlaubInStunden ? x.KorrekturUrlaubStunden : x.KorrekturUrlaubTage,
                        Anmerkung = x.Anmerkung
                    });
                // The report gets a single data set with an empty sum list, and its title is built
                // from the employee and today's date.
                Toolsammlung.TableReportHelper<ReportZeile>.GUIAskUser(
                    new List<Tools.Database.TableReportWriter<ReportZeile>.TRWDataSet>
                    {
                        new Tools.Database.TableReportWriter<ReportZeile>.TRWDataSet
                        {
                            DataList = zeilen,
                            SumList = new List<ReportZeile>()
                        }
                    },
                    false,
                    "",
                    string.Format("Stundenübertrag-Korekturen {0} per {1:d}", mitarbeiter, DateTime.Now.Date),
                    false,
                    false);
            }

            public ReportZeile()
            {
            }

            /// <summary>
            /// The range starts at the widest supported dates, so the first report includes every
            /// correction until the user narrows it.
            /// </summary>
            private static Parameter.VonBis ZeitraumAuswertung = new Parameter.VonBis
            {
                Startdatum = statischeVariablen.SUPPORTED_DATETIME_MIN,
                Stopdatum = statischeVariablen.SUPPORTED_DATETIME_MAX
            };
        }
    }
}
