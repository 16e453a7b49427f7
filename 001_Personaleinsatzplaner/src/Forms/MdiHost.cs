/*
 * Serves as the main MDI window that every other screen of the application opens in. On load it
 * connects to the database and shows the start screen, then logs the user in. Start parameters
 * then pick one run mode: exit after an automated import, run a timed import loop, open the
 * time-clock terminal, or start normally with the quick-start window or a planning view. The menu
 * stays disabled until login succeeds. Most click handlers first check a permission on
 * Program.BenutzerAktuell and return early if it is missing. They then either show a child form
 * with MdiParent set to this window or call a static action, all working on the shared
 * Program.Stamm and Program.ConfigServer.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System;
using System.IO;
using System.Threading.Tasks;
using Personaleinsatzplaner.Toolsammlung;
using System.ComponentModel;
using System.Deployment.Application;
using static Personaleinsatzplaner.Importer;
using Cliver;
using Message = Cliver.Message;
using System.Linq;
using System.Text.RegularExpressions;
using Tools.Security;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Presentation.Forms;
using Personaleinsatzplaner.Aktionen.Simple;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Aktionen.Schnittstellen;
using Personaleinsatzplaner.Aktionen.Schnittstellen.TagesProfilImport;
using Personaleinsatzplaner.Aktionen.Installationshilfen;
using Personaleinsatzplaner.Druckvorlagen;
using Personaleinsatzplaner.BusinessModell.Updater;
using Tools;
using Personaleinsatzplaner.Presentation.Reports;

namespace Personaleinsatzplaner.Forms
{
    public partial class MdiHost : Form
    {
        /// <summary>
        /// Default parameters for deriving each employee's department shares, fixed once when the
        /// window is built. If the window is built on a 15th at 10:00, Start is the 15th three
        /// months earlier at midnight and Stop is the 14th at midnight. Shares under 5 are ignored.
        /// The handler below passes this same object to the dialog and then reads Start, Stop and
        /// IgnoriereAnteileKleiner from it.
        /// </summary>
        MitarbeiterAbteilungZuordnung parameterabteilungAnteilErrechnen = new MitarbeiterAbteilungZuordnung() { Start = DateTime.Now.AddMonths(-3).Date, Stop = DateTime.Now.AddDays(-1).Date, IgnoriereAnteileKleiner = 5 };

        public MdiHost()
        {
            InitializeComponent();
            // The mail submenu entry shows the name of the mail program that Mailto reports, in
            // place of its designer text.
            anMitarbeiterToolStripMenuItem.Text = Mailto.GetNameMailApp();
            // The status strip starts hidden; nothing in this file shows it again.
            statusStrip.Visible = false;
            // Hides the "Neue Funktionen (Beta)" submenu, so its Test and test-data entries cannot
            // be reached from the menu.
            testfunktionenToolStripMenuItem.Visible = false;
        }

        private void MdiHost_Load(object sender, EventArgs e)
        {

            // In the designer none of the startup work below may run, because it opens dialogs,
            // connects to the database and may end the application.
            if (DesignMode) return;

            // The docked WebBrowser stays invisible and is set up here as the HTML printer; the
            // Urlaubsantrag handler passes it to HtmlPrinter.
            StartHelper.InitHtmlPrinter(webBrowser1);

            Tools.RegistryHelper.TryAddTrustedWebsite("planner-vendor.example", "www", "https");

            // Stays disabled on every failure path below, so no menu handler can run before a user
            // or session exists.
            menuStrip.Enabled = false;

            // With no working database connection nothing else can run, so the error message is
            // shown and the application ends.
            Aktionen.Aktion_DB_VerbindungErstellen verbindungErstellen = new Aktionen.Aktion_DB_VerbindungErstellen(true);
            verbindungErstellen.ausfuehren();
            if (verbindungErstellen.Fehler != null)
            {
                System.Windows.Forms.MessageBox.Show(verbindungErstellen.Fehler.Message + "\nProgramm wird wegen fehlender Datenbankverbindung beendet");
                Application.Exit();
                // Application.Exit does not end this method, so the return keeps the start screen
                // and login from still running.
                return;
            }

            Startscreen startscreen = new Startscreen();

            // Anything but OK from the start screen ends the application in the outer else branch.
            if (System.Windows.Forms.DialogResult.OK == startscreen.ShowDialog())
            {
                //Die folgene Texte haben schon das label "Bevorzugungsfehler:" und "Nicht empfohlene DB-Verbindung:" bevor sie mitgegeben werden
                this.Text = "Ellemex " + StartHelper.GetBetriebssystemInkompatibilitaetWarnung()
                                    + "[" + StartHelper.HinweisZurSicherenDatenbankverbindung() + "] "
                                    + StartHelper.Lizenzhinweis()
                                    + (Program.entwicklungsmodus ? "[D]" : string.Empty);

                // Runs the repair routine only when the start parameters ask for it, before any
                // login.
                if (Program.StartParameter.ReparaturenVornehmen) StartHelper.reparatur();

                // When started for a database update, the run ends right after the start screen,
                // before any login.
                if (Program.StartParameter.InstallDBUpdate)
                {
                    Application.Exit();
                    return;
                }

                // True for unattended runs: exit after login, an import loop with a minute
                // interval, or fixed times. Because of the short-circuit, BOBenutzer.Anmeldung is
                // not called at all in these cases.
                bool zeitgesteuerteAktion = Program.StartParameter.NachErfolgreicherAnmeldungbeenden
                         || Program.StartParameter.ImportSchleifeMinuten > 0
                         || Program.StartParameter.ImportSchleifeUhrzeiten.Count > 0;
                if (zeitgesteuerteAktion || BOBenutzer.Anmeldung())
                {
                    // In exit-after-login mode with no user set, the one personnel administrator
                    // is used. Single throws when there are none or more than one. In the
                    // import-loop modes the user can stay null.
                    if (Program.StartParameter.NachErfolgreicherAnmeldungbeenden && Program.BenutzerAktuell == null)
                    {
                        Program.BenutzerAktuell = Program.Stamm.Benutzer.Values.Single(x => x.IsPersonalverwalter);
                    }
                    // Only reached after a successful login or in an unattended run; from here on
                    // the menu handlers can run.
                    menuStrip.Enabled = true;
                    Program.SitzungAktuell = BOSitzung.aktuelleSitzungGenerierenUndKontaktHalten();
                    // The null-conditional covers the whole chain. With no current user the text
                    // becomes "Benutzer &wechseln ()".
                    this.toolStripMenuItemBenutzerWechseln.Text = "Benutzer &wechseln (" + Program.BenutzerAktuell?.Mitarbeiter.Bezeichnung + ")";
                    if (Program.ConsoleBevorzugtUndAutoImportAktiv && !Program.entwicklungsmodus)
                    {
                        // ermitteln ob Onlineverzeichnis vorhanden ist. d.h. Netzlaufwerk vorhanden und online
                        // nur den Thread starten wenn Netzlaufwerk online

                        if ((zeitgesteuerteAktion && Directory.Exists(Program.ConfigServer.Importordner))
                        || VerifyDirExists(Program.ConfigServer.Importordner, 1000))
                        {
                            //Starten des Import in separaten Thread.
                            Importer.FileImporter.StartGUIDefaultParam();
                        }

                        // Revenue import at startup is skipped when the time-clock module is the
                        // start module, and also when the server setting does not request it.
                        if (Program.StartParameter.StartModul != StartParams.StartModulZeiterfassungString // darf nicht im Pausenraum gestartet werden..
                            && Program.ConfigServer.HiltesImportUmsatzOnProgrammstart)
                        {
                            // Example: if revenues are current up to yesterday, that date is
                            // before today and the import starts. If they are current up to today,
                            // it is skipped unless the run is the exit-after-login kind.
                            if (Program.StartParameter.NachErfolgreicherAnmeldungbeenden // bedeutet bei automatischem Import sowieso ausführen
                                || Program.ConfigServer.UmsaetzeAktuellBis.Date < DateTime.Now.Date)
                            {
                                Importer.DBImporter.StartGUIDefaultParam();
                            }
                        }
                    }

                    // Exactly one run mode follows, checked in this order: exit after login,
                    // import loop, time-clock terminal, normal interactive start.
                    if (Program.StartParameter.NachErfolgreicherAnmeldungbeenden)
                    {
                        Application.Exit();

                    }
                    else
                    if (Program.StartParameter.ImportSchleifeMinuten > 0
                        || Program.StartParameter.ImportSchleifeUhrzeiten.Count > 0)
                    {
                        // The loop runs modally with the minute interval from the start
                        // parameters, which is 0 when only fixed times were given. If the import
                        // folder check fails, the application ends.
                        if (ImportSchleife.GuiCheckImportordnerOk())
                        {
                            ImportSchleife f = new ImportSchleife(Program.StartParameter.ImportSchleifeMinuten);
                            f.ShowDialog();
                        }
                        else
                        {
                            Application.Exit();
                        }
                    }
                    else
                    if (Program.StartParameter.StartModul == StartParams.StartModulZeiterfassungString)
                    {
                        // Start module time-clock: the terminal opens instead of the normal main
                        // window contents.
                        StartHelper.StartZeiterfassungsTerminal();
                    }
                    else
                    {


                        // A group without main-application login is let through only for an active
                        // super administrator. Any other user gets the message and the application
                        // ends.
                        if (!Program.BenutzerAktuell.BenutzerGruppe.HauptanwendungLoginErlaubt)
                        {
                            if (!Program.BenutzerAktuell.IsSuperAdministrator  || !Program.BenutzerAktuell.Mitarbeiter.Aktiv)
                            {
                                System.Windows.Forms.MessageBox.Show("In Ihrer Benutzergruppe fehlt die Berechtigung 'Hauptanwendung starten'");
                                Application.Exit();
                                return;
                            }
                        }

                        // This catches inactive users in groups that do allow login. Super
                        // administrators pass even when inactive.
                        if (!Program.BenutzerAktuell.Mitarbeiter.Aktiv && !Program.BenutzerAktuell.IsSuperAdministrator)
                        {
                            System.Windows.Forms.MessageBox.Show("Nur Mitarbeiter, die laut Stammdaten 'Aktiv' sind, können die Hauptanwendung starten");
                            Application.Exit();
                            return;
                        }



                        // A go-to date later than the supported minimum, or a view mode in the
                        // start parameters, opens planning directly. Otherwise the quick-start
                        // window opens and the break correction runs on the master data.
                        if (Program.StartParameter.GoToDatumStart > statischeVariablen.SUPPORTED_DATETIME_MIN
                            || !string.IsNullOrEmpty(Program.StartParameter.GoToAnsichtModus))
                        {
                            StartHelper.OpenEinsatzplanung_Startparameter(this);
                        }
                        else
                        {
                            Schnellstart schnellstart = new Schnellstart() { MdiParent = this };
                            schnellstart.Show();

                            FixesNachUpdate.PausenUmstellungKorrektur(Program.Stamm);
                        }

                    }
                }
                else
                {
                    // Login failed or was cancelled: the application ends.
                    Application.Exit();
                }


            }
            else
            {
                // Start screen not confirmed with OK: the application ends.
                Application.Exit();
            }
        }



        /// <summary>
        /// Checks a directory with a time limit in milliseconds, so an unreachable network drive
        /// cannot freeze startup. Null or empty paths give false at once. The check runs in a
        /// separate task. Wait returns false if it has not finished in time, and the method then
        /// answers false while the task keeps running. Example: a drive that hangs for 30 s gives
        /// false after 1000 ms.
        /// </summary>
        private static bool VerifyDirExists(string dirPath, int timeout)
        {
            if (string.IsNullOrEmpty(dirPath)) return false;

            Task<bool> task = new Task<bool>(() =>
            {

                DirectoryInfo di = new DirectoryInfo(dirPath);
                return di.Exists;
            });

            // liefert false wenn Pfad nicht vorhanden.
            task.Start();

            return task.Wait(timeout) ? task.Result : false;
        }






        //---------------------------------------------------


        #region MenueWindow's

        private void CascadeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each of these handlers passes one MdiLayout value to LayoutMdi, which arranges only
            // the MDI children of this window.
            LayoutMdi(System.Windows.Forms.MdiLayout.Cascade);
        }

        private void TileVerticleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayoutMdi(System.Windows.Forms.MdiLayout.TileVertical);
        }

        private void TileHorizontalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayoutMdi(System.Windows.Forms.MdiLayout.TileHorizontal);
        }

        private void ArrangeIconsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayoutMdi(System.Windows.Forms.MdiLayout.ArrangeIcons);
        }


        private void CloseAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passing false closes every other open form without asking, including windows that
            // are not MDI children.
            CloseAllChildrenAndOtherOpenFormsExceptHost(false);
        }
        #endregion

        /// <summary>
        /// Copies Application.OpenForms into a new list. Callers can then close forms while
        /// looping, even though closing removes them from that collection.
        /// </summary>
        public static List<Form> GetOpenForms()
        {
            List<Form> forms = new List<Form>();

            foreach (Form f in Application.OpenForms)
                forms.Add(f);

            return forms;
        }

        /// <summary>
        /// Alle Fenster schließen.
        /// Das Hauptfenster wird nicht geschlossen.
        /// </summary>
        public bool CloseAllChildrenAndOtherOpenFormsExceptHost(bool askUserFirst)
        {
            // close all children
            Form[] formsExceptHost = GetOpenForms().Where(x => x != this).ToArray();
            // Returns false only when the user is asked and declines. It returns true when there
            // is nothing to close, and also after Close was called on each form, whether or not a
            // form cancelled its closing.
            if (formsExceptHost.Count() > 0)
            {
                if (askUserFirst)
                {
                    // The question lists the title of each form that would be closed, one per
                    // indented line.
                    if (!Message.YesNo("Bitte schließen Sie alle anderen Fenster um fortfahren zu können. Wollen Sie die anderen Fenster jetzt schließen?\n  " + string.Join("\n  ", formsExceptHost.Select(x => x.Text).ToArray())))
                        return false;
                }
                foreach (Form f in formsExceptHost)
                {
                    f.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Schließt alle offenen Fenster inkl. dem Hauptfenster
        /// und startet die Anwendung neu. 
        /// </summary>
        private void toolStripMenuItemBenutzerWechseln_Click(object sender, EventArgs e)
        {
            BenutzerWechseln();
        }

        /// <summary>
        /// Closes the main window, then starts the same executable again with an argument telling
        /// the new process not to log in automatically.
        /// </summary>
        public static void BenutzerWechseln()
        {
            Program.Hauptfenster.Close();

            System.Diagnostics.Process.Start(Application.ExecutablePath, "AutomatischeAnmeldungDeaktiviert");
        }




        public void toolStripMenuItemPersonaleinsatz_Click(object sender, EventArgs e)
        {
            // Opens planning for the current planner with the default settings. There is no
            // permission check here.
            Einsatzplanung.OpenEinsatzplanung_AktuellerEinsatzplaner_Default();
        }

        public void toolStripMenuItemUrlaubsplanung_Click(object sender, EventArgs e)
        {
            // IsBerechtigt with a form type and an action text decides access. On false the
            // handler simply returns; any message comes from IsBerechtigt itself. Many handlers
            // below follow this pattern.
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(Tageseinteilungen), "Monatsplanung öffnen"))
            {
                return;
            }

            Tageseinteilungen ut = new Tageseinteilungen();
            // The form becomes a non-modal MDI child, so it also appears in the window list of the
            // Fenster menu.
            ut.MdiParent = this;
            ut.Show();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutPersonaleinsatzplaner.anzeigen();
        }

        public void toolStripMenuItemAuswertungen_Click(object sender, EventArgs e)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(Auswertung), "Auswertungen öffnen"))
            {
                return;
            }

            Auswertung auswertungsformular = new Auswertung();
            auswertungsformular.MdiParent = this;
            auswertungsformular.Show();
        }

        private void indexToolStripMenuItem_Click(object sender, EventArgs e)
        {
            user_hilfeAnzeigen();
        }

        private void ExitToolsStripMenuItem_Click(object sender, EventArgs e)
        {
            //App beenden
            Program.Hauptfenster.Close();
        }


        private void MDIParentHauptfenster_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only writes to the log and never sets e.Cancel, so closing always goes ahead.
            Logger.writeToLogfile("Anwendung wird beendet");
        }


        public void user_hilfeAnzeigen()
        {
            // Process.Start with a web address opens it in the default browser. A Win32Exception,
            // for example when no browser is registered, becomes a message; any other exception
            // propagates.
            try
            {

                System.Diagnostics.Process.Start("https://help.planner-vendor.example/?ref=winclient");

            }
            catch (Win32Exception)
            {
                System.Windows.Forms.MessageBox.Show("Die Website " + "https://www.planner-vendor.example" + " konnte nicht geöffnet werden. Vermutlich weil kein Standardbrowser eingerichtet ist.");
            }
        }




        private void sitzungenMonitorToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(SitzungenMonitor), "Sitzungsmonitor öffnen"))
            {
                return;
            }

            SitzungenMonitor s = new SitzungenMonitor();
            s.MdiParent = this;
            s.Show();

        }

        public void anzeigenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(Stammdatenverwaltung), "Stammdaten öffnen"))
            {
                return;
            }

            // The master data window works on the shared Program.Stamm.
            Stammdatenverwaltung sa = new Stammdatenverwaltung(Program.Stamm);
            sa.MdiParent = this;
            sa.Show();




        }


        private void umsaetzeImportierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The interactive start of the wawi revenue import; at startup the same importer runs
            // through StartGUIDefaultParam.
            DBImporter.StartGUI();
        }


        private void monatsuebertragToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Here the check uses a permission type rather than a form type.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen, "Stundenübertrag öffnen"))
            {
                return;
            }

            StundenuebertragNeu s = new StundenuebertragNeu();
            s.MdiParent = this;
            s.Show();
        }

        private void SupportAnfrageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The screenshot is taken before the dialog opens, so it shows the screen as it was
            // when the menu entry was clicked.
            var form = new SupportKontakt(Tools.Screen.Capture.CaptureFullScreen());
            form.ShowDialog();
        }

        private void einstellungenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ConfigServer.GUIEditieren(sender, e);
        }


        public void AufraeumenUndFehlerFindenToolStripMenuItem_Click(object sender, EventArgs ev)
        {
            // Opening the plausibility check needs the right to change assignments of one's own
            // employees.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungEigeneMitarbeiterAendern,
                                                     "Plausbilitätsprüfung öffnen"))
            {
                return;
            }

            Plausibilitaetspruefung s = new Plausibilitaetspruefung();
            s.MdiParent = this;
            s.Show();
        }


        private void normalstundenverteilungAusUmsatzAblteitenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BONormalstunden.normalstundenverteilung();
        }

        private void datenbankSichernToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DatenbankSicherung.GuiBackupErstellen();
        }

        private void datenbankWiederherstellenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DatenbankSicherung.GuiWiederherstellung();
        }

        public void stundenblattToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the default timesheet period and the current user's own employee record.
            Personaleinsatzplaner.Parameter.VonBis datumVonBis = Einsatzplanung.GetStundenblattZeitraumDefault();
            Einsatzplanung.OpenFormAndNavigateToStundenblatt(
                 Program.BenutzerAktuell.Mitarbeiter,
                 datumVonBis.Startdatum,
                 datumVonBis.Stopdatum);
        }




        private void normalstundenvereinbahrungenToolStripMenuItem_Click(object sender, EventArgs e)
        {

            BONormalstunden.normalstundenStapelVereinbarungen();
        }

        private void normalstundenStapelAktualisierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Access is checked against the batch-update form type before the window opens.
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(MitarbeiterNSLStapelupdate),
                                                     "Arbeitsvereinbarungen Stapelaktualisieren"))
            {
                return;
            }

            MitarbeiterNSLStapelupdate m = new MitarbeiterNSLStapelupdate();
            m.MdiParent = this;
            m.Show();

        }

        private void datenbanktabelleSichernToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(Export), "Datentabelle exportieren"))
            {
                return;
            }

            Export f = new Export();
            f.MdiParent = this;
            f.Show();
        }

        private void datenbanktabelleImportierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Importing a table changes data, so it needs the master data change right rather than
            // a form permission.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Datentabelle importieren"))
            {
                return;
            }

            // Only files named importg_*.csv are offered, starting in the configured import
            // folder; the import runs only when the dialog is confirmed.
            OpenFileDialog dialog = new OpenFileDialog { Filter = "CSV (importg_*.csv)|importg_*.csv", InitialDirectory = Program.ConfigServer.Importordner };
            if (dialog.ShowDialog() == DialogResult.OK)
                CsvImport.ImportGenerischCsv(dialog.FileName, Program.Stamm, false);
        }

        private void aktuellesFensterBefreienToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Turns the active MDI child into a free top-level window; with no active child
            // nothing happens.
            Form f = this.ActiveMdiChild;

            if (f != null)
            {

                // Mono leaves the handlers of the child's MDI window manager on the form's events, and they throw
                // once it has no MDI parent (when it is shown, moved, resized, renamed or closed): they are removed.
                if (AllUserSettings.IstMono)
                {
                    // Mono keeps the child's merged menu items, and for a maximized child its window buttons and
                    // name in the main window, once it has left: the child is restored and the merge reverted first.
                    f.WindowState = FormWindowState.Normal;
                    ToolStripManager.RevertMerge(MainMenuStrip);
                    // Reads the protected Events list of the child through reflection, because the
                    // window manager's handlers cannot be reached otherwise.
                    var ereignisse = (EventHandlerList)typeof(Component).GetProperty("Events", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(f);
                    // Walks the static event keys of Control and Form, meaning fields whose names
                    // end in "Event". From each key it removes only handlers whose target type is
                    // named MdiWindowManager. Keys without handlers yield an empty list through
                    // the ?? fallback.
                    foreach (object schluessel in typeof(Control).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Concat(typeof(Form).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)).Where(x => x.Name.EndsWith("Event")).Select(x => x.GetValue(null)))
                        foreach (Delegate handler in ereignisse[schluessel]?.GetInvocationList().Where(x => x.Target?.GetType().Name == "MdiWindowManager") ?? Enumerable.Empty<Delegate>())
                            ereignisse.RemoveHandler(schluessel, handler);
                }
                // Clearing MdiParent takes the child out of this window's MDI client and leaves it
                // as an independent window.
                f.MdiParent = null;

                // A detached window has no host menu to merge into, so its own menu strip is shown
                // again if it was hidden.
                if (f.MainMenuStrip != null)
                    if (!f.MainMenuStrip.Visible)
                        f.MainMenuStrip.Visible = true;
            }


        }

        private void iEEinrichtenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IEDruckeinstellungen.SetPrinterSettingsGUI();
        }

        private void importordnerAbarbeitenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Importer.FileImporter.StartGUI();
        }

        private void rückgängigToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Undo and redo both work on the one shared history in Program.AktionenHistory.
            Aktion.letzteErfolgreicheAktionRueckgaengig(Program.AktionenHistory);
        }

        private void wiederholenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Aktion.letzteOffeneAktionWiederholen(Program.AktionenHistory);
        }
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            IstStundenleistung.istStundenleistungenErrechnen();
        }

        private void schnellstartfensteroeffnenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new quick-start window is opened each time, even if one is already open.
            Schnellstart f = new Schnellstart();
            f.MdiParent = this;
            f.Show();
        }

        private void maAbteilungAufteilungAbleitenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Needs the master data change right before the period dialog appears.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Abteilungsanteile neu berechnen"))
            {
                return;
            }

            // A null result means the dialog was cancelled, and nothing is computed.
            if (AktionParameters.ShowDialog(this.parameterabteilungAnteilErrechnen, "Ma-Abteilung-Aufteilung-Ist übernehmen", "Geben Sie den auszuwertenden Zeitraum ein") == null)
                return;

            BOMitarbeiter.abteilungAnteilErrechnen(this.parameterabteilungAnteilErrechnen.Start,
                this.parameterabteilungAnteilErrechnen.Stop,
                this.parameterabteilungAnteilErrechnen.IgnoriereAnteileKleiner,
                true);

        }

        private void unterschriftenlisteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportMitarbeiterListe.Start();
        }

        private void organigrammToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both organization chart exports only need the right to view master data, not to
            // change it.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenEinsehen, "Organigramm generieren"))
            {
                return;
            }
            Personaleinsatzplaner.Aktionen.Schnittstellen.ExportMitarbeiterOrganigrammToHtml.exportHierarchy(Program.Stamm);
        }

        private void organigrammMindMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenEinsehen, "Organigramm generieren"))
            {
                return;
            }
            ExportMitarbeiterToFreemind.exportFreemindHierarchy(Program.Stamm);
        }

        private void geburtstagskalenderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportGeburtstagskalender.Start();
        }

        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only asks for the support password, with a message that the test needs support staff
            // present.
            dialogAnmelden.CheckSupportPWOK("Test darf nur in Begleitung von Ellemex Supporter durchgeführt werden. Bitte an Hotline wenden.");
        }

        private void abteilungsumsatzplanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UmsatzPlanMonatAbteilung.Start();
        }

        private void kostenstellenumlageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Kostenstellenumlage.AuswertungKostenstellenumlage();
        }

        private void ableichZeitstempelPlanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The schedule versus time-stamp comparison needs the right to change one's own
            // assignments.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungEigenAendern,
                                         "Zeitabgleich durchführen"))
            {
                return;
            }

            SollIstZeitVergleich s = new SollIstZeitVergleich();
            s.MdiParent = this;
            s.Show();
        }

        private void maKostenJahrStapelErfassenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MaJahresKostenStapelUpdaten.GuiLoad();
        }

        private void zeiterfassungVereinbarungToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZeiterfassungVereinbarung.GenerateVereinbarung();
        }

        private void stempelzeitenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Einteilungsexport.StartExport();
        }

        private void tsmi_zeitfassungToDesktop_Click(object sender, EventArgs e)
        {
            ProgrammVerknuepfungen.ZeiterfassungAufDesktopGUI();

        }

        private void importverknüpfungImportordnerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProgrammVerknuepfungen.CreateImportBatchfilesIfNotExistingGUI();
        }

        private void budgetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The annual planning form is checked by its type, like the other form-opening
            // handlers.
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(Feinplanung), "Jahresplanung öffnen"))
            {
                return;
            }

            Feinplanung s = new Feinplanung();
            s.MdiParent = this;
            s.Show();
        }

        private void urlaubsplanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UrlaubsPlanAushang.Generate();
        }

        private void pendlerpauschalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportPendlerPauschale.GenerateReport();
        }

        private void austritteAnalysierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportAustrittanalyse.GenerateReport();
        }

        private void wochenrückblickToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportWochenRueckblick.GUIRun();
        }

        private void prämienlisteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Praemienberechnung.GenerateReport();
        }

        private void mitarbeiterImStapelAnlegenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MitarbeiterStapelanlegen.MitarbeiterStapelgenerieren();
        }

        private void sQLProtokollExportierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CustomSQLQueryGUI.Start();
        }

        private void stundenInAndereAbteilungUmbuchenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StundenUmbuchenAktion.StundenUmbuchenStart();
        }



        private void stundenbudgetCheckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportStundenbudgetCheck.GenerateReport();

        }

        private void testdatenAnlegenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TestData.CreatTestData(Program.Stamm);
        }

        private void superlangeWochenendenPlanenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This action is an instance with its own Start method, unlike the static actions
            // around it.
            SuperLangeWochenende sup = new SuperLangeWochenende();
            sup.Start();
        }

        /// <summary>
        /// This menu carries the MDI window list (MdiWindowListItem). Deactivating and reactivating
        /// the active child before the drop-down opens leaves the same child active. With no active
        /// child, or under Mono (its MdiClient takes no null), nothing happens.
        /// </summary>
        private void toolStripMenuItemDateiFenster_DropDownOpening(object sender, EventArgs e)
        {
            if (this.ActiveMdiChild != null && !AllUserSettings.IstMono)
            {
                // The child must be kept here, because ActiveMdiChild is null after the first
                // ActivateMdiChild call.
                Form aktivesElternKind = this.ActiveMdiChild;
                this.ActivateMdiChild(null);
                this.ActivateMdiChild(aktivesElternKind);
            }
        }

        private void urlaubsantragToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Prints the leave request form whose address comes from the server settings, using
            // the hidden browser of the main window.
            new HtmlPrinter(Program.ConfigServer.FormularUrlaubsantrag
               , Program.Hauptfenster.webBrowser1
               , true
               , 0).run();

        }

        private void überstundenberechnungToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UeberstundenErmittlung.GUIShowBerechnung();
        }

        private void importStammdatenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Importer.StammdatenFromDbs();
        }

        private void abteilungsumsatzverlaufToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TagesbesucherprofilImportExport.GUIAbteilungsumsatzverlaufImportieren();
        }

        private void einsatzplanungTagesverlaufCheckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportStundenverteilungPlanarbeitszeit.GUIShowReport();
        }

        private void jahresabschlussAliquoteRestsaldenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BilanzJahresabschluss.ShowGUI();
        }

        private void dezemberToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            DiverseAuswertungen.AchterDezemberMitarbeiterliste();
        }

        private void anMitarbeiterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Mailto.GUIShow();
        }

        private void umstellungUrlaubStundenTageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both the master data change right and the settings change right are needed;
            // whichever is missing first ends the handler.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern,
                                              "Urlaubsanspruch von Stunden auf Tage umstellen"))
            {
                return;
            }

            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinstellungenAendern,
                                              "Urlaubsanspruch von Stunden auf Tage umstellen"))
            {
                return;
            }

            // After both rights, the support password must also be entered. The form is parented
            // to Program.Hauptfenster rather than to this.
            if (dialogAnmelden.CheckSupportPWOK("Umstellung Urlaub von Stunden auf Tage darf nur in Begleitung von Ellemex Supporter durchgeführt werden. Bitte an Hotline wenden."))
            {
                UmwandlungUrlaubStundenInTage form = new UmwandlungUrlaubStundenInTage();
                form.MdiParent = Program.Hauptfenster;
                form.Show();
            }
        }

        private void ueZTeilzeit3MonateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AT_Teilzeit3MonatDurchrechnungsZuschlag.ShowGUI();
        }

        private void alteZeiterfassungLoeschenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The employees are chosen first; null means the dialog was cancelled, and the support
            // password is then never asked for.
            ParamMitarbeiterMultiple mitarbeitermulti = AktionParameters.ShowDialog(new ParamMitarbeiterMultiple(), "Zeiterfassung löschen", "Zeiterfassung bin inkl. letztem Stundenübertrags-Datum löschen") as ParamMitarbeiterMultiple;
            if (mitarbeitermulti == null)
            {
                return;
            }

            // Deletion runs only for the chosen employees, and only after the support password was
            // accepted.
            if (dialogAnmelden.CheckSupportPWOK("Löschen von großen Datenmengen zu Sicherheit in Begleitung von Ellemex Supporter durchführen. Bitte an Hotline wenden."))
            {
                AlteZeiterfassungenLoeschen.ZeiterfassungUndZeitempelLoeschen(mitarbeitermulti.Mitarbeiter);
            }


        }

        private void kurzarbeitHelferToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The short-time work and surcharge helpers both need the right to view sensitive
            // evaluations.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSensibelEinsehen,
                                                      "Kurzarbeit Helfer"))
            {
                return;
            }

            KurzarbeitHelfer.GuiRun();
        }

        private void zuschlagHelferToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSensibelEinsehen,
                                                      "Zuschlag Helfer"))
            {
                return;
            }

            ZuschlaegeHelfer.GuiRun();
        }

        private void stundenübertragZurücksetzenToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Resetting hour balances has no permission check here, only the support password.
            if (dialogAnmelden.CheckSupportPWOK("Zurücksetzen von großen Datenmengen zu Sicherheit in Begleitung von Ellemex Supporter durchführen. Bitte an Hotline wenden."))
            {
                BOUebertrag.GUIStundenstaendeZuerucksetzen();
            }
        }

        private void importHochgeladeneDatenInWarteschlangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Processes the queue of uploaded time stamps through the same ImportStammdaten path
            // used for other imports.
            Importer.ImportStammdaten(new UploadedZeitstempel(Program.Stamm));
        }

        private void tageInAbteilungZählenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportHomeOffice.GenerateReport();
        }

        private void importSchleifeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the startup loop, this one is always started with 720 minutes, meaning one
            // run every twelve hours, once the import folder check passes.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Import Schleife"))
            {
                return;
            }
            if (ImportSchleife.GuiCheckImportordnerOk())
            {
                ImportSchleife f = new ImportSchleife(720);
                f.ShowDialog();
            }
        }

        private void passwortAendernToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Always changes the password of the logged-in user, never of another user.
            PasswortAendern.GUIPasswortAendern(Program.BenutzerAktuell);

        }
        private void stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Moving assignments to another employee needs the master data change right.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern,
                                     "Umbuchen"))
            {
                return;
            }

            MitarbeiterEinteilungenUmbuchen.GuiStart();
        }

        private void pKUVorschauBetaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UmsatzMitarbeiterVorschauPlanCheck.Gui();
        }

        private void fernwartungStartenpcvisitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Fehlerbericht.OpenPCVisitOrDownloadPage();
        }

        private void teamplanDesktopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProgrammVerknuepfungen.TeamplanAufDesktopGUI();
        }



        private void fotosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BOMitarbeiterFoto.GuiAlleExportieren();
        }

        private void krankmeldungToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BOEinteilungMitarbeiterTag.KrankmeldungMachen();
        }

        private void mitarbeiterStundenUrlaubskontoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Personaleinsatzplaner.Presentation.Forms.TabellenBearbeitung.StartGui();
        }



        private void urlaubsantragToolStripMenuItem2_Click(object sender, EventArgs e)
        {

            // This right comes from a flag on the user group, not from IsBerechtigt, so the error
            // message is shown here.
            if (!Program.BenutzerAktuell.BenutzerGruppe.FreizeitantragErlaubt)
            {
                Cliver.Message.Error("Keine Berechtigung für Freizeitanträge");
                return;
            }


            // Opens the leave plan at the current user's own employee record.
            Tageseinteilungen.OpenFormAndNavigateToMitarbeiterUrlaubsplan(Program.BenutzerAktuell.Mitarbeiter,
                false);
        }

        private void tagesUmsatzverlaufToolStripMenuItem_Prohandel_Click(object sender, EventArgs e)
        {
            // The check is written as a positive condition, but it works like the early returns
            // above: without the right nothing is imported.
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern,
                        "Import"))
            {
                TagesprofilJeAbteilungAusProhandel.ImportFromCsvProhandelHalbstundentaktUmsatzDatei();
            }



        }

        private void tagesumsatzverlaufToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern,
                        "Import"))
            {
                TagesprofilAusAdvarics.ImportFromAdvarics();
            }

        }

        private void wochenplanDesktopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Personaleinsatzplaner.Aktionen.Installationshilfen.ProgrammVerknuepfungen.WochenplanAufDesktopGUI();
        }

        private void urlaubsplanDesktopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Personaleinsatzplaner.Aktionen.Installationshilfen.ProgrammVerknuepfungen.UrlaubsplanAufDesktopGUI();
        }

        private void urlaubsübersichtToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The vacation report only needs the right for non-sensitive evaluations.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungUnsensibelEinsehen,
                                     "Urlaubsbericht"))
            {
                return;
            }
            Personaleinsatzplaner.Berechnungen.UrlaubsberichtJeMitarbeiter.GuiStartMitarbeiterUrlaubsbericht();
        }

        private void alteDatenLöschenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Personaleinsatzplaner.Aktionen.AlteDatenLoeschen.GuiStart();
        }

        private void microsoftBookingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Imports the tab-separated booking export into the shared master data.
            Personaleinsatzplaner.Aktionen.Schnittstellen.MicrosoftBookingsTSVImport.GuiStart(Program.Stamm);
        }
    }
}
