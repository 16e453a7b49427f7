/*
 * Mail builder preset from the server configuration. The constructor fills sender, reply-to and a
 * required CC address, and isValid insists that this CC stays on the list. GuiSenden sends through
 * Senden and reports the recipient counts to the user.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;
using Tools;
using Tools.Mail;
using System.Data.SqlClient;
using System.Text;

namespace Personaleinsatzplaner.Toolsammlung
{
    public class EllemexMailBuilder : MailBuilder
    {
        /// <summary>
        /// Each setting is applied only when ConfigServer exists and the value is non-empty;
        /// otherwise the base class values stay. The configured CC replaces the CC list with that
        /// single address.
        /// </summary>
        public EllemexMailBuilder()
        {
            if (!string.IsNullOrEmpty(Program.ConfigServer?.AbsenderMail))
            {
                this.From = new MailAddress(Program.ConfigServer.AbsenderMail,
                    Program.ConfigServer.AbsenderMailAnzeigeName);
            }

            if (!string.IsNullOrEmpty(Program.ConfigServer?.AntwortMail))
            {
                this.ReplyTo = new MailAddress(Program.ConfigServer.AntwortMail);
            }

            if (!string.IsNullOrEmpty(Program.ConfigServer?.MailCCEmpfaenger))
            {
                EmpfaengerCC = new MailAdresse[] { new MailAdresse() { Mail = Program.ConfigServer.MailCCEmpfaenger } };
            }
        }

        /// <summary>
        /// When the configured CC address is missing from the distinct CC list, it is appended and
        /// a message is returned instead of running the base checks. The first check therefore
        /// fails, and a repeated call passes this rule and reaches base.isValid.
        /// </summary>
        public override string isValid()
        {
            if (!string.IsNullOrEmpty(Program.ConfigServer?.MailCCEmpfaenger) &&
                !EmpfaengerCCAsDistinctIEnumerable.Contains(Program.ConfigServer.MailCCEmpfaenger))
            {
                EmpfaengerCCAsDistinctIEnumerable = EmpfaengerCCAsDistinctIEnumerable.Concat(new string[]
                        {Program.ConfigServer.MailCCEmpfaenger});
                return "Es fehlt " + Program.ConfigServer.MailCCEmpfaenger +
                       " im CC (siehe Einstellungen) -> wird jetzt automatisch hinzugefügt (kontrollieren und erneut probieren)";
            }

            return base.isValid();
        }

        public bool Senden()
        {
            // Returns the result of Mailer.SendMail for the message built from the builder's
            // current state.
            return Mailer.SendMail(this.ConvertToMailMessage());
        }

        /// <summary>
        /// Sends and, only on success, tells the user how many distinct To, CC and BCC recipients
        /// were used, leaving out categories with zero. A failed send shows nothing here and just
        /// returns false.
        /// </summary>
        internal bool GuiSenden()
        {
            var result = Senden();
            if (result)
            {
                var strBuilder = new StringBuilder();
                strBuilder.AppendLine("Senden abgeschlossen.");
                if (EmpfaengerToAsDistinctIEnumerable.Count() > 0)
                    strBuilder.AppendLine(string.Format("{0} Hauptempfänger", EmpfaengerToAsDistinctIEnumerable.Count()));
                if (EmpfaengerCCAsDistinctIEnumerable.Count() > 0)
                    strBuilder.AppendLine(string.Format("{0} CC", EmpfaengerCCAsDistinctIEnumerable.Count()));
                if (EmpfaengerBCCAsDistinctIEnumerable.Count() > 0)
                    strBuilder.AppendLine(string.Format("{0} BCC", EmpfaengerBCCAsDistinctIEnumerable.Count()));
                Cliver.Message.Inform(strBuilder.ToString());

            }
            return result;
        }
    }
}
