using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Toolsammlung;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Start of the desktop program: reads the start parameters, opens the main window and holds
    /// what the whole program shares (data centre, signed-in user, settings, action history).
    /// </summary>
    public static class Program
    {
        private static DatenZentrum stamm;
        private static string sqlConnString;

        public static StartParams StartParameter { get; private set; } = new StartParams();
        public static MdiHost Hauptfenster { get; private set; }
        public static BOEinstellungen ConfigServer { get; set; }
        public static BOBenutzer BenutzerAktuell { get; set; }
        public static BOSitzung SitzungAktuell { get; set; }
        public static DateTime SitzungStartZeit { get; } = DateTime.Now;
        public static List<Aktion> AktionenHistory { get; } = new List<Aktion>();
        public static Properties.Settings ConfigLocal => Properties.Settings.Default;
        public static Process CurrentProcess => Process.GetCurrentProcess();
        public static bool DesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        public static bool entwicklungsmodus => Debugger.IsAttached;
        public static bool WinformOrConsoleMode => true;

        /// <summary>Unattended start (run once or import loop): the automatic imports run after the start.</summary>
        public static bool ConsoleBevorzugtUndAutoImportAktiv =>
            StartParameter.NachErfolgreicherAnmeldungbeenden || StartParameter.ImportSchleifeMinuten > 0 || StartParameter.ImportSchleifeUhrzeiten.Count > 0;

        /// <summary>The connection string from the settings file, asked for once.</summary>
        public static string SqlConnString => sqlConnString ??= AllUserSettings.GuiGetConnString();

        public static DatenZentrum Stamm => stamm ??= new DatenZentrum(SqlConnString);
        public static bool StammIsNull => stamm == null;

        public static void RegisterAktion(Aktion aktion) => AktionenHistory.Add(aktion);

        /// <summary>Starts the program again through the 32 bit wrapper and ends this one.</summary>
        public static void StartEllemexIn32bitMode()
        {
            string wrapper = Path.Combine(Path.GetDirectoryName(CurrentProcess.MainModule.FileName), statischeVariablen.Wrapper32BitExeFileName);
            Process.Start(wrapper, string.Join(" ", StartParameter.origArgs ?? new string[0]) + " " + StartParams.Start32BitVersionString);
            Application.Exit();
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            StartParameter.einlesen(args);
            // A fault in a window goes to the error report, with a screenshot to send along.
            Application.ThreadException += (s, e) => new Fehlerbericht(e.Exception, Tools.Screen.Capture.CaptureFullScreen()).ShowDialog();
            Hauptfenster = new MdiHost();
            try
            {
                Application.Run(Hauptfenster);
            }
            catch (ObjectDisposedException) when (Hauptfenster.IsDisposed)
            {
                // Mono: Application.Exit in MdiHost_Load (no connection, sign-in cancelled, ...) has
                // disposed the window before Run shows it; the program ends as intended.
            }
        }
    }
}
