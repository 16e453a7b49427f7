/*
 * Settings for a team and vacation plan shortcut: a login user, its password and at least one
 * branch. isValid gathers all problems into one text, one line each, and an empty text means
 * valid. When a user is set, it attempts a login with the employee ID and the password.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Personaleinsatzplaner.Forms;
using Tools;
using Tools.UITypeEditors;
using System.Drawing.Design;
using Personaleinsatzplaner.Presentation.Dialoge;

namespace Personaleinsatzplaner.Parameter
{
    public class TeamPlanUrlaubsPlanShortcut : IParameterValidierung
    {
        [Description("Wählen Sie einen Benutzer mit minimalen Rechten aus")]
        [TypeConverter(typeof(ZeiterfassungBenutzerConverter<BOBenutzer>))]
        [Category("Wer")]
        public BOBenutzer Benutzer { get; set; }

        [Description("Achtung, das Passwort wird unverschlüsselt gespeichert. Dies sollte kein Passwort sein, dass an anderer Stelle verwendet wird.")]
        [Category("Wer")]
        public string Passwort { get; set; }

        [TypeConverter(typeof(FilialListConverter))]
        [Editor(typeof(FilialeAuswahlEditor), typeof(UITypeEditor))]
        [Category("Was")]
        public List<BOFiliale> Filialen { get; set; }

        #region IParameterValidierung Member

        /// <summary>
        /// Runs a real authentication on every validation, so the password is checked against the
        /// current user data.
        /// </summary>
        public string isValid()
        {
            StringBuilder sb = new StringBuilder();

            if (Benutzer == null)
                sb.AppendLine("Wählen Sie einen Benutzer aus");
            if (Filialen == null || Filialen.Count == 0)
                sb.AppendLine("Wählen Sie eine Filiale aus");

            if (Benutzer != null)
            {
                // After a failed login, the message names the first cause found: the user is not a
                // time recording user, its group may not start time recording, or else the
                // password is wrong.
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
