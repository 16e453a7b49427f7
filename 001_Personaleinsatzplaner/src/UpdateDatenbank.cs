using System;
using System.Collections.Generic;
using System.Data.SqlClient;
namespace Personaleinsatzplaner  {
    public static partial class UpdateDatenbank {

        /// <summary>
        /// Maps each script number to the SQL script text for that update.
        /// </summary>
        static Dictionary<int, string> versionen = new Dictionary<int, string>
        {
            [380] = ZeilenumbruecheWieBatchDelimiter(Version380),
        };

        /// <summary>
        /// batchDelimiter trennt an Environment.NewLine + GO; die Skripte werden daher mit diesem
        /// Zeilenumbruch (Windows "\r\n", Mono "\n") ausgeliefert.
        /// </summary>
        private static string ZeilenumbruecheWieBatchDelimiter(string skript)
        {
            return skript.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        /// <summary>
        /// Von Version 51 (DBConnectionEditieren.DbErstellSQLTeil2Vorlage) auf 380: die Tabellen und
        /// Spalten, die die BO-Klassen abbilden (Spaltenname = Eigenschaftsname). Fremdschlüssel sind
        /// int-Spalten, Enums als int (Praeferenz, RolleInnerhalbAbteilung, AbrechnungsModus,
        /// WoBerechtigung) oder als Name, Farben als Name, Bilder als varbinary. Tabellen, deren ID das
        /// Programm vergibt ("ID ändern"), haben keine IDENTITY.
        /// </summary>
        private const string Version380 = @"
ALTER TABLE [tbl_stamm2_einstellungen] DROP CONSTRAINT [DF_tbl_einstellungen_OutlookKalenderOrdner], CONSTRAINT [DF_tbl_einstellungen_Domainname], CONSTRAINT [DF_tbl_einstellungen_Computernamen], CONSTRAINT [DF_tbl_stamm2_einstellungen_AutoLogin], CONSTRAINT [DF_tbl_stamm2_einstellungen_OutlookKallenderBetreffPraefix], CONSTRAINT [DF_tbl_stamm2_einstellungen_OutlookLaufendSynchronisieren], CONSTRAINT [DF_tbl_stamm2_einstellungen_MitarbeiterStundenlohnZuVollkostenFaktor], CONSTRAINT [DF_tbl_stamm2_einstellungen_PausenwarnungAbStunden], CONSTRAINT [DF_tbl_stamm2_einstellungen_BilderOrdnerMitarbeiter], CONSTRAINT [DF_tbl_stamm2_einstellungen_StandardSpracheID], CONSTRAINT [DF_tbl_stamm2_einstellungen_Sprache], CONSTRAINT [CK_tbl_stamm2_einstellungen_1]
GO
ALTER TABLE [tbl_einteilung_filiale_datum] DROP CONSTRAINT [FK_tbl_tageinfiliale_tbl_mitarbeiter], CONSTRAINT [DF_tbl_einteilungTagFiliale_WetterTemperatur]
GO
ALTER TABLE [tbl_stamm_filiale] DROP CONSTRAINT [CK_StartStop]
GO
ALTER TABLE [tbl_stamm_mitarbeiter] DROP CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_mitarbeiter], CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp], CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp1], CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp2], CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp3], CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp4], CONSTRAINT [FK_tbl_mitarbeiter_tbl_gruppen], CONSTRAINT [DF_tbl_mitarbeiter_kommegerneammontag], CONSTRAINT [DF_tbl_mitarbeiter_kommegerneamdienstag], CONSTRAINT [DF_tbl_mitarbeiter_kommegerneammittwoch], CONSTRAINT [DF_tbl_mitarbeiter_kommegerneamdonnerstag], CONSTRAINT [DF_tbl_mitarbeiter_kommegerneamfreitag], CONSTRAINT [DF_tbl_mitarbeiter_kommegerneamsamstag], CONSTRAINT [DF_tbl_stamm1_mitarbeiter_DomainUsername]
GO
ALTER TABLE [tbl_einteilung_mitarbeiter_datum] DROP CONSTRAINT [DF_tbl_einteilungAbwesenheit_OutlookTerminID]
GO
ALTER TABLE [tbl_stamm_status] DROP CONSTRAINT [DF_tbl_stamm1_status_BeiOutlookSyncBeruecksichtigen], CONSTRAINT [FK_tbl_status_tbl_status]
GO
ALTER TABLE [tbl_stamm_normalstunden_lohn] DROP CONSTRAINT [CK_nslKontrollWochenstunden]
GO
ALTER TABLE [tbl_stamm_mitarbeiter] DROP CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_mitarbeiter1]
GO
ALTER TABLE [tbl_stamm_mitarbeiter] ALTER COLUMN [Vorgesetzter] int NULL
GO
ALTER TABLE [tbl_stamm_mitarbeiter] ADD CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_mitarbeiter1] FOREIGN KEY ([Vorgesetzter]) REFERENCES [tbl_stamm_mitarbeiter] ([ID])
GO
ALTER TABLE [tbl_stamm_abteilung] DROP CONSTRAINT [DF_tbl_stamm1_abteilungen_Minimalbesetzung]
GO
ALTER TABLE [tbl_stamm_abteilung] ALTER COLUMN [Minimalbesetzung] int NOT NULL
GO
ALTER TABLE [tbl_stamm_abteilung] ADD CONSTRAINT [DF_tbl_stamm1_abteilungen_Minimalbesetzung] DEFAULT (0) FOR [Minimalbesetzung]
GO
ALTER TABLE [tbl_einteilung_mitarbeiter_stunde] DROP CONSTRAINT [FK_tbl_einteilung_tbl_stamm1_ueberstundentyp]
GO
ALTER TABLE [tbl_einteilung_mitarbeiter_stunde] ALTER COLUMN [UeberstundenTyp] int NULL
GO
ALTER TABLE [tbl_einteilung_mitarbeiter_stunde] ADD CONSTRAINT [FK_tbl_einteilung_tbl_stamm1_ueberstundentyp] FOREIGN KEY ([UeberstundenTyp]) REFERENCES [tbl_stamm_ueberstundentyp] ([ID])
GO
CREATE TABLE [tbl_stamm_statustyp_alt] (
    [ID] int NOT NULL,
    [Bezeichnung] nchar(50) NOT NULL,
    [Aktiv] bit NOT NULL)
GO
INSERT INTO [tbl_stamm_statustyp_alt] ([ID], [Bezeichnung], [Aktiv]) SELECT [ID], [Bezeichnung], [Aktiv] FROM [tbl_stamm_statustyp]
GO
DROP TABLE [tbl_stamm_statustyp]
GO
CREATE TABLE [tbl_stamm_statustyp] (
    [ID] int NOT NULL PRIMARY KEY,
    [Bezeichnung] nchar(50) NOT NULL,
    [Aktiv] bit NOT NULL,
    [Transparent] bit NOT NULL DEFAULT (0))
GO
INSERT INTO [tbl_stamm_statustyp] ([ID], [Bezeichnung], [Aktiv]) SELECT [ID], [Bezeichnung], [Aktiv] FROM [tbl_stamm_statustyp_alt]
GO
DROP TABLE [tbl_stamm_statustyp_alt]
GO
ALTER TABLE [tbl_stamm_status] ADD CONSTRAINT [FK_tbl_status_tbl_status] FOREIGN KEY ([Gruppe]) REFERENCES [tbl_stamm_statustyp] ([ID])
GO
DROP INDEX [ByDatumMitarbeiter] ON [tbl_einteilung_mitarbeiter_umsatz]
GO
CREATE TABLE [tbl_stamm_zeitstempel_regel] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Aktiv] bit NOT NULL,
    [Bezeichnung] nvarchar(30) NULL,
    [NLZAutoStempeln] bit NOT NULL,
    [VergessenePauseAutoStempeln] bit NOT NULL,
    [PauseAutoStempelToleranz] decimal(18, 4) NOT NULL,
    [Verschieben] nvarchar(50) NULL,
    [NichtGeplant] nvarchar(50) NULL,
    [NichtGekommen] nvarchar(50) NULL,
    [EinstempelnVorOffnungszeitMinuten] int NULL,
    [EinstempelnVorGeplantemTagstartMinuten] int NULL,
    [AnmeldungVormerkenMaxMin] int NULL,
    [RandZeitVorErsterSchicht1Min] int NOT NULL,
    [RandZeitVorErsterSchicht1Aktion] nvarchar(50) NULL,
    [RandZeitVorErsterSchicht2Min] int NOT NULL,
    [RandZeitVorErsterSchicht2Aktion] nvarchar(50) NULL,
    [RandZVorErstSchicht2AnwAnpass] bit NOT NULL,
    [RandZeitVorErsterSchicht3Aktion] nvarchar(50) NULL,
    [BeginnErsteSchichtVerspaetet1Min] int NOT NULL,
    [BeginnErsteSchichtVerspaetet1Aktion] nvarchar(50) NULL,
    [BeginnErsteSchichtVerspaetet2Min] int NOT NULL,
    [BeginnErsteSchichtVerspaetet2Aktion] nvarchar(50) NULL,
    [BeginnErsteSchichtVerspaetet3Aktion] nvarchar(50) NULL,
    [EndeVerfrueht1Min] int NOT NULL,
    [EndeVerfrueht1Aktion] nvarchar(50) NULL,
    [EndeVerfrueht2Min] int NOT NULL,
    [EndeVerfrueht2Aktion] nvarchar(50) NULL,
    [EndeVerfrueht3Aktion] nvarchar(50) NULL,
    [RandZeitNachher1Min] int NOT NULL,
    [RandZeitNachher1Aktion] nvarchar(50) NULL,
    [RandZeitNachher2Min] int NOT NULL,
    [RandZeitNachher2Aktion] nvarchar(50) NULL,
    [RandZeitNachher3Aktion] nvarchar(50) NULL,
    [RandZeitVorher1Min] int NOT NULL,
    [RandZeitVorher1Aktion] nvarchar(50) NULL,
    [RandZeitVorher2Min] int NOT NULL,
    [RandZeitVorher2Aktion] nvarchar(50) NULL,
    [RandZeitVorher3Aktion] nvarchar(50) NULL,
    [BeginnVerspaetet1Min] int NOT NULL,
    [BeginnVerspaetet1Aktion] nvarchar(50) NULL,
    [BeginnVerspaetet2Min] int NOT NULL,
    [BeginnVerspaetet2Aktion] nvarchar(50) NULL,
    [BeginnVerspaetet3Aktion] nvarchar(50) NULL,
    [EndeLetzteSchichtVerfrueht1Min] int NOT NULL,
    [EndeLetzteSchichtVerfrueht1Aktion] nvarchar(50) NULL,
    [EndeLetzteSchichtVerfrueht2Min] int NOT NULL,
    [EndeLetzteSchichtVerfrueht2Aktion] nvarchar(50) NULL,
    [EndeLetzteSchichtVerfrueht3Aktion] nvarchar(50) NULL,
    [RandZeitNachLetzterSchicht1Min] int NOT NULL,
    [RandZeitNachLetzterSchicht1Aktion] nvarchar(50) NULL,
    [RandZeitNachLetzterSchicht2Min] int NOT NULL,
    [RandZeitNachLetzterSchicht2Aktion] nvarchar(50) NULL,
    [RandZeitNachLetzterSchicht3Aktion] nvarchar(50) NULL,
    [ManuelleNeuePlanzeitRundung] int NOT NULL,
    [ZeitstempelBeiAbweichungNachfragen] bit NOT NULL,
    [Pausenpruefung] bit NOT NULL,
    [PlanNurBestaetigenTolleranz] int NOT NULL,
    [EinteilungBeiAbmeldungOhnePlan] bit NOT NULL)
GO
CREATE TABLE [tbl_stamm_region] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Bezeichnung] nvarchar(50) NULL,
    [Kuerzel] nvarchar(6) NULL,
    [Aktiv] bit NOT NULL)
GO
ALTER TABLE [tbl_stamm_abteilung] ADD
    [Mail] nvarchar(max) NULL,
    [BesetzungsprofilMo] int NULL,
    [BesetzungsprofilDi] int NULL,
    [BesetzungsprofilMi] int NULL,
    [BesetzungsprofilDo] int NULL,
    [BesetzungsprofilFr] int NULL,
    [BesetzungsprofilSa] int NULL,
    [BesetzungsprofilSo] int NULL,
    [TermineOnlineBuchbar] bit NOT NULL DEFAULT (0),
    [ICalKey] nvarchar(max) NULL
GO
CREATE TABLE [tbl_Firma] (
    [ID] int NOT NULL PRIMARY KEY,
    [Aktiv] bit NOT NULL,
    [Bezeichnung] nvarchar(30) NULL,
    [Firmenname] nvarchar(max) NULL,
    [UrlDatenschutz] nvarchar(max) NULL,
    [UrlImpressum] nvarchar(max) NULL,
    [UrlLogo] nvarchar(max) NULL,
    [UrlHomepage] nvarchar(max) NULL)
GO
CREATE TABLE [tbl_stamm_staatsbuergerschaft] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Aktiv] bit NOT NULL,
    [Bezeichnung] nvarchar(80) NULL)
GO
CREATE TABLE [tbl_stamm_aufenthaltstitel] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Aktiv] bit NOT NULL,
    [Bezeichnung] nvarchar(80) NULL)
GO
CREATE TABLE [tbl_stamm_aufenthaltsgenehmigung] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Aufenthaltstitel] int NULL,
    [Mitarbeiter] int NULL,
    [Stopdatum] datetime NOT NULL)
GO
ALTER TABLE [tbl_stamm_aufgabe_filiale] ADD
    [Sonntags] bit NOT NULL DEFAULT (0)
GO
CREATE TABLE [tbl_stamm_training_filiale] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Training] int NULL,
    [Filiale] int NULL,
    [Montags] bit NOT NULL,
    [Dienstags] bit NOT NULL,
    [Mittwochs] bit NOT NULL,
    [Donnerstags] bit NOT NULL,
    [Freitags] bit NOT NULL,
    [Samstags] bit NOT NULL,
    [Sonntags] bit NOT NULL)
GO
CREATE TABLE [MitarbeiterFoto] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Mitarbeiter] int NULL,
    [Foto] varbinary(max) NULL,
    [DatumZuletztBearbeitet] datetime NOT NULL)
GO
ALTER TABLE [tbl_stamm_abonnement] ADD
    [Freizeitantrag] bit NOT NULL DEFAULT (0),
    [Log_Autoimport] bit NOT NULL DEFAULT (0)
GO
ALTER TABLE [tbl_stamm_benutzertyp] ADD
    [AuswertungEigenStundenVorschau] bit NOT NULL DEFAULT (0),
    [AuswertungEigenLeistung] bit NOT NULL DEFAULT (0),
    [HauptanwendungLoginErlaubt] bit NOT NULL DEFAULT (0),
    [ZeiterfassungStartenErlaubt] bit NOT NULL DEFAULT (0),
    [FreizeitantragErlaubt] bit NOT NULL DEFAULT (0),
    [FreizeitAnmeldefrist] int NOT NULL DEFAULT (0),
    [DarfUrlaubBestaetigen] bit NOT NULL DEFAULT (0),
    [EinteilungVorschauTage] int NOT NULL DEFAULT (0),
    [EinteilungNurUntergebeneAendern] bit NOT NULL DEFAULT (0),
    [AbgeschlossenesBearbeiten] bit NOT NULL DEFAULT (0),
    [Wo] int NOT NULL DEFAULT (0),
    [EigeneAbteilungEinsehen] bit NOT NULL DEFAULT (0),
    [EigeneSpringerAbteilEinsehen] bit NOT NULL DEFAULT (0),
    [EigeneFilialeEinsehen] bit NOT NULL DEFAULT (0),
    [EigeneSpringerFilialenEinsehen] bit NOT NULL DEFAULT (0),
    [EigeneMitarbeiterEinsehen] bit NOT NULL DEFAULT (0),
    [AuswertungAbteilungsumsatzplanWo] int NOT NULL DEFAULT (0)
GO
ALTER TABLE [tbl_stamm_beschaeftigungstyp] ADD
    [Bearbeitungsvermerk] nvarchar(max) NULL,
    [LangePauseAbStd] decimal(18, 4) NOT NULL DEFAULT (0),
    [DauerLangePause] decimal(18, 4) NOT NULL DEFAULT (0),
    [DauerKurzePause] decimal(18, 4) NOT NULL DEFAULT (0),
    [KurzePauseAbStd] decimal(18, 4) NOT NULL DEFAULT (0),
    [SehrLangePauseAbStd] decimal(18, 4) NOT NULL DEFAULT (0),
    [DauerSehrLangePause] decimal(18, 4) NOT NULL DEFAULT (0),
    [LangePauseAbstandVerpflichtend] bit NOT NULL DEFAULT (0),
    [KurzePauseAbstandVerpflichtend] bit NOT NULL DEFAULT (0),
    [NichtleistungAlsPauseZaehlen] bit NOT NULL DEFAULT (0),
    [SpaetesterStop] decimal(18, 4) NOT NULL DEFAULT (0),
    [FruehesterStart] decimal(18, 4) NOT NULL DEFAULT (0),
    [MaxStundenProTag] decimal(18, 4) NOT NULL DEFAULT (0),
    [RuhezeitTaeglichMinimal] decimal(18, 4) NOT NULL DEFAULT (0),
    [RuhezeitTaeglichStandard] decimal(18, 4) NOT NULL DEFAULT (0),
    [RuhezeitWoechentlich] decimal(18, 4) NOT NULL DEFAULT (0),
    [MaxStundenProWoche] decimal(18, 4) NOT NULL DEFAULT (0),
    [MaxStundenProMonat] decimal(18, 4) NOT NULL DEFAULT (0),
    [MaxStundenProJahr] decimal(18, 4) NOT NULL DEFAULT (0),
    [TagzuschlagAbStunden] decimal(18, 4) NOT NULL DEFAULT (0),
    [WochenzuschlagAbStunden] decimal(18, 4) NOT NULL DEFAULT (0),
    [DZZuschlagAbStunden] decimal(18, 4) NOT NULL DEFAULT (0),
    [DZZuschlagAbStundenAliquotAV] bit NOT NULL DEFAULT (0),
    [DZZuschlagAbStundenAliquotNL] bit NOT NULL DEFAULT (0),
    [DZStartMonat1] int NOT NULL DEFAULT (0),
    [DZAnzahlMonate] int NOT NULL DEFAULT (0),
    [UeberstudenAuchFuerNichtleistung] bit NOT NULL DEFAULT (0),
    [UeberstundeAbZuschlagsfaktor] decimal(18, 4) NOT NULL DEFAULT (0),
    [Feiertagsanspruch] bit NOT NULL DEFAULT (0),
    [Ueberstundenpauschaliert] bit NOT NULL DEFAULT (0),
    [AbrechnungsModus] int NOT NULL DEFAULT (0),
    [PlusstundenUnerwuenscht] bit NOT NULL DEFAULT (0),
    [AnzeigeRang] int NOT NULL DEFAULT (0)
GO
ALTER TABLE [tbl_system_Version] ADD
    [StammdatenVersion] int NOT NULL DEFAULT (0),
    [UpdateAufEllemex2020Erlauben] bit NOT NULL DEFAULT (0),
    [OnlineUpdatePfad] nvarchar(max) NULL
GO
ALTER TABLE [tbl_stamm2_einstellungen] ADD
    [LizenzNummer] int NOT NULL DEFAULT (0),
    [BenchmarkStundenleistung] int NOT NULL DEFAULT (0),
    [BenchmarkTeileProBon] decimal(18, 4) NOT NULL DEFAULT (0),
    [PraemieMonatlich] bit NOT NULL DEFAULT (0),
    [KrankmeldungenAnVorgesetzten] bit NOT NULL DEFAULT (0),
    [StatusBraucheFreiID] int NOT NULL DEFAULT (0),
    [StatusKrankenstandTagID] int NULL,
    [StatusKrankenstandStundeID] int NULL,
    [KrankenstandAnUngeplantemTagID] int NULL,
    [UrlaubInStunden] bit NOT NULL DEFAULT (0),
    [UrlaubKonsumImmerGanzerTag] bit NOT NULL DEFAULT (0),
    [FormularZeitstempel] nvarchar(max) NULL,
    [FormularUrlaubsantrag] nvarchar(max) NULL,
    [DfUebertrag_DruckerVorauswahl] nvarchar(max) NULL,
    [DfUebertrag_ArchivBereinigen] bit NOT NULL DEFAULT (0),
    [DfUebertrag_MF_AlsHTMLMailenProFiliale] bit NOT NULL DEFAULT (0),
    [DfUebertrag_MF_DruckenProFiliale] bit NOT NULL DEFAULT (0),
    [DfUebertrag_MG_AnzahlDruckauftraege] int NOT NULL DEFAULT (0),
    [DfUebertrag_NeuenStandSpeichern] bit NOT NULL DEFAULT (0),
    [DfUebertrag_S_AnzahlDruckauftraege] bit NOT NULL DEFAULT (0),
    [DfUebertrag_S_LeistungsentwicklungsblattDruck] bit NOT NULL DEFAULT (0),
    [DfUebertrag_S_LeistungsentwicklungsblattMailenAnMa] bit NOT NULL DEFAULT (0),
    [DfUebertrag_S_LeistungsentwicklungsblattVorjahresdaten] bit NOT NULL DEFAULT (0),
    [DfUebertrag_S_MailAnBetroffenen] bit NOT NULL DEFAULT (0),
    [DfUebertrag_T_AnzahlDruckauftraege] int NOT NULL DEFAULT (0),
    [DfTageseinteilung_Abteilungsansicht] bit NOT NULL DEFAULT (0),
    [MailCCEmpfaenger] nvarchar(max) NULL,
    [AbsenderMailAnzeigeName] nvarchar(max) NULL,
    [AntwortMail] nvarchar(max) NULL,
    [MailPort] int NOT NULL DEFAULT (0),
    [MailUser] nvarchar(max) NULL,
    [MailPasswort] nvarchar(max) NULL,
    [MailSsl] bit NOT NULL DEFAULT (0),
    [MehrereUmsatzquellen] bit NOT NULL DEFAULT (0),
    [WawiHoeltlAbfrage] nvarchar(max) NULL,
    [WawiFeeAbfrage] nvarchar(max) NULL,
    [WawiFee10Abfrage] nvarchar(max) NULL,
    [WawiProhandelAbfrage] nvarchar(max) NULL,
    [WawiFuturaAbfrage] nvarchar(max) NULL,
    [WawiAdvaricsUrlBase] nvarchar(max) NULL,
    [WawiAdvaricsAuth] nvarchar(max) NULL,
    [Map_CashPoint_Abteilungstyp] bit NOT NULL DEFAULT (0),
    [WawiRMSAbfrage] nvarchar(max) NULL,
    [WawiFashion3000Abfrage] nvarchar(max) NULL,
    [AutoLogoutInterval] int NOT NULL DEFAULT (0),
    [KurzfristPlanungHervorheben] bit NOT NULL DEFAULT (0),
    [Ellemex2GoAktiviert] bit NOT NULL DEFAULT (0),
    [MobilerEinsatzplanAktiviert] bit NOT NULL DEFAULT (0),
    [ArbeitsVereinbarungErweitert] bit NOT NULL DEFAULT (0)
GO
ALTER TABLE [tbl_stamm2_einstellungen] DROP COLUMN [OutlookKalenderOrdner], COLUMN [Domainname], COLUMN [Computernamen], COLUMN [AutoLogin], COLUMN [OutlookKallenderBetreffPraefix], COLUMN [OutlookLaufendSynchronisieren], COLUMN [MitarbeiterStundenlohnZuVollkostenFaktor], COLUMN [PausenwarnungAbStunden], COLUMN [BilderOrdnerMitarbeiter], COLUMN [StandardSpracheID], COLUMN [Sprache]
GO
ALTER TABLE [tbl_einteilung_filiale_datum] DROP COLUMN [Mitarbeiter], COLUMN [UmsatzErwartet], COLUMN [WetterTemperatur]
GO
CREATE TABLE [tbl_einteilung_abteilung_datum] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UmsatzErwartet] decimal(18, 4) NOT NULL,
    [UmsatzErreicht] decimal(18, 4) NOT NULL,
    [TeileErreicht] int NOT NULL,
    [UmsatzPlan] decimal(18, 4) NOT NULL,
    [TeilePlan] int NOT NULL,
    [Planstunden] decimal(18, 4) NOT NULL,
    [Datum] datetime NOT NULL,
    [Abteilung] int NULL,
    [Kommentar] nvarchar(100) NULL)
GO
ALTER TABLE [tbl_einteilung_mitarbeiter_beschreibung] ADD
    [PraeferenzVormittag] int NOT NULL DEFAULT (0),
    [PraeferenzNachmittag] int NOT NULL DEFAULT (0)
GO
ALTER TABLE [tbl_einteilung_mitarbeiter_stunde] ADD
    [ZuschlagTagWoche] decimal(18, 4) NOT NULL DEFAULT (0),
    [UeberstundeTag] bit NOT NULL DEFAULT (0),
    [UeberstundeWoche] bit NOT NULL DEFAULT (0),
    [UeberstundeDZ] bit NOT NULL DEFAULT (0),
    [DatumZuletztBearbeitet] datetime NOT NULL DEFAULT ('19000101'),
    [DatumGesehenMitarbeiter] datetime NULL,
    [ZuletztBearbeitetVon] int NULL
GO
ALTER TABLE [tbl_einteilung_mitarbeiter_datum] ADD
    [DatumZuletztBearbeitet] datetime NOT NULL DEFAULT ('19000101'),
    [DatumGesehenMitarbeiter] datetime NULL,
    [ZuletztBearbeitetVon] int NULL
GO
ALTER TABLE [tbl_einteilung_mitarbeiter_datum] DROP COLUMN [OutlookTerminID]
GO
CREATE TABLE [tbl_einteilung_mitarbeiter_training] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Datum] datetime NOT NULL,
    [Training] int NULL,
    [Mitarbeiter] int NULL,
    [Reisekosten] decimal(18, 4) NOT NULL,
    [Foerderung] decimal(18, 4) NOT NULL)
GO
CREATE TABLE [tbl_training] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Bezeichnung] nvarchar(max) NULL,
    [Beschreibung] nvarchar(max) NULL,
    [Anbieter] nvarchar(max) NULL,
    [Trainer] nvarchar(max) NULL,
    [Typ] nvarchar(max) NULL,
    [Auszeichnung] nvarchar(max) NULL,
    [Ort] nvarchar(max) NULL,
    [Privat] bit NOT NULL,
    [Schulungskosten] decimal(18, 4) NOT NULL,
    [Foerderung] decimal(18, 4) NOT NULL,
    [FreiwilligerSozialaufwand] decimal(18, 4) NOT NULL)
GO
ALTER TABLE [tbl_vorlage_einteilung] ADD
    [FuerAlleMitarbeiter] bit NOT NULL DEFAULT (0),
    [Abteilung] int NULL,
    [Filiale] int NULL
GO
ALTER TABLE [tbl_stamm_filiale] ADD
    [OeffnungszeitenRegelSet] int NULL,
    [KundenTelefon] nvarchar(max) NULL,
    [KundenMail] nvarchar(max) NULL,
    [Region] int NULL,
    [Firma] int NULL,
    [LocationLatitude] decimal(9, 6) NOT NULL DEFAULT (0),
    [LocationLongitude] decimal(9, 6) NOT NULL DEFAULT (0),
    [LocationRadiusMeter] int NOT NULL DEFAULT (0),
    [ICalKey] nvarchar(max) NULL
GO
ALTER TABLE [tbl_stamm_filiale] DROP COLUMN [OeffnungszeitMontagVormittagStart], COLUMN [OeffnungszeitMontagVormittagStop], COLUMN [OeffnungszeitMontagNachmittagStart], COLUMN [OeffnungszeitMontagNachmittagStop], COLUMN [OeffnungszeitDienstagVormittagStart], COLUMN [OeffnungszeitDienstagVormittagStop], COLUMN [OeffnungszeitDienstagNachmittagStart], COLUMN [OeffnungszeitDienstagNachmittagStop], COLUMN [OeffnungszeitMittwochVormittagStart], COLUMN [OeffnungszeitMittwochVormittagStop], COLUMN [OeffnungszeitMittwochNachmittagStart], COLUMN [OeffnungszeitMittwochNachmittagStop], COLUMN [OeffnungszeitDonnerstagVormittagStart], COLUMN [OeffnungszeitDonnerstagVormittagStop], COLUMN [OeffnungszeitDonnerstagNachmittagStart], COLUMN [OeffnungszeitDonnerstagNachmittagStop], COLUMN [OeffnungszeitFreitagVormittagStart], COLUMN [OeffnungszeitFreitagVormittagStop], COLUMN [OeffnungszeitFreitagNachmittagStart], COLUMN [OeffnungszeitFreitagNachmittagStop], COLUMN [OeffnungszeitSamstagVormittagStart], COLUMN [OeffnungszeitSamstagVormittagStop], COLUMN [OeffnungszeitSamstagNachmittagStart], COLUMN [OeffnungszeitSamstagNachmittagStop]
GO
ALTER TABLE [tbl_stamm_mitarbeiter] ADD
    [wiegerne11] int NOT NULL DEFAULT (0),
    [wiegerne21] int NOT NULL DEFAULT (0),
    [wiegerne31] int NOT NULL DEFAULT (0),
    [wiegerne41] int NOT NULL DEFAULT (0),
    [wiegerne51] int NOT NULL DEFAULT (0),
    [wiegerne61] int NOT NULL DEFAULT (0),
    [wiegerne71] int NOT NULL DEFAULT (0),
    [wiegerne12] int NOT NULL DEFAULT (0),
    [wiegerne22] int NOT NULL DEFAULT (0),
    [wiegerne32] int NOT NULL DEFAULT (0),
    [wiegerne42] int NOT NULL DEFAULT (0),
    [wiegerne52] int NOT NULL DEFAULT (0),
    [wiegerne62] int NOT NULL DEFAULT (0),
    [wiegerne72] int NOT NULL DEFAULT (0),
    [GeburtstagskalenderZugestimmt] bit NULL,
    [AbteilungsRolle] int NOT NULL DEFAULT (0),
    [AnzeigeRang] int NOT NULL DEFAULT (0),
    [LohnId] nvarchar(max) NULL,
    [ZeitstempelRegelung] int NULL,
    [PraemieBerechnen] bit NOT NULL DEFAULT (0),
    [Region] int NULL,
    [Firma] int NULL,
    [Staatsbuergerschaft] int NULL,
    [EmailPrivat] nvarchar(max) NULL,
    [TelefonPrivat] nvarchar(max) NULL,
    [AdressePrivat] nvarchar(max) NULL,
    [PLZPrivat] nvarchar(max) NULL,
    [OrtPrivat] nvarchar(max) NULL,
    [NotfallkontaktName] nvarchar(max) NULL,
    [NotfallkontaktTelefon] nvarchar(max) NULL,
    [NotfallkontaktAnmerkung] nvarchar(max) NULL,
    [PlusMinusUrlaubKorrekturTage] decimal(18, 4) NOT NULL DEFAULT (0),
    [LasaMonatsuebertrag] decimal(18, 4) NOT NULL DEFAULT (0),
    [SuperLangeWochenendeStartMonat] int NOT NULL DEFAULT (0),
    [Sozialversicherungsnummer] bigint NOT NULL DEFAULT (0),
    [MaxStundenJeTag] int NOT NULL DEFAULT (0),
    [ArbeitstageJeWocheMax] int NOT NULL DEFAULT (0),
    [SamstageHintereinanderMax] int NOT NULL DEFAULT (0),
    [TageHintereinanderMax] int NOT NULL DEFAULT (0),
    [MinStundenJeTag] int NOT NULL DEFAULT (0)
GO
ALTER TABLE [tbl_stamm_mitarbeiter] DROP COLUMN [KommegerneamMontag], COLUMN [KommegerneamDienstag], COLUMN [KommegerneamMittwoch], COLUMN [KommegerneamDonnerstag], COLUMN [KommegerneamFreitag], COLUMN [KommegerneamSamstag], COLUMN [Passwort], COLUMN [BenutzerGruppe], COLUMN [VordienstzeitAnrechenbar], COLUMN [DomainUsername]
GO
INSERT INTO [tbl_Firma] ([ID], [Aktiv], [Bezeichnung]) VALUES (1, 1, N'Firma')
GO
UPDATE [tbl_stamm_filiale] SET [Firma] = 1
GO
UPDATE [tbl_stamm_mitarbeiter] SET [Firma] = 1
GO
ALTER TABLE [tbl_einteilung_mitarbeiter_umsatz] ADD
    [Abteilung] int NULL
GO
CREATE TABLE [tbl_import_umsatz] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ImportDatum] datetime NOT NULL,
    [BonDatum] datetime NOT NULL,
    [FilialId] int NOT NULL,
    [AbteilungstypId] int NOT NULL,
    [AbteilungId] int NOT NULL,
    [MitarbeiterId] int NOT NULL,
    [Umsatz] decimal(18, 4) NOT NULL,
    [Teile] int NOT NULL,
    [Bons] int NOT NULL,
    [NeuKunden] int NOT NULL)
GO
CREATE TABLE [tbl_import_zeitstempel] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ImportDatum] datetime NOT NULL,
    [DatumUhrzeit] datetime NOT NULL,
    [MitarbeiterId] int NOT NULL,
    [FilialId] int NOT NULL,
    [AbteilungId] int NOT NULL,
    [KasseId] int NOT NULL,
    [Komme] bit NOT NULL)
GO
CREATE TABLE [Benutzer] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BenutzerGruppe] int NULL,
    [Mitarbeiter] int NULL,
    [WebLoginMitSicheremPasswortErlaubt] bit NOT NULL,
    [PasswortGueltigBis] datetime NULL,
    [PasswortSicherPreufdatumUTC] datetime NULL,
    [UserWebLoginKey] nvarchar(max) NULL,
    [Passwort] nvarchar(max) NULL,
    [ZeiterfassungsCode] int NOT NULL,
    [EinsatzplanEinsehbarBisMax] datetime NULL,
    [ICalPasswort] nvarchar(max) NULL,
    [TerminOnlineBuchbar] bit NOT NULL,
    [LoginOhneTan] bit NOT NULL,
    [EinsatzplanAuthCode] nvarchar(max) NULL)
GO
CREATE TABLE [BenutzerT_Mitarbeiter_Planen] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BenutzerGruppe] int NULL,
    [Mitarbeiter] int NULL)
GO
CREATE TABLE [BenutzerT_Abteilung_Einsehen] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BenutzerGruppe] int NULL,
    [Abteilung] int NULL)
GO
ALTER TABLE [tbl_stamm_normalstunden_lohn] ADD
    [NormalzeitSonntag] decimal(18, 4) NOT NULL DEFAULT (0),
    [MonatsStundenFix] decimal(18, 4) NOT NULL DEFAULT (0),
    [PauschalierteMehrUeberstunden] decimal(18, 4) NOT NULL DEFAULT (0),
    [PauschalierteMinderstunden] decimal(18, 4) NOT NULL DEFAULT (0),
    [Anmerkung] nvarchar(max) NULL,
    [UrlaubJaehrlichStunden] decimal(18, 4) NOT NULL DEFAULT (0),
    [UrlaubJaehrlichTage] decimal(18, 4) NOT NULL DEFAULT (0),
    [ArbeitsTageProWocheFix] decimal(18, 4) NOT NULL DEFAULT (0)
GO
ALTER TABLE [tbl_sitzung] ADD
    [LetztesLebenszeichenStunde] decimal(18, 4) NOT NULL DEFAULT (0),
    [SeitStunde] decimal(18, 4) NOT NULL DEFAULT (0)
GO
ALTER TABLE [tbl_stamm_status] ADD
    [Bearbeitungsvermerk] nvarchar(max) NULL,
    [TrainingZuteilungEmpfehlen] bit NOT NULL DEFAULT (0),
    [Autozeitstempeln] bit NOT NULL DEFAULT (0),
    [TerminOnlineBuchbar] bit NOT NULL DEFAULT (0),
    [IstFeiertag] bit NOT NULL DEFAULT (0)
GO
ALTER TABLE [tbl_stamm_status] DROP COLUMN [BeiOutlookSyncBeruecksichtigen]
GO
CREATE TABLE [Zeitaufzeichnung] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Datum] datetime NOT NULL,
    [Startzeit] decimal(18, 4) NOT NULL,
    [Mitarbeiter] int NULL,
    [Stopzeit] decimal(18, 4) NOT NULL,
    [LiveAufzeichnung] bit NOT NULL,
    [Filiale] int NULL)
GO
CREATE TABLE [Zeitstempel] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Datum] datetime NOT NULL,
    [Uhrzeit] decimal(6, 4) NOT NULL,
    [Mitarbeiter] int NULL,
    [Filiale] int NULL,
    [AbteilungId] int NOT NULL,
    [KasseId] int NOT NULL,
    [ComputerIp] nvarchar(max) NULL,
    [Komme] bit NOT NULL,
    [Imported] bit NOT NULL,
    [Ignorieren] bit NOT NULL)
GO
ALTER TABLE [tbl_stamm_ueberstundentyp] ADD
    [Beschaeftigungstyp] int NULL,
    [Abteilungstyp] int NULL,
    [GueltigBis] datetime NOT NULL DEFAULT ('19000101'),
    [NurFeiertag] bit NOT NULL DEFAULT (0),
    [NurAnTagenMitOeffnungszeitNach] decimal(18, 4) NOT NULL DEFAULT (0),
    [FaktorAbTagWochenGrenze] decimal(18, 4) NOT NULL DEFAULT (0),
    [Bearbeitungsvermerk] nvarchar(max) NULL
GO
ALTER TABLE [tbl_stamm_ueberstundentyp] DROP COLUMN [JaehrlichWiederkehrend]
GO
CREATE TABLE [Tagessatz] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MitarbeiterStammFiliale] int NULL,
    [Prioritaet] int NOT NULL,
    [Normalarbeitstage] int NULL,
    [Beschaeftigungstyp] int NULL,
    [Status] int NULL,
    [VerguetNormalstunden] bit NOT NULL,
    [VerguetWochenstundenBruchteil] decimal(18, 4) NOT NULL,
    [GueltigAb] datetime NOT NULL,
    [GueltigBis] datetime NOT NULL)
GO
CREATE TABLE [tbl_stamm_feiertag_region] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Feiertag] int NULL,
    [Region] int NULL)
GO
CREATE TABLE [tbl_minimalvorlage] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Abteilung] int NULL,
    [Wochentag] nvarchar(50) NULL,
    [Startzeit] decimal(18, 4) NOT NULL,
    [Stopzeit] decimal(18, 4) NOT NULL,
    [Status] int NULL,
    [Mitarbeiter] int NULL,
    [Training] int NULL,
    [AbteilungsRolle] int NOT NULL,
    [Aufgabe] int NULL,
    [IntervallWochen] int NOT NULL,
    [IntervallStart] datetime NOT NULL)
GO
CREATE TABLE [Besetzungsprofil] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Aktiv] bit NOT NULL,
    [Bezeichnung] nvarchar(max) NULL)
GO
CREATE TABLE [Besetzungsprofileinheiten] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Besetzungsprofil] int NULL,
    [Startzeit] decimal(18, 4) NOT NULL,
    [Stopzeit] decimal(18, 4) NOT NULL,
    [Umsatzanteil] decimal(18, 4) NOT NULL,
    [Mindestbesetzung] int NOT NULL)
GO
CREATE TABLE [ZeitvergleichAbgeschlossen] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Datum] datetime NOT NULL,
    [Mitarbeiter] int NULL)
GO
CREATE TABLE [tbl_uebertrag_korrektur] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Datum] datetime NOT NULL,
    [KorrekturUlraubsanspruchBisTage] int NOT NULL,
    [Mitarbeiter] int NULL,
    [KorrekturStunden] decimal(18, 4) NOT NULL,
    [KorrekturUrlaubStunden] decimal(18, 4) NOT NULL,
    [KorrekturUrlaubTage] decimal(18, 4) NOT NULL,
    [Anmerkung] nvarchar(max) NULL)
GO
CREATE TABLE [tbl_uebertrag] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PlusMinusKorrDatum] datetime NOT NULL,
    [Datum] datetime NOT NULL,
    [Uhrzeit] decimal(18, 4) NOT NULL,
    [Mitarbeiter] int NULL,
    [PlusMinusStundenKorrektur] decimal(18, 4) NOT NULL,
    [PlusMinusUrlaubKorrektur] decimal(18, 4) NOT NULL,
    [PlusMinusUrlaubKorrekturTage] decimal(18, 4) NOT NULL,
    [UrlaubsanspruchBis] datetime NOT NULL)
GO
CREATE TABLE [tbl_ServerUmstellung] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IP] nvarchar(max) NULL,
    [Name] nvarchar(max) NULL,
    [Datum] datetime NOT NULL,
    [ConnectionOK] bit NOT NULL,
    [Fehler] nvarchar(max) NULL)
GO
CREATE TABLE [tbl_oeffnungszeiten_regelset] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Aktiv] bit NOT NULL,
    [Bezeichnung] nvarchar(30) NULL)
GO
CREATE TABLE [tbl_oeffnungszeiten_regel] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Bezeichnung] nvarchar(50) NULL,
    [DatumStart] datetime NULL,
    [DatumStop] datetime NULL,
    [GueltigAb] datetime NULL,
    [GueltigBis] datetime NULL,
    [Montags] bit NOT NULL,
    [Dienstags] bit NOT NULL,
    [Mittwochs] bit NOT NULL,
    [Donnerstags] bit NOT NULL,
    [Freitags] bit NOT NULL,
    [Samstags] bit NOT NULL,
    [Sonntags] bit NOT NULL,
    [Feiertag] bit NULL,
    [Sammlung] int NULL)
GO
CREATE TABLE [tbl_oeffnungszeiten] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OeffnungszeitRegel] int NULL,
    [Startzeit] decimal(18, 4) NOT NULL,
    [Stopzeit] decimal(18, 4) NOT NULL)
GO
CREATE TABLE [KundenTerminBuchungen] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Mail] nvarchar(max) NULL,
    [Telefon] nvarchar(max) NULL,
    [BuchungsDatum] datetime NOT NULL,
    [Mitarbeiter] int NULL,
    [MitarbeiterFixerKundenwunsch] bit NOT NULL,
    [NachName] nvarchar(max) NULL,
    [StartZeit] decimal(18, 4) NOT NULL,
    [StopZeit] decimal(18, 4) NOT NULL,
    [Anmerkung] nvarchar(500) NULL,
    [StornoDatum] datetime NULL,
    [Abteilung] int NULL,
    [Datum] datetime NOT NULL,
    [VorName] nvarchar(max) NULL)
GO
CREATE UNIQUE NONCLUSTERED INDEX [ByDatumMitarbeiterAbteilung] ON [tbl_einteilung_mitarbeiter_umsatz] ([Datum], [Mitarbeiter], [Abteilung])
GO
CREATE TABLE [tbl_log_sqlqueries] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Sitzung] int NULL,
    [QUERY] nvarchar(max) NULL)
GO
";
    }
}
