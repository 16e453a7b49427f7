/*
 * Lists, per active employee and day up to today, the days whose time recordings (Ist), planned
 * hours (Soll) and clock stamps don't match and so need checking. When the form is shown it opens
 * the selection dialog, and confirming it calls Laden. Laden loads the four data sets for the
 * chosen period and employees, passes them to GetZeitvergleichAbweichungen, and binds the result
 * to the grid wrapped in Zeile rows. The toolbar buttons and a double-click act on the current row
 * through Auswahl. The static parameter is shared by every instance of the form, so the last
 * selection is kept between openings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using Tools;
using Message = Cliver.Message;

namespace Personaleinsatzplaner.Presentation.Forms
{
    /// <summary>
    /// Abgleich Zeitstempel / Plan: listet je Mitarbeiter und Tag die ungeklärten Abweichungen
    /// zwischen gestempelter und geplanter Zeit und die unvollständigen Stempelungen.
    /// </summary>
    public partial class SollIstZeitVergleich : StandardVorlage
    {
        /// <summary>
        /// The static initializer runs once per process, so the default range is the 14 days before
        /// the first use of the class up to that day, not up to the current day.
        /// </summary>
        private static readonly VonBisMitarbeiters parameter = new VonBisMitarbeiters
        {
            Startdatum = DateTime.Now.Date.AddDays(-14),
            Stopdatum = DateTime.Now.Date,
            WennKeineMitarbeiterAusgewaehltAlleAuswaehlen = true,
        };

        /// <summary>
        /// The grid columns bind by DataPropertyName to these read-only properties, so the text is
        /// built each time a cell is read.
        /// </summary>
        private class Zeile
        {
            public SollIstZeitvergleichElement Element { get; set; }
            public string Mitarbeiter => Element.Mitarbeiter.Bezeichnung;
            public DateTime Datum => Element.Datum;
            public string Abweichung => Element.AbweichungAsString;
            /// <summary>
            /// Intervals are sorted by start and joined with "; ", so two planned blocks appear as
            /// two ranges in one cell.
            /// </summary>
            public string Plan => string.Join("; ", Element.SollZeit.OrderBy(x => x.Startzeit).Select(x => x.Startzeit.ToTimeStringRoundedHmm() + "-" + x.Stopzeit.ToTimeStringRoundedHmm()));
            public string Gestempelt => string.Join("; ", Element.IstZeit.OrderBy(x => x.Startzeit).Select(x => x.Startzeit.ToTimeStringRoundedHmm() + "-" + x.Stopzeit.ToTimeStringRoundedHmm()));
            /// <summary>
            /// Laden requests both checks, so a row that needs no clarification can only come from
            /// the stamp check; it gets the generic hint instead of the deviation text.
            /// </summary>
            public string Klaerung => Element.NachfragenNoetig
                ? SollIstZeitvergleichElement.GetAbweichungenUserZeigen(new List<SollIstZeitvergleichElement> { Element }).Trim()
                : "Prüfen Sie, ob vollständig gestempelt wurde.";
        }

        public SollIstZeitVergleich()
        {
            InitializeComponent();
            Kurzbeschreibung = "Abweichungen zwischen Plan und Zeitstempeln bis heute. Doppelklick öffnet den Zeitabgleich in der Tagesplanung.";
        }

        /// <summary>
        /// Vergleicht je Mitarbeiter und Tag Zeitaufzeichnungen (Ist) mit Stundeneinteilungen (Soll);
        /// abgeschlossene Tage werden übersprungen. Geliefert werden Tage mit Stempeln, die in keiner
        /// Zeitaufzeichnung (± toleranz Stunden) liegen, und Tage, deren Abweichung nach den
        /// Zeitstempel-Regeln eine Klärung braucht und mehr als toleranz Stunden beträgt.
        /// </summary>
        public static List<SollIstZeitvergleichElement> GetZeitvergleichAbweichungen(bool unvollstaendigeStempelungen, bool ungeklaerteAbweichungen, decimal toleranz,
            List<BOMitarbeiter> mL, ILookup<BOMitarbeiter, BOZeitaufzeichnung> zL, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eL,
            ILookup<BOMitarbeiter, BOZeitstempel> sL, ILookup<BOMitarbeiter, ZeitvergleichAbgeschlossen> abgeschlossen)
        {
            var result = new List<SollIstZeitvergleichElement>();
            foreach (var m in mL)
            {
                // Days already marked as closed for this employee are skipped entirely.
                var erledigt = abgeschlossen[m].Select(x => x.Datum).ToHashSet();
                var ist = zL[m].ToLookup(x => x.Datum);
                var soll = eL[m].ToLookup(x => x.Datum);
                var stempel = sL[m].ToLookup(x => x.Datum);
                // Union removes duplicate dates, so each day with recordings, plan or stamps is
                // visited once, in ascending order.
                foreach (var d in ist.Select(x => x.Key).Union(soll.Select(x => x.Key)).Union(stempel.Select(x => x.Key)).Where(x => !erledigt.Contains(x)).OrderBy(x => x))
                {
                    var istTag = ist[d].OrderBy(x => x.Startzeit).ToList();
                    var element = new SollIstZeitvergleichElement(m, d, istTag, soll[d].OrderBy(x => x.Startzeit).ToList(), m.ZeitstempelRegelung);
                    // A non-ignored stamp flags the day when it lies outside every recording
                    // widened by toleranz at both ends. For example, a recording 8–12 with
                    // toleranz 0.25 gives the window 7.75–12.25, so a stamp at 12.5 counts. A day
                    // that has stamps but no recordings is flagged by any non-ignored stamp.
                    bool unvollstaendig = unvollstaendigeStempelungen
                        && stempel[d].Any(s => !s.Ignorieren && !istTag.Any(z => s.Uhrzeit.IsBetweenIE(z.Startzeit - toleranz, z.Stopzeit + toleranz)));
                    // Unmatched recorded and planned pieces are summed; for example 0.5 + 0.25 =
                    // 0.75, which exceeds a toleranz of 0.25, so the day is listed.
                    bool ungeklaert = ungeklaerteAbweichungen && element.NachfragenNoetig
                        && element.ManuelleBearbeitungIstOhneSoll.Concat(element.ManuelleBearbeitungSollOhneIst).Sum(x => x.Duration) > toleranz;
                    if (unvollstaendig || ungeklaert)
                    {
                        result.Add(element);
                    }
                }
            }
            return result;
        }

        private void Laden()
        {
            var mL = parameter.Mitarbeiter.Where(x => x.Aktiv).ToList();
            // Only the stop date is capped at today; a start date after today leaves start > stop.
            DateTime start = parameter.Startdatum, stop = parameter.Stopdatum > DateTime.Now.Date ? DateTime.Now.Date : parameter.Stopdatum;
            Cursor = Cursors.WaitCursor;
            try
            {
                // With no employees, or with start after stop, no data is queried and the grid is
                // cleared. All four queries use the same range and employee list.
                var abweichungen = mL.Count == 0 || start > stop ? new List<SollIstZeitvergleichElement>() : GetZeitvergleichAbweichungen(true, true, ScheduleTreeNodeEmployee.zeitstempelmargin, mL,
                    Program.Stamm.Zeitaufzeichnung.SelectE(start, stop, mL, true, true).ToLookup(x => x.Mitarbeiter),
                    Program.Stamm.EinteilungMitarbeiterStunde.SelectE(start, stop, mL, true, true).ToLookup(x => x.Mitarbeiter),
                    Program.Stamm.Zeitstempel.SelectE(start, stop, mL, true, true).ToLookup(x => x.Mitarbeiter),
                    Program.Stamm.ZeitvergleicheAbgeschlossen.SelectE(start, stop, mL, true, true).ToLookup(x => x.Mitarbeiter));
                dataGridView1.DataSource = abweichungen.OrderBy(x => x.Mitarbeiter.Bezeichnung).ThenBy(x => x.Datum).Select(x => new Zeile { Element = x }).ToList();
                Text = $"Abgleich Zeitstempel / Plan {start:d} - {stop:d} ({abweichungen.Count})";
            }
            finally
            {
                // Runs even if loading throws, so the wait cursor never stays.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Null when the grid has no current row; each action checks for that before it uses the
        /// element.
        /// </summary>
        private SollIstZeitvergleichElement Auswahl => (dataGridView1.CurrentRow?.DataBoundItem as Zeile)?.Element;

        private void SollIstZeitVergleich_Shown(object sender, EventArgs e)
        {
            // Until the dialog is confirmed the grid stays empty.
            toolStripButtonAuswahl_Click(sender, e);
        }

        private void toolStripButtonAuswahl_Click(object sender, EventArgs e)
        {
            // A null result (dialog cancelled) leaves the current list unchanged.
            if (AktionParameters.ShowDialog(parameter, "Abgleich Zeitstempel / Plan", "Zeitraum und Mitarbeiter wählen (keine Auswahl = alle)") != null)
            {
                Laden();
            }
        }

        private void toolStripButtonAktualisieren_Click(object sender, EventArgs e)
        {
            // Reloads with the current parameter and shows no dialog.
            Laden();
        }

        private void toolStripButtonZeitabgleich_Click(object sender, EventArgs e)
        {
            var element = Auswahl;
            if (element != null)
            {
                Personaleinsatzplaner.Forms.Einsatzplanung.OpenFormAndNavigateToZeitabgleich(element.Datum, element.Datum, element.Mitarbeiter.Abteilung);
            }
        }

        private void toolStripButtonMail_Click(object sender, EventArgs e)
        {
            var element = Auswahl;
            if (element == null)
            {
                return;
            }
            // Rows that come only from the stamp check have nothing to send, so the user is
            // informed instead.
            if (!element.NachfragenNoetig)
            {
                Message.Inform("Für diesen Tag gibt es keine ungeklärten Zeiten.");
                return;
            }
            ZeitabweichungPerMailAnMitarbeiter.GuiSendMailEinzeltag(element.Datum, element.Mitarbeiter, element.IstZeit, element.SollZeit,
                element.ManuelleBearbeitungIstOhneSoll.Concat(element.ManuelleBearbeitungSollOhneIst).ToList());
        }

        private void toolStripButtonBegruenden_Click(object sender, EventArgs e)
        {
            var element = Auswahl;
            if (element != null)
            {
                // The list is not reloaded after the dialog closes; a justified day stays visible
                // until the next reload.
                new Dialoge.SollIstZeitabgleichDifferenzBegruenden(Program.BenutzerAktuell, element.Mitarbeiter, element.Datum, element).ShowDialog(this);
            }
        }
    }
}
