using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Window for a longer text such as a log, a report or a CSV export. The text can be copied;
    /// with a file extension it can also be saved as a file of that kind.
    /// </summary>
    public partial class TextMultiline : StandardVorlage
    {
        private string dateiEndung;

        public TextMultiline()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the window without waiting for it. An MDI host as form makes it a child window of
        /// the host, any other form becomes its owner. The header is shown in the description bar.
        /// </summary>
        public static TextMultiline Show(string text, string caption, string header = "", bool showCloseButton = true, Form form = null, string fileExt = null)
        {
            TextMultiline f = new TextMultiline
            {
                Text = caption,
                Kurzbeschreibung = header,
                dateiEndung = string.IsNullOrEmpty(fileExt) ? null : fileExt.TrimStart('.'),
            };
            // The text box needs Windows line breaks; single \n would show as one long line.
            f.textBoxText.Text = (text ?? string.Empty).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            f.textBoxText.Select(0, 0);
            f.toolStripBeschreibung.Visible = !string.IsNullOrEmpty(header);
            f.buttonSchliessen.Visible = showCloseButton;
            f.buttonSpeichern.Visible = f.dateiEndung != null;
            f.panelButtons.Visible = showCloseButton || f.dateiEndung != null;

            if (form != null && form.IsMdiContainer)
            {
                f.MdiParent = form;
                f.Show();
            }
            else if (form != null && !form.IsDisposed)
            {
                f.Show(form);
            }
            else
            {
                f.Show();
            }
            return f;
        }

        private void buttonSpeichern_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog
            {
                DefaultExt = dateiEndung,
                Filter = $"{dateiEndung.ToUpper()}-Datei (*.{dateiEndung})|*.{dateiEndung}|Alle Dateien (*.*)|*.*",
                FileName = string.Join("_", Text.Split(Path.GetInvalidFileNameChars())) + "." + dateiEndung,
            })
            {
                if (sfd.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // UTF-8 with byte order mark, so that spreadsheet programs read umlauts in CSV
                    // files correctly.
                    File.WriteAllText(sfd.FileName, textBoxText.Text, new UTF8Encoding(true));
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    MessageBox.Show(this, $"Die Datei konnte nicht gespeichert werden.\n{ex.Message}", "Speichern", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void buttonSchliessen_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
