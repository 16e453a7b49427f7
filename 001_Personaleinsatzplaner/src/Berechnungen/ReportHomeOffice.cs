/*
 * Counts, per selected employee, the days in a date range on which paid hours fall into one chosen
 * department, and how many of those days fall only into it. GenerateReport checks permission and
 * lets the user edit the shared static parameter object. It then loads the hour entries and builds
 * one Zeile per employee plus a sum row. Both go to the table report helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Personaleinsatzplaner.Toolsammlung;

using ToolSammlung;
using Tools.Database;

namespace Personaleinsatzplaner.Berechnungen
{
    static class ReportHomeOffice
    {
        /// <summary>
        /// One report row: the XmlElement Order values fix the element order, and DisplayName gives
        /// the label shown for a property.
        /// </summary>
        internal class Zeile
        {
            [System.Xml.Serialization.XmlElement(Order = 0)]
            public string Firma { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 1)]
            public string Mitarbeiter { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 2)]
            [System.ComponentModel.DisplayName("ID")]
            public string MitarbeiterID { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 3)]
            [System.ComponentModel.DisplayName("Tage in Abteilung gesamt")]
            public int AlleTageInAbteilung { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 4)]
            [System.ComponentModel.DisplayName("Tage in Abteilung exklusiv")]
            public int NurInAbteilungExklusiv { get; set; }
            /// <summary>
            /// Holds the mixed days as short dates, each followed by ", ", so a non-empty value
            /// ends with a trailing separator.
            /// </summary>
            [System.Xml.Serialization.XmlElement(Order = 5)]
            [System.ComponentModel.DisplayName("Nicht exklusive Tage")]
            public string NichtExklusiveTage { get; set; }
        }

        /// <summary>
        /// Created once on first use of the class and then reused, so choices made in the dialog
        /// persist between calls. The default range is the whole previous month: run on 15 March,
        /// it spans 1 February to the last day of February. The default department is the first
        /// active one whose lowercased name is "homeoffice", or null if there is none.
        /// </summary>
        private static Parameter.HomeofficeTageReportParam parameterHomeOffice = new Parameter.HomeofficeTageReportParam
        {
            Startdatum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1),
            Stopdatum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddDays(-1),
            Abteilung = Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv && x.Bezeichnung.ToLower() == "homeoffice").FirstOrDefault()
        };

        internal static void GenerateReport()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungUnsensibelEinsehen, "Auswertung Homeoffice"))
                return;

            var auswertungsname = "Tage in bestimmter Abteilung zählen";
            // A null result means the dialog was cancelled.
            if (Forms.AktionParameters.ShowDialog(
                parameterHomeOffice, auswertungsname, "Wählen Sie Filterkriterien aus") == null)
                return;

            string erklaert = $"Es wird je Mitarbeiter ({string.Join(", ", parameterHomeOffice.Mitarbeiter.Select(x => x.ID))}) gezählt an wie vielen Tagen in der Abteilung {parameterHomeOffice.Abteilung.Bezeichnung} bezahlte Stunden eingetragen sind." +
                " Ganztägige Einteilungen (zB Feiertage) haben keinen Einfluss auf die Auswertung.";
            try
            {
                // Only entries with credited hours above zero are kept, grouped per employee for
                // lookup inside the loop.
                var alleEinteilungen = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(parameterHomeOffice.Startdatum, parameterHomeOffice.Stopdatum,
                    parameterHomeOffice.Mitarbeiter, true, true).Where(x => x.StundenAngerechnet > 0).ToLookup(x => x.Mitarbeiter);
                var datenzeilen = new List<Zeile>();
                foreach (var ma in parameterHomeOffice.Mitarbeiter.OrderBy(x => x.Bezeichnung))
                {
                    // The row is added before counting, and the loop below increments it through
                    // the same reference.
                    var zeile = new Zeile { Firma = ma.Firma.Bezeichnung, Mitarbeiter = ma.Bezeichnung, MitarbeiterID = ma.ID.ToString(), AlleTageInAbteilung = 0, NurInAbteilungExklusiv = 0, NichtExklusiveTage = string.Empty };
                    datenzeilen.Add(zeile);
                    // A lookup yields an empty sequence for an employee without entries, so that
                    // employee still gets a row of zeros. Days are taken oldest first, so mixed
                    // dates are listed in order.
                    foreach (var eintraege in alleEinteilungen[ma].GroupBy(x => x.Datum).OrderBy(x => x.Key))
                    {
                        // Example: a day with one entry in the chosen department and one elsewhere
                        // raises AlleTageInAbteilung by one and appends that date. A day with
                        // entries only in that department raises both counters.
                        if (eintraege.Any(x => x.Abteilung == parameterHomeOffice.Abteilung))
                        {
                            ++zeile.AlleTageInAbteilung;
                            if (eintraege.All(x => x.Abteilung == parameterHomeOffice.Abteilung))
                            {
                                ++zeile.NurInAbteilungExklusiv;
                            }
                            else
                            {
                                zeile.NichtExklusiveTage += $"{eintraege.Key:d}, ";
                            }
                        }
                    }
                }
                // The sum row totals only the two day counts, and its text fields stay null.
                var summenzeile = new Zeile
                {
                    AlleTageInAbteilung = datenzeilen.Sum(x => x.AlleTageInAbteilung),
                    NurInAbteilungExklusiv = datenzeilen.Sum(x => x.NurInAbteilungExklusiv)
                };

                TableReportHelper<Zeile>.GUIAskUser(new List<TableReportWriter<Zeile>.TRWDataSet> { new TableReportWriter<Zeile>.TRWDataSet
                { DataList = datenzeilen, SumList = new List<Zeile> { summenzeile } } }, true, erklaert, $"{auswertungsname} {parameterHomeOffice.Startdatum:d}-{parameterHomeOffice.Stopdatum:d}", true, true);
            }
            catch (Exception ex)
            {
                // Any failure while loading or building the report is shown only as its message
                // text.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
