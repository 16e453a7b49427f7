/*
 * Static helpers that build status texts about the database connection and the operating system,
 * stop an expired offline demo, and open either the time-recording terminal or the planning window
 * preset from the start parameters. Most read shared state from Program. That means Program.Stamm,
 * and for the two opening methods also Program.StartParameter and the current user, must be set
 * before they run.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Forms;

namespace Personaleinsatzplaner.Toolsammlung
{
    class StartHelper
    {
        internal static string Lizenzhinweis()
        {
            return string.Empty;
        }
	
		/// <summary>
		/// Builds a one-line status text from the connection string. It names the database and
		/// server and whether Encrypt is set. Only when encrypted does it add whether the server
		/// certificate is validated (TrustServerCertificate false) or accepted unchecked (true).
		/// </summary>
		internal static string HinweisZurSicherenDatenbankverbindung()
		{
			var connStrBuilder=new SqlConnectionStringBuilder(Program.Stamm.SqlConnString);
			var verbindungDatenbankAufServerIstVerschluesselt = "Verbindung zu " + Program.Stamm.DBName + " auf " + connStrBuilder.DataSource + " ist " + (connStrBuilder.Encrypt ? string.Empty : "nicht") + " verschlüsselt";
			if (connStrBuilder.Encrypt)
	        {
				if (!connStrBuilder.TrustServerCertificate)
				{
					verbindungDatenbankAufServerIstVerschluesselt += " und laut Zertifikat vertrauenswürdig";
				}
				else
				{
					verbindungDatenbankAufServerIstVerschluesselt += " aber das Server-Zertifikat nicht unbedingt vertrauenswürdig";
				}
			}

			return verbindungDatenbankAufServerIstVerschluesselt;
		}

        internal static void CheckBetriebssystemUpToDate()
        {
            string betriebssystemInkompatibilitaetsString = GetBetriebssystemInkompatibilitaetWarnung();
            if (!string.IsNullOrEmpty(betriebssystemInkompatibilitaetsString))
            {
                // The warning text carries pipe markers; they are stripped before it goes into the
                // message box.
                MessageBox.Show(betriebssystemInkompatibilitaetsString.Replace("|", ""), "Betriebssystem veraltet", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the warning for OS major versions up to 5 and an empty string for 6 and above.
        /// CheckBetriebssystemUpToDate treats the empty string as no warning.
        /// </summary>
        public static string GetBetriebssystemInkompatibilitaetWarnung()
        {
            return Environment.OSVersion.Version.Major<=5?
                    "| Achtung, veraltetes Betriebssystem! Bitte aktualisieren, um Kompatibilität mit bevorstehenden Ellemex-Updates herzustellen. | " : 
                    string.Empty;
        }

        /// <summary>
        /// Resolves the branch IDs from the gotofiliale start parameter. Unknown or non-numeric IDs
        /// throw inside the converter, and that error is shown and the application is asked to
        /// exit.
        /// </summary>
        internal static void StartZeiterfassungsTerminal()
        {
            List<BOFiliale> terminalFilialenListe = null; ;
            try
            {
                terminalFilialenListe = StringListConverter.ConvertToFilialeListe(Program.StartParameter.GoToFilialen);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Fehlerhafte Startparameter");
                Application.Exit();
            }


            // Only users whose group allows time recording get the terminal. With no branches
            // given, the branch of the user's own department is used, e.g. no gotofiliale
            // parameter gives a one-element list.
            if (Program.BenutzerAktuell.BenutzerGruppe.ZeiterfassungStartenErlaubt)
            {
                if (terminalFilialenListe == null || terminalFilialenListe.Count == 0)
                {
                    terminalFilialenListe = new List<BOFiliale>() { Program.BenutzerAktuell.Mitarbeiter.Abteilung.Filiale };
                }
                Zeiterfassung.ShowZeiterfassungHideMdiHost(terminalFilialenListe);
            }
        }

        /// <summary>
        /// Compares whole days. On the given date itself the program still runs; from the following
        /// day the message appears and exit is requested.
        /// </summary>
        internal static void CheckOfflineDemoBegrenzung(DateTime blockEllemexAfterThisDate)
        {
            if (DateTime.Today > blockEllemexAfterThisDate)
            {
                MessageBox.Show("Testzeit ist abgelaufen");
                Application.Exit();
            }
        }

        internal static void InitHtmlPrinter(WebBrowser webBrowser1)
        {
            try
            {
                webBrowser1.ShowPrintPreviewDialog();
            }
            catch (NotImplementedException)
            {
                // Mono's WebBrowser has no print preview; the print window shows the pages there.
            }
        }

        internal static void reparatur()
        {
        }

        internal static void OpenEinsatzplanung_Startparameter(Form pParent)
        {
            // Opens the planning window only for users permitted on that form type. It is shown as
            // an MDI child before the parameters are applied, so a failure below leaves it open
            // without the preset.
            if (Program.BenutzerAktuell.IsBerechtigt(typeof(Einsatzplanung)))
            {
                var frmEinsatzplanung =
                    new Einsatzplanung(Program.Stamm) { MdiParent = pParent };
                frmEinsatzplanung.Show();
                try
                {
                    // The minimum date marks that no gotodatumstart was passed. Start and stop are
                    // then both set to today, replacing any given stop date, and the change is
                    // written back into Program.StartParameter.
                    if (Program.StartParameter.GoToDatumStart == statischeVariablen.SUPPORTED_DATETIME_MIN)
                    {
                        Program.StartParameter.GoToDatumStart = DateTime.Now.Date;
                        Program.StartParameter.GoToDatumStop = DateTime.Now.Date;
                    }
                    // A view mode name without a match yields null through FirstOrDefault. An
                    // unknown ID in any of the three lists throws from StringListConverter and
                    // ends in the message below.
                    frmEinsatzplanung.controllTagUndFilialeAuswahlMitExplorer1.SetAuswahl(
                        Program.Stamm.Plantoolansichtmodi.get(
                            new FilterByNameFirst<BOPlanansichtmodus>(Program.StartParameter.GoToAnsichtModus)).Values.
                            FirstOrDefault(),
                        StringListConverter.ConvertToFilialeListe(Program.StartParameter.GoToFilialen),
                        StringListConverter.ConvertToAbteilungListe(Program.StartParameter.GoToAbteilungen),
                        StringListConverter.ConvertToMitarbeiterListe(Program.StartParameter.GoToMitarbeiter),
                        Program.StartParameter.GoToDatumStart,
                        Program.StartParameter.GoToDatumStop, true, Program.Stamm);
                }
                catch (Exception e)
                {
                    MessageBox.Show("Beim Versuch die Startparameter anzuwenden ist ein Fehler aufgetreten.\n\n" +
                        "Genaueres:\n" + e.Message);
                }
            }
        }
    }
}
