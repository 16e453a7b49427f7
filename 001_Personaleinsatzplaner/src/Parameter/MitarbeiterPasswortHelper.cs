/*
 * Sets and reports password state on objects that implement IBenutzerPasswort. PasswortEingabeSet
 * rejects empty input and input equal to the employee ID or to the time-recording code. It then
 * stores an MD5 hash and rates the password's strength, but only when the local clock is within
 * ten minutes of the database server's UTC time. PasswortSicherheitsPruefErgebnisGet turns the
 * stored check date or weakness text into display text. The check date is set only when the rating
 * finds no weakness.
 */
using Personaleinsatzplaner.Enumeration;
using System;
using Tools;
using Tools.Security;

namespace Personaleinsatzplaner.Parameter
{
    public static class MitarbeiterPasswortHelper
    {
        public static string PasswortSicherheitsPruefErgebnisGet(IBenutzerPasswort m)
        {
            // A set check date takes priority over any stored weakness text.
            if (m.PasswortSicherPreufdatumUTC != null)
            {
                return $"Erfolgreich geprüft am {((DateTime)m.PasswortSicherPreufdatumUTC).ToLocalTime():d}";
            }
            else
            {
                if(!string.IsNullOrEmpty(m.passwortSchwaeche))
                    return m.passwortSchwaeche;

                return "Nicht geprüft oder unsicher - Neueingabe für Web Login (Browser) Anmeldung erforderlich";
            }
        }

        public static void PasswortEingabeSet(IBenutzerPasswort m, string value, string sqlConnectionDbTimeServer)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new FormatException("Passwort darf nicht leer sein");
            }
            else if (m.Mitarbeiter?.ID.ToString() == value)
            {
                throw new ArgumentException("Passwort darf nicht gleich Personalnummer sein");
            }
            else if (m.ZeiterfassungsCode.ToString() == value)
            {
                throw new ArgumentException("Passwort darf nicht gleich Zeiterfassungs-Code sein");
            }
            // The hash is stored and the check date cleared before any rating. A new password
            // therefore starts as unchecked, and a failed rating or clock mismatch leaves it that
            // way.
            m.Passwort = MD5.HashString(value);
            m.PasswortSicherPreufdatumUTC = null;

            // The server time from this query serves both as the reference for the clock
            // comparison and as the stored check date.
            var tm = new DatenbankAustausch(@"Select GETUTCDATE()", sqlConnectionDbTimeServer).FirstDataCell as DateTime?;
            // Example: local UTC 12:00 and server 12:08 differ by 8 minutes, so the password is
            // rated. With server 12:11 the gap is 11 minutes, and the clock message is stored as
            // the weakness.
            if (Math.Abs((DateTime.Now.ToUniversalTime() - tm.Value).TotalMinutes) <= 10)
            {
                PasswordEvaluator passwordEvaluator = new PasswordEvaluator(value);
                m.passwortSchwaeche = passwordEvaluator.GetWeakness();
                if (string.IsNullOrEmpty(m.passwortSchwaeche))
                    m.PasswortSicherPreufdatumUTC = tm;
            }
            else
                m.passwortSchwaeche = "Lokale Uhrzeit weicht von Server Uhrzeit ab.";
        }
    }
}
