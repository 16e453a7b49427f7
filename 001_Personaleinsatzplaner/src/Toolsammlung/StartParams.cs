/*
 * Parses command-line or URL arguments into start options and writes view selections back into the
 * same key=value syntax. einlesen splits each argument on encoded spaces and hands every piece to
 * einlesenEinzeln, which matches the key and sets a field; unmatched pieces are ignored. The
 * erzeugen overloads produce the goto tokens that einlesenEinzeln reads, and htmlLinkErzeugen
 * turns such a space-separated list into a clickable start link. Fields keep their defaults until
 * a matching argument overrides them, so the minimum date and -1 act as "not given" markers.
 */
using Tools;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Deployment.Application;
using System.IO;
using System.Linq;
using Tools.Lists;
using Tools.Security;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Personaleinsatzplaner.Toolsammlung
{
    public class StartParams
    {

        /// <summary>
        /// Keys are compared against the lower-cased argument, so they are written in lower case.
        /// Keys ending in "=" take a value after it; the others are bare flags matched with Equals.
        /// </summary>
        public static string ReparaturString = "reparatur";
        public string[] origArgs;
        private static string GoToAbteilungString = "gotoabteilung=";
        private static string GoToAnsichtModusString = "gotoansichtmodus=";
        private static string GoToDatumStartString = "gotodatumstart=";
        private static string GoToDatumStopString = "gotodatumstop=";
        private static string GoToFilialeString = "gotofiliale=";
        private static string GoToMitarbeiterString = "gotomitarbeiter=";


        public static string DBUpdateString = "dbupdate";
        public static readonly string NachErfolgreicherAnmeldungbeendenString = "nachanmeldungbeenden";
        public static readonly string ImportSchleifeMinutenAbstandString = "importabstandminuten=";
        public static readonly string ImportSchleifeUhrzeitenString = "importzeiten=";
        private static string PasswordString = "password=";
        private static string UserString = "user=";
        private static string StartModulString = "modul=";
        public static readonly string StartModulZeiterfassungString = "zeiterfassung";
        public static readonly string Start32BitVersionString = "32bit";
        public static readonly string AutomatischeAnmeldungDeaktiviertString = "automatischeanmeldungdeaktiviert";
        public static readonly string StartModulZeiterfassungAuswertungDeaktivierenString = "ohneauswertung";
        public static readonly string StartModulZeiterfassungAuswertungUmsatzDeaktivierenString = "ohneumsatzauswertung";
        /// <summary>
        /// Base URL used by htmlLinkErzeugen whenever
        /// CheckObUrlFuerEllemexStartLinkErstelltWerdenKann returns false.
        /// </summary>
        public const string DummyUrlWennKeineWebinstallation = "http://HierSolltePfadangabeStehenFuer_Personaleinsatzplaner.application";

        public string StartParameterPepFilePath { get; set; }

        public StringCollection GoToAbteilungen = new StringCollection();
        /// <summary>
        /// SUPPORTED_DATETIME_MIN means no date was given. erzeugen skips such dates, and
        /// OpenEinsatzplanung_Startparameter replaces a missing start with today.
        /// </summary>
        public DateTime GoToDatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN;
        public DateTime GoToDatumStop = statischeVariablen.SUPPORTED_DATETIME_MIN;
        public StringCollection GoToFilialen = new StringCollection();
        public StringCollection GoToMitarbeiter = new StringCollection();
        public string GoToAnsichtModus { get; set; }
        public bool StartBit32Version { get; set; }
        public bool ModulZeiterfassungAuswertungAktiviert { get; set; }
        public bool ModulZeiterfassungAuswertungUmsatzInfoAktiviert { get; set; }

        public bool ReparaturenVornehmen { get; set; }
        public string EinstellungenPfad { get; set; }
        /// <summary>
        /// -1 means no importabstandminuten argument was read.
        /// </summary>
        public int ImportSchleifeMinuten = -1;
        /// <summary>
        /// Times of day from importzeiten; as a set, repeated times collapse to one.
        /// </summary>
        public HashSet<TimeSpan> ImportSchleifeUhrzeiten = new HashSet<TimeSpan>();

        public bool NachErfolgreicherAnmeldungbeenden { get; set; }
        public bool AutomatischeAnmeldungDeaktiviert { get; set; }
        public string Password { get; set; }
        public string User { get; set; }
        public string StartModul { get; set; }

        /// <summary>
        /// Both evaluation flags default to on; only the ohneauswertung and ohneumsatzauswertung
        /// flags switch them off.
        /// </summary>
        public StartParams()
        {
            ModulZeiterfassungAuswertungAktiviert = true;
            ModulZeiterfassungAuswertungUmsatzInfoAktiviert = true;
        }
    
        /// <summary>
        /// Arguments may arrive URL-encoded with %20 between options, e.g.
        /// "user=a%20nachanmeldungbeenden" is handled as "user=a" and "nachanmeldungbeenden". Empty
        /// pieces from doubled separators are dropped, and a later argument overwrites an earlier
        /// one for the same key.
        /// </summary>
        public void einlesen(string[] args)
        {
            foreach (var i in args)
            {
                if (i.Contains("%20"))
                {
                    var splits = i.Split(new string[] { "%20" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var s in splits)
                        einlesenEinzeln(s);
                }
                else
                    einlesenEinzeln(i);
            }
        }

        /// <summary>
        /// Emits one token per non-empty selection in the fixed order mode, branches, departments,
        /// employees, start, stop. Lists go through convertToString with a comma. Dates use
        /// ToShortDateString and are read back by Convert.ToDateTime under the current culture, so
        /// writer and reader need the same date format.
        /// </summary>
        public static string erzeugen(string _pepAnsichtAnzeigeModus, StringCollection _pepAnsichtFilialen, StringCollection _pepAnsichtAbteilungen, StringCollection _pepAnsichtMitarbeiter, DateTime _pepAnsichtStart, DateTime _pepAnsichtStop, string Separator)
        {
            var l = new List<string>();
            if (_pepAnsichtAnzeigeModus != null)
            {
                l.Add(GoToAnsichtModusString + _pepAnsichtAnzeigeModus);
            }
            // The three lists are read through Count directly, so they must not be null; empty
            // lists just add no token.
            if (_pepAnsichtFilialen.Count > 0)
            {
                l.Add(GoToFilialeString + Tools.Lists.StringListConverter.convertToString(_pepAnsichtFilialen, ","));
            }
            if (_pepAnsichtAbteilungen.Count > 0)
            {
                l.Add(GoToAbteilungString + Tools.Lists.StringListConverter.convertToString(_pepAnsichtAbteilungen, ","));
            }
            if (_pepAnsichtMitarbeiter.Count > 0)
            {
                l.Add(GoToMitarbeiterString + Tools.Lists.StringListConverter.convertToString(_pepAnsichtMitarbeiter, ","));
            }
            if (_pepAnsichtStart > statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                l.Add(GoToDatumStartString + _pepAnsichtStart.ToShortDateString());
            }
            if (_pepAnsichtStop > statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                l.Add(GoToDatumStopString + _pepAnsichtStop.ToShortDateString());
            }

            return string.Join(Separator, l.ToArray());
        }

        /// <summary>
        /// Uses the deployment's update URL only for a ClickOnce network installation. The
        /// parameters are trimmed, split on single spaces and joined with "&amp;", e.g.
        /// "gotofiliale=3 gotoabteilung=7" gives "&lt;url&gt;?gotofiliale=3&amp;gotoabteilung=7".
        /// Consecutive spaces give empty pieces and so doubled "&amp;".
        /// </summary>
        public static string htmlLinkErzeugen(string parameterSpaceSeparated)
        {
            string updateUrlWennWebinstallation;
            if (CheckObUrlFuerEllemexStartLinkErstelltWerdenKann())
            {
                updateUrlWennWebinstallation = UpdateUrl();
            }
            else
            {
                updateUrlWennWebinstallation = DummyUrlWennKeineWebinstallation;
            }
            var urlMitParams = string.Format("{0}?{1}", updateUrlWennWebinstallation, string.Join("&", parameterSpaceSeparated.Trim().Split(' ')));
            // The URL serves both as the link target and as the visible link text.
            return string.Format("<A href=\"{0}\">{0}</a>", urlMitParams);
        }

        public static bool CheckObUrlFuerEllemexStartLinkErstelltWerdenKann()
        {
            return UpdateClickOnce.IstClickOnceInstallation && IstNetzwerkInstallation();
        }

        // Mono has no System.Deployment: its types are used only in these two methods, reached only from a ClickOnce installation.
        private static bool IstNetzwerkInstallation() => ApplicationDeployment.IsNetworkDeployed && ApplicationDeployment.CurrentDeployment != null;

        private static string UpdateUrl() => ApplicationDeployment.CurrentDeployment.UpdateLocation.AbsoluteUri;

        /// <summary>
        /// Converts business objects to their ID strings and the mode to its Bezeichnung, then
        /// delegates. The default separator ";&amp;nbsp;" suits HTML display, and a null mode
        /// throws when Bezeichnung is read.
        /// </summary>
        public static string erzeugen(
    BOPlanansichtmodus _pepAnsichtAnzeigeModus,
    System.Collections.Generic.IEnumerable<BOFiliale> _pepAnsichtFilialen,
    System.Collections.Generic.IEnumerable<BOAbteilung> _pepAnsichtAbteilungen,
    System.Collections.Generic.IEnumerable<BOMitarbeiter> _pepAnsichtMitarbeiter,
    DateTime _pepAnsichtStart, DateTime _pepAnsichtStop, string separator = ";&nbsp;")
        {
            return erzeugen(_pepAnsichtAnzeigeModus.Bezeichnung,
                StringListConverter.ConvertToStringListe(_pepAnsichtFilialen),
                StringListConverter.ConvertToStringListe(_pepAnsichtAbteilungen),
                StringListConverter.ConvertToStringListe(_pepAnsichtMitarbeiter),
                _pepAnsichtStart, _pepAnsichtStop, separator);
        }

        /// <summary>
        /// Uses a space separator, matching what htmlLinkErzeugen splits on.
        /// </summary>
        public override string ToString()
        {
            return erzeugen(GoToAnsichtModus, GoToFilialen, GoToAbteilungen, GoToMitarbeiter, GoToDatumStart, GoToDatumStop, " ");
        }

        /// <summary>
        /// Einlesen eines einzelnen Parameters
        /// </summary>
        private void einlesenEinzeln(string ss)
        {
            // Values are lower-cased before being stored, so user names and view modes arrive in
            // lower case. Only the password and the settings path are read from the original
            // argument.
            var s = ss.ToLower().Trim();
            // A trailing slash is dropped so that, e.g., "reparatur/" still matches the bare flag.
            if (s.EndsWith("/"))
                s = s.Remove(s.Length - 1);

            // Decodes the encoded backslash and colon so that paths passed in a URL compare as
            // file paths.
            s = s.Replace("%5c", @"\").Replace("%3a", @":");

            // Branches are tested in order and the first match wins. A settings path is recognised
            // by its suffix plus a file name starting with the settings key; a path with the
            // suffix but another name sets nothing, and no later branch is tried. The stored path
            // is rebuilt from the original argument to keep its case.
            if (s.EndsWith(statischeVariablen.einstellungenKeyStringSuffix.ToLower()))
            {
                if (new FileInfo(s).Name.StartsWith(statischeVariablen.einstellungenKeyString.ToLower()))
                {
                    EinstellungenPfad = Regex.Replace(Regex.Replace(ss.Trim().TrimEnd('/'), "%5c", @"\", RegexOptions.IgnoreCase), "%3a", ":", RegexOptions.IgnoreCase);
                }
            }
            else if (s.Equals(AutomatischeAnmeldungDeaktiviertString))
            {
                AutomatischeAnmeldungDeaktiviert = true;
            }
            else if (s.Equals(ReparaturString))
            {
                ReparaturenVornehmen = true;
            }
            else if (s.Equals(DBUpdateString))
            {
                InstallDBUpdate = true;
            }
            else if (s.StartsWith(GoToMitarbeiterString))
            {
                GoToMitarbeiter = Tools.Lists.StringListConverter.convertToStringCollection(s.Replace(GoToMitarbeiterString, ""), ",");
            }
            else if (s.StartsWith(GoToAbteilungString))
            {
                GoToAbteilungen = Tools.Lists.StringListConverter.convertToStringCollection(s.Replace(GoToAbteilungString, ""), ",");
            }
            else if (s.StartsWith(GoToFilialeString))
            {
                GoToFilialen = Tools.Lists.StringListConverter.convertToStringCollection(s.Replace(GoToFilialeString, ""), ",");
            }
            else if (s.StartsWith(GoToDatumStartString))
            {
                // Convert.ToDateTime uses the current culture and throws FormatException for an
                // unreadable date, which einlesen does not catch.
                GoToDatumStart = Convert.ToDateTime(s.Replace(GoToDatumStartString, ""));
            }
            else if (s.StartsWith(GoToDatumStopString))
            {
                GoToDatumStop = Convert.ToDateTime(s.Replace(GoToDatumStopString, ""));
            }
            else if (s.StartsWith(GoToAnsichtModusString))
            {
                GoToAnsichtModus = s.Replace(GoToAnsichtModusString, "");
            }
            else if (s.StartsWith(UserString))
            {
                User = s.Replace(UserString, "");
            }
            else if (s.StartsWith(PasswordString))
            {
                // Cut from the trimmed original argument by the key's length, so the password
                // keeps its case.
                Password = GetPasswort(ss.Trim().Substring(PasswordString.Length));
            }
            else if (s.Equals(NachErfolgreicherAnmeldungbeendenString))
            {
                NachErfolgreicherAnmeldungbeenden = true;
            }
            else if (s.StartsWith(StartModulString))
            {
                StartModul = s.Replace(StartModulString, "");
            }
            else if (s.StartsWith(ImportSchleifeMinutenAbstandString))
            {
                // int.Parse throws for a non-numeric value.
                ImportSchleifeMinuten = int.Parse(s.Replace(ImportSchleifeMinutenAbstandString, ""));
            }
            else if (s.StartsWith(ImportSchleifeUhrzeitenString))
            {
                // Takes comma-separated times, skips empty entries, and converts each one with
                // convertStringToTime.
                ImportSchleifeUhrzeiten = s.Replace(ImportSchleifeUhrzeitenString, "").Split(',').Where(x => !String.IsNullOrEmpty(x)).Select(x => Tools.Time.Hour.convertStringToTime(x, true)).ToHashSet();
            }
            else if (s.Equals(Start32BitVersionString))
            {
                StartBit32Version = true;
            }
            else if (s.Equals(StartModulZeiterfassungAuswertungDeaktivierenString))
            {
                ModulZeiterfassungAuswertungAktiviert = false;
            }
            else if (s.Equals(StartModulZeiterfassungAuswertungUmsatzDeaktivierenString))
            {
                ModulZeiterfassungAuswertungUmsatzInfoAktiviert = false;
            }
        }

        /// <summary>
        /// Values shorter than 20 characters count as plain passwords, e.g. "geheim" is returned
        /// unchanged. Values of 20 characters or more are passed to ProtectHelper.Unprotect with
        /// DataProtectionScope.LocalMachine.
        /// </summary>
        private string GetPasswort(string v)
        {
            if (v.Length < 20)
            {
                return v;
            }
            return ProtectHelper.Unprotect(v, null, DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// Set only by the bare dbupdate flag.
        /// </summary>
        public bool InstallDBUpdate { get; set; }
    }
}
