/*
 * Password contract with separate PasswortEingabe and Passwort strings, a read-only check result,
 * a nullable UTC check date and a weakness text. It also holds the linked employee and a
 * time-recording code.
 */
using System;

namespace Personaleinsatzplaner.Parameter
{
    public interface IBenutzerPasswort
    {
        string PasswortEingabe
        {
            get;
            set;
        }
        string Passwort { get; set; }

        string PasswortSicherheitsPruefungErebnis { get; }
        DateTime? PasswortSicherPreufdatumUTC { get; set; }
        string passwortSchwaeche { get; set; }

        BOMitarbeiter Mitarbeiter { get; set; }
        int ZeiterfassungsCode { get; set; }
    }

}
