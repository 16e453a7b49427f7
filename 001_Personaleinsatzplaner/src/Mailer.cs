/*
 * Builds a MailMessage from text, subject, recipients and attachment paths, taking sender, reply
 * address and CC from Program.ConfigServer when those are set, and sends it through SendMail. The
 * shorter constructors wrap their single recipient or attachment in a list and end in the first
 * constructor; the ones without attachments pass an empty list. SendMail configures an SmtpClient
 * from the same settings and returns true only when Send succeeds. A missing mail host or any send
 * error instead opens the default mail client through a mailto link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;
using Cliver;

namespace Personaleinsatzplaner
{
    [Obsolete("Veraltet. In Zukunft EllemexMailBuilder verwenden.")]
    class Mailer : MailMessage
    {
        [Obsolete("Veraltet. In Zukunft EllemexMailBuilder verwenden.")]
        public Mailer(string text, string betreff, IEnumerable<string> empfaengerListe, bool _textIsHTML,
            List<string> _anhangs)
        {
            // Line breaks in the subject become spaces because Subject rejects them, so "A\r\nB"
            // becomes "A  B".
            betreff = betreff.Replace("\n", " ").Replace("\r", " ");

            // Only the first path is kept here, and it is null when the list is empty; all
            // non-empty paths are still attached below.
            AnhangPfad = _anhangs.FirstOrDefault();

            if (!string.IsNullOrEmpty(Program.ConfigServer?.AbsenderMail))
            {
                this.From = new MailAddress(Program.ConfigServer.AbsenderMail, Program.ConfigServer.AbsenderMailAnzeigeName);
            }

            if (!string.IsNullOrEmpty(Program.ConfigServer?.AntwortMail))
            {
                this.ReplyTo = new MailAddress(Program.ConfigServer.AntwortMail);
            }

            // Distinct drops exact duplicates. Empty entries are skipped, and an address that
            // To.Add rejects with a FormatException is reported in a message box and left out, so
            // the mail is still built.
            foreach (var empfaenger in empfaengerListe.Distinct())
                try
                {
                    if (!string.IsNullOrEmpty(empfaenger))
                    {
                        To.Add(empfaenger);
                    }
                }
                catch (FormatException)
                {
                    MessageBox.Show(
                        $"Mailadresse '{empfaenger}' enthält unerlaubte Zeichen und wird übersprungen beim Mailversand.");
                }

            // Like the checks above, this one skips the CC address when ConfigServer is null.
            if (!string.IsNullOrEmpty(Program.ConfigServer?.MailCCEmpfaenger))
            {
                this.CC.Add(Program.ConfigServer.MailCCEmpfaenger);
            }

            this.Subject = betreff;
            foreach (var anhang in _anhangs)
            {
                if (!string.IsNullOrEmpty(anhang))
                {
                    this.Attachments.Add(new Attachment(anhang));
                }
            }

            // An HTML text goes into an alternate view and Body stays empty, so the mailto
            // fallback then carries no body text.
            if (_textIsHTML) AlternateViews.Add(AlternateView.CreateAlternateViewFromString(text, null, "text/html"));
            else Body = text;
        }

        [Obsolete("Veraltet. In Zukunft EllemexMailBuilder verwenden.")]
        public Mailer(string text, string betreff, IEnumerable<string> empfaengerListe, bool _textIsHTML, string _anhang)
            : this(text, betreff, empfaengerListe, _textIsHTML, new List<string>() { _anhang })
        {
        }

        [Obsolete("Veraltet. In Zukunft EllemexMailBuilder verwenden.")]
        public Mailer(string text, string betreff, string empfaenger, bool _textIsHTML, string _anhang)
            : this(text, betreff, new List<string>() { empfaenger }, _textIsHTML, _anhang)
        {
        }

        /// <summary>
        ///     Erstellung eines E-Mails ohne Anhang
        /// </summary>
        /// <param name="text">Mailtext</param>
        /// <param name="betreff">Mailbetreff</param>
        /// <param name="empfaenger">Empfänger</param>
        /// <param name="_textIsHTML">Mailtext ist im HTML Format</param>
        [Obsolete("Veraltet. In Zukunft EllemexMailBuilder verwenden.")]
        public Mailer(string text, string betreff, string empfaenger, bool _textIsHTML) : this(text, betreff,
            new List<string>() { empfaenger }, _textIsHTML)
        {
        }

        [Obsolete("Veraltet. In Zukunft EllemexMailBuilder verwenden.")]
        public Mailer(string text, string betreff, IEnumerable<string> empfaengerListe, bool _textIsHTML) : this(text,
            betreff, empfaengerListe, _textIsHTML, new List<string>())
        {
        }

        public string AnhangPfad { get; set; }

        #region Send

        [Obsolete("Veraltet. In Zukunft EllemexMailBuilder verwenden.")]
        public bool Senden() => SendMail(this);

        public static bool SendMail(MailMessage m)
        {
            // CC or BCC alone is enough to try SMTP; the fallback then opens without a To
            // address.
            if (m.To.Count > 0 || m.CC.Count > 0 || m.Bcc.Count > 0)
            {
                try
                {
                    var smtpClient = new SmtpClient();
                    // Without a configured host no SMTP attempt is made: the user is sent to the
                    // mail client and the result is false.
                    if (string.IsNullOrEmpty(Program.ConfigServer?.MailHost))
                    {
                        sendByDefaultCLient(m);
                        return false;
                    }
                    smtpClient.Host = Program.ConfigServer.MailHost;
                    // Port and credentials are set only when configured; otherwise the client
                    // keeps its defaults.
                    if (Program.ConfigServer.MailPort > 0)
                    {
                        smtpClient.Port = Program.ConfigServer.MailPort;
                    }
                    if (!string.IsNullOrEmpty(Program.ConfigServer.MailUser))
                    {
                        smtpClient.Credentials = new NetworkCredential(Program.ConfigServer.MailUser, Program.ConfigServer.MailPasswort);
                    }
                    smtpClient.EnableSsl = Program.ConfigServer.MailSsl;

                    smtpClient.Send(m);
                    return true;
                }
                catch (SmtpFailedRecipientsException ex)
                {
                    // SmtpFailedRecipientsException is caught before the general handler. Both
                    // handlers show the error with recipients and subject, open the mail client
                    // and return false.
                    Cliver.Message.Error(string.Format(
                        "Es ist ein Fehler beim Versenden eines Mails aufgetreten. Möglicherweise ist ein Empfänger ungültig. Mehr Infos in der Fehlermeldung unten. Versuchen Sie mit Ihrem normalen Mailprogramm eine Testmail zu senden\nAn: {0}\nVon: {1}\nBetreff: {2}\n{3}",
                        string.Join("; ", m.To.Select(x => x.Address).ToArray()), m.From, m.Subject, ex.ToString()));
                    sendByDefaultCLient(m);

                    return false;
                }
                catch (Exception ex)
                {
                    Cliver.Message.Error(string.Format(
                        "Es ist ein Fehler beim Versenden eines Mails aufgetreten. Möglicherweise blockiert eine Firewall den Versand.\nVon: {0}\nAn: {1}\nBetreff: {2}\n{3}",
                        m.From, string.Join("; ", m.To.Select(x => x.Address).ToArray()), m.Subject, ex.ToString()));
                    sendByDefaultCLient(m);
                    return false;
                }
            }

            // Reached only without any To, CC or Bcc address; no mail client is opened in this
            // case.
            MessageBox.Show("Keine Empfänger ausgewählt.");

            return false;
        }

        private static void sendByDefaultCLient(MailMessage m)
        {
            MessageBox.Show(
                "Bitte überprüfen Sie bei den Ellemex-Einstellungen die Mail-Absender-Optionen.  Bitte legen Sie gültigen Mailhost " +
                "und Absenderadresse fest bzw. verständigen Sie Ihren Administrator. Versuchen Sie das Mail mit Ihrem Mailclient zu versenden.");

            // The mailto link takes only the first To address and the escaped subject and body, so
            // a subject "Plan Mai" becomes "Plan%20Mai". Further recipients, CC and attachments
            // are not carried over.
            System.Diagnostics.Process.Start("mailto:" + (m.To.Count > 0 ? m.To[0].Address : string.Empty) + "?subject=" +
                                             Uri.EscapeDataString(m.Subject ?? string.Empty) + "&body=" +
                                             Uri.EscapeDataString(m.Body ?? string.Empty));
        }

        #endregion
    }
}
