/*
 * Central data hub: one BOContainer per business-object type, each created with a back-reference
 * to this instance and registered in DatenPoolListe under a decimal key. Because DatenPoolListe is
 * a SortedList, every pass over its Values runs in ascending key order. That order drives default
 * creation, loading and the completeness check. getStammdaten empties and reloads the containers
 * marked for program start, syncs ConfigServer and the local change counter with the database, and
 * can then run checkForStammdatenErrors to auto-correct inconsistent master data. Containers
 * report changes through RaiseEvent, which bumps the master-data version and fires DataChanged,
 * and through RaiseBevoreSqlSentEvent, which can write the SQL text to a log table.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tools;
using Personaleinsatzplaner.Parameter;
using System.Windows.Forms;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Tools.Database;
using Tools.Security;
using System.Text;
using Personaleinsatzplaner.Berechnungen;
using System.Reflection;
using System.Transactions;
using Personaleinsatzplaner.Enumeration;
using System.Data.SqlClient;
using Personaleinsatzplaner.Interface;

namespace Personaleinsatzplaner
{
	/// <summary>
	/// Owns every container together with the connection string, the change counter and the change
	/// event that the containers call back into.
	/// </summary>
	public class DatenZentrum
	{
        /// <summary>
        /// Step added to the master-data version for a critical change such as a delete or ID
        /// change; any other change adds 1. One delete therefore raises both the local counter and
        /// StammdatenVersion by 10.
        /// </summary>
        public const int CriticalChangeIncrement = 10;

        /// <summary>
        /// Each container field below is created in the constructor and also registered in
        /// DatenPoolListe, so loops over DatenPoolListe reach all of them.
        /// </summary>
        public BOContainer<BOZeitstempelRegel> ZeitstempelRegelungen;
        public BOContainer<Personaleinsatzplaner.BORegion> Regionen;
        public BOContainer<BOAbteilung> Abteilungen;
        public BOContainer<BOAbteilungstyp> Abteilungstypen;
        public BOContainer<BOFirma> Firmen;
        public BOContainer<BOStaatsbuergerschaft> Staatsbuergerschaften;
        public BOContainer<BOAufenthaltstitel> Aufenthaltstitel;
        public BOContainer<BOAufenthaltsgenehmigung> Aufenthaltsgenehmigungen;
        public BOContainer<BOAufgabeInFiliale> AufgabenInFilialen;
        public BOContainer<BOTrainingInFiliale> TrainingsInFilialen;
        public BOContainer<BOAufgabentyp> Aufgabentypen;
        public BOContainer<BOBeliebtheitstyp> Beliebtheitstypen;
        public BOContainer<BOMitarbeiterFoto> MitarbeiterFotos;
        public BOContainer<BOAbonnement> BenachrichtigungsAbonnements;
        public BOContainer<BOBenutzertyp> Benutzergruppen;
        public BOContainer<BOBeschaeftigungstyp> Beschaeftigungstypen;
        public BOContainer<BODBVersion> DBVersion;
        public BOContainer<BOEinstellungen> Einstellungen;
        public BOContainer<BOEinteilungFiliale> EinteilungFiliale;
        public BOContainer<BOEinteilungAbteilung> EinteilungAbteilung;
        public BOContainer<BOEinteilungMitarbeiterAufgabe> EinteilungMitarbeiterAufgabe;
        public BOContainer<BOEinteilungMitarbeiterBeschreibung> EinteilungMitarbeiterBeschreibung;
        public BOContainer<BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStunde;
        public BOContainer<BOEinteilungMitarbeiterTag> EinteilungMitarbeiterTag;
        public BOContainer<Personaleinsatzplaner.BOEinteilung_mitarbeiter_training> EinteilungMitarbeiterTraining;
        public BOContainer<BOTraining> Training;
        public BOContainer<BOEinteilngsVorlage> EinteilungsVorlagen;
        public BOContainer<BOFeiertag> Feiertage;
        public BOContainer<BOFilialeMitverwaltung> Filialemitverwaltungen;
        public BOContainer<BOFiliale> Filialen;
        public BOContainer<BOMitarbeiter> Mitarbeiter;
        public BOContainer<BOMitarbeiterumsatz> Mitarbeiterumsaetze;
        public BOContainer<BOUmsatzImport> UmsatzImports;
        public BOContainer<BoZeistempelImport> ZeitstempelImports;
        public BOContainer<BOBenutzer> Benutzer;
        public BOContainer<Personaleinsatzplaner.BenutzerTyp_MitarbeiterPlanbar> BenutzerTyp_MitarbeiterPlanbar;
        public BOContainer<Personaleinsatzplaner.BenutzerTyp_AbteilungEinsehbar> BenutzerTyp_AbteilungEinsehbar;
        public BOContainer<BOMitarbeiterZusatzabteilung> MitarbeiterZusatzabteilungen;
        public BOContainer<BONormalstunden> Normalstunden;
        public BOContainer<BOPlanansichtmodus> Plantoolansichtmodi;
        public BOContainer<BOSitzung> SitzungsLog;
        public BOContainer<BOEinteilungStatus> Statusse;
        public BOContainer<BOStatustyp> Statustypen;
        public BOContainer<BOZeitaufzeichnung> Zeitaufzeichnung;
        public BOContainer<BOZeitstempel> Zeitstempel;
        public BOContainer<BOUeberstundentyp> Ueberstundentypen;
        public BOContainer<BOTagessatz> Tagessaetze;
        public BOContainer<BOFeiertagRegion> FeiertagRegionZuweisungen;
        public BOContainer<Personaleinsatzplaner.Minimalvorlage> Minimalvorlage;
        public BOContainer<Personaleinsatzplaner.Besetzungsprofil> Besetzungsprofile;
        public BOContainer<Personaleinsatzplaner.Besetzungsprofileinheit> Besetzungsprofileinheiten;
        public BOContainer<ZeitvergleichAbgeschlossen> ZeitvergleicheAbgeschlossen;
        public BOContainer<Personaleinsatzplaner.BOUebertragKorrektur> UebertragKorrekturen;
        public BOContainer<Personaleinsatzplaner.BOUebertrag> Uebertrag;
        public BOContainer<Personaleinsatzplaner.ServerUmstellung> ServerUmstellungTests;
        public BOContainer<Personaleinsatzplaner.BOOeffnungszeitRegelSammlung> OeffnungszeitRegelSammlungen;
        public BOContainer<Personaleinsatzplaner.BOOeffnungszeitRegel> OeffnungszeitRegeln;
        public BOContainer<Personaleinsatzplaner.BOOeffnungszeit> Oeffnungszeiten;
        public BOContainer<Personaleinsatzplaner.BOKundenTerminBuchung> KundenTerminBuchungen;

        /// <summary>
        /// Read by sqlQueryLog, DBName, CreateDBBackup and RestoreDBBackup.
        /// </summary>
        public string SqlConnString { get; }

        /// <summary>
        /// SqlConnString is set before DbContext and the containers are built, because they receive
        /// this instance. DatenPoolListe comes from a field initializer, so it already exists when
        /// the registration below runs.
        /// </summary>
        public DatenZentrum(string sqlConn)
        {
            this.SqlConnString = sqlConn;
            this.DbContextDescriptor = new DbContext(this);

            ZeitstempelRegelungen = new BOContainer<BOZeitstempelRegel>(this);
            Regionen = new BOContainer<Personaleinsatzplaner.BORegion>(this);
            Abteilungen = new BOContainer<BOAbteilung>(this);
            Abteilungstypen = new BOContainer<BOAbteilungstyp>(this);
            Firmen = new BOContainer<BOFirma>(this);
            Staatsbuergerschaften = new BOContainer<BOStaatsbuergerschaft>(this);
            Aufenthaltstitel = new BOContainer<BOAufenthaltstitel>(this);
            Aufenthaltsgenehmigungen = new BOContainer<BOAufenthaltsgenehmigung>(this);
            AufgabenInFilialen = new BOContainer<BOAufgabeInFiliale>(this);
            TrainingsInFilialen = new BOContainer<BOTrainingInFiliale>(this);
            Aufgabentypen = new BOContainer<BOAufgabentyp>(this);
            Beliebtheitstypen = new BOContainer<BOBeliebtheitstyp>(this);
            MitarbeiterFotos = new BOContainer<BOMitarbeiterFoto>(this);
            BenachrichtigungsAbonnements = new BOContainer<BOAbonnement>(this);
            Benutzergruppen = new BOContainer<BOBenutzertyp>(this);
            Beschaeftigungstypen = new BOContainer<BOBeschaeftigungstyp>(this);
            DBVersion = new BOContainer<BODBVersion>(this);
            Einstellungen = new BOContainer<BOEinstellungen>(this);
            EinteilungFiliale = new BOContainer<BOEinteilungFiliale>(this);
            EinteilungAbteilung = new BOContainer<BOEinteilungAbteilung>(this);
            EinteilungMitarbeiterAufgabe = new BOContainer<BOEinteilungMitarbeiterAufgabe>(this);
            EinteilungMitarbeiterBeschreibung = new BOContainer<BOEinteilungMitarbeiterBeschreibung>(this);
            EinteilungMitarbeiterStunde = new BOContainer<BOEinteilungMitarbeiterStunde>(this);
            EinteilungMitarbeiterTag = new BOContainer<BOEinteilungMitarbeiterTag>(this);
            EinteilungMitarbeiterTraining = new BOContainer<Personaleinsatzplaner.BOEinteilung_mitarbeiter_training>(this);
            Training = new BOContainer<BOTraining>(this);
            EinteilungsVorlagen = new BOContainer<BOEinteilngsVorlage>(this);
            Feiertage = new BOContainer<BOFeiertag>(this);
            Filialemitverwaltungen = new BOContainer<BOFilialeMitverwaltung>(this);
            Filialen = new BOContainer<BOFiliale>(this);
            Mitarbeiter = new BOContainer<BOMitarbeiter>(this);
            Mitarbeiterumsaetze = new BOContainer<BOMitarbeiterumsatz>(this);
            UmsatzImports = new BOContainer<BOUmsatzImport>(this);
            ZeitstempelImports = new BOContainer<BoZeistempelImport>(this);
            Benutzer = new BOContainer<BOBenutzer>(this);
            BenutzerTyp_MitarbeiterPlanbar = new BOContainer<Personaleinsatzplaner.BenutzerTyp_MitarbeiterPlanbar>(this);
            BenutzerTyp_AbteilungEinsehbar = new BOContainer<Personaleinsatzplaner.BenutzerTyp_AbteilungEinsehbar>(this);
            MitarbeiterZusatzabteilungen = new BOContainer<BOMitarbeiterZusatzabteilung>(this);
            Normalstunden = new BOContainer<BONormalstunden>(this);
            Plantoolansichtmodi = new BOContainer<BOPlanansichtmodus>(this);
            SitzungsLog = new BOContainer<BOSitzung>(this);
            Statusse = new BOContainer<BOEinteilungStatus>(this);
            Statustypen = new BOContainer<BOStatustyp>(this);
            Zeitaufzeichnung = new BOContainer<BOZeitaufzeichnung>(this);
            Zeitstempel = new BOContainer<BOZeitstempel>(this);
            Ueberstundentypen = new BOContainer<BOUeberstundentyp>(this);
            Tagessaetze = new BOContainer<BOTagessatz>(this);
            FeiertagRegionZuweisungen = new BOContainer<BOFeiertagRegion>(this);
            Minimalvorlage = new BOContainer<Personaleinsatzplaner.Minimalvorlage>(this);
            Besetzungsprofile = new BOContainer<Personaleinsatzplaner.Besetzungsprofil>(this);
            Besetzungsprofileinheiten = new BOContainer<Personaleinsatzplaner.Besetzungsprofileinheit>(this);
            ZeitvergleicheAbgeschlossen = new BOContainer<ZeitvergleichAbgeschlossen>(this);
            UebertragKorrekturen = new BOContainer<Personaleinsatzplaner.BOUebertragKorrektur>(this);
            Uebertrag = new BOContainer<Personaleinsatzplaner.BOUebertrag>(this);
            ServerUmstellungTests = new BOContainer<Personaleinsatzplaner.ServerUmstellung>(this);
            OeffnungszeitRegelSammlungen = new BOContainer<Personaleinsatzplaner.BOOeffnungszeitRegelSammlung>(this);
            OeffnungszeitRegeln = new BOContainer<Personaleinsatzplaner.BOOeffnungszeitRegel>(this);
            Oeffnungszeiten = new BOContainer<Personaleinsatzplaner.BOOeffnungszeit>(this);
            KundenTerminBuchungen = new BOContainer<Personaleinsatzplaner.BOKundenTerminBuchung>(this);

            #region Container zuweisung
            // SortedList.Add throws on a duplicate key, so each key must be unique. The decimal
            // keys set the processing order: 9.5, 9.6 and 9.7 sort between
            // Besetzungsprofileinheiten (9) and Aufgabentypen (10), which lets entries go between
            // neighbours without renumbering.
            DatenPoolListe.Add(0, DBVersion);
            DatenPoolListe.Add(1, Beliebtheitstypen);
            DatenPoolListe.Add(2, Statustypen);
            DatenPoolListe.Add(3, Statusse);
            DatenPoolListe.Add(4, Beschaeftigungstypen);
            DatenPoolListe.Add(5, Plantoolansichtmodi);
            DatenPoolListe.Add(6, ZeitstempelRegelungen);
            DatenPoolListe.Add(7, Regionen);
            DatenPoolListe.Add(8, Besetzungsprofile);
            DatenPoolListe.Add(9, Besetzungsprofileinheiten);
            DatenPoolListe.Add(9.5M, OeffnungszeitRegelSammlungen);
            DatenPoolListe.Add(9.6M, OeffnungszeitRegeln);
            DatenPoolListe.Add(9.7M, Oeffnungszeiten);
            DatenPoolListe.Add(10, Aufgabentypen);
            DatenPoolListe.Add(11, Feiertage);
            DatenPoolListe.Add(12, Firmen);
            DatenPoolListe.Add(13, Filialen);
            DatenPoolListe.Add(14, Abteilungstypen);
            DatenPoolListe.Add(15, Abteilungen);

            DatenPoolListe.Add(16, Staatsbuergerschaften);
            DatenPoolListe.Add(17, Aufenthaltstitel);
            DatenPoolListe.Add(20, AufgabenInFilialen);
            DatenPoolListe.Add(21, Benutzergruppen);
            DatenPoolListe.Add(22, Mitarbeiter);
            DatenPoolListe.Add(23, Normalstunden);
            DatenPoolListe.Add(24, MitarbeiterFotos);
            DatenPoolListe.Add(30, Ueberstundentypen);
            DatenPoolListe.Add(31, Tagessaetze);
            DatenPoolListe.Add(32, EinteilungsVorlagen);
            DatenPoolListe.Add(34, SitzungsLog);
            DatenPoolListe.Add(35, Filialemitverwaltungen);
            DatenPoolListe.Add(36, MitarbeiterZusatzabteilungen);
            DatenPoolListe.Add(37, FeiertagRegionZuweisungen);
            DatenPoolListe.Add(43, BenachrichtigungsAbonnements);
            DatenPoolListe.Add(44, Zeitaufzeichnung);
            DatenPoolListe.Add(45, Zeitstempel);
            DatenPoolListe.Add(50, Einstellungen);
            DatenPoolListe.Add(60, EinteilungFiliale);
            DatenPoolListe.Add(61, EinteilungAbteilung);
            DatenPoolListe.Add(70, EinteilungMitarbeiterStunde);
            DatenPoolListe.Add(90, EinteilungMitarbeiterAufgabe);
            DatenPoolListe.Add(100, EinteilungMitarbeiterTag);
            DatenPoolListe.Add(110, Mitarbeiterumsaetze);
            DatenPoolListe.Add(111, EinteilungMitarbeiterBeschreibung);
            DatenPoolListe.Add(112, UmsatzImports);
            DatenPoolListe.Add(113, ZeitstempelImports);
            DatenPoolListe.Add(114, Benutzer);
            DatenPoolListe.Add(115, BenutzerTyp_MitarbeiterPlanbar);
            DatenPoolListe.Add(116, BenutzerTyp_AbteilungEinsehbar);
            DatenPoolListe.Add(120, Training);
            DatenPoolListe.Add(121, EinteilungMitarbeiterTraining);
            DatenPoolListe.Add(122, TrainingsInFilialen);
            DatenPoolListe.Add(133, ZeitvergleicheAbgeschlossen);
            DatenPoolListe.Add(134, UebertragKorrekturen);
            DatenPoolListe.Add(135, Minimalvorlage);
            DatenPoolListe.Add(136, ServerUmstellungTests);
            DatenPoolListe.Add(137, Uebertrag);
            DatenPoolListe.Add(138, KundenTerminBuchungen);
            DatenPoolListe.Add(140, Aufenthaltsgenehmigungen);
            #endregion
        }

        /// <summary>
        /// Built lazily on first access from the containers then in DatenPoolListe, and cached
        /// afterwards. Dictionary.Add throws if two containers report the same BOType.
        /// </summary>
        public Dictionary<Type, IBOContainer> TypContainerSetMapping
        {
            get
            {
                if (this.typContainerSetMapping == null)
                {
                    this.typContainerSetMapping = new Dictionary<Type, IBOContainer>();
                    foreach (var container in this.DatenPoolListe.Values)
                    {
                        this.typContainerSetMapping.Add(container.BOType, container);
                    }
                }
                return this.typContainerSetMapping;
            }
        }
        private Dictionary<Type, IBOContainer> typContainerSetMapping = null;

        public DbContext DbContextDescriptor { get; }

        /// <summary>
        /// After getStammdaten it holds the database's StammdatenVersion.
        /// setLastStammdatenAenderung raises it by the same step as the stored row, so both stay
        /// aligned while only this client writes.
        /// </summary>
        private int _lokalStammdatenChangeCounter = 0;
        public int LokalStammdatenChangeCounter
        {
            get => this._lokalStammdatenChangeCounter;
            set => this._lokalStammdatenChangeCounter = value;
        }

        /// <summary>
        /// Unterdrückt das Auslösen von DataChanged und das Hochzählen der Stammdatenversion.
        /// </summary>
        public bool EventsUnterdruecken { get; set; }

        /// <summary>
        /// First-run setup. It asks the user for a region, branch, store size and SMTP data, and
        /// returns silently if any dialog is cancelled. It then runs, inside one transaction scope,
        /// the default creators of every required master-data type that is still empty, and finally
        /// merges the settings they produced into the stored settings row.
        /// </summary>
        public void GUIErstelleFehlendeStandardwerte()
		{
			Logger.writeToLogfile("Standards erstellen wenn nötig");
			BORegion region = BORegion.GUIStandardRegionWechseln(true);
			// The default creators need the region; a cancelled question ends here like the dialogs below.
			if (region == null)
				return;
			// Runs before the remaining dialogs and outside the transaction scope opened below, so
			// a later cancel or failure does not undo the holiday import.
			FeiertageAnlegen.FeiertageImport();

			Branchentyp branchenParameter = new Branchentyp();
			// ShowDialog fills the passed parameter object in place; a null result means the user
			// cancelled. The filled objects are passed to the default creators later.
			if (AktionParameters.ShowDialog(branchenParameter, "Branche?", "Was entspricht am ehesten Ihrer Branche?") == null)
			{
				return;
			};

			ParameterBool jaOderNeinParameter = new ParameterBool();
            if (AktionParameters.ShowDialog(jaOderNeinParameter, "Großes Geschäft?", "Gibt es zumindest eine Filiale mit mehr als 1 Abteilung?") == null)
			{
				return;
			};

            // Informational text only, shown before the SMTP dialog so the user knows what
            // credentials to enter.
            Cliver.Message.Inform("Zugangsdaten zu Mail-Account, der für keinen anderen Zweck verwendet wird.\n\n" +
               "zB https://konsoleh.hetzner.com/mail.php/mailbox/list oder https://mein.ionos.de/create-basic-email "+ 
               "\nNeuen Account erstellen mit Quotas Max. Größe der Mailbox = 1 MB und Max. Mailanzahl = 1 (danach 1 Mail schicken um Postfach voll zu machen). " +
               "Oder Mail-Weiterleitung an Mail von Ellemex Hauptansprechpartner");

            // Prefills sender and user as DBName plus a fixed domain, taken from the connection
            // string's Initial Catalog. Reply address and password start empty. Host, port and SSL
            // come from static defaults.
            SMTPMailZugangsdaten smtpParameters = new SMTPMailZugangsdaten() { MailHost = statischeVariablen.MAILSERVICE_MAILHost, AbsenderMail=DBName+"@planer-mail.example", AntwortMail = string.Empty, MailPort = statischeVariablen.MAILSERVICE_MAILPort, MailUser= DBName + "@planer-mail.example", MailPasswort = string.Empty, MailSsl=statischeVariablen.MAILSERVICE_MAILSSL};
			if (AktionParameters.ShowDialog(smtpParameters, "Mailzugang", "Zugangsdaten für smtp") == null)
			{
				return;
			};

			// Offered only when a DBVersion row exists and its update path is empty, and written
			// only if the user agrees. The update runs before the transaction scope, so it stays
			// even if default creation fails later.
			BODBVersion dbVersion = Program.Stamm.DBVersion.SelectE().FirstOrDefault();
            if (dbVersion != null && string.IsNullOrEmpty(dbVersion.OnlineUpdatePfad) && Cliver.Message.YesNo("Update Pfad auf 'https://updates.planer.example/Content/Software/WindowsClient/ClickOnce/Personaleinsatzplaner.application' (Standard) festlegen?"))
            {
                dbVersion.OnlineUpdatePfad = "https://updates.planer.example/Content/Software/WindowsClient/ClickOnce/Personaleinsatzplaner.application";
                DBVersion.InDBUpdaten(dbVersion);
            }



            // All default creation shares this one scope with a long timeout and is marked as a
            // critical change. Complete is only reached at the end, so an exception earlier leaves
            // the scope uncompleted.
            var auto = new TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600)) { CriticalChange = true };
			using (auto)
			{

                // A temporary settings object is installed as ConfigServer so the default creators
                // can put values such as views and statuses into it. The stored row then receives
                // them.
                BOEinstellungen einstellungTmp = new BOEinstellungen();
                Program.ConfigServer = einstellungTmp;

                foreach (var container in DatenPoolListe.Values)
				{
					// Only types whose sample element implements IStammdatenEintragPflicht and
					// whose container holds no entries get defaults. Key order decides
					// dependencies: Regionen (7) is filled before Filialen (13), and Filialen
					// before Abteilungen (15).
					if (container.BeispielElementAsDK is IStammdatenEintragPflicht && container.CountCache()==0)
					{
						((IStammdatenEintragPflicht)container.BeispielElementAsDK).GUIErstelleStandardwerte(branchenParameter.Branche, region, jaOderNeinParameter.JaOderNein, this, smtpParameters);
					}
				}

                // Replaces the temporary object with the stored first settings row. Only the
                // non-null values collected in the temporary object are copied onto it, so
                // existing stored values are not overwritten with null.
                Program.ConfigServer = Einstellungen.get(new FilterByFirst<BOEinstellungen>()).Values.FirstOrDefault();
                if (einstellungTmp.StandardAnsichtPlanungPAM != null) 
				{
                    Program.ConfigServer.StandardAnsichtPlanungPAM = einstellungTmp.StandardAnsichtPlanungPAM;
                }
                if (einstellungTmp.StandardAnsichtStundenblattPAM != null)
                {
                    Program.ConfigServer.StandardAnsichtStundenblattPAM = einstellungTmp.StandardAnsichtStundenblattPAM;
                }
                if (einstellungTmp.StandardAnsichtWerIstGeradeDaPAM != null)
                {
                    Program.ConfigServer.StandardAnsichtWerIstGeradeDaPAM = einstellungTmp.StandardAnsichtWerIstGeradeDaPAM;
                }
                if (einstellungTmp.StatusKrankmeldung != null)
				{
					Program.ConfigServer.StatusKrankmeldung = einstellungTmp.StatusKrankmeldung;
				}
				if (einstellungTmp.StatusBraucheFrei != null)
				{
					Program.ConfigServer.StatusBraucheFrei = einstellungTmp.StatusBraucheFrei;
				}
				// Containers write an object only when its DatenbankStatus says so, which is why
				// it is set to geaendert before InDBUpdaten, as everywhere in this class.
				Program.ConfigServer.DatenbankStatus = BOStatus.geaendert;
				this.Einstellungen.InDBUpdaten(Program.ConfigServer);

				Logger.writeToLogfile("Standards erstellen fertig");

				auto.Complete();
			}
		}

        /// <summary>
        /// Lädt die beim Programmstart benötigten Stammdaten aus der Datenbank in die Container.
        /// </summary>
        /// <param name="checkForErrors"></param>
        /// <param name="keepExistingObjects"></param>
        public void getStammdaten(bool checkForErrors, bool keepExistingObjects)
        {
            Logger.writeToLogfile("Stammdaten laden");

            // Without keepExistingObjects every container is emptied first, including those not
            // reloaded below.
            if (!keepExistingObjects)
            {
                foreach (var container in DatenPoolListe.Values)
                {
                    container.Clear(false);
                }
            }

            foreach (var container in DatenPoolListe.Values)
            {
                // Only types carrying the BeiProgrammstartLaden attribute are loaded now; other
                // containers are left as they are.
                if (container.BeispielElementAsDK.GetType().GetCustomAttribute(typeof(BeiProgrammstartLaden)) == null)
                {
                    continue;
                }
                else if (container.BeispielElementAsDK is BOTagessatz && DBVersion.ErstesElement.DatenbankVersion == 334)
				{
                    Tagessaetze.AddLeise(new BOTagessatz()
                    {
                        GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                        GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        VerguetNormalstunden = true,
                        DatenbankStatus = BOStatus.notSaved
                    });
                    continue;
				}
				else if (container.BeispielElementAsDK is BenutzerTyp_MitarbeiterPlanbar && DBVersion.ErstesElement.DatenbankVersion <= 350)
				{
                    continue;
                }
                else if (container.BeispielElementAsDK is BenutzerTyp_AbteilungEinsehbar && DBVersion.ErstesElement.DatenbankVersion <= 350)
                {
                    continue;
                }
                else if (container.BeispielElementAsDK is BOStaatsbuergerschaft && DBVersion.ErstesElement.DatenbankVersion < 374)
                {
                    continue;
                }
                else if (container.BeispielElementAsDK is BOAufenthaltstitel && DBVersion.ErstesElement.DatenbankVersion < 374)
                {
                    continue;
                }
                else if (container.BeispielElementAsDK is BOAufenthaltsgenehmigung && DBVersion.ErstesElement.DatenbankVersion < 374)
                {
                    continue;
                }

                // Loads all rows of the container into its cache.
                container.CacheAll(true);
			}


			// Runs after every container is loaded, so each employee's normal-hours list can draw
			// on the loaded Normalstunden. ToList takes a snapshot before the loop.
			this.Mitarbeiter.Values.ToList().ForEach(x => x.UpdateNormalStundenListe(this));


			// ConfigServer and the change counter are set only after loading, because both read
			// the freshly cached rows.
			Program.ConfigServer = this.Einstellungen.ErstesElement;
			this.LokalStammdatenChangeCounter = this.DBVersion.ErstesElement.StammdatenVersion;

			Logger.writeToLogfile("Stammdaten laden erfolgreich");



			// The auto-correction reports each fix in a message box when called from here.
			if(checkForErrors) this.checkForStammdatenErrors(true);
		}

		/// <summary>
		/// Repairs master-data inconsistencies and writes the fixes. The flag only decides whether
		/// the fixes are announced; warnings about regions and questions about permissions always
		/// show.
		/// </summary>
		public void checkForStammdatenErrors(bool pInformAboutAutofixWithMsgBox)
		{
			// Ensures at least one daily rate exists.
			if (!this.Tagessaetze.Values.Any())
			{
				BOTagessatz.AddDefaultEntry(this);
			}
			
			List<BOFiliale> fils = this.Filialen.Values.Where(x => x.Aktiv).ToList();
			// Lookup of active departments in active branches, keyed by branch. A branch without
			// departments yields an empty sequence, so both of its sums below are 0.
			var abts = this.Abteilungen.Values.Where(x => x.Filiale.Aktiv && x.Aktiv).ToLookup(x=>x.Filiale);
			foreach (var fil in fils)
			{
				var filsAbts = abts[fil];
				int abtSummeMindest = filsAbts.Sum(x=>x.Minimalbesetzung);
				// Example: departments with minimum staffing 2 and 3 in a branch with minimum 4
				// raise the branch minimum to 5. A lower sum is left alone.
				if (abtSummeMindest > fil.Minimalbesetzung)
				{
					if(pInformAboutAutofixWithMsgBox) MessageBox.Show(string.Format("Die Minimalbesetzung der Abteilungen ist in Summe höher als die Minimalbesetzung der ganzen Filiale. " +
						"Für die Filiale {0} wird die Mindestbesetzung zur Korrektur von {1:n} auf {2:n} raufgesetzt (Summe der Mindestbesetzungen der Abteilungen).", fil.Bezeichnung, fil.Minimalbesetzung, abtSummeMindest));
					fil.Minimalbesetzung = abtSummeMindest;
					fil.DatenbankStatus = BOStatus.geaendert;
					this.Filialen.InDBUpdaten(fil);
				}

				// The revenue shares of a branch's departments must add up to 1. A sum of 0 is
				// treated as not configured and left unchanged, which also keeps First and Last
				// below from running on an empty set.
				var sumFilAnteil = filsAbts.Sum(x => x.UmsatzFilialeAnteilFaktor);
				 if(sumFilAnteil != 1 && sumFilAnteil != 0)
				{
					var diff = 1 - sumFilAnteil;
					int tagesIntervall = 400;
					// Department-days of the last 400 days that have positive revenue.
					var letzteTage = this.EinteilungAbteilung.SelectE(DateTime.Now.Date.AddDays(-1*tagesIntervall), DateTime.Now.Date, filsAbts, true, false).Where(x=>x.UmsatzErreicht > 0).ToList();
					var umsatzSumme = letzteTage.Sum(x => x.UmsatzErreicht);
					// Recomputes shares from history only with positive total revenue and more
					// than 200 qualifying department-day rows. The count is of rows, not of
					// distinct days. Otherwise a single department absorbs the difference.
					if (umsatzSumme > 0 && letzteTage.Count() > ( tagesIntervall/2))
					{
						Dictionary<BOAbteilung, decimal> newFilAnteil = new Dictionary<BOAbteilung, decimal>();
						var groupedByAbteilung = letzteTage.GroupBy(x => x.Abteilung);
						foreach (var group in groupedByAbteilung)
						{
							// Each department's share is the sum of its rows' revenue over the
							// total, each rounded to four digits. Example: revenues 300 and 100
							// out of 400 give 0.75 and 0.25.
							newFilAnteil.Add(group.Key, group.Sum(x => (x.UmsatzErreicht / umsatzSumme).RoundTo4Digits()));
						}
						var newFilAnteilSum = newFilAnteil.Sum(x => x.Value);
						decimal oldDiff = newFilAnteilSum - 1;
						// The per-row rounding can leave the total slightly off 1. Example: a
						// total of 1.0002 gives oldDiff 0.0002, which is subtracted from the first
						// dictionary entry so the shares add up to exactly 1.
						if (newFilAnteilSum != 1)
						{
							var first = newFilAnteil.First();
							newFilAnteil[first.Key] = newFilAnteil[first.Key] - oldDiff; // Kumulative rundungsfehler ausgleich
						}
						if(pInformAboutAutofixWithMsgBox) MessageBox.Show(string.Format("Der Filialumsatz der Filiale {0} ist nicht vollständig auf die Abteilungen verteilt. " +
						"Summe der Abteilungen einer Filiale muss '1' ergeben. Für die Abteilungen wird zur Korrektur der Umsatzanteil an der Filiale basierend auf den Umsätzen der letzten {1} Tage gesetzt.", fil.Bezeichnung, tagesIntervall));
						// Only departments with revenue in the window get a new share, and only
						// those whose value differs are saved. A department without revenue keeps
						// its old factor.
						foreach (var item in groupedByAbteilung.Select(x => x.Key))
						{
							if (item.UmsatzFilialeAnteilFaktor != newFilAnteil[item])
							{
								item.DatenbankStatus = BOStatus.geaendert;
								item.UmsatzFilialeAnteilFaktor = newFilAnteil[item];
								item.Speichern();
							}
						}
					}
					else if (sumFilAnteil < 1)
					{
						BOAbteilung abt = filsAbts.OrderBy(x => x.UmsatzFilialeAnteilFaktor).First(); // kleinste wird erhöht
						decimal neu = abt.UmsatzFilialeAnteilFaktor + diff;
                        if (pInformAboutAutofixWithMsgBox)
                        {
                            MessageBox.Show(string.Format("Der Filialumsatz der Filiale {0} ist nicht vollständig auf die Abteilungen verteilt. " +
                            "Für die Abteilung {1} wird der Umsatzanteil an der Filiale zur Korrektur von {2} auf {3} rauf gesetzt (Summe der Abteilungen einer Filiale muss 1 ergeben)", fil.Bezeichnung, abt.Bezeichnung, abt.UmsatzFilialeAnteilFaktor, neu));
                        }
                        abt.UmsatzFilialeAnteilFaktor = neu;
						abt.DatenbankStatus = BOStatus.geaendert;
						this.Abteilungen.InDBUpdaten(abt);
					}
					else if (sumFilAnteil > 1)
					{
						BOAbteilung abt = filsAbts.OrderBy(x => x.UmsatzFilialeAnteilFaktor).Last();  // größte wird verringert
						decimal neu = abt.UmsatzFilialeAnteilFaktor + diff;
                        if (pInformAboutAutofixWithMsgBox)
                        {
                            MessageBox.Show(string.Format("Der Filialumsatz der Filiale {0} ist übermäßig auf die Abteilungen verteilt. " +
                            "Für die Abteilung {1} wird der Umsatzanteil an der Filiale zur Korrektur von {2} auf {3} runter gesetzt (Summe der Abteilungen einer Filiale muss 1 ergeben)", fil.Bezeichnung, abt.Bezeichnung, abt.UmsatzFilialeAnteilFaktor, neu));
                        }
                        abt.UmsatzFilialeAnteilFaktor = neu;
						abt.DatenbankStatus = BOStatus.geaendert;
						this.Abteilungen.InDBUpdaten(abt);
					}
				}

			}

			// Warning only; nothing is corrected.
			if (this.Regionen.Values.Where(x=>x.Aktiv).Count() == 0)
			{
				MessageBox.Show("Es gibt derzeit keine aktive Region, bitte aktivieren Sie eine inaktive Region bzw. legen Sie eine neue an.");
			}

			// Fires only when there is more than one active region, at least one holiday and no
			// holiday-region assignment at all.
			if (this.Regionen.Values.Where(x => x.Aktiv).Count() > 1 && this.Feiertage.Values.Count > 0 && this.FeiertagRegionZuweisungen.Values.Count == 0)
			{
				MessageBox.Show("Es gibt derzeit mehrere Regionen. Sie müssen angelegte Feiertage den Regionen zuweisen.");
			}

			// Permissions must build on each other: groups allowed to change all employees' plans
			// but not their own employees' plans are offered an upgrade. The default button is
			// Cancel, so only an explicit OK changes them. This reads Program.Stamm, not this
			// instance.
			var grpMuA = Program.Stamm.Benutzergruppen.Values.Where(x => x.EinteilungAlleMitarbeiterAendern && !x.EinteilungEigeneMitarbeiterAendern).ToList();
			if (grpMuA.Count() > 0)
			{
				if (DialogResult.OK == MessageBox.Show(string.Format("Bitte überarbeiten Sie die aufsteigenden Berechtigungen bei der Planung von {0}. Soll die Korrektur automatisch vorgenommen werden?", string.Join(", ", grpMuA.Select(x => x.Bezeichnung).ToArray())),
				 "Berechtigungen autokorrigieren?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
				{
					foreach (var item in grpMuA)
					{
						item.DatenbankStatus = BOStatus.geaendert;
						item.EinteilungEigeneMitarbeiterAendern = true;
					}
					Program.Stamm.Benutzergruppen.InDBUpdaten(grpMuA);
				}


			}

			// Runs after the first fix, so a group upgraded just above now counts as able to
			// change its own employees' plans. If it lacks EinteilungEigenAendern it is offered
			// that step too.
			var grpMuE = Program.Stamm.Benutzergruppen.Values.Where(x => x.EinteilungEigeneMitarbeiterAendern && !x.EinteilungEigenAendern).ToList();
			if (grpMuE.Count() > 0)
			{
				if (DialogResult.OK == MessageBox.Show(string.Format("Bitte überarbeiten Sie die aufsteigenden Berechtigungen bei der Planung von {0}. Soll die Korrektur automatisch vorgenommen werden?", string.Join(", ", grpMuE.Select(x => x.Bezeichnung).ToArray())),
				 "Berechtigungen autokorrigieren?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
				{
					foreach (var item in grpMuE)
					{
						item.DatenbankStatus = BOStatus.geaendert;
						item.EinteilungEigenAendern = true;
					}
					Program.Stamm.Benutzergruppen.InDBUpdaten(grpMuE);
				}
			}
		}

		/// <summary>
		/// Logging needs LogToTable, and five high-volume or internal types are never logged.
		/// </summary>
		private static bool checkIfChangeShouldBeLogged(Type dk)
		{
			return statischeVariablen.LogToTable && !(dk == typeof(BOSitzung)) && !(dk == typeof(BODBVersion)) && !(dk == typeof(BOMitarbeiterumsatz)) && !(dk == typeof(BOEinteilungAbteilung)) && !(dk == typeof(BOEinteilungFiliale));
		}
		/// <summary>
		/// Uses its own connection for each call and stores the current session ID, or NULL when
		/// there is no session. Any result other than exactly one inserted row throws, which aborts
		/// the caller's operation.
		/// </summary>
		private void sqlQueryLog(string pQuery)
		{
			string sqlLog = "INSERT INTO tbl_log_sqlqueries (Sitzung, QUERY) VALUES (@Sitzung, @Query)";
			using (SqlConnection connection = new SqlConnection(this.SqlConnString))
			{
				var cmd = new SqlCommand(sqlLog, connection);
				if (Program.SitzungAktuell != null)
				{
					cmd.Parameters.AddWithValue("@Sitzung", Program.SitzungAktuell.ID);
				}
				else
				{
					cmd.Parameters.AddWithValue("@Sitzung", DBNull.Value);
				}
				cmd.Parameters.AddWithValue("@Query", pQuery);
				connection.Open();
				if (cmd.ExecuteNonQuery() != 1)
				{
					throw new Exception("Fehler beim Loggen in Datenbank. \nBei Befehl: " + sqlLog);
				}
			}
		}

		/// <summary>
		/// Raises the local counter first, then StammdatenVersion of the stored row by the same
		/// step in its own scope. A critical change adds 10 to both, any other change adds 1.
		/// </summary>
		private void setLastStammdatenAenderung(bool isCriticalLikeDeleteOrIdChange)
		{
			int inc2Use = isCriticalLikeDeleteOrIdChange ? DatenZentrum.CriticalChangeIncrement : 1;
			LokalStammdatenChangeCounter += inc2Use;
			using (var transaction = new TransactionScopeWithFinalEvent(this, false))
			{
				var version = this.DBVersion.get(new FilterByAll<BODBVersion>()).Values.FirstOrDefault();
				version.StammdatenVersion += inc2Use;
				version.DatenbankStatus = BOStatus.geaendert;
				this.DBVersion.InDBUpdaten(version);
				transaction.Complete();
			}
		}

		/// <summary>
		/// Raised by RaiseEvent with the list of new, deleted or changed objects.
		/// </summary>
		public event DatenChangedEventHandler DataChanged;
		public delegate void DatenChangedEventHandler(object sender, DatenChangedEventArgs e);
		public class DatenChangedEventArgs : EventArgs
		{
			/// <summary>
			/// A null list is rejected, so subscribers always receive a list.
			/// </summary>
			public DatenChangedEventArgs(List<datenbankKlasse> pNeuGeloeschtVeraendert)
			{
				if (pNeuGeloeschtVeraendert == null) throw new ArgumentNullException();
				this.AllChanged = pNeuGeloeschtVeraendert;
			}
			public List<datenbankKlasse> AllChanged { get; private set; }
		}
		//DK um auf das Sortedlist-Key zu kommen aus container gegriffen
		public SortedList<decimal, IBOContainer> DatenPoolListe = new SortedList<decimal, IBOContainer>();

        /// <summary>
        /// Checks the DataChanged subscribers of Program.Stamm, not of this instance. A
        /// subscription matches on target object and method name only, so overloads with the same
        /// name count as one.
        /// </summary>
        public bool IsRegistered(object instance, string methodName)
        {
            if (Program.Stamm.DataChanged != null)
            {
                if (Program.Stamm.DataChanged.GetInvocationList().Any(d => d.Target == instance && d.Method.Name == methodName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the command text is used, and only for types that checkIfChangeShouldBeLogged
        /// accepts.
        /// </summary>
        public void RaiseBevoreSqlSentEvent(Type datentyp, string Command, SqlRequestActionType Action)
		{
            if (checkIfChangeShouldBeLogged(datentyp)) this.sqlQueryLog(Command);
		}

		/// <summary>
		/// Does nothing while EventsUnterdruecken is set. For modifications the objects are grouped
		/// by runtime type. The first group that is loaded at program start, and is not one of the
		/// four excluded types, bumps the version once and ends the loop. A call therefore bumps at
		/// most once, however many types changed. DataChanged then fires for modifications and
		/// other changes alike.
		/// </summary>
		public void RaiseEvent(List<datenbankKlasse> pNeuGeloeschtGeaendert, bool pIsModification, bool isCriticalLikeDeleteOrIdChange)
		{
			if (!this.EventsUnterdruecken)
			{
				if (pIsModification)
				{
					foreach (var group in pNeuGeloeschtGeaendert.GroupBy(x => x.GetType()))
					{
                        datenbankKlasse firstOfGroup = group.FirstOrDefault();
						if (BeiProgrammstartLaden.Check(firstOfGroup))
						{
							if (!(firstOfGroup is BODBVersion
                                    || firstOfGroup is BOEinteilngsVorlage 
                                    || firstOfGroup is BOPlanansichtmodus 
                                    || firstOfGroup is BOEinteilung_mitarbeiter_training))
                            {
                                setLastStammdatenAenderung(isCriticalLikeDeleteOrIdChange);
								break;
							}
						}
					}
				}

				if (this.DataChanged != null)
				{
					this.DataChanged(this, new DatenChangedEventArgs(pNeuGeloeschtGeaendert));
				}
			}
		}

        /// <summary>
        /// Parsed from the connection string on each access; it prefills the mail account names in
        /// GUIErstelleFehlendeStandardwerte.
        /// </summary>
        public string DBName
        {
            get
            {
                return new SqlConnectionStringBuilder(this.SqlConnString).InitialCatalog;
            }
        }

        /// <summary>
        /// Joins every container's report in key order; an empty string means no container reported
        /// anything.
        /// </summary>
        public string CheckDBOsForIsEigenschaftenKomplett(bool pChecksWithDbGetsAllowed)
		{
			StringBuilder result = new StringBuilder();
			foreach (var container in DatenPoolListe.Values)
			{
				result.Append(container.CheckDBOsForIsEigenschaftenKomplett(pChecksWithDbGetsAllowed));
			}
			return result.ToString();
		}

		/// <summary>
		/// The target path comes from the first stored settings row. Any ".bak" is removed, then
		/// "_", the title, "_", the current day as yyyyMMdd and ".bak" are appended. Example: base
		/// "db.bak" with title "X" becomes "db_X_" followed by the day and ".bak".
		/// </summary>
		public void CreateDBBackup(string pTitle, bool pOnErrorPromptUserForNewPath)
		{
			string path = Einstellungen.get(new FilterByFirst<BOEinstellungen>()).Values.First().DatabaseBackupPfad;
			path = string.Format("{0}_{1}_{2:yyyyMMdd}.bak", path.Replace(".bak", ""), pTitle, DateTime.Now);
			var success = false;
			// Loops until the backup succeeds. Without the prompt flag the first error is
			// rethrown. With it the user may enter a new path, which is used exactly as typed, and
			// cancelling rethrows the current error.
			while (!success)
			{
				try
				{
					Management.backup(this.SqlConnString, path);
					success = true;
				}
				catch (Exception)
				{
					if (pOnErrorPromptUserForNewPath)
					{
						var ergebnis = AktionParameters.ShowDialog(new pText() { Text = path }, "Datenbank sichern", "Geben Sie einen Zielpfad an (Lokaler Pfad auf Server)");
						if (ergebnis == null) throw;
						path = (ergebnis as pText).Text;
					}
					else throw;
				}
			}
		}

		/// <summary>
		/// Passes the connection string and the given backup file straight to Management.restore.
		/// </summary>
		public void RestoreDBBackup(string pPath)
		{
			Management.restore(this.SqlConnString, pPath);
		}
	}
}
