/*
 * Holds the subject, text and recipients of a mail to be sent, with recipients kept as MailAdresse
 * objects and exposed as plain strings through EmpfaengerListe; isValid gathers one error line per
 * missing value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Tools;

namespace Personaleinsatzplaner
{
    public class ParameterMailVerschicken : IParameterValidierung
    {
        public class MailAdresse
        {
            public string Mail { get; set; }

            public override string ToString()
            {
                return Mail;
            }
        }

        public string Betreff { get; set; }

        public MailAdresse[] Empfaenger { get; set; }

        /// <summary>
        /// Hidden from property grids; each get builds a new list, and each set replaces the whole
        /// array.
        /// </summary>
        [Browsable(false)]
        public List<string> EmpfaengerListe
        {
            get
            {
                List<string> l = new List<string>();
                foreach (MailAdresse m in Empfaenger)
                {
                    l.Add(m.Mail);
                }

                return l;
            }
            set
            {
                Empfaenger = new MailAdresse[value.Count];
                for (int i = 0; i < value.Count; i++)
                {
                    this.Empfaenger[i] = new MailAdresse() { Mail = value[i] };
                }
            }
        }

        public string Text { get; set; }

        public string isValid()
        {
            var error = string.Empty;
            // Empfaenger is checked for null first so the getter is never reached on null; no
            // recipients and no subject give two lines, and an empty string means valid.
            if (Empfaenger == null || EmpfaengerListe.Count == 0)
                error += "Keine Empfänger ausgewählt.\n";
            if (string.IsNullOrEmpty(Betreff))
                error += "Kein Betreff ausgewählt.\n";
            if (string.IsNullOrEmpty(Text))
                error += "Kein Text ausgewählt.\n";
            return error;
        }
    }
}
