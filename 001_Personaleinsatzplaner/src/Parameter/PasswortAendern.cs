/*
 * Dialog parameters for changing a user's password. The constructor copies the user's employee,
 * time recording code, stored password value, expiry and check date. The new-password entry is
 * passed to MitarbeiterPasswortHelper, and the getter returns Passwort. The confirmation is hashed
 * with MD5 when set, and isValid compares Passwort to that hash, so the two match only if Passwort
 * holds the same hash. GUIPasswortAendern shows the dialog and, if it is not cancelled, applies
 * the result through SetNeuesPasswort and saves the user.
 */
using System;
using System.ComponentModel;
using Tools;

namespace Personaleinsatzplaner.Parameter
{
    public class PasswortAendern : IBenutzerPasswort, IParameterValidierung
    {
        private string passwortBestaetigen;

        public static void GUIPasswortAendern(BOBenutzer benutzer)
        {
            PasswortAendern parameter = new PasswortAendern(benutzer, Program.Stamm.SqlConnString);
            // A null result means the dialog was cancelled, and the user is left unchanged.
            if (Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(parameter, "Neues Passwort", "Neues Passwort eingeben") == null)
            {
                return;
            }
            // Passing null for the expiry clears PasswortGueltigBis on the user.
            SetNeuesPasswort(benutzer, parameter, null);
            // The user is saved only after all three values have been copied over.
            benutzer.Speichern(true);
        }

        public static void SetNeuesPasswort(BOBenutzer benutzerInklMitarbeiter, PasswortAendern parameter, DateTime? gueltigBis)
        {
            // Employees are compared by ID, so parameters built for one user cannot be applied to
            // another.
            if (benutzerInklMitarbeiter.Mitarbeiter.ID != parameter.Mitarbeiter.ID)
            {
                throw new InvalidOperationException("Mitarbeiter unklar bei Passwort ändern");
            }
            benutzerInklMitarbeiter.Passwort = parameter.Passwort;
            // Copies whatever check date the parameter holds; it starts as the user's own value
            // from the constructor.
            benutzerInklMitarbeiter.PasswortSicherPreufdatumUTC = parameter.PasswortSicherPreufdatumUTC;
            benutzerInklMitarbeiter.PasswortGueltigBis = gueltigBis;
        }

        public PasswortAendern(BOBenutzer benutzer, string sqlConnString)
        {
            Mitarbeiter = benutzer.Mitarbeiter;
            ZeiterfassungsCode = benutzer.ZeiterfassungsCode;
            PasswortSicherPreufdatumUTC = benutzer.PasswortSicherPreufdatumUTC;
            // The stored value that the old-password entry is compared against in isValid, after
            // hashing.
            PasswortAlt = benutzer.Passwort;
            PasswortAltGueltigBis = benutzer.PasswortGueltigBis;
            SqlConnString = sqlConnString;
        }

        [Browsable(false)]
        public string PasswortAlt { get; set; }

        [DisplayName("Altes Passwort")]
        [PasswordPropertyText(true)]
        [Category("Was")]
        public string PasswortAltPruefEingabeNotHashed { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        [DisplayName("Altes Passwort gültig bis")]
        [Category("Was")]
        public DateTime? PasswortAltGueltigBis { get; set; }

        [DisplayName("Neues Passwort")]
        [PasswordPropertyText(true)]
        [Category("Was")]
        public string PasswortEingabe
        {
            get { return Passwort; }
            set { MitarbeiterPasswortHelper.PasswortEingabeSet(this, value, SqlConnString); }
        }

        [DisplayName("Neues Passwort bestätigen")]
        [PasswordPropertyText(true)]
        [Category("Was")]
        [System.ComponentModel.DataAnnotations.Compare("Passwort", ErrorMessage = "Im Passwort Feld und im Bestätigungsfeld muss das selbe neue Passwort eingegeben werden.")]
        public string PasswortBestaetigenEingabe
        {
            get { return passwortBestaetigen; }
            // The value is hashed when it is set, so the getter returns the hash and not the typed
            // text.
            set { passwortBestaetigen = Tools.Security.MD5.HashString(value); }
        }

        [Browsable(false)]
        public string Passwort { get; set; }

        [Category("Zugang via Browser")]
        [Description("Sofern für die Datenbank generell ein Zugang via Browser freigegeben wurde, kann ein Benutzer mit sicherem Passwort bestimmte Ellemex Funktionen über einen Browser nutzen.")]
        [DisplayName("Passwort Sicherheit")]
        public string PasswortSicherheitsPruefungErebnis
        {
            get { return MitarbeiterPasswortHelper.PasswortSicherheitsPruefErgebnisGet(this); }
        }

        [Browsable(false)]
        public DateTime? PasswortSicherPreufdatumUTC { get; set; }

        [Browsable(false)]
        public string passwortSchwaeche { get; set; }

        [Category("Wer")]
        [ReadOnly(true)]
        public BOMitarbeiter Mitarbeiter { get; set; }

        [Category("Wer")]
        [DisplayName("Zeiterfassungs-Code")]
        [ReadOnly(true)]
        public int ZeiterfassungsCode { get; set; }

        [Browsable(false)]
        public string SqlConnString { get; }

        public string isValid()
        {
            // The checks run in order (new password, old password, old password match, strength,
            // confirmation), and only the first failure is returned.
            if (string.IsNullOrEmpty(Passwort))
            {
                return "Bitte neues Passwort eingeben.";
            }
            if (string.IsNullOrEmpty(PasswortAltPruefEingabeNotHashed))
            {
                return "Bitte altes Passwort eingeben.";
            }
            if (Tools.Security.MD5.HashString(PasswortAltPruefEingabeNotHashed) != PasswortAlt)
            {
                return "Altes Passwort stimmt nicht.";
            }
            // A non-empty passwortSchwaeche blocks the change; this class never sets it itself.
            if (!string.IsNullOrEmpty(passwortSchwaeche))
            {
                return "Neues Passwort zu schwach: " + passwortSchwaeche;
            }
            if (Passwort != passwortBestaetigen)
            {
                return "Im Passwort Feld und im Bestätigungsfeld muss das selbe neue Passwort eingegeben werden.";
            }
            return string.Empty;
        }
    }
}
