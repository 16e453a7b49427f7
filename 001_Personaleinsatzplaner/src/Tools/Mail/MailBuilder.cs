/*
 * Holds the fields of an outgoing mail and turns them into a System.Net.Mail.MailMessage. The
 * recipient arrays can be edited in a property grid, while the string views read and write the
 * same arrays, cleaned of blanks and duplicates. isValid checks recipients and subject for the
 * dialog, and ConvertToMailMessage builds the message from the same cleaned lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Net.Mail;
using System.Text;

namespace Tools.Mail
{
    /// <summary>
    /// Wraps one address so array elements can be edited in the property grid.
    /// </summary>
    public class MailAdresse
    {
        [DisplayName("Mailadresse")]
        public string Mail { get; set; }

        /// <summary>
        /// Shows the address itself as the element text in the grid.
        /// </summary>
        public override string ToString() => Mail;
    }

    /// <summary>
    /// Collects the parts of a mail, can be edited in the parameter dialog and checked with
    /// isValid, and composes the MailMessage that the sender hands to SMTP.
    /// </summary>
    public class MailBuilder : IParameterValidierung
    {
        [Category("Mail"), DisplayName("Betreff")]
        public string Betreff { get; set; }

        [Category("Mail"), DisplayName("Text")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string Text { get; set; }

        [Category("Mail"), DisplayName("Text ist HTML")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool IsBodyHtml { get; set; }

        [Category("Mail"), DisplayName("Text zusätzlich als Anhang")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool BodyZusaetzlichAlsAnhang { get; set; }

        [Browsable(false)]
        public MailAddress From { get; set; }

        [Browsable(false)]
        public MailAddress ReplyTo { get; set; }

        [Category("Empfänger"), DisplayName("An")]
        public MailAdresse[] EmpfaengerTo { get; set; } = new MailAdresse[0];

        [Category("Empfänger"), DisplayName("CC")]
        public MailAdresse[] EmpfaengerCC { get; set; } = new MailAdresse[0];

        [Category("Empfänger"), DisplayName("BCC")]
        public MailAdresse[] EmpfaengerBCC { get; set; } = new MailAdresse[0];

        [Browsable(false)]
        public IEnumerable<string> EmpfaengerToAsDistinctIEnumerable
        {
            get => Adressen(EmpfaengerTo);
            // The setter stores the strings as given. Cleaning only happens when reading.
            set => EmpfaengerTo = Adressen(value);
        }

        [Browsable(false)]
        public IEnumerable<string> EmpfaengerCCAsDistinctIEnumerable
        {
            get => Adressen(EmpfaengerCC);
            set => EmpfaengerCC = Adressen(value);
        }

        [Browsable(false)]
        public IEnumerable<string> EmpfaengerBCCAsDistinctIEnumerable
        {
            get => Adressen(EmpfaengerBCC);
            set => EmpfaengerBCC = Adressen(value);
        }

        private static IEnumerable<string> Adressen(MailAdresse[] a) =>
            (a ?? new MailAdresse[0]).Select(x => x?.Mail?.Trim()).Where(x => !string.IsNullOrEmpty(x)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

        private static MailAdresse[] Adressen(IEnumerable<string> a) =>
            (a ?? new string[0]).Select(x => new MailAdresse { Mail = x }).ToArray();

        /// <summary>
        /// Empty when the mail can be sent: at least one recipient, every address well-formed and
        /// a subject.
        /// </summary>
        public virtual string isValid()
        {
            // Duplicates are only removed within each list, so one address in both To and CC is
            // checked twice.
            var alle = EmpfaengerToAsDistinctIEnumerable.Concat(EmpfaengerCCAsDistinctIEnumerable).Concat(EmpfaengerBCCAsDistinctIEnumerable).ToList();
            if (alle.Count == 0)
                return "Kein Empfänger angegeben";
            foreach (var adresse in alle)
            {
                try
                {
                    // The MailAddress constructor throws FormatException for a malformed address.
                    // The first bad address found is the one reported.
                    new MailAddress(adresse);
                }
                catch (FormatException)
                {
                    return $"Ungültige Mailadresse: {adresse}";
                }
            }
            // Recipients are checked before the subject, so a mail lacking both reports the
            // recipient problem.
            if (string.IsNullOrWhiteSpace(Betreff))
                return "Betreff fehlt";
            return string.Empty;
        }

        public MailMessage ConvertToMailMessage()
        {
            var m = new MailMessage
            {
                // A subject must not contain line breaks.
                Subject = (Betreff ?? string.Empty).Replace("\r", " ").Replace("\n", " "),
                SubjectEncoding = Encoding.UTF8,
                Body = Text ?? string.Empty,
                BodyEncoding = Encoding.UTF8,
                IsBodyHtml = IsBodyHtml,
            };
            if (From != null)
                m.From = From;
            if (ReplyTo != null)
                m.ReplyToList.Add(ReplyTo);
            foreach (var a in EmpfaengerToAsDistinctIEnumerable)
                m.To.Add(a);
            foreach (var a in EmpfaengerCCAsDistinctIEnumerable)
                m.CC.Add(a);
            foreach (var a in EmpfaengerBCCAsDistinctIEnumerable)
                m.Bcc.Add(a);
            // The attachment repeats the body text. Its file name and MIME type follow IsBodyHtml.
            if (BodyZusaetzlichAlsAnhang)
                m.Attachments.Add(Attachment.CreateAttachmentFromString(m.Body, IsBodyHtml ? "Nachricht.htm" : "Nachricht.txt", Encoding.UTF8, IsBodyHtml ? "text/html" : "text/plain"));
            return m;
        }
    }
}
