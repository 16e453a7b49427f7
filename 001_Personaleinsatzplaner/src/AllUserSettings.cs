/*
 * Finds, loads and saves the settings file that holds an encrypted SQL Server connection string,
 * and turns that string into the connection string the desktop client uses. GuiGetConnString gets
 * a path from GuiGetSpeicherpfad (start parameter, the only file, the user's choice or a new
 * entry), opens it as a Konfigdatei and hands it to GetSecureStringInklConnCheckWithModifyGui.
 * That method maps old server addresses to the current host name and lets TryGetSecurestConnString
 * test stricter variants first, asks the user before a relaxed one is used, and reopens the
 * editing dialog when none connects. The folder helpers share one layout: a manufacturer folder,
 * then a program folder, then files named prefix + special name + suffix.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Personaleinsatzplaner.Aktionen;
using Tools;
using Tools.Security;

namespace Personaleinsatzplaner
{
    public class AllUserSettings
    {
        /// <summary>
        /// Opens and at once closes a connection; an empty string means success and any exception
        /// becomes its message, so callers check the result with string.IsNullOrEmpty instead of
        /// catching.
        /// </summary>
        public static string TestConnection(string connString)
        {
            try
            {
                using (var con = new SqlConnection(connString))
                {
                    con.Open();
                }

                return string.Empty;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// One-line summary of the connection's security fields for the user prompt; only the user
        /// ID is included, never the password.
        /// </summary>
        private static string GetConnStringSecurityDetails(SqlConnectionStringBuilder s)
        {
            return $"DataSource={s.DataSource}; Encrypt={s.Encrypt}; TrustServerCertificate={s.TrustServerCertificate}; IntegratedSecurity={s.IntegratedSecurity}, UserID={s.UserID}";
        }

        /// <summary>
        /// Tries up to three variants in order and stops at the first that connects: the tightened
        /// string, then the same with TrustServerCertificate on, then with the current host name
        /// swapped for its IP. The second tuple item is always the error of the first attempt, so
        /// empty means the strict variant worked and text means a relaxed one was used; on total
        /// failure the builder is null and the text is the last attempt's error.
        /// </summary>
        public static (SqlConnectionStringBuilder, string) TryGetSecurestConnString(string connOrig)
        {
            SqlConnectionStringBuilder connSecurer = GetConnStringAsSecureAsPossible(connOrig);
            string errZertifikatGeprueft = TestConnection(connSecurer.ConnectionString);
            if (string.IsNullOrEmpty(errZertifikatGeprueft))
            {
                return (connSecurer, errZertifikatGeprueft);
            }

            // The builder is changed in place, so later attempts keep this setting and the
            // returned builder carries every relaxation made so far.
            connSecurer.TrustServerCertificate = true;
            string err = TestConnection(connSecurer.ConnectionString);
            if (string.IsNullOrEmpty(err))
            {
                return (connSecurer, errZertifikatGeprueft);
            }

            // Only the current host name is replaced by its IP; any other data source goes into
            // the third test unchanged.
            if (connSecurer.DataSource == statischeVariablen.SQLSERVER_NAME)
            {
                connSecurer.DataSource = statischeVariablen.SQLSERVER_IP;
            }

            err = TestConnection(connSecurer.ConnectionString);
            if (string.IsNullOrEmpty(err))
            {
                return (connSecurer, errZertifikatGeprueft);
            }

            return (null, err);
        }

        /// <summary>
        /// Parses and tightens a connection string: the current IP becomes the host name,
        /// certificate trust is switched off and encryption switched on. Example: Data Source set
        /// to SQLSERVER_IP with Encrypt=False comes back as SQLSERVER_NAME with Encrypt=True and
        /// TrustServerCertificate=False.
        /// </summary>
        public static SqlConnectionStringBuilder GetConnStringAsSecureAsPossible(string s)
        {
            SqlConnectionStringBuilder connSecurer = new SqlConnectionStringBuilder(s);
            if (connSecurer.DataSource == statischeVariablen.SQLSERVER_IP)
            {
                connSecurer.DataSource = statischeVariablen.SQLSERVER_NAME;
            }

            if (connSecurer.TrustServerCertificate == true)
            {
                connSecurer.TrustServerCertificate = false;
            }

            // Both sides are lowered, so any casing of the LocalDB name matches; LocalDB with a
            // SQL login is not exempt and still gets Encrypt=true.
            var localDBConn = connSecurer.DataSource.ToLower() == @"(localdb)\MSSQLLocalDB".ToLower() && connSecurer.IntegratedSecurity;
            if (!connSecurer.Encrypt && !localDBConn)
            {
                connSecurer.Encrypt = true;
            }

            // Monos SqlClient bricht jeden TransactionScope ab, in den eine Verbindung eingetragen ist.
            if (IstMono)
            {
                connSecurer.Enlist = false;
            }

            return connSecurer;
        }

        /// <summary>
        /// wird nur in der GUI von ellemex.desktop WILLKÜRLICH aufgerufen. zB bei Programmstart.
        /// js support wird ev. in unterprozeß aufgerufen!, und ist deswegen unsauber
        /// </summary>
        public static string GuiGetConnString()
        {
            // Only desktop or console mode may take this path; any other process throws, naming
            // its executable.
            if (!Program.WinformOrConsoleMode)
            {
                throw new NotImplementedException($"Ungültiger Methodenaufruf von Prozess {Program.CurrentProcess.MainModule.FileName}. Die Singleton Variable 'AllUserSettings.Conf' sollte nur von Ellemex Desktop oder Ellemex Console aufgerufen werden. Der aufrufende Code muss angepasst werden für Ellemex im Browser.");
            }

            // No chosen path ends the lookup with null before any file is opened.
            string speicherpfad = GuiGetSpeicherpfad();
            if (string.IsNullOrEmpty(speicherpfad))
            {
                return null;
            }

            // Shows the chosen settings name in the main window title while the connection is
            // checked.
            if (Program.Hauptfenster != null)
            {
                Program.Hauptfenster.Text = "Ellemex Lade " + Path.GetFileNameWithoutExtension(speicherpfad) + "...";
            }

            Konfigdatei conf = Konfigdatei.Oeffnen(speicherpfad);

            return GetSecureStringInklConnCheckWithModifyGui(conf);
        }

        /// <param name="conf"></param>
        /// <returns>String kann null sein</returns>
        private static string GetSecureStringInklConnCheckWithModifyGui(Konfigdatei conf)
        {
            SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder(conf.VerbindungszeichenFolgeEllemexEntschluesselt);
            // The old host name and SQLSERVER_IP_ALT are matched against the lowered data source
            // and both redirected to SQLSERVER_NAME before testing.
            switch (sqlConnectionStringBuilder.DataSource.ToLower())
            {
                case "db-old.vendor.example":
                case statischeVariablen.SQLSERVER_IP_ALT:
                    sqlConnectionStringBuilder.DataSource = statischeVariablen.SQLSERVER_NAME;
                    break;
            }
            string cs = sqlConnectionStringBuilder.ToString();

            var (connSecurer, netSecurityFehler) = TryGetSecurestConnString(cs);
            if (connSecurer != null)
            {
                // A builder together with an error text means only a relaxed variant connected;
                // the user must confirm before its string is returned, and declining falls through
                // to null.
                if (!string.IsNullOrEmpty(netSecurityFehler))
                {
                    if (Cliver.Message.YesNo($"Achtung die Verbindung ist nicht optimal gesichert. Bitte wenden Sie sich an den Ellemex Support {statischeVariablen.SUPPORT_TEL}\n\n{netSecurityFehler}.\nMögliche Verbindung: {GetConnStringSecurityDetails(connSecurer)}" +
                                            $"\n\nFortfahren? (Nur wenn die Leitung sicher ist)", false))
                    {
                        return connSecurer.ConnectionString;
                    }
                }
                else
                {
                    return connSecurer.ConnectionString;
                }
            }
            else
            {
                // When no variant connects, the editing dialog gets the string, the error and
                // conf; an empty result restarts the whole check by recursion, which rereads the
                // decrypted string from conf, so this repeats until a connection works or the
                // dialog returns text.
                var verunglückt = Aktion_DB_VerbindungErstellen.VerbindungUeberarbeiten(cs, netSecurityFehler, conf);
                if (string.IsNullOrEmpty(verunglückt))
                {
                    return GetSecureStringInklConnCheckWithModifyGui(conf);
                }
            }

            return null;
        }


        /// <summary>
        /// Detects Mono by whether the Mono.Runtime type can be found; evaluated again on every
        /// access.
        /// </summary>
        internal static bool IstMono => Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// CommonApplicationData ist unter Windows ProgramData, für alle Benutzer beschreibbar. Unter
        /// Linux ist es /usr/share und nur für root beschreibbar; dort gilt der Ordner des Benutzers
        /// (ApplicationData, ~/.config).
        /// </summary>
        private static string GetFolderPath(Environment.SpecialFolder pSepcial)
        {
            if (pSepcial == Environment.SpecialFolder.CommonApplicationData && Environment.OSVersion.Platform == PlatformID.Unix)
            {
                pSepcial = Environment.SpecialFolder.ApplicationData;
            }

            return Environment.GetFolderPath(pSepcial);
        }

        /// <summary>
        /// Returns the manufacturer folder, not the program folder: the current one if it already
        /// holds a program subfolder, else the pre-2018 one if that holds it, else the current one,
        /// created if missing. Only the current manufacturer folder is ever created here.
        /// </summary>
        private static string GetCompanyFolder(Environment.SpecialFolder pSepcial)
        {
            var pathAlt2018 = Path.Combine(GetFolderPath(pSepcial), statischeVariablen.PROGRAMM_HERSTELLER_ALT2018);
            var pathAlt2018ProgName = Path.Combine(pathAlt2018, statischeVariablen.PROGRAMM_NAME);
            var pathNeu = Path.Combine(GetFolderPath(pSepcial), statischeVariablen.PROGRAMM_HERSTELLER);
            var pathNeuProgName = Path.Combine(pathNeu, statischeVariablen.PROGRAMM_NAME);
            if (Directory.Exists(pathNeuProgName))
            {
                return pathNeu;
            }

            if (Directory.Exists(pathAlt2018ProgName))
            {
                return pathAlt2018;
            }

            if (!Directory.Exists(pathNeu))
            {
                Directory.CreateDirectory(pathNeu);
            }

            return pathNeu;
        }

        /// <summary>
        /// With createIfNotExisting false the returned folder may not exist, although
        /// GetCompanyFolder may still have created its parent.
        /// </summary>
        internal static string GetProgramFolder(Environment.SpecialFolder pSepcial, bool createIfNotExisting)
        {
            var s = Path.Combine(GetCompanyFolder(pSepcial), statischeVariablen.PROGRAMM_NAME);
            if (createIfNotExisting && !Directory.Exists(s))
            {
                Directory.CreateDirectory(s);
            }

            return s;
        }

        /// <summary>
        /// Public entry that always uses the common application data folder and creates missing
        /// directories.
        /// </summary>
        public static string GetFilePath(string specialDBNameOrEmpty)
        {
            return GetFilePath(Environment.SpecialFolder.CommonApplicationData, true, specialDBNameOrEmpty);
        }

        /// <summary>
        /// Liefert den Pfad zur Datei, in der die Verbindungszeichenfolge verschlüsselt gespeichert wird
        /// </summary>
        private static string GetFilePath(Environment.SpecialFolder pSepcial, bool createDirectoriesIfNotExisting, string specialDBNameOrEmpty)
        {
            return Path.Combine(GetProgramFolder(pSepcial, createDirectoriesIfNotExisting), GetSettingsFileName(specialDBNameOrEmpty));
        }

        /// <summary>
        /// Example: special name Filiale gives EinstellungenFiliale.xml; an empty name gives the
        /// default file Einstellungen.xml.
        /// </summary>
        public static string GetSettingsFileName(string specialDBNameOrEmpty)
        {
            return statischeVariablen.einstellungenKeyString + specialDBNameOrEmpty + statischeVariablen.einstellungenKeyStringSuffix;
        }

        public static FileInfo[] GetSettingFiles(SearchOption searchOption)
        {
            return GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, searchOption);
        }

        internal static FileInfo[] GetSettingFiles(Environment.SpecialFolder pSepcial, SearchOption searchOption)
        {
            DirectoryInfo di = new DirectoryInfo(GetProgramFolder(pSepcial, true));
            // Matches every file starting with the prefix, whatever its extension.
            return di.GetFiles(statischeVariablen.einstellungenKeyString + "*", searchOption);
        }

        /// <summary>
        /// GUI
        /// </summary>
        public static string GuiGetSpeicherpfad()
        {
            // A path from the start parameters wins without any check that the file exists.
            if (!string.IsNullOrEmpty(Program.StartParameter.EinstellungenPfad))
            {
                return Program.StartParameter.EinstellungenPfad;
            }
            // OrderByDescending puts true first, so files whose name contains the short program
            // name, the old manufacturer name or "test" in any case come before the rest, each
            // group by name; this order fixes both the choice list and the index mapping below.
            FileInfo[] fis = GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, SearchOption.TopDirectoryOnly).OrderByDescending(x => x.Name.Contains(statischeVariablen.PROGRAMM_NAME_KURZ) || x.Name.Contains(statischeVariablen.PROGRAMM_HERSTELLER_ALT2018) || x.Name.ToLower().Contains("test")).ThenBy(x => x.Name).ToArray();
            if (fis.Length == 0)
            {
                // No settings file yet: the new-connection dialog runs with an empty string and a
                // fresh Konfigdatei, and its result is used as the path.
                return Aktion_DB_VerbindungErstellen.VerbindungszeichenfolgeErfragenUndSpeichernGUI(string.Empty, new Konfigdatei());
            }

            if (fis.Length == 1)
            {
                return fis.First().FullName; //eindeutig
            }

            if (Program.Hauptfenster != null)
            {
                // One extra slot at the end holds the "new" entry, so indexNeu equals fis.Length
                // and every lower index maps straight into fis.
                string[] namen = new string[fis.Length + 1];
                int indexNeu = fis.Length;
                for (int i = 0; i < fis.Length; i++)
                {
                    // Shown name is the file name without prefix; the default file becomes
                    // "Standard". Example: EinstellungenTest.xml shows as Test.
                    namen[i] = Path.GetFileNameWithoutExtension(fis[i].FullName).Replace(statischeVariablen.einstellungenKeyString, "");
                    if (string.IsNullOrEmpty(namen[i]))
                    {
                        namen[i] = "Standard";
                    }
                }

                namen[indexNeu] = "Neu*";
                var filenameindex = Cliver.Message.Ask("Einstellungen auswählen", 1, namen);

                // -1 means the choice was cancelled; Application.Exit is requested and execution
                // goes on to the final return null.
                if (filenameindex == -1)
                {
                    System.Windows.Forms.Application.Exit();
                }
                else if (filenameindex == indexNeu)
                {
                    return Aktion_DB_VerbindungErstellen.VerbindungszeichenfolgeErfragenUndSpeichernGUI(string.Empty, new Konfigdatei());
                }
                else
                {
                    return fis[filenameindex].FullName;
                }
            }
            else
            {
                // In console mode several files lead to the default file path, which GetFilePath
                // does not check for existence.
                Console.WriteLine("Es sind mehrere Einstellungen vorhanden. Es werden nun die Standardeinstellungen geladen. Es kann eine andere Einstellungen-Datei bei den Startparametern übergeben werden (Einfach vollständigen Dateipfad der xml Einstellungen-Datei als unbenannten Parameter übergeben)");
                return GetFilePath(string.Empty);
            }

            return null;
        }

        /// <summary>
        /// Serialized settings: only the encrypted string goes into the XML; the decrypted value is
        /// a cache and Speicherpfad is set after loading.
        /// </summary>
        [Serializable]
        public class Konfigdatei
        {
            public string VerbindungszeichenFolgeEllemexVerschluesselt { get; set; }

            /// <summary>
            /// Decryption cache, filled on first read by the getter and cleared by every set.
            /// </summary>
            [NonSerialized] private string verbindungszeichenFolgeEllemexEntschluesselt;

            [XmlIgnore]
            public string VerbindungszeichenFolgeEllemexEntschluesselt
            {
                get
                {
                    // Decrypts only when the cache is empty and ciphertext exists; without
                    // ciphertext the getter returns the cache as it is.
                    if (string.IsNullOrEmpty(verbindungszeichenFolgeEllemexEntschluesselt) && !string.IsNullOrEmpty(VerbindungszeichenFolgeEllemexVerschluesselt))
                    {
                        verbindungszeichenFolgeEllemexEntschluesselt = StringCipher.Decrypt(VerbindungszeichenFolgeEllemexVerschluesselt, statischeVariablen.configSchluessel, statischeVariablen.configSchluesselSalt);
                    }

                    return verbindungszeichenFolgeEllemexEntschluesselt;
                }
                set
                {
                    verbindungszeichenFolgeEllemexEntschluesselt = null;//nur der Wert, nachdem die verbindungszeichenFolgeEllemexVerschluesselt gesetzt wird ist relevant. dieser soll daher wieder entfernt werden
                    // A null or empty value also clears the ciphertext, so the getter then returns
                    // null.
                    if (!string.IsNullOrEmpty(value))
                    {
                        VerbindungszeichenFolgeEllemexVerschluesselt = StringCipher.Encrypt(value, statischeVariablen.configSchluessel, statischeVariablen.configSchluesselSalt);
                    }
                    else
                    {
                        VerbindungszeichenFolgeEllemexVerschluesselt = null;
                    }
                }
            }
            [XmlIgnore]
            public string Speicherpfad { get; set; }

            /// <summary>
            /// Speicherpfad is not serialized, so it is set here; a later Speichern writes back to
            /// the same file.
            /// </summary>
            public static Konfigdatei Oeffnen(string speicherpfad)
            {
                var c = Serializing.openXml<Konfigdatei>(speicherpfad);
                c.Speicherpfad = speicherpfad;
                return c;
            }

            public void Speichern(bool showErrorMessages)
            {
                try
                {
                    // Without a path a name is chosen: the default file if free, else one named
                    // after the Initial Catalog, and if that exists and overwriting is refused,
                    // the catalog plus a yyyyMMddHHmmss timestamp, e.g. EinstellungenFiliale
                    // followed by 14 digits.
                    if (string.IsNullOrEmpty(Speicherpfad))
                    {
                        var neuStandard = GetFilePath(string.Empty);
                        if (!File.Exists(neuStandard))
                        {
                            Speicherpfad = neuStandard;
                        }
                        else
                        {
                            var spezBasis = new SqlConnectionStringBuilder(VerbindungszeichenFolgeEllemexEntschluesselt).InitialCatalog;
                            var neuAdd = GetFilePath(spezBasis);
                            if (!File.Exists(neuAdd) || Cliver.Message.YesNo($"Vorhandene Datei {neuAdd} überschreiben?"))
                            {
                                Speicherpfad = neuAdd;
                            }
                            else
                            {
                                var ts = DateTime.Now.ToString("yyyyMMddHHmmss");
                                Speicherpfad = GetFilePath(spezBasis + ts);
                            }
                        }
                    }
                    Serializing.saveAsXml(this, Speicherpfad);
                }
                catch (UnauthorizedAccessException e)
                {
                    // Missing write permission and other IO errors are swallowed when
                    // showErrorMessages is false; otherwise the user is told and the file's folder
                    // is opened. Other exception types propagate.
                    if (showErrorMessages)
                    {
                        System.Windows.Forms.MessageBox.Show($"Fehler beim Speichern, weil Ihnen Schreibrechte fehlen. Tipp: Löschen Sie die Datei '{Speicherpfad}' und geben Sie nach einem Ellemex-Neustart die Zugangsdaten neu ein. \nDetails:\n{e.Message}");
                        System.Diagnostics.Process.Start(new FileInfo(Speicherpfad).Directory.FullName);
                    }
                }
                catch (IOException e)
                {
                    if (showErrorMessages)
                    {
                        System.Windows.Forms.MessageBox.Show($"Fehler beim Speichern. Tipp: Löschen Sie die Datei '{Speicherpfad}' und geben Sie nach einem Ellemex-Neustart die Zugangsdaten neu ein. \nDetails:\n{e.Message}");
                        System.Diagnostics.Process.Start(new FileInfo(Speicherpfad).Directory.FullName);
                    }
                }
            }

            /// <summary>
            /// Checks the data source of the decrypted string against the current and old host
            /// names and IPs.
            /// </summary>
            public bool DatenbankIstGehostetVonEllemexGmbH()
            {
                var builder = new SqlConnectionStringBuilder(VerbindungszeichenFolgeEllemexEntschluesselt);
                return DatenbankIstGehostetVonEllemexGmbH(builder.DataSource);
            }

            /// <summary>
            /// Exact, case-insensitive match only, so a data source with a port or instance suffix
            /// does not count; server must not be null because ToLower is called on it.
            /// </summary>
            public static bool DatenbankIstGehostetVonEllemexGmbH(string server)
            {
                return statischeVariablen.SQLSERVER_NAME.ToLower() == server.ToLower() || statischeVariablen.SQLSERVER_IP.ToLower() == server.ToLower() || statischeVariablen.SQLSERVER_NAME_ALT.ToLower() == server.ToLower() || statischeVariablen.SQLSERVER_IP_ALT.ToLower() == server.ToLower();
            }

            /// <summary>
            /// Rewrites the spaced certificate keyword to the joined form, only in its title-case
            /// and lower-case spellings.
            /// </summary>
            public static string SanitizeSQLConnStringBackwardCompatible(string s)
            {
                return s.Replace("Trust Server Certificate", "TrustServerCertificate").Replace("trust server certificate", "trustservercertificate");
            }
        }
    }
}
