/*
 * Shows a fixed dialog with the program name, version and a status line, then loads the master
 * data once the window is visible. The outcome is reported only through DialogResult: OK after a
 * successful load, Abort after any exception, which is also shown to the user. Setting
 * DialogResult closes the form when it was opened with ShowDialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Startbild beim Programmstart: lädt die Stammdaten der Datenbank (Program.Stamm) und schließt
    /// mit OK. Kann nicht geladen werden, zeigt es den Fehler und schließt mit Abort; das Programm
    /// endet dann.
    /// </summary>
    public class Startscreen : Form
    {
        private readonly Label labelStatus = new Label { AutoSize = true, Text = "Stammdaten werden geladen ..." };

        public Startscreen()
        {
            Text = statischeVariablen.PROGRAMM_NAME_KURZ;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            // Without a control box there is no close button, so the dialog ends only through the
            // DialogResult set after loading.
            ControlBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(20) };
            panel.Controls.Add(new Label { AutoSize = true, Text = statischeVariablen.PROGRAMM_NAME_KURZ + " " + statischeVariablen.PROGRAMM_NAME, Font = new Font(Font.FontFamily, 14, FontStyle.Bold) });
            panel.Controls.Add(new Label { AutoSize = true, Text = "Version " + Application.ProductVersion });
            panel.Controls.Add(labelStatus);
            Controls.Add(panel);

            // Loading in Shown instead of the constructor lets the window appear before the
            // blocking load starts.
            Shown += Startscreen_Shown;
        }

        private void Startscreen_Shown(object sender, EventArgs e)
        {
            // Paints the labels now, because the load blocks the UI thread and nothing is
            // repainted until it returns.
            Refresh();
            try
            {
                // Exceptions of any type are caught below.
                Program.Stamm.getStammdaten(true, true);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Die Stammdaten konnten nicht geladen werden.\n\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Abort;
            }
        }
    }
}
