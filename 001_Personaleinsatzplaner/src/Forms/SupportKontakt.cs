/*
 * Collects a support request, adds the reply address, the current user's name and a system report,
 * and mails it through Mailer to the single support address. The screenshot is passed in by the
 * caller; only if the checkbox is ticked does GetAnhangPfade write it to a temporary PNG and
 * attach it. The link opens remote maintenance through Fehlerbericht.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Supportanfrage: Text und Antwortadresse eingeben, auf Wunsch mit dem beim Öffnen
    /// aufgenommenen Bildschirmfoto, und per Mail an den Support senden.
    /// </summary>
    public partial class SupportKontakt : Form
    {
        private const string SupportMail = "office@helpdesk.example";
        private readonly Bitmap screenshot;

        public SupportKontakt(Bitmap pScreenshot)
        {
            InitializeComponent();
            screenshot = pScreenshot;
            // With no screenshot the checkbox is both unchecked and disabled, so sending always
            // passes null and nothing is attached.
            checkBoxScreenshot.Enabled = checkBoxScreenshot.Checked = screenshot != null;
            // Prefills the reply address from the logged-in employee; it stays empty if there is
            // no user, employee or email.
            textBoxMail.Text = Program.BenutzerAktuell?.Mitarbeiter?.Email ?? string.Empty;
        }

        /// <summary>
        /// Saves the screenshot as PNG in the temp folder and returns the attachment paths for
        /// Mailer; without a screenshot the list is empty.
        /// </summary>
        public static List<string> GetAnhangPfade(Bitmap screenshot)
        {
            var pfade = new List<string>();
            if (screenshot != null)
            {
                // The file name carries the time to the second, so screenshots saved in different
                // seconds get different files.
                string pfad = Path.Combine(Path.GetTempPath(), $"Screenshot_{DateTime.Now:yyyyMMdd_HHmmss}.png");
                screenshot.Save(pfad, ImageFormat.Png);
                pfade.Add(pfad);
            }
            return pfade;
        }

        private void buttonSenden_Click(object sender, EventArgs e)
        {
            // An empty or whitespace-only request is rejected before any file is written or mail
            // sent.
            if (string.IsNullOrWhiteSpace(textBoxAnfrage.Text))
            {
                MessageBox.Show("Bitte beschreiben Sie Ihr Anliegen.");
                return;
            }
            // Body order: reply address, user name, the request, a separator line, then the system
            // report text.
            string text = $"Antwort an: {textBoxMail.Text}\nBenutzer: {Program.BenutzerAktuell?.Mitarbeiter?.VornameNachname}\n\n{textBoxAnfrage.Text}\n\n----------\n\n{new Toolsammlung.SystemReport()}";
            try
            {
                // The subject holds the database name and a timestamp to the minute; the
                // attachment is written to disk just before sending.
                new Mailer(text, $"Supportanfrage von {Program.Stamm?.DBName}/{DateTime.Now:yyyyMMdd-HHmm}", new List<string> { SupportMail }, false,
                    GetAnhangPfade(checkBoxScreenshot.Checked ? screenshot : null)).Senden();
                MessageBox.Show("Ihre Anfrage wurde gesendet. Wir melden uns so bald wie möglich.", "Supportanfrage", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The form closes only after a successful send; on failure it stays open with the
                // text so the user can try again.
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Anfrage konnte nicht gesendet werden.\n\nGrund:\n" + ex.Message, "Fehlgeschlagen", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void linkLabelFernwartung_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Fehlerbericht.OpenPCVisitOrDownloadPage();
        }
    }
}
