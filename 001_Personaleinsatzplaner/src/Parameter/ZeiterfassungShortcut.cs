/*
 * Settings for a time recording shortcut: a login user, its password, one branch and two
 * evaluation flags. isValid gathers all problems into one text, one line each, and an empty text
 * means valid. It also checks that the flags fit together and attempts a login with the employee
 * ID and the password.
 */
using System.ComponentModel;
using System.Text;
using Personaleinsatzplaner.Forms;
using Tools;
using Tools.UITypeEditors;
using System.Drawing.Design;
using Personaleinsatzplaner.Presentation.Dialoge;

namespace Personaleinsatzplaner.Parameter
{
    public class ZeiterfassungShortcut : IParameterValidierung
    {
        [Description("Wählen Sie einen Benutzer mit minimalen Rechten aus")]
        [TypeConverter(typeof(ZeiterfassungBenutzerConverter<BOBenutzer>))]
        [Category("Wer")]
        public BOBenutzer Benutzer { get; set; }

        [Description("Achtung, das Passwort wird unverschlüsselt gespeichert. Dies sollte kein Passwort sein, dass an anderer Stelle verwendet wird.")]
        [Category("Wer")]
        public string Passwort { get; set; }

        public BOFiliale Filiale { get; set; }

        
        /// <summary>
        /// Hidden from the grid with Browsable(false), so this flag and AuswertungUmsatz can only
        /// be set in code, yet isValid still checks them.
        /// </summary>
        [Browsable(false)]
        [Description("Soll Mitarbeiter sich Auswertung über aktuellen Stundenstand und Leistungsentwicklung der letzten Tage ansehen können?")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Auswertung")]
        [DisplayName("Auswertung Allgemein")]
        public bool Auswertung { get; set; }

        [Browsable(false)]
        [Description("Soll Mitarbeiter sich Auswertung über Leistungsentwicklung der letzten Tage ansehen können?")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Auswertung")]
        [DisplayName("Auswertung Umsatz")]
        public bool AuswertungUmsatz { get; set; }

        #region IParameterValidierung Member

        public string isValid()
        {
            StringBuilder sb = new StringBuilder();

            if (Benutzer == null)
                sb.AppendLine("Wählen Sie einen Benutzer aus");
            if (Filiale == null)
                sb.AppendLine("Wählen Sie eine Filiale aus");

            // AuswertungUmsatz true with Auswertung false fails; every other combination passes.
            if (AuswertungUmsatz && !Auswertung)
                sb.AppendLine("'Auswertung Umsatz' nur möglich, wenn 'Auswertung Allgemein' auch aktiviert ist.");


            if (Benutzer != null)
            {
                // Tries a login with the employee ID as user name and the stored password. After a
                // failure, the message names the first cause found: not a time recording user, no
                // permission in the group, or else a wrong password.
                if (dialogAnmelden.user_authentifizieren(Benutzer.Mitarbeiter.ID.ToString(), this.Passwort, null, false, true) == null)
                {
                    if (!Benutzer.IsZeiterfassungsUser)
                        sb.AppendLine("Legen Sie einen inaktiven Mitarbeiter mit der Bezeichnung 'Zeiterfassung' an und erstellen Sie dafür einen Benutzer. Diesen können Sie dann hier verwenden.");
                    else if (!Benutzer.BenutzerGruppe.ZeiterfassungStartenErlaubt)
                        sb.AppendLine(string.Format("Der Benutzer 'Zeiterfassung' hat in der Benutzergruppe '{0}' keine Berechtigung die Zeiterfassung zu starten.", Benutzer.BenutzerGruppe));
                    else
                        sb.AppendLine("Falsches Kennwort");
                }
            }

            return sb.ToString();
        }

        #endregion
    }
}
