/*
 * SMTP settings for outgoing mail, edited in a property grid: reply address, sender address, host,
 * port, user, password and SSL flag. Per the descriptions, port 0 means no port is given, and an
 * empty user or password means none is needed. There is no validation.
 */
using System.ComponentModel;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class SMTPMailZugangsdaten
    {
        [Description("Ermöglicht, dass Antworten auf ausgehende Mails an die richtige Person gesendet werden.")]
        [DisplayName("Antwort Mail")]
        [Category("Mails")]
        public string AntwortMail { get; set; }

        [Description("Absende Mailadresse - muss über angegebenen Mailhost versenden dürfen")]
        [DisplayName("Absendermail")]
        [Category("Mails")]
        public string AbsenderMail { get; set; }

        [Description("Mailversender")]
        [DisplayName("Smtp Host")]
        [Category("Mails")]
        public string MailHost { get; set; }

        [Description("Mailversender Port (0 wenn keine Portangabe nötig)")]
        [DisplayName("Smtp Port")]
        [Category("Mails")]
        public int MailPort { get; set; }

        [Description("Mailversender Benutzername (leer wenn nicht erforderlich)")]
        [DisplayName("Smtp User")]
        [Category("Mails")]
        public string MailUser { get; set; }

        [Description("Mailversender Passwort (leer wenn nicht erforderlich) Achtung! Passwort wird als Klartext in Datenbank gespeichert")]
        [DisplayName("Smtp Passwort")]
        [Category("Mails")]
        [PasswordPropertyText(true)]
        public string MailPasswort { get; set; }

        /// <summary>
        /// DefaultValue affects only how the grid shows and resets the value. A newly created
        /// instance still has false until the value is set.
        /// </summary>
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description("Mailversender erfordert Verschlüsselung (Standard: Ja)")]
        [DisplayName("Smtp SSL")]
        [Category("Mails")]
        [DefaultValue(true)]
        public bool MailSsl { get; set; }
    }
}
