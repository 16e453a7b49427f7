/*
 * Lists every session from the session log in a read-only grid, marks which ones are still alive
 * and which belongs to this program instance, and puts the active count in the title. Laden
 * rebuilds the whole list; the designer routes the load event and both toolbar buttons to it, so
 * toggling 'Nur aktive' reloads at once.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Zeigt die Sitzungen aus tbl_sitzung: wer ist an welchem Rechner seit wann angemeldet und
    /// wann kam das letzte Lebenszeichen. Aktiv ist eine Sitzung, die sich innerhalb von zwei
    /// Kontakt-Intervallen gemeldet hat.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.EinstellungenEinsehen)]
    public partial class SitzungenMonitor : StandardVorlage
    {
        public SitzungenMonitor()
        {
            InitializeComponent();
        }

        private void Laden()
        {
            // The cutoff is now minus twice the interval: with a one-minute interval, a last
            // heartbeat 1:59 old counts as active and one 2:01 old does not.
            DateTime aktivAb = DateTime.Now - statischeVariablen.CONNECTION_CHECK_INTERVALL - statischeVariablen.CONNECTION_CHECK_INTERVALL;
            // Each anonymous object becomes one grid row, its properties the columns; rows are
            // sorted newest heartbeat first.
            var sitzungen = Program.Stamm.SitzungsLog.get(new FilterByAll<BOSitzung>(), true, true).Values
                .Select(x => new
                {
                    Aktiv = x.LetztesLebenszeichen >= aktivAb,
                    Mitarbeiter = x.Mitarbeiter?.Bezeichnung,
                    Rechner = x.Computername,
                    IP = x.ComputerIp,
                    Seit = x.Seit,
                    LetztesLebenszeichen = x.LetztesLebenszeichen,
                    EigeneSitzung = x == Program.SitzungAktuell,
                })
                .Where(x => x.Aktiv || !toolStripButtonNurAktive.Checked)
                .OrderByDescending(x => x.LetztesLebenszeichen).ToList();
            dataGridView1.DataSource = sitzungen;
            // Every active session survives the filter in both modes, so this count is the same
            // whether or not 'Nur aktive' is checked.
            Text = $"Sitzungen-Monitor ({sitzungen.Count(x => x.Aktiv)} aktiv, Stand {DateTime.Now:T})";
        }

        private void SitzungenMonitor_Load(object sender, EventArgs e)
        {
            Laden();
        }

        private void toolStripButtonAktualisieren_Click(object sender, EventArgs e)
        {
            Laden();
        }
    }
}
