/*
 * Builds an HTML mail asking an employee to explain a day where recorded attendance differs from
 * the planned shifts, and sends it. The employee and the current user must both have mail
 * addresses. The body lists planned entries and recorded entries, and the user can edit it in a
 * dialog before sending. Replies go to the current user, and any send error is shown in a message
 * box.
 */
using Personaleinsatzplaner.Aktionen;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Berechnungen
{
    public static class ZeitabweichungPerMailAnMitarbeiter
    {
        public static void GuiSendMailEinzeltag(DateTime date, BOMitarbeiter m, List<BOZeitaufzeichnung> zL, List<BOEinteilungMitarbeiterStunde> eL, List<ModifyAllocation.ParamHour> unklar)
        {
            List<string> mailListe;
            ParameterMailVerschicken param;
            string text;

            // An empty recipient list or a missing sender address stops the method before any text
            // is built, so the dialog never opens without both.
            mailListe = m.GetMailAdressenListe();
            if (mailListe.Count == 0)
            {
                MessageBox.Show(string.Format("{0} hat keine Mail hinterlegt.", m));
                return;
            }

            // This address is needed later as the reply-to.
            if (string.IsNullOrEmpty(Program.BenutzerAktuell.Mitarbeiter.Email))
            {
                MessageBox.Show(string.Format("Sie ({0}) haben keine Firmenmail hinterlegt.", Program.BenutzerAktuell.Mitarbeiter));
                return;
            }

            // Lines are joined with <br/> because the body is HTML, and {1:d} prints the date in
            // the current culture's short date format.
            text = string.Format("Hallo {0}, <br/><br/>Am {1:d} weicht die erfasste Zeit von der geplanten Zeit ab.<br/>Bitte um schnellstmögliche Rückmeldung wie tatsächlich gearbeitet wurde und wann wie lange Pausen gemacht wurden.<br/><br/>", m.VornameNachname, date);
            text += "Geplante Zeiten:<br/>";

            if (eL.Count > 0)
            {
                foreach (var eAU in eL)
                    text += DecimalExtensions.ToTimeStringRoundedHHmm(eAU.Startzeit) + " - " + DecimalExtensions.ToTimeStringRoundedHHmm(eAU.Stopzeit) + " (" + eAU.Status.Bezeichnung + ")<br/>";
            }
            else
                text += "Es wurden keine Zeiten geplant.<br/>";

            text += "<br/>Erfasste Anwesenheiten:<br/>";
            if (zL.Count > 0)
            {
                foreach (var zAU in zL)
                    text += zAU.ToStringVonBis() + "<br/>";
            }
            else
                text += "Es wurde nicht (vollständig) Zeit erfasst<br/>";

            text += "<br/>Mit freundlichen Grüßen<br/>" + Program.BenutzerAktuell.Mitarbeiter.VornameNachname;
            // The dialog returns the edited parameters, and the as cast gives null when it returns
            // nothing else, which ends the method without sending.
            param = Forms.AktionParameters.ShowDialog(new ParameterMailVerschicken() { Text = text, Betreff = string.Format("Zeiterfassung am {0:d}?", date), EmpfaengerListe = mailListe }, "Mail verschicken", "") as ParameterMailVerschicken;

            if (param == null)
                return;

            try
            {
                var ms = new Mailer(param.Text, param.Betreff, param.EmpfaengerListe, true);
                // Answers reach the current user's own mailbox rather than the sending account.
                ms.ReplyTo = new System.Net.Mail.MailAddress(Program.BenutzerAktuell.Mitarbeiter.Email, Program.BenutzerAktuell.Mitarbeiter.VornameNachname);
                ms.Senden();
            }
            catch (Exception ex)
            {
                // Only the message is shown; the mail is not retried.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
