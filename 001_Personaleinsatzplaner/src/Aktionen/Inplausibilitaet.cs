/*
 * Models one plausibility finding from staff planning: the department, employee, date, group,
 * detail text, hint, optional correction action, value, rank and critical flag. It also derives
 * display names and a responsible mail address through a chain of fallbacks. Two findings count as
 * equal when group, department, employee, date and detail match, whatever their hint, value, rank
 * or flag.
 */
using Personaleinsatzplaner.Berechnungen;
using System;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// in diese Klasse werden alle Eigenschaften definiert, welche für die Inpausibilitäten Kategorisierung notwendig sind
    /// inkl. Results von Funktionsaufrufen
    /// </summary>
    public class Inplausibilitaet : IEquatable<Inplausibilitaet>
    {
        public BOAbteilung Abteilung { get; set; }
        public BOMitarbeiter Mitarbeiter { get; set; }
        public DateTime Datum { get; set; }
        public string Gruppe { get; set; }
        public string Detail { get; set; }
        public string Tipp { get; set; }
        /// <summary>
        /// The class stores this action but never runs it itself.
        /// </summary>
        public Action Autokorrektur { get; set; }
        public decimal Wert { get; set; }
        public decimal Rang { get; set; }
        public bool Kritisch { get; set; }

        /// <summary>
        /// Returns an empty string rather than null when no department is set, so callers can use
        /// the name directly.
        /// </summary>
        public string AbteilungBezeichnung
        {
            get
            {
                if (this.Abteilung == null)
                    return string.Empty;

                return this.Abteilung.BezeichnungMitFilialeVorangestellt;
            }
        }

        public string MitarbeiterBezeichnung
        {
            get
            {
                if (this.Mitarbeiter == null)
                    return string.Empty;

                return this.Mitarbeiter.Bezeichnung;
            }
        }

        /// <summary>
        /// Picks one address: the employee's own mail in qualifying cases, otherwise the department
        /// chain, and finally the configured staff administrator.
        /// </summary>
        public string Zustaendig
        {
            get
            {
                string mail = string.Empty;
                if (this.Mitarbeiter != null)
                {
                    
                    BOBenutzer b = this.Mitarbeiter.GetBenutzer(Program.Stamm);
                    // The employee is addressed directly only if they have a user account, pass
                    // the permission check for this date and branch, have a mail address, and the
                    // group is one of the six named groups.
                    if (this.Mitarbeiter != null && b != null &&
                        new BerechtigungsCheck(b, this.Mitarbeiter, this.Datum, null, this.Abteilung?.Filiale, true).isBerechtigt() &&
                        !string.IsNullOrEmpty(this.Mitarbeiter.Email) &&
                        (this.Gruppe == "Aufgaben bereinigen" ||
                        this.Gruppe == "Umsatzlose Verkaufseinteilungen" ||
                        this.Gruppe == "Fehlende Feiertagseinteilungen" ||
                        this.Gruppe == "Fehlende Pausen" ||
                        this.Gruppe == "Unbestimmte Schulungseinteilungen" ||
                        this.Gruppe == "Ungeklärte Zeitabweichungen"
                        ))
                    {
                        mail = this.Mitarbeiter.Email;
                    }
                }

                if (!string.IsNullOrEmpty(mail))
                    return mail;

                // Because of the else, the employee chain runs only when no department is set.
                // With a department set, an empty department mail falls straight to the
                // administrator.
                if (this.Abteilung != null)
                    mail = this.Abteilung.MailAbteilungFallbackFiliale;
                else
                if (this.Mitarbeiter != null)
                {
                    mail = this.Mitarbeiter.Abteilung.MailAbteilungFallbackFiliale;
                    // Employee chain order: the department's mail, then the supervisor's mail,
                    // then the employee's own mail.
                    if (string.IsNullOrEmpty(mail) && this.Mitarbeiter.VorgesetzterMa != null)
                        mail = this.Mitarbeiter.VorgesetzterMa.Email;

                    if (string.IsNullOrEmpty(mail))
                        mail = this.Mitarbeiter.Email;
                }

                if (string.IsNullOrEmpty(mail))
                    mail = Program.ConfigServer.Personalverwalter.Email;

                return mail;

            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Inplausibilitaet);
        }

        /// <summary>
        /// Tipp, Wert, Rang, Kritisch and Autokorrektur take no part in equality.
        /// </summary>
        public bool Equals(Inplausibilitaet other)
        {
            if (other is null)
                return false;


            return
                this.Gruppe == other.Gruppe &&
                this.Abteilung == other.Abteilung &&
                this.Mitarbeiter == other.Mitarbeiter &&
                this.Datum == other.Datum &&
                this.Detail == other.Detail;
        }

        public override int GetHashCode()
        {
            // The + binds before ??, so a null employee makes the first sum null and the
            // date+department sum is used. If that is also null, only the detail hash remains.
            // With both set, the result is the group hash plus the employee hash.
            return (this.Gruppe.GetHashCode() + this.Mitarbeiter?.GetHashCode() ??
                this.Datum.GetHashCode() + this.Abteilung?.GetHashCode() ??
                this.Detail.GetHashCode());
        }

        public static bool operator ==(Inplausibilitaet leftOperand, Inplausibilitaet rightOperand)
        {
            // Two null operands compare equal. A null left operand never equals a non-null right
            // one.
            if (leftOperand is null)
                return rightOperand is null;

            return leftOperand.Equals(rightOperand);

        }

        public static bool operator !=(Inplausibilitaet leftOperand, Inplausibilitaet rightOperand)
        {
            return !(leftOperand == rightOperand);
        }
    }
}
