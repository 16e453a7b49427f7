/*
 * Opens the default mail program with the addresses of the selected employees, either private or
 * business depending on the parameter. The static parameter object keeps the last selection
 * between calls. GetNameMailApp builds the menu caption from the registered default mail client.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System;
using Cliver;
using Personaleinsatzplaner.Forms;
using System.Windows.Forms;
using Personaleinsatzplaner.Parameter;
using System.Linq;

namespace Personaleinsatzplaner.Toolsammlung
{
    public static class Mailto
    {
        static ParamMitarbeiterMultipleMailPrivat p = new ParamMitarbeiterMultipleMailPrivat();
        /// <summary>
        /// Upper bound for the whole mailto string. Longer lists are shown for copying, and an
        /// empty Mailto: is opened instead.
        /// </summary>
        private const int WindowsIECharsLimit = 2047;

        public static string GetNameMailApp()
        {
            string def = "Mailclient";
            try
            {
                // The fallback "none" is returned when the value is absent. Any exception is
                // swallowed and leaves the caption "Mailclient".
                object o = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Clients\Mail", "", "none");

                if (o != null && o is string)
                {
                    def = o as string;
                }
            }
            catch
            {
            }
            return "An Mitarbeiter mit " + def + " schreiben";
        }

        public static void GUIShow()
        {
			var d = AktionParameters.ShowDialog(p, "Mailto", "An welche Mitarbeiter soll Mail geschickt werden?");
            if (d == null) return;
            if (p.Mitarbeiter == null || p.Mitarbeiter.Count == 0)
            {
                MessageBox.Show("Keine Mitarbeiter ausgewählt");
                return;
            }

            // An employee whose chosen address is null or empty is skipped, and the user is told
            // who was skipped.
            List<BOMitarbeiter> mgFehlendeMail = p.Mitarbeiter.Where(x => string.IsNullOrEmpty(p.AnPrivateMail ? x.EmailPrivat : x.Email)).ToList();
            if(mgFehlendeMail.Count() > 0)
            {
                Cliver.Message.Inform("Folgende Mitarbeiter werden übersprungen da keine Mail hinterlegt:\n" + string.Join("\n",mgFehlendeMail.Select(x => x.ToStringUserReadable()).ToArray()));
            }
            
            // Grouping by address sends a shared address only once. Two employees with the same
            // address give one recipient and one notice.
            var forMails = p.Mitarbeiter.Except(mgFehlendeMail).GroupBy(x => p.AnPrivateMail ? x.EmailPrivat : x.Email);
            var duplicateMailUsage = forMails.Where(x => x.Count() > 1);
            if(duplicateMailUsage.Count() > 0)
            {
                Cliver.Message.Inform("Mail wird nur 1x an folgende Mailadressen gesendet, die von mehreren Mitarbeitern verwendet werden:\n" + string.Join("\n", duplicateMailUsage.Select(x => x.Key + ": \n  " + string.Join("\n  ", x.Select(y => y.ToStringUserReadable()).ToArray())).ToArray()));
            }


            if(forMails.Count() > 0)
            {
                string mailToFirstPart = "Mailto:";
                // Three addresses give "Mailto:a;b;c", and Process.Start hands this to the
                // registered mailto handler.
                string m = mailToFirstPart + string.Join(";",forMails.Select(x => x.Key).ToArray());

                if (m.Length > WindowsIECharsLimit)
                {
                    Cliver.Message.Inform("Kopieren Sie folgende Mailadressen, klicken Sie auf OK und fügen Sie die kopierten Mailadressen im Empfänger-Feld Ihrer Mail-Anwendung ein (dieser Schritt entfällt bei weniger Empfängern):\n" + m.Replace(mailToFirstPart, string.Empty));
                    System.Diagnostics.Process.Start(mailToFirstPart);
                }
                else
                {
                    System.Diagnostics.Process.Start(m);
                }
            }
            else
            {
                MessageBox.Show("Keiner der ausgewählten Mitarbeiter hat eine Mailadresse.");
            }
        }
    }
}
