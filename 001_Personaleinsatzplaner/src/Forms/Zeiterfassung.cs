/*
 * Runs a clock-in terminal. A code typed or scanned into the text box and ended with Return or the
 * button is resolved to an active employee, and his presence is toggled through BOZeitstempel. The
 * result appears as a coloured message that a timer clears again. The presence list covers active
 * employees of the terminal's branches and is rebuilt on load, after each stamping and once a
 * minute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Time-clock terminal of one or more branches. An employee types or scans his time-recording
    /// code; each entry clocks him in or out (or confirms his planned start or end, where his
    /// time-stamp rule asks for that). The list shows who is present at the terminal's branches.
    /// </summary>
    public partial class Zeiterfassung : Form
    {
        private readonly List<BOFiliale> filialen;

        public Zeiterfassung()
            : this(new List<BOFiliale>())
        {
        }

        public Zeiterfassung(List<BOFiliale> pFilialen)
        {
            InitializeComponent();
            filialen = pFilialen;
            // The branch names head the form; with the parameterless constructor the list is
            // empty, so the label stays empty and stamping falls back to each employee's own
            // branch.
            labelFilialen.Text = string.Join(", ", filialen.Select(x => x.Bezeichnung));
        }

        /// <summary>
        /// Starts the terminal in place of the main window: the main window is hidden once it is
        /// shown, and closing the terminal closes the program.
        /// </summary>
        public static void ShowZeiterfassungHideMdiHost(List<BOFiliale> filialen)
        {
            Zeiterfassung f = new Zeiterfassung(filialen);
            MdiHost host = Program.Hauptfenster;
            f.FormClosed += (s, e) =>
            {
                if (host != null && !host.IsDisposed) host.Close();
            };
            // BeginInvoke needs a window handle; the posted call hides the host only when the
            // host's message loop gets to it.
            if (host != null && host.IsHandleCreated)
                host.BeginInvoke(new Action(() => host.Visible = false));
            f.Show();
        }

        private void Zeiterfassung_Load(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Maximized;
            // One tick by hand, so the clock shows at once rather than after the first timer
            // interval.
            timerUhr_Tick(sender, e);
            AnwesendeAnzeigen();
            textBoxCode.Focus();
        }

        private void timerUhr_Tick(object sender, EventArgs e)
        {
            labelUhrzeit.Text = DateTime.Now.ToString("dddd, dd.MM.yyyy  HH:mm:ss");
            // The list of those present follows auto-logouts once a minute.
            if (DateTime.Now.Second == 0) AnwesendeAnzeigen();
        }

        private void timerMeldung_Tick(object sender, EventArgs e)
        {
            // Stopping makes the message timer one-shot, so the message is cleared once; Melden
            // starts it again for the next message.
            timerMeldung.Stop();
            labelMeldung.Text = string.Empty;
            labelMeldung.BackColor = BackColor;
        }

        private void textBoxCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            // Suppressing the key keeps the Return from reaching the text box, so it makes no beep
            // or line break there.
            e.SuppressKeyPress = true;
            Stempeln();
        }

        private void buttonStempeln_Click(object sender, EventArgs e)
        {
            Stempeln();
        }

        private BOBenutzer BenutzerZumCode()
        {
            string eingabe = textBoxCode.Text.Trim();
            // The box is emptied and refocused before the lookup, so the next scan starts clean
            // even when the code is rejected.
            textBoxCode.Clear();
            textBoxCode.Focus();
            // Non-numeric input gives no user; if several users share a code, the first one the
            // dictionary enumerates wins.
            BOBenutzer benutzer = int.TryParse(eingabe, out int code)
                ? Program.Stamm.Benutzer.Values.FirstOrDefault(x => x.ZeiterfassungsCode == code)
                : null;
            if (benutzer == null || benutzer.Mitarbeiter == null || !benutzer.Mitarbeiter.Aktiv)
            {
                Melden("Unbekannter Code", Color.LightSalmon);
                return null;
            }
            return benutzer;
        }

        private void Stempeln()
        {
            BOBenutzer benutzer = BenutzerZumCode();
            if (benutzer == null) return;
            BOMitarbeiter m = benutzer.Mitarbeiter;
            // Employees of other branches clock in at the terminal's first branch.
            BOFiliale filiale = filialen.Contains(m.ParentFiliale) ? m.ParentFiliale : filialen.FirstOrDefault() ?? m.ParentFiliale;
            try
            {
                // Presence is read before and after the toggle, and the message follows that
                // change. When nothing changes, the yellow 'keine Stempelung' message appears.
                bool warDa = BOZeitstempel.HasOpenLoginWithinSinceYesterday(m);
                BOZeitstempel.ToggleAnwesenheit(m, filiale);
                bool istDa = BOZeitstempel.HasOpenLoginWithinSinceYesterday(m);
                if (warDa == istDa)
                    Melden($"{m.Bezeichnung}: keine Stempelung", Color.LightGoldenrodYellow);
                else if (istDa)
                    Melden($"Hallo {m.Bezeichnung}: gekommen {DateTime.Now:HH:mm}", Color.PaleGreen);
                else
                    Melden($"Auf Wiedersehen {m.Bezeichnung}: gegangen {DateTime.Now:HH:mm}", Color.LightSkyBlue);
            }
            catch (Exception ex)
            {
                // A failure is shown in the message bar instead of propagating, and the list below
                // is still refreshed.
                Melden($"{m.Bezeichnung}: Stempeln fehlgeschlagen. {ex.Message}", Color.LightSalmon);
            }
            AnwesendeAnzeigen();
        }

        private void Melden(string text, Color farbe)
        {
            labelMeldung.Text = text;
            labelMeldung.BackColor = farbe;
            // Stop then Start restarts the countdown, so each new message gets the full display
            // time.
            timerMeldung.Stop();
            timerMeldung.Start();
        }

        private void AnwesendeAnzeigen()
        {
            if (Program.DesignMode) return;
            var personal = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && filialen.Contains(x.ParentFiliale)).ToList();
            DateTime heute = DateTime.Now.Date;
            // Stamps and time records from yesterday through today are passed in, so a login from
            // before midnight can still count; the auto-logout interval goes in with them.
            var offen = BOZeitstempel.GetOffeneAnmeldungen(
                Program.Stamm.Zeitstempel.SelectE(heute.AddDays(-1), heute, personal, true, false),
                Program.Stamm.Zeitaufzeichnung.SelectE(heute.AddDays(-1), heute, personal, true, false),
                Program.ConfigServer.AutoLogoutInterval);
            // BeginUpdate and EndUpdate hold back redrawing while the list is cleared and
            // refilled, sorted by name, with the time of each open stamp.
            listViewAnwesend.BeginUpdate();
            listViewAnwesend.Items.Clear();
            foreach (BOZeitstempel s in offen.OrderBy(x => x.Mitarbeiter.Bezeichnung))
                listViewAnwesend.Items.Add(new ListViewItem(new[] { s.Mitarbeiter.Bezeichnung, s.DatumUhrzeit.ToString("HH:mm") }));
            listViewAnwesend.EndUpdate();
        }

        /// <summary>The day plan of the terminal's branches, for the employee with the code entered.</summary>
        private void buttonTagesplan_Click(object sender, EventArgs e)
        {
            BOBenutzer benutzer = BenutzerZumCode();
            if (benutzer == null) return;
            new TagesansichtZeiterfassungsTerminal(benutzer, filialen, false).Show(this);
        }

        private void buttonBeenden_Click(object sender, EventArgs e)
        {
            if (Cliver.Message.YesNo("Zeiterfassung beenden?"))
                Close();
        }
    }
}
