using System;
using System.Linq;
using System.Windows.Forms;
using Tools.Security;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Anmeldung mit Personalnummer (ID des Mitarbeiters) und Passwort gegen die Benutzer der
    /// Datenbank; BOBenutzer.Passwort hält den MD5-Hash des Passworts. Der zuletzt angemeldete
    /// Benutzer wird vorgeschlagen. Ein gemerktes Passwort (für den Windows-Benutzer geschützt)
    /// meldet beim Programmstart ohne Dialog an, außer nach "Benutzer wechseln"; auch dann wird es
    /// wie eine Eingabe geprüft.
    /// </summary>
    public class dialogAnmelden : Form
    {
        private readonly TextBox textBoxBenutzer = new TextBox { Width = 220 };
        private readonly TextBox textBoxPasswort = new TextBox { Width = 220, UseSystemPasswordChar = true };
        private readonly CheckBox checkBoxPasswortMerken = new CheckBox { Text = "Passwort auf diesem PC merken", AutoSize = true };
        private BOBenutzer angemeldet;

        private dialogAnmelden(string benutzer, string ueberschrift)
        {
            Text = ueberschrift;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var ok = new Button { Text = "Anmelden", AutoSize = true };
            var abbrechen = new Button { Text = "Abbrechen", AutoSize = true, DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => Pruefen();
            AcceptButton = ok;
            CancelButton = abbrechen;

            var tabelle = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
            tabelle.Controls.Add(new Label { Text = "Personalnummer", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            tabelle.Controls.Add(textBoxBenutzer, 1, 0);
            tabelle.Controls.Add(new Label { Text = "Passwort", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            tabelle.Controls.Add(textBoxPasswort, 1, 1);
            tabelle.Controls.Add(checkBoxPasswortMerken, 1, 2);
            var knoepfe = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            knoepfe.Controls.Add(abbrechen);
            knoepfe.Controls.Add(ok);
            tabelle.Controls.Add(knoepfe, 1, 3);
            Controls.Add(tabelle);

            textBoxBenutzer.Text = benutzer;
            ActiveControl = string.IsNullOrEmpty(benutzer) ? textBoxBenutzer : textBoxPasswort;
        }

        private void Pruefen()
        {
            angemeldet = user_authentifizieren(textBoxBenutzer.Text, textBoxPasswort.Text, null, true, false);
            if (angemeldet == null)
            {
                textBoxPasswort.Clear();
                textBoxPasswort.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Prüft Benutzer (Personalnummer) und Passwort. Null, wenn der Benutzer unbekannt, das
        /// Passwort falsch oder abgelaufen ist oder, für die Zeiterfassung, der Benutzer kein
        /// Zeiterfassungs-Benutzer ist oder seine Gruppe die Zeiterfassung nicht starten darf.
        /// </summary>
        /// <param name="datenZentrum">null: Program.Stamm</param>
        /// <param name="meldungAnzeigen">den Grund der Ablehnung anzeigen</param>
        public static BOBenutzer user_authentifizieren(string user, string passwort, DatenZentrum datenZentrum, bool meldungAnzeigen, bool zeiterfassung)
        {
            var dz = datenZentrum ?? Program.Stamm;
            BOBenutzer benutzer = int.TryParse(user?.Trim(), out int mitarbeiterId)
                ? dz.Benutzer.Values.FirstOrDefault(x => x.Mitarbeiter != null && x.Mitarbeiter.ID == mitarbeiterId)
                : null;

            string fehler = null;
            if (benutzer == null)
                fehler = $"Zur Personalnummer '{user}' gibt es keinen Benutzer.";
            else if (string.IsNullOrEmpty(passwort) || string.IsNullOrEmpty(benutzer.Passwort) || MD5.HashString(passwort) != benutzer.Passwort)
                fehler = "Falsches Passwort.";
            else if (benutzer.PasswortGueltigBis.HasValue && benutzer.PasswortGueltigBis.Value.Date < DateTime.Today)
                fehler = $"Das Passwort war bis {benutzer.PasswortGueltigBis.Value:d} gültig. Bitte lassen Sie ein neues vergeben.";
            else if (zeiterfassung && !benutzer.IsZeiterfassungsUser)
                fehler = "Der Benutzer ist kein Zeiterfassungs-Benutzer.";
            else if (zeiterfassung && !benutzer.BenutzerGruppe.ZeiterfassungStartenErlaubt)
                fehler = $"Die Benutzergruppe '{benutzer.BenutzerGruppe}' darf die Zeiterfassung nicht starten.";

            if (fehler == null)
                return benutzer;
            if (meldungAnzeigen)
                MessageBox.Show(fehler, "Anmeldung", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return null;
        }

        /// <summary>
        /// Meldet den Benutzer an; null bei Abbruch.
        /// </summary>
        /// <param name="automatischeAnmeldungErlaubt">true beim Programmstart: ein gemerktes Passwort
        /// meldet ohne Dialog an (nicht mit dem Startparameter AutomatischeAnmeldungDeaktiviert), und
        /// Benutzer und Passwort werden gemerkt. false: immer der Dialog, nichts wird gemerkt.</param>
        public static BOBenutzer getUserAuthentif(bool automatischeAnmeldungErlaubt)
        {
            var einstellung = new Properties.Settings();
            if (automatischeAnmeldungErlaubt && !Program.StartParameter.AutomatischeAnmeldungDeaktiviert
                && !string.IsNullOrEmpty(einstellung.BenutzerGespeichert) && !string.IsNullOrEmpty(einstellung.BenutzerPasswortGespeichert))
            {
                string gemerkt = null;
                try
                {
                    gemerkt = ProtectHelper.Unprotect(einstellung.BenutzerPasswortGespeichert, null, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                }
                catch (Exception)
                {
                    // nicht lesbar (zB von einem anderen Windows-Benutzer gemerkt): der Dialog fragt
                }
                var benutzer = user_authentifizieren(einstellung.BenutzerGespeichert, gemerkt, null, false, false);
                if (benutzer != null)
                    return benutzer;
            }

            using (var dialog = new dialogAnmelden(einstellung.BenutzerGespeichert, "Anmeldung " + statischeVariablen.PROGRAMM_NAME_KURZ))
            {
                dialog.checkBoxPasswortMerken.Visible = automatischeAnmeldungErlaubt;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return null;
                if (automatischeAnmeldungErlaubt)
                {
                    einstellung.BenutzerGespeichert = dialog.angemeldet.Mitarbeiter.ID.ToString();
                    einstellung.BenutzerPasswortGespeichert = dialog.checkBoxPasswortMerken.Checked
                        ? ProtectHelper.Protect(dialog.textBoxPasswort.Text, null, System.Security.Cryptography.DataProtectionScope.CurrentUser)
                        : string.Empty;
                    einstellung.Save();
                }
                return dialog.angemeldet;
            }
        }

        /// <summary>
        /// Das Support-Passwort vergibt der Hersteller; dieses Programm kennt keines. Der Rückgabewert
        /// ist daher jedes Mal ein neuer Zufallswert, dem keine Eingabe gleicht.
        /// </summary>
        public static object GetSupportPassword()
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// Zeigt den Hinweis und fragt das Support-Passwort ab; true nur bei richtigem Passwort.
        /// </summary>
        public static bool CheckSupportPWOK(string meldung)
        {
            var parameter = new Parameter.pPWText();
            if (AktionParameters.ShowDialog(parameter, "Support Passwort", meldung) == null)
                return false;
            if (parameter.Text == GetSupportPassword().ToString())
                return true;
            MessageBox.Show("Das Support-Passwort ist nicht richtig.", "Support Passwort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
    }
}
