/*
 * Holds one application user account, stored in the "Benutzer" table and shown in a property grid
 * whose categories, display names and read-only flags come from the attributes. It links a user to
 * an employee (Mitarbeiter) and a user group (BenutzerGruppe), keeps hashed passwords, the
 * calendar key, the web-login TAN and the mobile-schedule link code, and checks them in
 * isEigenschaftenKomplett before saving. Permission checks start from IsBerechtigt, which lets the
 * super administrator through and otherwise asks the group. Date-window helpers combine group
 * settings with the per-user limit EinsatzplanEinsehbarBisMax. Context-menu actions and mail
 * helpers build login and schedule links from the global Program state.
 */
using Cliver;
using Message = Cliver.Message;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Helper;
using Personaleinsatzplaner.Properties;
using Personaleinsatzplaner.Toolsammlung;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Tools.Database;
using Tools.Enums;
using Tools.Security;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    [BeiProgrammstartLaden]
    [TypeConverter(typeof(DatenbankKlassenConverter<BOBenutzer>))]
    [Category("Wer")]
    [TypeDescriptionProvider(typeof(MyTypeDescriptionProvider))]
    public class BOBenutzer : datenbankKlasse_Stammdaten1, IDatenfeldBenutzerGruppe, IBenutzerPasswort, IDatenfeldMitarbeiter, IStammdatenEintragPflicht
    {
        /// <summary>
        /// Backing field for the raw group foreign key; only touched through BenutzerGruppeId while
        /// Program.StammIsNull is true.
        /// </summary>
        private int? benutzerGruppeId;
        private int? mitarbeiterId;
        /// <summary>
        /// Length of the simple-access TAN; Ellemex2GoZugang and isEigenschaftenKomplett both rely
        /// on a stored key of exactly this many characters.
        /// </summary>
        public const int TanLength = 4;
        /// <summary>
        /// A calendar key of this length with exactly ICalKeyUnhashedGUIMinusCount hyphens is
        /// treated as a plain GUID and stored without hashing.
        /// </summary>
        public const int ICalKeyUnhashedGUILength = 36;
        public const int ICalKeyUnhashedGUIMinusCount = 4;
        /// <summary>
        /// Web-login access level. Ellemex2GoZugang derives it from
        /// WebLoginMitSicheremPasswortErlaubt plus the length of UserWebLoginKey, and its setter
        /// writes those two fields back. The declared order matters because the context menu
        /// compares with &gt;= EinfacherZugang.
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        public enum P2gFreischalteModus
        {
            [EnumConstantDisplayName("Kein Zugang")]
            KeinZugang,
            [EnumConstantDisplayName("Einfacher Zugang")]
            EinfacherZugang,
            [EnumConstantDisplayName("Erweiterter Zugang")]
            ErweiterterZugang
        }
        [Browsable(false)]
        [System.ComponentModel.DataAnnotations.Schema.Column("BenutzerGruppe")]
        [EntityFrameworkPropOnly]
        public int? BenutzerGruppeId
        {
            // Reading the raw id throws unless Program.StammIsNull is true. Any other code must
            // use the BenutzerGruppe object instead.
            get
            {
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return benutzerGruppeId;
            }
            set
            {
                // The setter has the same guard as the getter, so the mapped column can only be
                // filled while Program.StammIsNull holds.
                if (Program.StammIsNull)
                {
                    benutzerGruppeId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }

        [Category("2 Berechtigungen")]
        [DisplayName("2.1 Benutzergruppe")]
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Auswahl erforderlich")]
        public BOBenutzertyp BenutzerGruppe { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.Column("Mitarbeiter")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? MitarbeiterId
        {
            // Same guard as BenutzerGruppeId: the raw employee id is only usable while
            // Program.StammIsNull is true. Other code goes through the Mitarbeiter reference.
            get
            {
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return mitarbeiterId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    mitarbeiterId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }

        [ReadOnly(true)]
        [Category("1 Wer")]
        [DisplayName("1 Mitarbeiter")]
        public BOMitarbeiter Mitarbeiter
        { get; set; }

        [RefreshProperties(RefreshProperties.Repaint)]
        [PasswordPropertyText(true)]
        [Category("4 Ellemex-Anmeldung")]
        [DisplayName("4.1 Passwort")]
        [Description("Bitte verwenden Sie kein Passwort mit dem Sie anderswo sensible Daten schützen!\nWenn Mitarbeiter sich nicht anmelden können soll: irgendeine Zeichenfolge eingeben und nicht bekannt geben")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string PasswortEingabe
        {
            // Returns the stored value, which is whatever MitarbeiterPasswortHelper put into
            // Passwort, not the text the user typed.
            get
            {
                return Passwort;
            }
            set
            {
                // Input is ignored on deleted records, so the helper never hashes a password or
                // opens a database connection for them.
                if (DatenbankStatus != BOStatus.deleted)
                {
                    MitarbeiterPasswortHelper.PasswortEingabeSet(this, value, Program.Stamm.SqlConnString);
                }
            }
        }

        [Browsable(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("5 Ellemex2go")]
        [DisplayName("5.1 Web Login erlaubt")]
        [Description("[Kostenpflichtig] Benutzer darf sich nicht nur über die Windows Anwendung, sondern auch über einen beliebigen Browser von beliebigen Standorten aus anmelden. Nur erlauben, wenn Mitarbeiter im Umgang mit sicheren Passwörtern geschult ist (starkes Passwort + Geheimhaltung). E-Mail Felder müssen ausgefüllt sein (für Sicherheitsfunktionen).")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool WebLoginMitSicheremPasswortErlaubt { get; set; }

        [ReadOnly(true)]
        [Category("5 Ellemex2go")]
        [DisplayName("5.2 Passwort Sicherheit")]
        [Description("Für die Anmeldung über einen Browser muss das Passwort höhere Sicherheitsanforderungen erfüllen")]
        [Ellemex2Go]
        public string PasswortSicherheitsPruefungErebnis
        {
            // Computed on each read by the helper from this user's current state.
            // isEigenschaftenKomplett appends it to its message when the web-login password has no
            // security check date.
            get
            {
                return MitarbeiterPasswortHelper.PasswortSicherheitsPruefErgebnisGet(this);
            }
        }

        [Browsable(false)]
        [Category("5 Ellemex2go")]
        [DisplayName("5.2.1 Passwort Gültigkeit")]
        [Description("Bis inkl. diesem Datum ist das Passwort gültig.")]
        [Ellemex2Go]
        public DateTime? PasswortGueltigBis { get; set; }



        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("5 Ellemex2go")]
        [DisplayName("5.1 Web Login")]
        [Description("[Kostenpflichtig] Benutzer darf sich nicht nur über die Windows Anwendung, sondern auch über einen beliebigen Browser von beliebigen Standorten aus anmelden. Der einfache (limitierte Zugang) ist die günstige Version. Der erweiterte Zugang bietet mehr Funktionen und Sicherheit. Nur erlauben, wenn Mitarbeiter im Umgang mit sicheren Passwörtern geschult ist (starkes Passwort + Geheimhaltung). E-Mail Felder müssen ausgefüllt sein (für Sicherheitsfunktionen).")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [Ellemex2Go]
        public P2gFreischalteModus Ellemex2GoZugang
        {
            // Derived state, not stored: the checks run in order, so web login off always yields
            // KeinZugang whatever key is stored.
            get
            {
                if (!WebLoginMitSicheremPasswortErlaubt)
                {
                    return P2gFreischalteModus.KeinZugang;
                }

                // The literal 4 matches TanLength. A key of any other non-empty length falls
                // through to ErweiterterZugang, just like an empty key.
                if (!string.IsNullOrEmpty(UserWebLoginKey) && UserWebLoginKey.Length == 4)
                {
                    return P2gFreischalteModus.EinfacherZugang;
                }


                return P2gFreischalteModus.ErweiterterZugang;
            }
            set
            {
                // Every branch sets both backing fields, so reading the property right after
                // writing it returns the same mode.
                if (value == P2gFreischalteModus.KeinZugang)
                {
                    WebLoginMitSicheremPasswortErlaubt = false;
                    UserWebLoginKey = string.Empty;
                }
                else if (value == P2gFreischalteModus.EinfacherZugang)
                {
                    WebLoginMitSicheremPasswortErlaubt = true;
                    // A new TAN is generated each time the simple mode is assigned, even if the
                    // user already had one. The old TAN stops matching.
                    UserWebLoginKey = TanGenerator.GetUniqueTan(TanLength);
                }
                else if (value == P2gFreischalteModus.ErweiterterZugang)
                {
                    WebLoginMitSicheremPasswortErlaubt = true;
                    // The extended mode clears the stored key. Its TAN is not kept here.
                    UserWebLoginKey = string.Empty;
                }
            }
        }

        [Browsable(false)]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string passwortSchwaeche { get; set; }

        [Browsable(false)]
        public DateTime? PasswortSicherPreufdatumUTC { get; set; }

        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("5 Ellemex2go")]
        [DisplayName("5.3 Tan")]
        [ReadOnly(true)]
        [Description("Beim einfachen Zugang muss der Benutzer immer diesen Tan eingeben. Beim erweiterten Zugang wird der Tan bei jedem Bedarf neu generiert und dem Benutzer per Mail gesendet.")]
        [Ellemex2Go]
        public string UserWebLoginKey { get; set; }

        [Browsable(false)]
        public string Passwort { get; set; }

        /// <summary>
        /// Backing field for ZeiterfassungsCode. Zero is never stored through the setter, because
        /// zero triggers generation.
        /// </summary>
        private int zeiterfassungsCode;
        [Category("3 Zeiterfassung")]
        [Description("[Modul: Zeiterfassung] Code der beim Zeitstempeln angegeben wird.\nTipp: '0' generiert einen EAN-Code\nEinfache Variante: Personalnummer")]
        [DisplayName("3 Zeiterfassungs-Code")]
        public int ZeiterfassungsCode
        {
            get
            {
                return zeiterfassungsCode;
            }
            set
            {
                // Writing 0 asks for a generated code. The new code is checked against the codes
                // of every user in Program.Stamm, including this user's own current code.
                if (value == 0)
                {
                    zeiterfassungsCode = neuenZeiterfassungsCodeGenerieren(Program.Stamm.Benutzer.Values.Select(x => x.ZeiterfassungsCode));
                }
                else
                {
                    zeiterfassungsCode = value;
                }
            }
        }

        [Category("2 Berechtigungen")]
        [DisplayName("2.2 Einsatzplan einsehbar bis max")]
        [Description("Standard: Leer (ohne Einschränkung an dieser Stelle). Ähnliche Regel auf Benutzergruppe-Ebene allerdings dort mit rollierender Tagesanzahl. Es gilt die jeweils restriktivste Regel. Tageweise Nichtleistungszeiten (Urlaub, Kur, Feiertag) sind von dieser Einschränkung ausgenommen.")]
        public DateTime? EinsatzplanEinsehbarBisMax { get; set; }
        /// <summary>
        /// Returns the latest plan date this user may see. The group's preview days are capped by
        /// the days left until SUPPORTED_DATETIME_MAX, then by the personal limit, then by
        /// absolutesMax. Example: with 14 preview days, a personal limit of today + 10 and
        /// absolutesMax at today + 30, the result is today + 10.
        /// </summary>
        public DateTime GetMaxEinsehbaresDatum(DateTime absolutesMax)
        {
            var heute = DateTime.Now.Date;

            // Taking the minimum with the remaining days keeps AddDays from going past the
            // supported maximum when a group has a very large preview value.
            var tageAbsoluteGrenze = statischeVariablen.SUPPORTED_DATETIME_MAX -
                heute;
            var tagePersMax = Math.Min(tageAbsoluteGrenze.Days, BenutzerGruppe.EinteilungVorschauTage);

            // Starts from DateTime.Now, not the date-only value heute, so the result keeps the
            // current time of day unless a later cap replaces it.
            var benutzerMax = DateTime.Now.AddDays(tagePersMax);

            if (EinsatzplanEinsehbarBisMax.HasValue)
            {
                if (EinsatzplanEinsehbarBisMax.Value < benutzerMax)
                {
                    benutzerMax = EinsatzplanEinsehbarBisMax.Value;
                }
            }

            if (absolutesMax < benutzerMax)
            {
                benutzerMax = absolutesMax;
            }

            return benutzerMax;
        }
        /// <summary>
        /// Returns the earliest viewable date: the smallest of today, today minus the group's
        /// look-back days and, for the user's own timesheet with the preview flag set, the day
        /// after the employee's correction date. The result is never earlier than absolutesMin.
        /// Example: look-back 7 with no correction date gives today − 7.
        /// </summary>
        internal DateTime GetMinEinsehbaresDatum(DateTime absolutesMin, bool esGehtNurUmEigenesStundenblatt)
        {
            var Datumsliste = new List<DateTime>();

            var heute = DateTime.Now.Date;
            Datumsliste.Add(heute);
            // A negative look-back value would land in the future, and then today stays the
            // minimum.
            Datumsliste.Add(heute.AddDays(BenutzerGruppe.RueckschauTage * -1));

            if (esGehtNurUmEigenesStundenblatt && BenutzerGruppe.AuswertungEigenStundenVorschau)
            {
                // Only added when both flags hold, so other views are not widened by the
                // correction date.
                Datumsliste.Add(Mitarbeiter.PlusMinusKorrDatum.AddDays(1));
            }

            var erg = Datumsliste.Min();

            if (erg < absolutesMin)
            {
                return absolutesMin;
            }

            return erg;
        }
        /// <summary>
        /// Returns the first date that can be edited without a soft warning: the latest of the end
        /// of next week, the day after the personal view limit and, for a group preview of 1 to 100
        /// days, today + preview + 1. Example: with 30 preview days the result is today + 31,
        /// unless the end of next week or the personal limit is later.
        /// </summary>
        public DateTime GetFruehestesDatumBearbeitbarOhneSoftWarnung()
        {
            var heute = DateTime.Now.Date;

            var Datumsliste = new List<DateTime>();
            Datumsliste.Add(heute.GetWeek().AddWeeks(1).StopOfWeek);

            if (EinsatzplanEinsehbarBisMax.HasValue)
            {
                Datumsliste.Add(EinsatzplanEinsehbarBisMax.Value.AddDays(1));
            }

            // Preview values outside 1..100 are left out, so zero or very large settings fall back
            // to the other candidates.
            if (BenutzerGruppe.EinteilungVorschauTage > 0 && BenutzerGruppe.EinteilungVorschauTage <= 100)
            {
                Datumsliste.Add(heute.AddDays(BenutzerGruppe.EinteilungVorschauTage + 1));
            }

            return Datumsliste.Max();
        }

        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [Category("6 Ellemex Kalenderabo")]
        [DisplayName("6 Kalender Passwort (Beta)")]
        [Description("Benötigt um Termine als ical zu abonnieren. Neues Passwort verwenden, das sonst nirgends verwendet wird. Tipp: Passwortspeicher verwenden.")]
        [PasswordPropertyText(true)]
        [Ellemex2Go]
        public string ICalPasswortEingabe
        {
            // Returns the stored value, which is either a raw GUID-shaped key or an MD5 hash,
            // never the typed password.
            get
            {
                return ICalPasswort;
            }
            set
            {
                if (DatenbankStatus != BOStatus.deleted)
                {
                    // Empty input clears the calendar key instead of hashing an empty string.
                    if (string.IsNullOrEmpty(value))
                    {
                        ICalPasswort = string.Empty;
                    }
                    else
                    {
                        // GUID-shaped keys are stored as they are. Other input is checked for
                        // strength first, and only input that passes is hashed.
                        if (IsIcalKeyUnhashedGUID(value))
                        {
                            ICalPasswort = value;
                        }
                        else
                        {
                            string schwachheit = new PasswordEvaluator(value).GetWeakness();

                            if (!string.IsNullOrEmpty(schwachheit))
                            {
                                // Throwing rejects the assignment, and the previous ICalPasswort
                                // stays unchanged.
                                throw new FormatException("ICalKey ist nicht sicher genug: " + schwachheit);
                            }
                            ICalPasswort = MD5.HashString(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks only the shape: any string of 36 characters containing exactly four hyphens
        /// passes, whatever the other characters are. Null or empty returns false.
        /// </summary>
        public static bool IsIcalKeyUnhashedGUID(string guid)
        {
            if (!string.IsNullOrEmpty(guid))
            {
                if (guid.Length == ICalKeyUnhashedGUILength)
                {
                    if (guid.Count(x => x == '-') == ICalKeyUnhashedGUIMinusCount)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        [Browsable(false)]
        public string ICalPasswort { get; set; }

        [DisplayName("5.4 Buchbar")]
        [Description("Mitarbeiter darf online gebucht werden. Nur für freigeschaltene Ellemex2go Benutzer.")]
        [Ellemex2Go]
        [Category("5 Ellemex2go")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool TerminOnlineBuchbar { get; set; }

        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
        }

        /// <summary>
        /// Draws random numbers in [1000000000, int.MaxValue) and divides by 10, giving nine-digit
        /// values from 100000000 to 214748364, then passes them to EAN.CreateEAN13. It keeps
        /// drawing until the result is not among the existing codes. The sequence is enumerated
        /// again on each loop check, so a lazy query is evaluated each time.
        /// </summary>
        public static int neuenZeiterfassungsCodeGenerieren(IEnumerable<int> pExistierende)
        {
            var r = new Random();
            var CodeNew = EAN.CreateEAN13(r.Next(1000000000, int.MaxValue) / 10);
            while (pExistierende.Contains(CodeNew))
            {
                CodeNew = EAN.CreateEAN13(r.Next(1000000000, int.MaxValue) / 10);
            }
            return CodeNew;
        }

        /// <summary>
        /// Adds this type's checks to the base result. Each problem appends a text, so an empty
        /// string from base plus no findings means nothing is missing.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string ergList = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            // An empty password is reported first, and the web-login strength check is then
            // skipped.
            if (string.IsNullOrEmpty(Passwort))
            {
                ergList += "Passwort ausfüllen\n";
            }
            else
            if (!PasswortSicherPreufdatumUTC.HasValue && WebLoginMitSicheremPasswortErlaubt)
            {
                ergList += "Das Passwort ist nicht sicher genug für einen 'Web Login'. " +
                    PasswortSicherheitsPruefungErebnis;
            }

            // The calendar key checks only run when a key is set.
            if (!string.IsNullOrEmpty(ICalPasswort))
            {
                // A direct string comparison of the two stored values.
                if (Passwort == ICalPasswort)
                {
                    ergList += "Passwort darf nicht gleich sein wie ICalKey\n";
                }

                // A hashed key is compared with the MD5 of the employee ID and of the
                // time-tracking code, so a key equal to either one is rejected. GUID-shaped keys
                // are not hashed, so they skip this comparison.
                if (!IsIcalKeyUnhashedGUID(ICalPasswort))
                {
                    if (MD5.HashString(Mitarbeiter.ID.ToString()) == ICalPasswort)
                    {
                        ergList += "ICalKey darf nicht gleich Personalnummer sein\n";
                    }
                    else if (MD5.HashString(ZeiterfassungsCode.ToString()) == ICalPasswort)
                    {
                        ergList += "ICalKey darf nicht gleich Zeiterfassungs-Code sein\n";
                    }
                }
            }

            // Only non-empty keys are length-checked. An empty key is valid and means extended or
            // no access.
            if (!string.IsNullOrEmpty(UserWebLoginKey) && UserWebLoginKey.Length != TanLength)
            {
                ergList += string.Format("'Web Login Tan', muss genau {0} Zeichen lang sein\n", TanLength);
            }

            // Finds another user with the same time-tracking code within the parent container. The
            // ID comparison keeps the record from matching itself, and only the first duplicate is
            // named.
            BOBenutzer existierenderBenutzerMitSelbemCode = ((BOContainer<BOBenutzer>)GetGetParentListe(datenZentrum)).Values
                .FirstOrDefault(x => x.ID != this.ID && x.ZeiterfassungsCode == ZeiterfassungsCode);

            if (existierenderBenutzerMitSelbemCode != null)
            {
                ergList += string.Format("{0} hat selben Zugangscode. Setzen Sie 0 ein um einen Wert generieren zu lassen\n",
                    existierenderBenutzerMitSelbemCode);
            }

            // Online booking needs some web-login mode. Ellemex2GoZugang is derived, so this
            // depends on the login flag and the key.
            if (TerminOnlineBuchbar && Ellemex2GoZugang == P2gFreischalteModus.KeinZugang)
            {
                ergList += "Mitarbeiter, muss für Ellemex2go freigeschalten werden (5.1 Web Login), um online von Kunden gebucht werden zu können.\n";
            }

            return ergList;
        }

        /// <summary>
        /// Convenience overload: with no action name, a denial shows no message box.
        /// </summary>
        public bool IsBerechtigt(Type _Typ)
        {
            return IsBerechtigt(_Typ, null);
        }

        /// <summary>
        /// Maps the type to its permission kind through Zugriffsberechtigung and then runs the same
        /// check.
        /// </summary>
        public bool IsBerechtigt(Type _Typ, string Aktionsbezeichnung)
        {
            return IsBerechtigt(Zugriffsberechtigung.GetFromType(_Typ), Aktionsbezeichnung);
        }

        public bool IsBerechtigt(Berechtigungstypen Berechtigung)
        {
            return IsBerechtigt(Berechtigung, null);
        }

        /// <summary>
        /// Central permission check. The super administrator always passes, a missing group shows
        /// an error and denies, and otherwise the group decides. The denial message box appears
        /// only when an action name is given, so callers pass null for silent checks.
        /// </summary>
        public bool IsBerechtigt(Berechtigungstypen Berechtigung, string Aktionsbezeichnung)
        {
            if (IsSuperAdministrator)
            {
                return true;
            }

            if (BenutzerGruppe == null)
            {
                MessageBox.Show("Benutzergruppe konnte nicht ermittelt werden. Bitte wenden Sie Sich an den Hersteller.");
                return false;
            }

            if (BenutzerGruppe.IsBerechtigt(Berechtigung))
            {
                return true;
            }
            else
            {
                if (!string.IsNullOrEmpty(Aktionsbezeichnung))
                {
                    MessageBox.Show(Berechtigung.GetFullErrorMessage(), "Fehlende Berechtigung", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            return false;
        }

        /// <summary>
        /// Entries whose status reduces vacation entitlement need the vacation-approval right, and
        /// all other entries need the general approval right. With msgOnError false the action name
        /// is null, so no box is shown.
        /// </summary>
        public bool IsBerechtigtEinteilungBestaetigen<T>(T e, bool msgOnError = true)
            where T : IDatenfeldBestaetigt, IDatenfeldStatus
        {
            string Aktionsbezeichnung = msgOnError ? "Einteilung bestätigen" : null;

            if (e.Status.ReduziertUrlaubsanspruch)
            {
                return IsBerechtigt(Berechtigungstypen.DarfUrlaubBestaetigen, Aktionsbezeichnung);
            }

            return IsBerechtigt(Berechtigungstypen.DarfSonstigesBestaetigen, Aktionsbezeichnung);
        }

        /// <summary>
        /// BerechtigungsCheck returns an objection text. A non-empty text means denied. showGui
        /// only controls whether the text is shown to the user, and the result is the same either
        /// way.
        /// </summary>
        public bool IsBerechtigtMitarbeiterZuplanen(BOMitarbeiter mitarbeiter, DateTime? datum, BOFiliale fil,
            BOEinteilungStatus status, string Aktionsbezeichnung, bool showGui, bool checkObMaAktiv)
        {
            var meldung = new BerechtigungsCheck(mitarbeiter, datum, status, fil, checkObMaAktiv).isBerechtigtEinwand();

            if (!string.IsNullOrEmpty(meldung))
            {
                if (showGui)
                    MessageBox.Show(
                        "Aktion '" + Aktionsbezeichnung + "'" + (mitarbeiter != null ? " bei " + mitarbeiter.Bezeichnung : string.Empty) +
                        " kann nicht durchgeführt werden. " + meldung);
                return false;
            }

            return true;
        }

        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                // Without a logged-in user, or without the right to change master data, an empty
                // menu is returned instead of the base menu.
                if (Program.BenutzerAktuell == null)
                {
                    return new ContextMenuStrip();
                }
                else
                    if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    var x = base.GUIKontextmenueBeiAuswahl;

                    // Renames the generic edit entry by matching its visible text, so a change to
                    // that text in the base menu would stop the renaming.
                    foreach (ToolStripItem toolStripItem in x.Items)
                    {
                        if (toolStripItem.Text == "Eintrag bearbeiten")
                        {
                            toolStripItem.Text = "Benutzer bearbeiten";
                        }
                    }

                    x.Items.Add("Mitarbeiter bearbeiten", IconHelper.AddEditOverlay(Resources.Person), Mitarbeiter.GUIEditieren);

                    // The calendar-subscription entry appears when either the selected user or the
                    // current user has a calendar key.
                    if (!string.IsNullOrEmpty(ICalPasswort) || !string.IsNullOrEmpty(Program.BenutzerAktuell.ICalPasswort))
                    {
                        x.Items.Add("Einsatzplan als ICal Kalender abonnieren", Resources.Kalender,
                            (s, e) =>
                            {
                                Message.Inform(string.Format("Kalender abonnieren\n\nMit erweiterten Rechten: {0}\n\n{1} selber: {2}\nBenutzer: {3}.{4}\nPasswort: Siehe Feld 'Kalender Passwort' in Mitarbeiter Stammdaten",
                                statischeVariablen.GetIcalUrlMitarbeiterWaehlbar(Mitarbeiter.ID),
                                Mitarbeiter.Bezeichnung,
                                "https://api.ellemex.example/Ical/MeinPlan",
                                Program.Stamm.DBName,
                                Mitarbeiter.ID));
                            });
                    }

                    if (Program.ConfigServer.MobilerEinsatzplanAktiviert)
                    {
                        x.Items.Add("Link zum mobilen Einsatzplan mailen", Resources.Mail,
                            (s, e) =>
                            {
                                GUISendLinkZumEinsatzplan();
                            });
                    }

                    if (Program.ConfigServer.Ellemex2GoAktiviert)
                    {
                        // Only offered for the simple and extended modes. This relies on the enum
                        // order, with KeinZugang lowest.
                        if (Ellemex2GoZugang >= P2gFreischalteModus.EinfacherZugang)
                        {
                            x.Items.Add("Zugang Web Login mailen", Resources.Mail,
                           (s, e) =>
                           {
                               GUISendZugangsdaten();
                           });
                        }
                    }

                    return x;
                }
                else
                {
                    return new ContextMenuStrip();
                }
            }
        }

        /// <summary>
        /// Makes sure an auth code exists, then lets the user edit and send a mail with the
        /// schedule link. A missing code can only be created and saved after a yes from a user with
        /// master-data rights, and a no cancels the whole action.
        /// </summary>
        public void GUISendLinkZumEinsatzplan()
        {

            if (string.IsNullOrEmpty(EinsatzplanAuthCode?.Trim()))
            {
                if (Program.BenutzerAktuell.BenutzerGruppe.StammdatenAendern)
                {
                    if (Message.YesNo("Es ist noch kein Freigabe-Code hinterlegt. Jetzt einen erstellen?"))
                    {
                        // The code is generated before the status change and the save, so the
                        // stored record and the link in the mail use the same code.
                        setNewEinsatzplanFreigabeAuthCode();
                        DatenbankStatus = BOStatus.geaendert;
                        Speichern();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    Message.Inform("Es ist noch kein Freigabe-Code hinterlegt.");
                }
            }

            // The body is built with Environment.NewLine so it reads as plain text in the edit
            // dialog. It becomes HTML only after the dialog.
            EllemexMailBuilder m = new EllemexMailBuilder
            {
                Text = GetEinsatzplanLinkMailBody(Environment.NewLine,
Program.BenutzerAktuell.Mitarbeiter.VornameNachname),
                Betreff = "Einsatzplan Link",
                EmpfaengerToAsDistinctIEnumerable = new string[] { Mitarbeiter.Email },
                BodyZusaetzlichAlsAnhang = false,
                IsBodyHtml = false
            };

            // A null result from the dialog means it was cancelled, and nothing is sent.
            if (AktionParameters.ShowDialog(m, "Mail verschicken", "") == null)
            {
                return;
            }

            // Line breaks are turned into HTML breaks and the body is marked as HTML, so the
            // anchor tag written by GetEinsatzplanLinkMailBody becomes a clickable link.
            m.Text = m.Text.Replace(Environment.NewLine, @"<Br/>");

            m.IsBodyHtml = true;
            m.GuiSenden();
        }



        public void GUISendZugangsdaten()
        {

            // No mail is prepared until the password has passed the security check, shown by the
            // check date being set.
            if (!PasswortSicherPreufdatumUTC.HasValue)
            {
                MessageBox.Show("Legen Sie zuerst ein sicheres Passwort fest.");
                return;
            }




            // Opens the default mail program through a mailto URI. The body uses the
            // percent-encoded CRLF (%0D%0A) as line break, because a mailto body cannot hold raw
            // newlines.
            System.Diagnostics.Process.Start("mailto:" + Mitarbeiter.Email + "?subject=Ellemex2go Zugang&" +
                 "body=" + GetZugangsdatenMailBody("%0D%0A",
Program.BenutzerAktuell.Mitarbeiter.VornameNachname));
        }

        /// <summary>
        /// The line-break text is passed in, so the same body works for mailto (%0D%0A) or other
        /// targets. The TAN line (placeholder 12) is filled only in simple mode, because in
        /// extended mode the TAN is generated on demand. The password is never included.
        /// </summary>
        public string GetZugangsdatenMailBody(string zeilenWechselString, string AbsenderAnsprechperson)
        {
            return string.Format("Hallo {0} {1}, {2}{3}hier sind die angekündigten Zugangsinfos für Ellemex2go. {4}{5}Web Login über: {6} {7}Benutzer: {8}.{9} {10}Passwort: Aus Sicherheitsgründen hier nicht angegeben. Sofern noch nicht bekannt oder vergessen, bitte bei mir persönlich melden für eine mündliche Übergabe. {11}{12} {13}{14}Anleitung (zB Passwort ändern): {15} {16}{17}Mit freundlichen Grüßen {18}{19}{20}",
                                 Mitarbeiter.Vorname, //0
                               Mitarbeiter.Nachname, //1
                               zeilenWechselString, //2
                               zeilenWechselString, //3
                               zeilenWechselString, //4
                               zeilenWechselString, //5
                               "https://app.ellemex.example", //6
                               zeilenWechselString, //7
                               Program.Stamm.DBName, //8
                               Mitarbeiter.ID, //9
                               zeilenWechselString, //10
                                zeilenWechselString, //11
                                Ellemex2GoZugang == P2gFreischalteModus.EinfacherZugang ? ("Tan: " + UserWebLoginKey) : string.Empty, //12
                                 zeilenWechselString, //13
                               zeilenWechselString, //14
                               "https://support.ellemex.example/2022/02/09/ellemex2go", //15
                               zeilenWechselString, //16
                               zeilenWechselString, //17
                               zeilenWechselString, //18
                               zeilenWechselString, //19
                               AbsenderAnsprechperson //20
                               );
        }



        /// <summary>
        /// Builds the link mail with a raw HTML anchor around EinsatzplanLinkUrl, while the line
        /// breaks come from the parameter. GUISendLinkZumEinsatzplan later swaps those breaks for
        /// HTML ones.
        /// </summary>
        public string GetEinsatzplanLinkMailBody(string zeilenWechselString,
            string AbsenderAnsprechperson)
        {
            return "Hallo " + Mitarbeiter.Vorname + " " + Mitarbeiter.Nachname + ", " + zeilenWechselString + zeilenWechselString +
                                 "hier findest du eine einfache Version vom aktuellen Einsatzplan. "
                                 + zeilenWechselString + zeilenWechselString +
                                 "<a href=\"" + EinsatzplanLinkUrl + "\" target=\"_blank\">" + EinsatzplanLinkUrl + "</a> " + zeilenWechselString + zeilenWechselString +
                                 "Der Link darf mit Angehörigen geteilt werden. Sollte er in falsche Hände kommen, muss in den Ellemex Stammdaten ein neues Passwort für dich hinterlegt werden. "
                                 + zeilenWechselString + zeilenWechselString +
                                 "Mit freundlichen Grüßen " + zeilenWechselString + zeilenWechselString + AbsenderAnsprechperson;
        }

        /// <summary>
        /// Built on each read from the fixed host, the current database name and this user's auth
        /// code, so a new code changes the link at once.
        /// </summary>
        public string EinsatzplanLinkUrl
        {
            get
            {
                return GetEinsatzplanLinkUrlAbsolut("https://app.ellemex.example", Program.Stamm.DBName, this);
            }
        }


        public const string EinsatzplanEinzel_Page_Uri = "Einsatzplan";

        /// <summary>
        /// Joins the domain and the relative path with one slash, so the domain should be passed
        /// without a trailing slash.
        /// </summary>
        public static string GetEinsatzplanLinkUrlAbsolut(string domainName, string dbName, BOBenutzer benutzer)
        {
            return domainName + "/" + GetEinsatzplanLinkUrlRelative(dbName, benutzer);
        }

        public static string GetEinsatzplanLinkUrlRelative(string dbName, BOBenutzer benutzer)
        {
            return GetEinsatzplanLinkUrlRelative(dbName, benutzer.Mitarbeiter.ID, benutzer.EinsatzplanAuthCode);
        }

        /// <summary>
        /// Result shape: Einsatzplan/{dbName}/{MitarbeiterId}/{BenutzerAuthCode}. Example: dbName
        /// "demo", ID 42 and code C give "Einsatzplan/demo/42/C". A null code leaves the last
        /// segment empty.
        /// </summary>
        public static string GetEinsatzplanLinkUrlRelative(string dbName, int MitarbeiterId, string BenutzerAuthCode)
        {
            return EinsatzplanEinzel_Page_Uri + "/" + dbName + "/" + MitarbeiterId + "/" + BenutzerAuthCode;
        }

        [ReadOnly(true)]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("7.1 Superadministrator")]
        [Category("7 Sonderrolle")]
        [Description("Siehe Extras -> Einstellungen")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsSuperAdministrator
        {
            // Compares the linked employee's ID with the configured super administrator ID, so the
            // role follows the settings and is not stored on the user.
            get
            {
                return IsSuperAdministratorId(Program.ConfigServer, Mitarbeiter);
            }
        }

        [ReadOnly(true)]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("7.2 Personalverwalter")]
        [Category("7 Sonderrolle")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [Description("Siehe Extras -> Einstellungen")]
        public bool IsPersonalverwalter
        {
            get
            {
                return IsPersonalverwalterId(Program.ConfigServer, Mitarbeiter);
            }
        }

        /// <summary>
        /// Static so it can be checked from an employee and a settings object without a user
        /// instance.
        /// </summary>
        public static bool IsSuperAdministratorId(BOEinstellungen einstellungen, BOMitarbeiter mitarbeiter)
        {
            return (mitarbeiter.ID == einstellungen.SuperadministratorID);
        }

        public static bool IsPersonalverwalterId(BOEinstellungen einstellungen, BOMitarbeiter mitarbeiter)
        {
            return (mitarbeiter.ID == einstellungen.PersonalverwalterID);
        }

        [ReadOnly(true)]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("7.3 Zeiterfassung-Benutzer")]
        [Description("Mitarbeiter mit der Bezeichnung 'Zeiterfassung'")]
        [Category("7 Sonderrolle")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsZeiterfassungsUser
        {
            // Case-insensitive substring match on the employee's label, so any label containing
            // the configured lowered text counts.
            get
            {
                return this.Mitarbeiter.Bezeichnung.ToLower().Contains(BOEinstellungen.bezeichnungZeiterfassungUserLowered);
            }
        }

        /// <summary>
        /// Sorting by descending Aktiv puts active employees (true) ahead of inactive ones.
        /// </summary>
        public static List<BOBenutzer> GetZeiterfassungBenutzer_AktiveZuerst(DatenZentrum dz)
        {
            return dz.Benutzer.Values.Where(x => x.IsZeiterfassungsUser).OrderByDescending(x => x.Mitarbeiter.Aktiv).ToList();
        }

        /// <summary>
        /// Creates the two starting users: one for the employee with the standard first-user label,
        /// in the first user group, and one for the employee labelled "Zeiterfassung" with login
        /// without TAN. Single throws unless exactly one employee matches each label. The second
        /// user's group may be null if no group has that label. Both users are added and created in
        /// the database in one call.
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum,
            SMTPMailZugangsdaten mailInfo)
        {
            var mitarbeiterDort = datenZentrum.Mitarbeiter.Values.Single(x => x.Bezeichnung == BOMitarbeiter.StandardBezeichnungErsterBenutzer);
            var benutzer1 = new BOBenutzer
            {
                BenutzerGruppe = datenZentrum.Benutzergruppen.ErstesElement,
                Mitarbeiter = mitarbeiterDort,
                Passwort = MD5.HashString(string.Format("m{0}", mitarbeiterDort.ID)),
                ZeiterfassungsCode = mitarbeiterDort.ID
            };

            var mitarbeiterZeiterfassung = datenZentrum.Mitarbeiter.Values.Single(x => x.Bezeichnung == "Zeiterfassung");
            var benutzer2 =
                new BOBenutzer
                {
                    BenutzerGruppe = datenZentrum.Benutzergruppen.Values.Where(x => x.Bezeichnung == "Zeiterfassung").FirstOrDefault(),
                    Mitarbeiter = mitarbeiterZeiterfassung,
                    Passwort = MD5.HashString("9"),
                    ZeiterfassungsCode = mitarbeiterZeiterfassung.ID,
                    LoginOhneTan = true
                };
            datenZentrum.Benutzer.AddRangeInklInDBNeuAnlegen(new List<BOBenutzer>() { benutzer1, benutzer2 });
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("5 Ellemex2go")]
        [DisplayName("5.3.1 Login ohne Tan")]
        [Description("Beim normalen Web-Login wird kein Tan abgefragt - nur empfohlen für Benutzer, die ein sicheres Passwort verwenden.")]
        [Ellemex2Go]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool LoginOhneTan { get; set; } = true;

        public BOBenutzer() { }

        /// <summary>
        /// Initial values for a new user of an employee: the time-tracking code follows the
        /// majority pattern of the active users, and the password is a random 16-character value
        /// that is stored only as a hash and never shown.
        /// </summary>
        public BOBenutzer(BOMitarbeiter mitarbeiter)
        {
            Mitarbeiter = mitarbeiter;
            ZeiterfassungsCode = GetDefaultZeiterfassungsCodeForNewEmployee(mitarbeiter, Program.Stamm);
            Passwort = MD5.HashString(GetRandomPW_Unprotected());
        }

        public static string GetRandomPW_Unprotected()
        {
            return TanGenerator.GetUniqueTan(16);
        }

        /// <summary>
        /// If more than half of the active users have the employee ID as time-tracking code, the
        /// new user gets the ID too; otherwise a unique generated code is used. Example: 6 of 10
        /// gives 0.6 and the ID is used, while 5 of 10 gives exactly 0.5 and a code is generated.
        /// With no active users a code is generated.
        /// </summary>
        public static int GetDefaultZeiterfassungsCodeForNewEmployee(BOMitarbeiter mitarbeiter, DatenZentrum datenZentrum)
        {
            var benutzerAktiv = datenZentrum.Benutzer.Values.Where(x => x.Mitarbeiter.Aktiv);

            if (benutzerAktiv.Any())
            {
                var quote = (decimal)benutzerAktiv.Count(x => x.ZeiterfassungsCode == x.Mitarbeiter.ID) / (decimal)benutzerAktiv.Count();

                if (quote > 0.5M)
                {
                    return mitarbeiter.ID;
                }
            }

            return neuenZeiterfassungsCodeGenerieren(datenZentrum.Benutzer.Values.Select(x => x.ZeiterfassungsCode));
        }

        /// <summary>
        /// With a user name in the start parameters, it authenticates without a dialog (the last
        /// flag says whether the time-tracking module was requested) and returns true on success.
        /// Otherwise it opens the login dialog and returns whether a user was set.
        /// Program.BenutzerAktuell holds the result.
        /// </summary>
        public static bool Anmeldung()
        {
            if (!string.IsNullOrEmpty(Program.StartParameter.User))
            {
                Program.BenutzerAktuell = dialogAnmelden.user_authentifizieren(
                    Program.StartParameter.User, Program.StartParameter.Password, null, true,
                    Program.StartParameter.StartModul == StartParams.StartModulZeiterfassungString);

                if (Program.BenutzerAktuell == null)
                {
                    Application.Exit();
                }
                else
                {
                    return true;
                }
            }

            Program.BenutzerAktuell = dialogAnmelden.getUserAuthentif(true);

            if (Program.BenutzerAktuell != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Users are never inserted by hand through the generic insert path.
        /// </summary>
        internal override bool isManualyInsertable
        {
            get { return false; }
        }

        public override void GUILoeschen(object sender, EventArgs e)
        {
            // A reference comparison that blocks deleting the logged-in user.
            if (Program.BenutzerAktuell == this)
            {
                MessageBox.Show("Sie können sich nicht selbst löschen");
                return;
            }

            base.GUILoeschen(sender, e);
        }

        public override string ToString()
        {
            return string.Format("{0}", Mitarbeiter);
        }

        /// <summary>
        /// Reads BenutzerGruppe.Bezeichnung, so a user without a group throws here, unlike
        /// ToString.
        /// </summary>
        public override string ToStringUserReadable()
        {
            return string.Format("{0} ({1})", Mitarbeiter, BenutzerGruppe.Bezeichnung);
        }
        [Browsable(false)]
        public override string GruppenName { get { return "Benutzer"; } }
        /// <summary>
        /// The shared users container; isEigenschaftenKomplett searches it for duplicate
        /// time-tracking codes.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Benutzer;
        }
        [Browsable(false)]
        public override string TabellenName
        {
            get
            {

                return "Benutzer";
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("4 Ellemex-Anmeldung")]
        [DisplayName("4.2 Mobiler Einsatzplan Freigabe Code")]
        [Description("'1' eingeben, um einen neuen Code zu generieren.")]
        [MobilerEinsatzplan]
        public string EinsatzplanAuthCode
        {
            get
            {
                return einsatzplanAuthCode;
            }
            // Blank input clears the code. A value of exactly EinsatzplanAuthCodeLength characters
            // is kept as it is. Any other length, such as the "1" suggested in the description,
            // makes a new random code. The length is checked on the untrimmed value.
            set
            {
                if (value == null || value.Trim().Length == 0)
                {
                    einsatzplanAuthCode = null;
                }
                else
                {
                    if (value.Length == EinsatzplanAuthCodeLength)
                    {
                        einsatzplanAuthCode = value;
                    }
                    else
                    {
                        setNewEinsatzplanFreigabeAuthCode();
                    }
                }
            }
        }


        /// <summary>
        /// Length of generated codes, and the only length the setter accepts as typed.
        /// </summary>
        public const int EinsatzplanAuthCodeLength = 30;
        string einsatzplanAuthCode;
        /// <summary>
        /// Writes the field directly, bypassing the setter's length check. The caller must save the
        /// record, as GUISendLinkZumEinsatzplan does, or the new code is lost.
        /// </summary>
        public void setNewEinsatzplanFreigabeAuthCode()
        {
            einsatzplanAuthCode = TanGenerator.GetRandomUrlAuthCode(EinsatzplanAuthCodeLength);
        }
    }
}
