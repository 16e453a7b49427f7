/*
 * Central constants and process-wide settings: manufacturer and program names for settings
 * folders, support contacts, mail and SQL Server endpoints in current and old form, addresses
 * built from shared parts, names of settings, import and desktop files, the settings cipher key
 * and salt, default colours and database versions. Members are const, readonly or plain static;
 * the plain static ones can be reassigned by any code at run time.
 */
using System;
using System.Drawing;

namespace Personaleinsatzplaner
{
    public static class statischeVariablen
    {
        /// <summary>The test database of the MSTest classes; a test run points it at its own server.</summary>
        public static string TestConnString = @"Data Source=(localdb)\MSSQLLocalDB;Initial Catalog=TestEllemex20230922;Integrated Security=True;Connect Timeout=15;Encrypt=False;TrustServerCertificate=False";

        /// <summary>
        /// The old manufacturer name is still searched as a settings folder and as a marker in
        /// settings file names.
        /// </summary>
        public const string PROGRAMM_HERSTELLER_ALT2018 = "Pridatix";
        public const string PROGRAMM_HERSTELLER = "Ellemex";
        public const string PROGRAMM_NAME = "Personaleinsatzplaner";
        /// <summary>
        /// Searched in settings file names to sort matching files first in the chooser.
        /// </summary>
        public const string PROGRAMM_NAME_KURZ = "Ellemex";
        public const string PROGRAMM_FILE_EXT = "pep";
        public const string SUPPORT_MAIL = "office@vendor.example";
        public const string SUPPORT_TEL = "+43 1 234 56 78";
        

        public const string MAILSERVICE_MAILHost = "mail.your-server.de";
        public const int MAILSERVICE_MAILPort = 587;
        public const bool MAILSERVICE_MAILSSL = true;
        public const string MAILSERVICE_MAILDomain = "mail.vendor.example";

        /// <summary>
        /// The old IP and old name still count as vendor-hosted, and the connection check redirects
        /// them to SQLSERVER_NAME.
        /// </summary>
        public const string SQLSERVER_IP_ALT = "203.0.113.10"; //alt, 2023-04-28 müßte ausgetauscht worden sein
        public const string SQLSERVER_NAME_ALT = "db-old.vendor.example";//alt 2023-04-28 müßte ausgetauscht worden sein
        /// <summary>
        /// Connection tightening turns SQLSERVER_IP into SQLSERVER_NAME; the last fallback turns
        /// the name back into the IP.
        /// </summary>
        public const string SQLSERVER_IP = "203.0.113.20";//neu
        public const string SQLSERVER_NAME = "db.vendor.example";
        public const int ConnectionTimeoutDefaultSeconds = 60;


        public const string SoftwareBereitstellungDomain_MainNeu = "vendor.example";
        public const string SoftwareBereitstellungDomain_SubNeu = "www";
        public const string SoftwareBereitstellungDomain_ProtocolNeu = "https";

        /// <summary>
        /// Composed at compile time from the protocol, subdomain and main domain constants, so
        /// changing those changes this address too.
        /// </summary>
        public const string Ellemex2020BereitstellungInstallAndUpdateUrl = SoftwareBereitstellungDomain_ProtocolNeu + "://" + SoftwareBereitstellungDomain_SubNeu + "." + SoftwareBereitstellungDomain_MainNeu + "/Content/Software/WindowsClient/ClickOnce/Personaleinsatzplaner.application";

        public const string IcalUrl = "https://api.vendor.example/Ical/MeinPlan";

        public static string GetIcalUrlMitarbeiterWaehlbar(int maId)
        {
            // Same service as IcalUrl with the employee id put into the query as its plain
            // ToString form.
            return $"https://api.vendor.example/ical/GetPlan?mitarbeiterId={maId}";
        }

        /// <summary>
        /// Built from the same parts with a fixed subdomain instead of
        /// SoftwareBereitstellungDomain_SubNeu.
        /// </summary>
        public const string LoginUrlAnfang = SoftwareBereitstellungDomain_ProtocolNeu + "://" + "app" + "." + SoftwareBereitstellungDomain_MainNeu;

        public const string PROGRAMM_HOMEPAGE = SoftwareBereitstellungDomain_ProtocolNeu + "://" + SoftwareBereitstellungDomain_SubNeu + "." + SoftwareBereitstellungDomain_MainNeu;
        public const string PROGRAMM_HOMEPAGE_SUPPORT = "https://support.vendor.example/?ref=winclient";

        public const string PROGRAMM_HOMEPAGE_SUPPORT_PCVisit = "https://www.vendor.example/support";
        public const string PROGRAMM_HOMEPAGE_SUPPORT_Ellemex2goAleitung = "https://support.vendor.example/2022/02/09/ellemex2go";
        public const string PROGRAMM_HOMEPAGE_SUPPORT_Jahresabschluss = "https://support.vendor.example/2021/01/20/jahresabschluss";

        /// <summary>
        /// so wenig wie möglich verwenden, damit in der Zukunft Service Update nicht nötig sein wird
        /// </summary>
        public static bool SimpleAnonymisierung => false;

        public static Color EllemexColorRotOrange = Color.FromArgb(230, 100, 90);

        /// <summary>
        /// Hours between update checks; decimal, so fractional hours are possible.
        /// </summary>
        public static readonly decimal CHECK_FOR_UPDATE_EVERY_X_HOURS = 6;
        public static TimeSpan CONNECTION_CHECK_INTERVALL = new TimeSpan(0, 1, 0);
        /// <summary>
        /// Bounds of the supported date range; static but not readonly, so they can be reassigned.
        /// </summary>
        public static DateTime SUPPORTED_DATETIME_MAX = new DateTime(2078, 12, 31);
        public static DateTime SUPPORTED_DATETIME_MIN = new DateTime(1900, 01, 01);
        /// <summary>
        /// Prefix and suffix of every settings file name; GetSettingFiles searches by the prefix
        /// alone.
        /// </summary>
        public static readonly string einstellungenKeyString = "Einstellungen";
        public static readonly string einstellungenKeyStringSuffix = ".xml";
        public static readonly string EllemexExeFileName = "Personaleinsatzplaner.exe";
        public static readonly string Wrapper32BitExeFileName = "Wrapper32Bit.exe";
        public static readonly string PCVisitExe = "pcvisit.exe";

        public static string FernwartungUrl = "https://gw56.pcvisit.de/v1/hosted/jumplink?func=download&productrole=guestSetup&gateway=stable-update.pcvisit.de&companyid=YOUR_PCVISIT_COMPANY_ID";
        public static string FernwartungMinVersion = "24.9.4.1348";

        /// <summary>
        /// Import files come in pairs of a .pep file and a batch starter: single run, loop,
        /// invisible loop and GUI loop.
        /// </summary>
        public static readonly string importPepFileName = "EllemexImport.pep";
        public static readonly string importBatchFileName = "EllemexImportStart.bat";

        public static readonly string importPepLoopFileName = "EllemexImportSchleife.pep";
        public static readonly string importBatchLoopFileName = "EllemexImportSchleifeStart.bat";

        public static readonly string importPepLoopInvisibleFileName = "EllemexImportSchleifeUnsichtbar.pep";
        public static readonly string importBatchLoopInvisibleFileName = "EllemexImportSchleifeUnsichtbarStart.bat";

        public static readonly string importPepLoopGuiFileName = "EllemexImportSchleifeGui.pep";
        public static readonly string importBatchLoopGuiFileName = "EllemexImportSchleifeGuiStart.bat";

        /// <summary>
        /// File names for the desktop shortcuts to single views.
        /// </summary>
        public static readonly string zeiterfassungDesktopFileName = "Zeiterfassung.pep";
        public static readonly string teamplanDesktopFileName = "Teamplan.pep";
        public static readonly string wochenplanDesktopFileName = "Wochenplan.pep";
        public static readonly string filialUrlaubsplanDesktopFileName = "Urlaubsplan.pep";

        /// <summary>
        /// Key and salt passed to StringCipher for the settings file's connection string; after
        /// changing them, strings encrypted with the old pair no longer decrypt.
        /// </summary>
        public static readonly string configSchluessel = "CONFIG_KEY_PLACEHOLDER";
        public static readonly string configSchluesselSalt = "CONFIG_SALT_PLACEHOLDER";

        //einzige änderungswünsche mit commit notiz:
        public static bool DBErststart = false;
        public static bool WarnungAnAdminWennImAbgeschlossenenBereich = true;
        public static bool LogToTable = false;

        /// <summary>
        /// Default colours for alarm levels and for deviations such as very high, high, low, very
        /// low, good and bad.
        /// </summary>
        public static readonly System.Drawing.Color DefaultAlarmColor = System.Drawing.Color.Red;
        public static readonly System.Drawing.Color DefaultWarningColor = System.Drawing.Color.Orange;
        public static readonly System.Drawing.Color DefaultNotificationColor = System.Drawing.Color.Yellow;

        public static readonly System.Drawing.Color DefaultVeryHighColor = System.Drawing.Color.Red;
        public static readonly System.Drawing.Color DefaultVeryLowColor = System.Drawing.Color.Blue;
        public static readonly System.Drawing.Color DefaultHighColor = System.Drawing.Color.LightCoral;
        public static readonly System.Drawing.Color DefaultLowColor = System.Drawing.Color.LightBlue;

        public static readonly System.Drawing.Color DefaultGoodColor = System.Drawing.Color.LightGreen;
        public static readonly System.Drawing.Color DefaultBadColor = System.Drawing.Color.LightCoral;

        public const int DATENBANKVERSION_AUSLIEFERUNG = 51;//2019.3.84 2019.3.84 Ev. AUftragEmpfänger => aufzustockenauftraege, +Kunden pk_id => int
        public const int DATENBANKVERSION_ERFORDERLICH = 380; //erforderliche.  wird vor start neu ermittelt. die Vorher angezeigte Fehlermeldung stimmt somit nicht wertirg, etzt > mindversion
        /// <summary>
        /// Returns DATENBANKVERSION_ERFORDERLICH as a property.
        /// </summary>
        public static int BenötigteDatenbankVersion => DATENBANKVERSION_ERFORDERLICH;

        public static string SuperAdminKuerzel = "sa";

        public static class Pfade
        {
            /// <summary>
            /// Subfolder of the temp path for cached print images, created on every read if
            /// missing; the returned path ends with a backslash.
            /// </summary>
            public static string DruckBilderCache
            {
                get
                {
                    string pfad = System.IO.Path.GetTempPath();
                    pfad += @"PepDruckBilderCache\";
                    if (!System.IO.Directory.Exists(pfad))
                    {
                        System.IO.Directory.CreateDirectory(pfad);
                    }

                    return pfad;
                }
            }
        }
    }
}
