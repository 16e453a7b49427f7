namespace Personaleinsatzplaner.Forms
{
    partial class MdiHost
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MdiHost));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItemDatei = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemBenutzerWechseln = new System.Windows.Forms.ToolStripMenuItem();
            this.passwortAendernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rückgängigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wiederholenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemBeenden = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPlanung = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEinsatzplanung = new System.Windows.Forms.ToolStripMenuItem();
            this.monatsplanungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.budgetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemStammdaten = new System.Windows.Forms.ToolStripMenuItem();
            this.stammdatenStapelbearbeitungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.monatsuebertragToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plausibilitaetspruefungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.auswertungenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.krankmeldungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.urlaubsantragToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.ableichZeitstempelPlanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExtras = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOptionen = new System.Windows.Forms.ToolStripMenuItem();
            this.sonderauswertungenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kurzarbeitHelferToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zuschlaegeBetaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.einsatzplanungTagesverlaufCheckToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stundenbudgetCheckToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pKUVorschauBetaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.jahresabschlussAliquoteRestsaldenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.normalstundenverteilungJeFilialeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.überstundenberechnungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.kostenstellenumlageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pendlerpauschalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.austritteAnalysierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wochenrückblickToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tageInAbteilungZählenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prämienlisteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.oesterreichReportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dezemberToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ueZTeilzeit3MonateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.druckToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.organigrammToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.organigrammMindMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unterschriftenlisteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGeburtstagskalender = new System.Windows.Forms.ToolStripMenuItem();
            this.abteilungsumsatzplanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.urlaubsplanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.urlaubsübersichtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zutrittscodeVereinbarungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.urlaubsantragToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.anzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mitarbeiterStapelbearbeitungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalstundenStapelAktualisierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.maKostenJahrStapelErfassenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.maAbteilungAufteilungAbleitenToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.reorganisationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stundenInAndereAbteilungUmbuchenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alteDatenLöschenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oesterreichToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.superlangeWochenendenPlanenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiImport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiImportOrdnerVerarbeiten = new System.Windows.Forms.ToolStripMenuItem();
            this.umsaetzeImportierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importHochgeladeneDatenInWarteschlangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fashion4000ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.abteilungsumsatzverlaufToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importStammdatenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importSchleifeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prohandelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tagesUmsatzverlaufToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.advaricsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tagesumsatzverlaufToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.microsoftBookingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExport = new System.Windows.Forms.ToolStripMenuItem();
            this.stempelzeitenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fotosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.anMitarbeiterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_zeitfassungToDesktop = new System.Windows.Forms.ToolStripMenuItem();
            this.teamplanDesktopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wochenplanDesktopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.urlaubsplanDesktopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importverknüpfungImportordnerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fuerSupporterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testfunktionenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testdatenAnlegenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wirdEingestelltToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalstundenVereinbarungenExportierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iEEinrichtenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wartungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.datenbankSichernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.datenbankWiederherstellenToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.datenbanktabelleExportierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.datenbanktabelleImportierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sQLProtokollExportierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitzungenMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mitarbeiterImStapelAnlegenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.umstellungUrlaubStundenTageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alteZeiterfassungLoeschenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stundenübertragZurücksetzenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDateiFenster = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAnordnen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFensterVertikal = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFensterHorizontal = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFensterAbgestuft = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemMinimierteAufraeumen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAlleFensterSchliessen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFensterBefreien = new System.Windows.Forms.ToolStripMenuItem();
            this.schnellstartfensteroeffnenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.indexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiAboutEllemex = new System.Windows.Forms.ToolStripMenuItem();
            this.fehlertestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fernwartungStartenpcvisitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalstundenplanungToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDatei,
            this.toolStripMenuItemPlanung,
            this.toolStripMenuItemStammdaten,
            this.toolStripMenuItemExtras,
            this.toolStripMenuItemDateiFenster,
            this.toolStripMenuItemHelp});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.MdiWindowListItem = this.toolStripMenuItemDateiFenster;
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.menuStrip.Size = new System.Drawing.Size(1048, 28);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "MenuStrip";
            // 
            // toolStripMenuItemDatei
            // 
            this.toolStripMenuItemDatei.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemBenutzerWechseln,
            this.passwortAendernToolStripMenuItem,
            this.rückgängigToolStripMenuItem,
            this.wiederholenToolStripMenuItem,
            this.toolStripSeparator3,
            this.toolStripMenuItemBeenden});
            this.toolStripMenuItemDatei.ImageTransparentColor = System.Drawing.SystemColors.ActiveBorder;
            this.toolStripMenuItemDatei.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.toolStripMenuItemDatei.MergeIndex = 0;
            this.toolStripMenuItemDatei.Name = "toolStripMenuItemDatei";
            this.toolStripMenuItemDatei.Size = new System.Drawing.Size(59, 24);
            this.toolStripMenuItemDatei.Text = "&Datei";
            // 
            // toolStripMenuItemBenutzerWechseln
            // 
            this.toolStripMenuItemBenutzerWechseln.Image = global::Personaleinsatzplaner.Properties.Resources.benutzer_wechseln;
            this.toolStripMenuItemBenutzerWechseln.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripMenuItemBenutzerWechseln.MergeIndex = 100;
            this.toolStripMenuItemBenutzerWechseln.Name = "toolStripMenuItemBenutzerWechseln";
            this.toolStripMenuItemBenutzerWechseln.Size = new System.Drawing.Size(213, 26);
            this.toolStripMenuItemBenutzerWechseln.Text = "Benutzer &wechseln";
            this.toolStripMenuItemBenutzerWechseln.Click += new System.EventHandler(this.toolStripMenuItemBenutzerWechseln_Click);
            // 
            // passwortAendernToolStripMenuItem
            // 
            this.passwortAendernToolStripMenuItem.Image = global::Personaleinsatzplaner.Properties.Resources.schluessel;
            this.passwortAendernToolStripMenuItem.Name = "passwortAendernToolStripMenuItem";
            this.passwortAendernToolStripMenuItem.Size = new System.Drawing.Size(213, 26);
            this.passwortAendernToolStripMenuItem.Text = "Passwort ändern";
            this.passwortAendernToolStripMenuItem.Click += new System.EventHandler(this.passwortAendernToolStripMenuItem_Click);
            // 
            // rückgängigToolStripMenuItem
            // 
            this.rückgängigToolStripMenuItem.Name = "rückgängigToolStripMenuItem";
            this.rückgängigToolStripMenuItem.Size = new System.Drawing.Size(213, 26);
            this.rückgängigToolStripMenuItem.Text = "Rückgängig";
            this.rückgängigToolStripMenuItem.Click += new System.EventHandler(this.rückgängigToolStripMenuItem_Click);
            // 
            // wiederholenToolStripMenuItem
            // 
            this.wiederholenToolStripMenuItem.Name = "wiederholenToolStripMenuItem";
            this.wiederholenToolStripMenuItem.Size = new System.Drawing.Size(213, 26);
            this.wiederholenToolStripMenuItem.Text = "Wiederholen";
            this.wiederholenToolStripMenuItem.Click += new System.EventHandler(this.wiederholenToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator3.MergeIndex = 101;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(210, 6);
            // 
            // toolStripMenuItemBeenden
            // 
            this.toolStripMenuItemBeenden.Image = global::Personaleinsatzplaner.Properties.Resources.aussteigen;
            this.toolStripMenuItemBeenden.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripMenuItemBeenden.MergeIndex = 102;
            this.toolStripMenuItemBeenden.Name = "toolStripMenuItemBeenden";
            this.toolStripMenuItemBeenden.Size = new System.Drawing.Size(213, 26);
            this.toolStripMenuItemBeenden.Text = "&Beenden";
            this.toolStripMenuItemBeenden.Click += new System.EventHandler(this.ExitToolsStripMenuItem_Click);
            // 
            // toolStripMenuItemPlanung
            // 
            this.toolStripMenuItemPlanung.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiEinsatzplanung,
            this.monatsplanungToolStripMenuItem,
            this.budgetToolStripMenuItem});
            this.toolStripMenuItemPlanung.MergeIndex = 7;
            this.toolStripMenuItemPlanung.Name = "toolStripMenuItemPlanung";
            this.toolStripMenuItemPlanung.Size = new System.Drawing.Size(76, 24);
            this.toolStripMenuItemPlanung.Text = "&Planung";
            // 
            // tsmiEinsatzplanung
            // 
            this.tsmiEinsatzplanung.Image = global::Personaleinsatzplaner.Properties.Resources.Einsatzplanung_Filiale;
            this.tsmiEinsatzplanung.Name = "tsmiEinsatzplanung";
            this.tsmiEinsatzplanung.Size = new System.Drawing.Size(259, 26);
            this.tsmiEinsatzplanung.Text = "&Tagesplanung";
            this.tsmiEinsatzplanung.Click += new System.EventHandler(this.toolStripMenuItemPersonaleinsatz_Click);
            // 
            // monatsplanungToolStripMenuItem
            // 
            this.monatsplanungToolStripMenuItem.Image = global::Personaleinsatzplaner.Properties.Resources.Einsatzplanung_Monatsplanung;
            this.monatsplanungToolStripMenuItem.Name = "monatsplanungToolStripMenuItem";
            this.monatsplanungToolStripMenuItem.Size = new System.Drawing.Size(259, 26);
            this.monatsplanungToolStripMenuItem.Text = "&Wochen-/Monatsplanung";
            this.monatsplanungToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemUrlaubsplanung_Click);
            // 
            // budgetToolStripMenuItem
            // 
            this.budgetToolStripMenuItem.Image = global::Personaleinsatzplaner.Properties.Resources.umsatzplanung;
            this.budgetToolStripMenuItem.Name = "budgetToolStripMenuItem";
            this.budgetToolStripMenuItem.Size = new System.Drawing.Size(259, 26);
            this.budgetToolStripMenuItem.Text = "&Jahresplanung";
            this.budgetToolStripMenuItem.Click += new System.EventHandler(this.budgetToolStripMenuItem_Click);
            // 
            // toolStripMenuItemStammdaten
            // 
            this.toolStripMenuItemStammdaten.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stammdatenStapelbearbeitungToolStripMenuItem,
            this.monatsuebertragToolStripMenuItem,
            this.plausibilitaetspruefungToolStripMenuItem,
            this.auswertungenToolStripMenuItem,
            this.krankmeldungToolStripMenuItem,
            this.urlaubsantragToolStripMenuItem2,
            this.ableichZeitstempelPlanToolStripMenuItem});
            this.toolStripMenuItemStammdaten.MergeIndex = 13;
            this.toolStripMenuItemStammdaten.Name = "toolStripMenuItemStammdaten";
            this.toolStripMenuItemStammdaten.Size = new System.Drawing.Size(97, 24);
            this.toolStripMenuItemStammdaten.Text = "&Verwaltung";
            // 
            // stammdatenStapelbearbeitungToolStripMenuItem
            // 
            this.stammdatenStapelbearbeitungToolStripMenuItem.Image = global::Personaleinsatzplaner.Properties.Resources.Stammdaten;
            this.stammdatenStapelbearbeitungToolStripMenuItem.Name = "stammdatenStapelbearbeitungToolStripMenuItem";
            this.stammdatenStapelbearbeitungToolStripMenuItem.Size = new System.Drawing.Size(285, 26);
            this.stammdatenStapelbearbeitungToolStripMenuItem.Text = "&Stammdaten";
            this.stammdatenStapelbearbeitungToolStripMenuItem.Click += new System.EventHandler(this.anzeigenToolStripMenuItem_Click);
            // 
            // monatsuebertragToolStripMenuItem
            // 
            this.monatsuebertragToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.monatsuebertragToolStripMenuItem.Image = global::Personaleinsatzplaner.Properties.Resources.Stundenabrechnung;
            this.monatsuebertragToolStripMenuItem.Name = "monatsuebertragToolStripMenuItem";
            this.monatsuebertragToolStripMenuItem.Size = new System.Drawing.Size(285, 26);
            this.monatsuebertragToolStripMenuItem.Text = "&Stundenübertrag";
            this.monatsuebertragToolStripMenuItem.Click += new System.EventHandler(this.monatsuebertragToolStripMenuItem_Click);
            // 
            // plausibilitaetspruefungToolStripMenuItem
            // 
            this.plausibilitaetspruefungToolStripMenuItem.Image = global::Personaleinsatzplaner.Properties.Resources.Stetoskop;
            this.plausibilitaetspruefungToolStripMenuItem.Name = "plausibilitaetspruefungToolStripMenuItem";
            this.plausibilitaetspruefungToolStripMenuItem.Size = new System.Drawing.Size(285, 26);
            this.plausibilitaetspruefungToolStripMenuItem.Text = "Plausibilität prüfen";
            this.plausibilitaetspruefungToolStripMenuItem.Click += new System.EventHandler(this.AufraeumenUndFehlerFindenToolStripMenuItem_Click);
            // 
            // auswertungenToolStripMenuItem
            // 
            this.auswertungenToolStripMenuItem.Image = global::Personaleinsatzplaner.Properties.Resources.Auswertung;
            this.auswertungenToolStripMenuItem.Name = "auswertungenToolStripMenuItem";
            this.auswertungenToolStripMenuItem.Size = new System.Drawing.Size(285, 26);
            this.auswertungenToolStripMenuItem.Text = "Auswertungen";
            this.auswertungenToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemAuswertungen_Click);
            // 
            // krankmeldungToolStripMenuItem
            // 
            this.krankmeldungToolStripMenuItem.Image = global::Personaleinsatzplaner.Properties.Resources.Krankmeldung;
            this.krankmeldungToolStripMenuItem.Name = "krankmeldungToolStripMenuItem";
            this.krankmeldungToolStripMenuItem.Size = new System.Drawing.Size(285, 26);
            this.krankmeldungToolStripMenuItem.Text = "Krankmeldung";
            this.krankmeldungToolStripMenuItem.Click += new System.EventHandler(this.krankmeldungToolStripMenuItem_Click);
            // 
            // urlaubsantragToolStripMenuItem2
            // 
            this.urlaubsantragToolStripMenuItem2.Image = global::Personaleinsatzplaner.Properties.Resources.Freizeit;
            this.urlaubsantragToolStripMenuItem2.Name = "urlaubsantragToolStripMenuItem2";
            this.urlaubsantragToolStripMenuItem2.Size = new System.Drawing.Size(285, 26);
            this.urlaubsantragToolStripMenuItem2.Text = "Freizeitantrag";
            this.urlaubsantragToolStripMenuItem2.Click += new System.EventHandler(this.urlaubsantragToolStripMenuItem2_Click);
            // 
            // ableichZeitstempelPlanToolStripMenuItem
            // 
            this.ableichZeitstempelPlanToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ableichZeitstempelPlanToolStripMenuItem.Name = "ableichZeitstempelPlanToolStripMenuItem";
            this.ableichZeitstempelPlanToolStripMenuItem.Size = new System.Drawing.Size(285, 26);
            this.ableichZeitstempelPlanToolStripMenuItem.Text = "(Abgleich Zeitstempel / Plan)";
            this.ableichZeitstempelPlanToolStripMenuItem.Click += new System.EventHandler(this.ableichZeitstempelPlanToolStripMenuItem_Click);
            // 
            // toolStripMenuItemExtras
            // 
            this.toolStripMenuItemExtras.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOptionen,
            this.sonderauswertungenToolStripMenuItem,
            this.druckToolStripMenuItem,
            this.anzeigenToolStripMenuItem,
            this.tsmiImport,
            this.tsmiExport,
            this.toolsToolStripMenuItem1,
            this.toolsToolStripMenuItem,
            this.fuerSupporterToolStripMenuItem});
            this.toolStripMenuItemExtras.MergeIndex = 21;
            this.toolStripMenuItemExtras.Name = "toolStripMenuItemExtras";
            this.toolStripMenuItemExtras.Size = new System.Drawing.Size(62, 24);
            this.toolStripMenuItemExtras.Text = "&Extras";
            // 
            // toolStripMenuItemOptionen
            // 
            this.toolStripMenuItemOptionen.Image = global::Personaleinsatzplaner.Properties.Resources.einstellungen;
            this.toolStripMenuItemOptionen.MergeIndex = 22;
            this.toolStripMenuItemOptionen.Name = "toolStripMenuItemOptionen";
            this.toolStripMenuItemOptionen.Size = new System.Drawing.Size(231, 26);
            this.toolStripMenuItemOptionen.Text = "&Einstellungen";
            this.toolStripMenuItemOptionen.Click += new System.EventHandler(this.einstellungenToolStripMenuItem_Click);
            // 
            // sonderauswertungenToolStripMenuItem
            // 
            this.sonderauswertungenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kurzarbeitHelferToolStripMenuItem,
            this.zuschlaegeBetaToolStripMenuItem,
            this.toolStripSeparator7,
            this.einsatzplanungTagesverlaufCheckToolStripMenuItem,
            this.stundenbudgetCheckToolStripMenuItem,
            this.pKUVorschauBetaToolStripMenuItem,
            this.jahresabschlussAliquoteRestsaldenToolStripMenuItem,
            this.toolStripSeparator5,
            this.normalstundenverteilungJeFilialeToolStripMenuItem,
            this.überstundenberechnungToolStripMenuItem,
            this.toolStripSeparator4,
            this.kostenstellenumlageToolStripMenuItem,
            this.pendlerpauschalToolStripMenuItem,
            this.austritteAnalysierenToolStripMenuItem,
            this.wochenrückblickToolStripMenuItem,
            this.tageInAbteilungZählenToolStripMenuItem,
            this.prämienlisteToolStripMenuItem,
            this.toolStripSeparator2,
            this.oesterreichReportsToolStripMenuItem});
            this.sonderauswertungenToolStripMenuItem.Name = "sonderauswertungenToolStripMenuItem";
            this.sonderauswertungenToolStripMenuItem.Size = new System.Drawing.Size(231, 26);
            this.sonderauswertungenToolStripMenuItem.Text = "Sonderauswertungen";
            // 
            // kurzarbeitHelferToolStripMenuItem
            // 
            this.kurzarbeitHelferToolStripMenuItem.Name = "kurzarbeitHelferToolStripMenuItem";
            this.kurzarbeitHelferToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.kurzarbeitHelferToolStripMenuItem.Text = "Kurzarbeit Helfer";
            this.kurzarbeitHelferToolStripMenuItem.Click += new System.EventHandler(this.kurzarbeitHelferToolStripMenuItem_Click);
            // 
            // zuschlaegeBetaToolStripMenuItem
            // 
            this.zuschlaegeBetaToolStripMenuItem.Name = "zuschlaegeBetaToolStripMenuItem";
            this.zuschlaegeBetaToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.zuschlaegeBetaToolStripMenuItem.Text = "Zuschläge [Beta]";
            this.zuschlaegeBetaToolStripMenuItem.Click += new System.EventHandler(this.zuschlagHelferToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(378, 6);
            // 
            // einsatzplanungTagesverlaufCheckToolStripMenuItem
            // 
            this.einsatzplanungTagesverlaufCheckToolStripMenuItem.Name = "einsatzplanungTagesverlaufCheckToolStripMenuItem";
            this.einsatzplanungTagesverlaufCheckToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.einsatzplanungTagesverlaufCheckToolStripMenuItem.Text = "Einsatzplanung Tagesverlauf Check (Beta)";
            this.einsatzplanungTagesverlaufCheckToolStripMenuItem.Click += new System.EventHandler(this.einsatzplanungTagesverlaufCheckToolStripMenuItem_Click);
            // 
            // stundenbudgetCheckToolStripMenuItem
            // 
            this.stundenbudgetCheckToolStripMenuItem.Name = "stundenbudgetCheckToolStripMenuItem";
            this.stundenbudgetCheckToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.stundenbudgetCheckToolStripMenuItem.Text = "Stundenbudget Check";
            this.stundenbudgetCheckToolStripMenuItem.Click += new System.EventHandler(this.stundenbudgetCheckToolStripMenuItem_Click);
            // 
            // pKUVorschauBetaToolStripMenuItem
            // 
            this.pKUVorschauBetaToolStripMenuItem.Name = "pKUVorschauBetaToolStripMenuItem";
            this.pKUVorschauBetaToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.pKUVorschauBetaToolStripMenuItem.Text = "PKU Vorschau (Beta)";
            this.pKUVorschauBetaToolStripMenuItem.Click += new System.EventHandler(this.pKUVorschauBetaToolStripMenuItem_Click);
            // 
            // jahresabschlussAliquoteRestsaldenToolStripMenuItem
            // 
            this.jahresabschlussAliquoteRestsaldenToolStripMenuItem.Name = "jahresabschlussAliquoteRestsaldenToolStripMenuItem";
            this.jahresabschlussAliquoteRestsaldenToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.jahresabschlussAliquoteRestsaldenToolStripMenuItem.Text = "Jahresabschluss (Aliquote Restsalden)";
            this.jahresabschlussAliquoteRestsaldenToolStripMenuItem.Click += new System.EventHandler(this.jahresabschlussAliquoteRestsaldenToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(378, 6);
            // 
            // normalstundenverteilungJeFilialeToolStripMenuItem
            // 
            this.normalstundenverteilungJeFilialeToolStripMenuItem.Name = "normalstundenverteilungJeFilialeToolStripMenuItem";
            this.normalstundenverteilungJeFilialeToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.normalstundenverteilungJeFilialeToolStripMenuItem.Text = "Normalstundenverteilung Wochentag Check";
            this.normalstundenverteilungJeFilialeToolStripMenuItem.Click += new System.EventHandler(this.normalstundenverteilungAusUmsatzAblteitenToolStripMenuItem_Click);
            // 
            // überstundenberechnungToolStripMenuItem
            // 
            this.überstundenberechnungToolStripMenuItem.Name = "überstundenberechnungToolStripMenuItem";
            this.überstundenberechnungToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.überstundenberechnungToolStripMenuItem.Text = "Überstundenberechnung Check";
            this.überstundenberechnungToolStripMenuItem.Click += new System.EventHandler(this.überstundenberechnungToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(378, 6);
            // 
            // kostenstellenumlageToolStripMenuItem
            // 
            this.kostenstellenumlageToolStripMenuItem.Name = "kostenstellenumlageToolStripMenuItem";
            this.kostenstellenumlageToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.kostenstellenumlageToolStripMenuItem.Text = "Kostenstellenumlage";
            this.kostenstellenumlageToolStripMenuItem.Click += new System.EventHandler(this.kostenstellenumlageToolStripMenuItem_Click);
            // 
            // pendlerpauschalToolStripMenuItem
            // 
            this.pendlerpauschalToolStripMenuItem.Name = "pendlerpauschalToolStripMenuItem";
            this.pendlerpauschalToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.pendlerpauschalToolStripMenuItem.Text = "Tage mit Status zählen";
            this.pendlerpauschalToolStripMenuItem.Click += new System.EventHandler(this.pendlerpauschalToolStripMenuItem_Click);
            // 
            // austritteAnalysierenToolStripMenuItem
            // 
            this.austritteAnalysierenToolStripMenuItem.Name = "austritteAnalysierenToolStripMenuItem";
            this.austritteAnalysierenToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.austritteAnalysierenToolStripMenuItem.Text = "Austritte analysieren";
            this.austritteAnalysierenToolStripMenuItem.Click += new System.EventHandler(this.austritteAnalysierenToolStripMenuItem_Click);
            // 
            // wochenrückblickToolStripMenuItem
            // 
            this.wochenrückblickToolStripMenuItem.Name = "wochenrückblickToolStripMenuItem";
            this.wochenrückblickToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.wochenrückblickToolStripMenuItem.Text = "Wochenrückblick";
            this.wochenrückblickToolStripMenuItem.Click += new System.EventHandler(this.wochenrückblickToolStripMenuItem_Click);
            // 
            // tageInAbteilungZählenToolStripMenuItem
            // 
            this.tageInAbteilungZählenToolStripMenuItem.Name = "tageInAbteilungZählenToolStripMenuItem";
            this.tageInAbteilungZählenToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.tageInAbteilungZählenToolStripMenuItem.Text = "Tage in Abteilung zählen";
            this.tageInAbteilungZählenToolStripMenuItem.Click += new System.EventHandler(this.tageInAbteilungZählenToolStripMenuItem_Click);
            // 
            // prämienlisteToolStripMenuItem
            // 
            this.prämienlisteToolStripMenuItem.Name = "prämienlisteToolStripMenuItem";
            this.prämienlisteToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.prämienlisteToolStripMenuItem.Text = "Prämienliste";
            this.prämienlisteToolStripMenuItem.Click += new System.EventHandler(this.prämienlisteToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(378, 6);
            // 
            // oesterreichReportsToolStripMenuItem
            // 
            this.oesterreichReportsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dezemberToolStripMenuItem1,
            this.ueZTeilzeit3MonateToolStripMenuItem});
            this.oesterreichReportsToolStripMenuItem.Name = "oesterreichReportsToolStripMenuItem";
            this.oesterreichReportsToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.oesterreichReportsToolStripMenuItem.Text = "Österreich";
            // 
            // dezemberToolStripMenuItem1
            // 
            this.dezemberToolStripMenuItem1.Name = "dezemberToolStripMenuItem1";
            this.dezemberToolStripMenuItem1.Size = new System.Drawing.Size(272, 26);
            this.dezemberToolStripMenuItem1.Text = "8. Dezember";
            this.dezemberToolStripMenuItem1.Click += new System.EventHandler(this.dezemberToolStripMenuItem1_Click);
            // 
            // ueZTeilzeit3MonateToolStripMenuItem
            // 
            this.ueZTeilzeit3MonateToolStripMenuItem.Name = "ueZTeilzeit3MonateToolStripMenuItem";
            this.ueZTeilzeit3MonateToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
            this.ueZTeilzeit3MonateToolStripMenuItem.Text = "ÜZ Teilzeit 3 Monate (Beta)";
            this.ueZTeilzeit3MonateToolStripMenuItem.Click += new System.EventHandler(this.ueZTeilzeit3MonateToolStripMenuItem_Click);
            // 
            // druckToolStripMenuItem
            // 
            this.druckToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.organigrammToolStripMenuItem,
            this.organigrammMindMapToolStripMenuItem,
            this.unterschriftenlisteToolStripMenuItem,
            this.tsmiGeburtstagskalender,
            this.abteilungsumsatzplanToolStripMenuItem,
            this.urlaubsplanToolStripMenuItem,
            this.urlaubsübersichtToolStripMenuItem,
            this.zutrittscodeVereinbarungToolStripMenuItem,
            this.urlaubsantragToolStripMenuItem});
            this.druckToolStripMenuItem.Name = "druckToolStripMenuItem";
            this.druckToolStripMenuItem.Size = new System.Drawing.Size(231, 26);
            this.druckToolStripMenuItem.Text = "Druck";
            // 
            // organigrammToolStripMenuItem
            // 
            this.organigrammToolStripMenuItem.Name = "organigrammToolStripMenuItem";
            this.organigrammToolStripMenuItem.Size = new System.Drawing.Size(319, 26);
            this.organigrammToolStripMenuItem.Text = "Organigramm";
            this.organigrammToolStripMenuItem.Click += new System.EventHandler(this.organigrammToolStripMenuItem_Click);
            // 
            // organigrammMindMapToolStripMenuItem
            // 
            this.organigrammMindMapToolStripMenuItem.Name = "organigrammMindMapToolStripMenuItem";
            this.organigrammMindMapToolStripMenuItem.Size = new System.Drawing.Size(319, 26);
            this.organigrammMindMapToolStripMenuItem.Text = "Organigramm als Mind-Map";
            this.organigrammMindMapToolStripMenuItem.Click += new System.EventHandler(this.organigrammMindMapToolStripMenuItem_Click);
            // 
            // unterschriftenlisteToolStripMenuItem
            // 
            this.unterschriftenlisteToolStripMenuItem.Name = "unterschriftenlisteToolStripMenuItem";
            this.unterschriftenlisteToolStripMenuItem.Size = new System.Drawing.Size(319, 26);
            this.unterschriftenlisteToolStripMenuItem.Text = "Mitarbeiterliste";
            this.unterschriftenlisteToolStripMenuItem.Click += new System.EventHandler(this.unterschriftenlisteToolStripMenuItem_Click);
            // 
            // tsmiGeburtstagskalender
            // 
            this.tsmiGeburtstagskalender.Name = "tsmiGeburtstagskalender";
            this.tsmiGeburtstagskalender.Size = new System.Drawing.Size(319, 26);
            this.tsmiGeburtstagskalender.Text = "Geburtstagskalender";
            this.tsmiGeburtstagskalender.Click += new System.EventHandler(this.geburtstagskalenderToolStripMenuItem_Click);
            // 
            // abteilungsumsatzplanToolStripMenuItem
            // 
            this.abteilungsumsatzplanToolStripMenuItem.Name = "abteilungsumsatzplanToolStripMenuItem";
            this.abteilungsumsatzplanToolStripMenuItem.Size = new System.Drawing.Size(319, 26);
            this.abteilungsumsatzplanToolStripMenuItem.Text = "Abteilungsumsatzplan";
            this.abteilungsumsatzplanToolStripMenuItem.Click += new System.EventHandler(this.abteilungsumsatzplanToolStripMenuItem_Click);
            // 
            // urlaubsplanToolStripMenuItem
            // 
            this.urlaubsplanToolStripMenuItem.Name = "urlaubsplanToolStripMenuItem";
            this.urlaubsplanToolStripMenuItem.Size = new System.Drawing.Size(319, 26);
            this.urlaubsplanToolStripMenuItem.Text = "Urlaubsplan";
            this.urlaubsplanToolStripMenuItem.Click += new System.EventHandler(this.urlaubsplanToolStripMenuItem_Click);
            // 
            // urlaubsübersichtToolStripMenuItem
            // 
            this.urlaubsübersichtToolStripMenuItem.Name = "urlaubsübersichtToolStripMenuItem";
            this.urlaubsübersichtToolStripMenuItem.Size = new System.Drawing.Size(319, 26);
            this.urlaubsübersichtToolStripMenuItem.Text = "Urlaubsbericht Je Mitarbeiter";
            this.urlaubsübersichtToolStripMenuItem.Click += new System.EventHandler(this.urlaubsübersichtToolStripMenuItem_Click);
            // 
            // zutrittscodeVereinbarungToolStripMenuItem
            // 
            this.zutrittscodeVereinbarungToolStripMenuItem.Name = "zutrittscodeVereinbarungToolStripMenuItem";
            this.zutrittscodeVereinbarungToolStripMenuItem.Size = new System.Drawing.Size(319, 26);
            this.zutrittscodeVereinbarungToolStripMenuItem.Text = "Zeiterfassungs-Code Vereinbarung";
            this.zutrittscodeVereinbarungToolStripMenuItem.Click += new System.EventHandler(this.zeiterfassungVereinbarungToolStripMenuItem_Click);
            // 
            // urlaubsantragToolStripMenuItem
            // 
            this.urlaubsantragToolStripMenuItem.Name = "urlaubsantragToolStripMenuItem";
            this.urlaubsantragToolStripMenuItem.Size = new System.Drawing.Size(319, 26);
            this.urlaubsantragToolStripMenuItem.Text = "Urlaubsantrag";
            this.urlaubsantragToolStripMenuItem.Click += new System.EventHandler(this.urlaubsantragToolStripMenuItem_Click);
            // 
            // anzeigenToolStripMenuItem
            // 
            this.anzeigenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mitarbeiterStapelbearbeitungToolStripMenuItem,
            this.normalstundenStapelAktualisierenToolStripMenuItem,
            this.maKostenJahrStapelErfassenToolStripMenuItem,
            this.toolStripSeparator6,
            this.toolStripMenuItem1,
            this.maAbteilungAufteilungAbleitenToolStripMenuItem1,
            this.toolStripSeparator1,
            this.reorganisationToolStripMenuItem,
            this.oesterreichToolStripMenuItem});
            this.anzeigenToolStripMenuItem.Name = "anzeigenToolStripMenuItem";
            this.anzeigenToolStripMenuItem.Size = new System.Drawing.Size(231, 26);
            this.anzeigenToolStripMenuItem.Text = "Stapelbearbeitung";
            // 
            // mitarbeiterStapelbearbeitungToolStripMenuItem
            // 
            this.mitarbeiterStapelbearbeitungToolStripMenuItem.Name = "mitarbeiterStapelbearbeitungToolStripMenuItem";
            this.mitarbeiterStapelbearbeitungToolStripMenuItem.Size = new System.Drawing.Size(350, 26);
            this.mitarbeiterStapelbearbeitungToolStripMenuItem.Text = "Mitarbeiter";
            this.mitarbeiterStapelbearbeitungToolStripMenuItem.Click += new System.EventHandler(this.mitarbeiterStundenUrlaubskontoToolStripMenuItem_Click);
            // 
            // normalstundenStapelAktualisierenToolStripMenuItem
            // 
            this.normalstundenStapelAktualisierenToolStripMenuItem.Name = "normalstundenStapelAktualisierenToolStripMenuItem";
            this.normalstundenStapelAktualisierenToolStripMenuItem.Size = new System.Drawing.Size(350, 26);
            this.normalstundenStapelAktualisierenToolStripMenuItem.Text = "Arbeitsvereinbarungen überarbeiten";
            this.normalstundenStapelAktualisierenToolStripMenuItem.Click += new System.EventHandler(this.normalstundenStapelAktualisierenToolStripMenuItem_Click);
            // 
            // maKostenJahrStapelErfassenToolStripMenuItem
            // 
            this.maKostenJahrStapelErfassenToolStripMenuItem.Name = "maKostenJahrStapelErfassenToolStripMenuItem";
            this.maKostenJahrStapelErfassenToolStripMenuItem.Size = new System.Drawing.Size(350, 26);
            this.maKostenJahrStapelErfassenToolStripMenuItem.Text = "Ma-Kosten/Jahr nachtragen";
            this.maKostenJahrStapelErfassenToolStripMenuItem.Click += new System.EventHandler(this.maKostenJahrStapelErfassenToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(347, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(350, 26);
            this.toolStripMenuItem1.Text = "Mögliche Stundenleistung aktualisieren";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // maAbteilungAufteilungAbleitenToolStripMenuItem1
            // 
            this.maAbteilungAufteilungAbleitenToolStripMenuItem1.Name = "maAbteilungAufteilungAbleitenToolStripMenuItem1";
            this.maAbteilungAufteilungAbleitenToolStripMenuItem1.Size = new System.Drawing.Size(350, 26);
            this.maAbteilungAufteilungAbleitenToolStripMenuItem1.Text = "Ma-Abteilung-Aufteilung ableiten";
            this.maAbteilungAufteilungAbleitenToolStripMenuItem1.Click += new System.EventHandler(this.maAbteilungAufteilungAbleitenToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(347, 6);
            // 
            // reorganisationToolStripMenuItem
            // 
            this.reorganisationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stundenInAndereAbteilungUmbuchenToolStripMenuItem,
            this.stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem,
            this.alteDatenLöschenToolStripMenuItem});
            this.reorganisationToolStripMenuItem.Name = "reorganisationToolStripMenuItem";
            this.reorganisationToolStripMenuItem.Size = new System.Drawing.Size(350, 26);
            this.reorganisationToolStripMenuItem.Text = "Reorganisation";
            // 
            // stundenInAndereAbteilungUmbuchenToolStripMenuItem
            // 
            this.stundenInAndereAbteilungUmbuchenToolStripMenuItem.Name = "stundenInAndereAbteilungUmbuchenToolStripMenuItem";
            this.stundenInAndereAbteilungUmbuchenToolStripMenuItem.Size = new System.Drawing.Size(379, 26);
            this.stundenInAndereAbteilungUmbuchenToolStripMenuItem.Text = "Stunden in andere Abteilung umbuchen";
            this.stundenInAndereAbteilungUmbuchenToolStripMenuItem.Click += new System.EventHandler(this.stundenInAndereAbteilungUmbuchenToolStripMenuItem_Click);
            // 
            // stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem
            // 
            this.stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem.Name = "stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem";
            this.stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem.Size = new System.Drawing.Size(379, 26);
            this.stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem.Text = "Stunden auf anderen Mitarbeiter umbuchen";
            this.stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem.Click += new System.EventHandler(this.stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem_Click);
            // 
            // alteDatenLöschenToolStripMenuItem
            // 
            this.alteDatenLöschenToolStripMenuItem.Name = "alteDatenLöschenToolStripMenuItem";
            this.alteDatenLöschenToolStripMenuItem.Size = new System.Drawing.Size(379, 26);
            this.alteDatenLöschenToolStripMenuItem.Text = "Alte Daten löschen";
            this.alteDatenLöschenToolStripMenuItem.Click += new System.EventHandler(this.alteDatenLöschenToolStripMenuItem_Click);
            // 
            // oesterreichToolStripMenuItem
            // 
            this.oesterreichToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.superlangeWochenendenPlanenToolStripMenuItem});
            this.oesterreichToolStripMenuItem.Name = "oesterreichToolStripMenuItem";
            this.oesterreichToolStripMenuItem.Size = new System.Drawing.Size(350, 26);
            this.oesterreichToolStripMenuItem.Text = "Österreich";
            // 
            // superlangeWochenendenPlanenToolStripMenuItem
            // 
            this.superlangeWochenendenPlanenToolStripMenuItem.Name = "superlangeWochenendenPlanenToolStripMenuItem";
            this.superlangeWochenendenPlanenToolStripMenuItem.Size = new System.Drawing.Size(313, 26);
            this.superlangeWochenendenPlanenToolStripMenuItem.Text = "Superlange Wochenenden planen";
            this.superlangeWochenendenPlanenToolStripMenuItem.Click += new System.EventHandler(this.superlangeWochenendenPlanenToolStripMenuItem_Click);
            // 
            // tsmiImport
            // 
            this.tsmiImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiImportOrdnerVerarbeiten,
            this.umsaetzeImportierenToolStripMenuItem,
            this.importHochgeladeneDatenInWarteschlangeToolStripMenuItem,
            this.fashion4000ToolStripMenuItem,
            this.importSchleifeToolStripMenuItem,
            this.prohandelToolStripMenuItem,
            this.advaricsToolStripMenuItem,
            this.microsoftBookingsToolStripMenuItem});
            this.tsmiImport.Name = "tsmiImport";
            this.tsmiImport.Size = new System.Drawing.Size(231, 26);
            this.tsmiImport.Text = "Import";
            // 
            // tsmiImportOrdnerVerarbeiten
            // 
            this.tsmiImportOrdnerVerarbeiten.Name = "tsmiImportOrdnerVerarbeiten";
            this.tsmiImportOrdnerVerarbeiten.Size = new System.Drawing.Size(530, 26);
            this.tsmiImportOrdnerVerarbeiten.Text = "Importordner abarbeiten";
            this.tsmiImportOrdnerVerarbeiten.Click += new System.EventHandler(this.importordnerAbarbeitenToolStripMenuItem_Click);
            // 
            // umsaetzeImportierenToolStripMenuItem
            // 
            this.umsaetzeImportierenToolStripMenuItem.Name = "umsaetzeImportierenToolStripMenuItem";
            this.umsaetzeImportierenToolStripMenuItem.Size = new System.Drawing.Size(530, 26);
            this.umsaetzeImportierenToolStripMenuItem.Text = "Umsatzimport Wawi Direktzugriff";
            this.umsaetzeImportierenToolStripMenuItem.Click += new System.EventHandler(this.umsaetzeImportierenToolStripMenuItem_Click);
            // 
            // importHochgeladeneDatenInWarteschlangeToolStripMenuItem
            // 
            this.importHochgeladeneDatenInWarteschlangeToolStripMenuItem.Name = "importHochgeladeneDatenInWarteschlangeToolStripMenuItem";
            this.importHochgeladeneDatenInWarteschlangeToolStripMenuItem.Size = new System.Drawing.Size(530, 26);
            this.importHochgeladeneDatenInWarteschlangeToolStripMenuItem.Text = "Import hochgeladene Zeiterfassungen (Warteschlange abarbeiten)";
            this.importHochgeladeneDatenInWarteschlangeToolStripMenuItem.Click += new System.EventHandler(this.importHochgeladeneDatenInWarteschlangeToolStripMenuItem_Click);
            // 
            // fashion4000ToolStripMenuItem
            // 
            this.fashion4000ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.abteilungsumsatzverlaufToolStripMenuItem,
            this.importStammdatenToolStripMenuItem});
            this.fashion4000ToolStripMenuItem.Name = "fashion4000ToolStripMenuItem";
            this.fashion4000ToolStripMenuItem.Size = new System.Drawing.Size(530, 26);
            this.fashion4000ToolStripMenuItem.Text = "Fashion 4000";
            // 
            // abteilungsumsatzverlaufToolStripMenuItem
            // 
            this.abteilungsumsatzverlaufToolStripMenuItem.Name = "abteilungsumsatzverlaufToolStripMenuItem";
            this.abteilungsumsatzverlaufToolStripMenuItem.Size = new System.Drawing.Size(297, 26);
            this.abteilungsumsatzverlaufToolStripMenuItem.Text = "Tages-Umsatzverlauf Abteilung";
            this.abteilungsumsatzverlaufToolStripMenuItem.Click += new System.EventHandler(this.abteilungsumsatzverlaufToolStripMenuItem_Click);
            // 
            // importStammdatenToolStripMenuItem
            // 
            this.importStammdatenToolStripMenuItem.Name = "importStammdatenToolStripMenuItem";
            this.importStammdatenToolStripMenuItem.Size = new System.Drawing.Size(297, 26);
            this.importStammdatenToolStripMenuItem.Text = "Erstimport Stammdaten";
            this.importStammdatenToolStripMenuItem.Click += new System.EventHandler(this.importStammdatenToolStripMenuItem_Click);
            // 
            // importSchleifeToolStripMenuItem
            // 
            this.importSchleifeToolStripMenuItem.Name = "importSchleifeToolStripMenuItem";
            this.importSchleifeToolStripMenuItem.Size = new System.Drawing.Size(530, 26);
            this.importSchleifeToolStripMenuItem.Text = "Import Schleife";
            this.importSchleifeToolStripMenuItem.Click += new System.EventHandler(this.importSchleifeToolStripMenuItem_Click);
            // 
            // prohandelToolStripMenuItem
            // 
            this.prohandelToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tagesUmsatzverlaufToolStripMenuItem});
            this.prohandelToolStripMenuItem.Name = "prohandelToolStripMenuItem";
            this.prohandelToolStripMenuItem.Size = new System.Drawing.Size(530, 26);
            this.prohandelToolStripMenuItem.Text = "Prohandel";
            // 
            // tagesUmsatzverlaufToolStripMenuItem
            // 
            this.tagesUmsatzverlaufToolStripMenuItem.Name = "tagesUmsatzverlaufToolStripMenuItem";
            this.tagesUmsatzverlaufToolStripMenuItem.Size = new System.Drawing.Size(297, 26);
            this.tagesUmsatzverlaufToolStripMenuItem.Text = "Tages-Umsatzverlauf Abteilung";
            this.tagesUmsatzverlaufToolStripMenuItem.Click += new System.EventHandler(this.tagesUmsatzverlaufToolStripMenuItem_Prohandel_Click);
            // 
            // advaricsToolStripMenuItem
            // 
            this.advaricsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tagesumsatzverlaufToolStripMenuItem1});
            this.advaricsToolStripMenuItem.Name = "advaricsToolStripMenuItem";
            this.advaricsToolStripMenuItem.Size = new System.Drawing.Size(530, 26);
            this.advaricsToolStripMenuItem.Text = "Advarics";
            // 
            // tagesumsatzverlaufToolStripMenuItem1
            // 
            this.tagesumsatzverlaufToolStripMenuItem1.Name = "tagesumsatzverlaufToolStripMenuItem1";
            this.tagesumsatzverlaufToolStripMenuItem1.Size = new System.Drawing.Size(220, 26);
            this.tagesumsatzverlaufToolStripMenuItem1.Text = "Tagesumsatzverlauf";
            this.tagesumsatzverlaufToolStripMenuItem1.Click += new System.EventHandler(this.tagesumsatzverlaufToolStripMenuItem1_Click);
            // 
            // microsoftBookingsToolStripMenuItem
            // 
            this.microsoftBookingsToolStripMenuItem.Name = "microsoftBookingsToolStripMenuItem";
            this.microsoftBookingsToolStripMenuItem.Size = new System.Drawing.Size(530, 26);
            this.microsoftBookingsToolStripMenuItem.Text = "Microsoft Bookings";
            this.microsoftBookingsToolStripMenuItem.Click += new System.EventHandler(this.microsoftBookingsToolStripMenuItem_Click);
            // 
            // tsmiExport
            // 
            this.tsmiExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stempelzeitenToolStripMenuItem,
            this.fotosToolStripMenuItem});
            this.tsmiExport.Name = "tsmiExport";
            this.tsmiExport.Size = new System.Drawing.Size(231, 26);
            this.tsmiExport.Text = "Export";
            // 
            // stempelzeitenToolStripMenuItem
            // 
            this.stempelzeitenToolStripMenuItem.Name = "stempelzeitenToolStripMenuItem";
            this.stempelzeitenToolStripMenuItem.Size = new System.Drawing.Size(257, 26);
            this.stempelzeitenToolStripMenuItem.Text = "Zeitaufzeichnungen (Csv)";
            this.stempelzeitenToolStripMenuItem.Click += new System.EventHandler(this.stempelzeitenToolStripMenuItem_Click);
            // 
            // fotosToolStripMenuItem
            // 
            this.fotosToolStripMenuItem.Name = "fotosToolStripMenuItem";
            this.fotosToolStripMenuItem.Size = new System.Drawing.Size(257, 26);
            this.fotosToolStripMenuItem.Text = "Fotos";
            this.fotosToolStripMenuItem.Click += new System.EventHandler(this.fotosToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem1
            // 
            this.toolsToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mailToolStripMenuItem});
            this.toolsToolStripMenuItem1.Name = "toolsToolStripMenuItem1";
            this.toolsToolStripMenuItem1.Size = new System.Drawing.Size(231, 26);
            this.toolsToolStripMenuItem1.Text = "Tools";
            // 
            // mailToolStripMenuItem
            // 
            this.mailToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.anMitarbeiterToolStripMenuItem});
            this.mailToolStripMenuItem.Name = "mailToolStripMenuItem";
            this.mailToolStripMenuItem.Size = new System.Drawing.Size(120, 26);
            this.mailToolStripMenuItem.Text = "Mail";
            // 
            // anMitarbeiterToolStripMenuItem
            // 
            this.anMitarbeiterToolStripMenuItem.Name = "anMitarbeiterToolStripMenuItem";
            this.anMitarbeiterToolStripMenuItem.Size = new System.Drawing.Size(187, 26);
            this.anMitarbeiterToolStripMenuItem.Text = "An Mitarbeiter";
            this.anMitarbeiterToolStripMenuItem.Click += new System.EventHandler(this.anMitarbeiterToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmi_zeitfassungToDesktop,
            this.teamplanDesktopToolStripMenuItem,
            this.wochenplanDesktopToolStripMenuItem,
            this.urlaubsplanDesktopToolStripMenuItem,
            this.importverknüpfungImportordnerToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(231, 26);
            this.toolsToolStripMenuItem.Text = "Installationshilfe";
            // 
            // tsmi_zeitfassungToDesktop
            // 
            this.tsmi_zeitfassungToDesktop.Name = "tsmi_zeitfassungToDesktop";
            this.tsmi_zeitfassungToDesktop.Size = new System.Drawing.Size(331, 26);
            this.tsmi_zeitfassungToDesktop.Text = "Zeiterfassung -> Desktop";
            this.tsmi_zeitfassungToDesktop.Click += new System.EventHandler(this.tsmi_zeitfassungToDesktop_Click);
            // 
            // teamplanDesktopToolStripMenuItem
            // 
            this.teamplanDesktopToolStripMenuItem.Name = "teamplanDesktopToolStripMenuItem";
            this.teamplanDesktopToolStripMenuItem.Size = new System.Drawing.Size(331, 26);
            this.teamplanDesktopToolStripMenuItem.Text = "Tagesplan -> Desktop";
            this.teamplanDesktopToolStripMenuItem.Click += new System.EventHandler(this.teamplanDesktopToolStripMenuItem_Click);
            // 
            // wochenplanDesktopToolStripMenuItem
            // 
            this.wochenplanDesktopToolStripMenuItem.Name = "wochenplanDesktopToolStripMenuItem";
            this.wochenplanDesktopToolStripMenuItem.Size = new System.Drawing.Size(331, 26);
            this.wochenplanDesktopToolStripMenuItem.Text = "Wochenplan -> Desktop";
            this.wochenplanDesktopToolStripMenuItem.Click += new System.EventHandler(this.wochenplanDesktopToolStripMenuItem_Click);
            // 
            // urlaubsplanDesktopToolStripMenuItem
            // 
            this.urlaubsplanDesktopToolStripMenuItem.Name = "urlaubsplanDesktopToolStripMenuItem";
            this.urlaubsplanDesktopToolStripMenuItem.Size = new System.Drawing.Size(331, 26);
            this.urlaubsplanDesktopToolStripMenuItem.Text = "Urlaubsplan -> Desktop";
            this.urlaubsplanDesktopToolStripMenuItem.Click += new System.EventHandler(this.urlaubsplanDesktopToolStripMenuItem_Click);
            // 
            // importverknüpfungImportordnerToolStripMenuItem
            // 
            this.importverknüpfungImportordnerToolStripMenuItem.Name = "importverknüpfungImportordnerToolStripMenuItem";
            this.importverknüpfungImportordnerToolStripMenuItem.Size = new System.Drawing.Size(331, 26);
            this.importverknüpfungImportordnerToolStripMenuItem.Text = "Importverknüpfung -> Importordner";
            this.importverknüpfungImportordnerToolStripMenuItem.Click += new System.EventHandler(this.importverknüpfungImportordnerToolStripMenuItem_Click);
            // 
            // fuerSupporterToolStripMenuItem
            // 
            this.fuerSupporterToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.testfunktionenToolStripMenuItem,
            this.wirdEingestelltToolStripMenuItem,
            this.wartungToolStripMenuItem});
            this.fuerSupporterToolStripMenuItem.Name = "fuerSupporterToolStripMenuItem";
            this.fuerSupporterToolStripMenuItem.Size = new System.Drawing.Size(231, 26);
            this.fuerSupporterToolStripMenuItem.Text = "Für Supporter";
            // 
            // testfunktionenToolStripMenuItem
            // 
            this.testfunktionenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.testToolStripMenuItem,
            this.testdatenAnlegenToolStripMenuItem});
            this.testfunktionenToolStripMenuItem.Name = "testfunktionenToolStripMenuItem";
            this.testfunktionenToolStripMenuItem.Size = new System.Drawing.Size(246, 26);
            this.testfunktionenToolStripMenuItem.Text = "Neue Funktionen (Beta)";
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Size = new System.Drawing.Size(212, 26);
            this.testToolStripMenuItem.Text = "Test";
            this.testToolStripMenuItem.Click += new System.EventHandler(this.testToolStripMenuItem_Click);
            // 
            // testdatenAnlegenToolStripMenuItem
            // 
            this.testdatenAnlegenToolStripMenuItem.Name = "testdatenAnlegenToolStripMenuItem";
            this.testdatenAnlegenToolStripMenuItem.Size = new System.Drawing.Size(212, 26);
            this.testdatenAnlegenToolStripMenuItem.Text = "Testdaten anlegen";
            this.testdatenAnlegenToolStripMenuItem.Click += new System.EventHandler(this.testdatenAnlegenToolStripMenuItem_Click);
            // 
            // wirdEingestelltToolStripMenuItem
            // 
            this.wirdEingestelltToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.normalstundenVereinbarungenExportierenToolStripMenuItem,
            this.iEEinrichtenToolStripMenuItem});
            this.wirdEingestelltToolStripMenuItem.Name = "wirdEingestelltToolStripMenuItem";
            this.wirdEingestelltToolStripMenuItem.Size = new System.Drawing.Size(246, 26);
            this.wirdEingestelltToolStripMenuItem.Text = "Wird eingestellt";
            // 
            // normalstundenVereinbarungenExportierenToolStripMenuItem
            // 
            this.normalstundenVereinbarungenExportierenToolStripMenuItem.Name = "normalstundenVereinbarungenExportierenToolStripMenuItem";
            this.normalstundenVereinbarungenExportierenToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.normalstundenVereinbarungenExportierenToolStripMenuItem.Text = "Normalstunden Vereinbarungen exportieren";
            this.normalstundenVereinbarungenExportierenToolStripMenuItem.Click += new System.EventHandler(this.normalstundenvereinbahrungenToolStripMenuItem_Click);
            // 
            // iEEinrichtenToolStripMenuItem
            // 
            this.iEEinrichtenToolStripMenuItem.Name = "iEEinrichtenToolStripMenuItem";
            this.iEEinrichtenToolStripMenuItem.Size = new System.Drawing.Size(381, 26);
            this.iEEinrichtenToolStripMenuItem.Text = "IE einrichten";
            this.iEEinrichtenToolStripMenuItem.Click += new System.EventHandler(this.iEEinrichtenToolStripMenuItem_Click);
            // 
            // wartungToolStripMenuItem
            // 
            this.wartungToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.datenbankSichernToolStripMenuItem,
            this.datenbankWiederherstellenToolStripMenuItem1,
            this.datenbanktabelleExportierenToolStripMenuItem,
            this.datenbanktabelleImportierenToolStripMenuItem,
            this.sQLProtokollExportierenToolStripMenuItem,
            this.sitzungenMonitorToolStripMenuItem,
            this.mitarbeiterImStapelAnlegenToolStripMenuItem,
            this.umstellungUrlaubStundenTageToolStripMenuItem,
            this.alteZeiterfassungLoeschenToolStripMenuItem,
            this.stundenübertragZurücksetzenToolStripMenuItem});
            this.wartungToolStripMenuItem.Name = "wartungToolStripMenuItem";
            this.wartungToolStripMenuItem.Size = new System.Drawing.Size(246, 26);
            this.wartungToolStripMenuItem.Text = "Wartung";
            // 
            // datenbankSichernToolStripMenuItem
            // 
            this.datenbankSichernToolStripMenuItem.Name = "datenbankSichernToolStripMenuItem";
            this.datenbankSichernToolStripMenuItem.Size = new System.Drawing.Size(327, 26);
            this.datenbankSichernToolStripMenuItem.Text = "Datenbank sichern";
            this.datenbankSichernToolStripMenuItem.Click += new System.EventHandler(this.datenbankSichernToolStripMenuItem_Click);
            // 
            // datenbankWiederherstellenToolStripMenuItem1
            // 
            this.datenbankWiederherstellenToolStripMenuItem1.Name = "datenbankWiederherstellenToolStripMenuItem1";
            this.datenbankWiederherstellenToolStripMenuItem1.Size = new System.Drawing.Size(327, 26);
            this.datenbankWiederherstellenToolStripMenuItem1.Text = "Datenbank wiederherstellen";
            this.datenbankWiederherstellenToolStripMenuItem1.Click += new System.EventHandler(this.datenbankWiederherstellenToolStripMenuItem_Click);
            // 
            // datenbanktabelleExportierenToolStripMenuItem
            // 
            this.datenbanktabelleExportierenToolStripMenuItem.Name = "datenbanktabelleExportierenToolStripMenuItem";
            this.datenbanktabelleExportierenToolStripMenuItem.Size = new System.Drawing.Size(327, 26);
            this.datenbanktabelleExportierenToolStripMenuItem.Text = "Datenbanktabelle exportieren";
            this.datenbanktabelleExportierenToolStripMenuItem.Click += new System.EventHandler(this.datenbanktabelleSichernToolStripMenuItem_Click);
            // 
            // datenbanktabelleImportierenToolStripMenuItem
            // 
            this.datenbanktabelleImportierenToolStripMenuItem.Name = "datenbanktabelleImportierenToolStripMenuItem";
            this.datenbanktabelleImportierenToolStripMenuItem.Size = new System.Drawing.Size(327, 26);
            this.datenbanktabelleImportierenToolStripMenuItem.Text = "Datenbanktabelle importieren (CSV)";
            this.datenbanktabelleImportierenToolStripMenuItem.Click += new System.EventHandler(this.datenbanktabelleImportierenToolStripMenuItem_Click);
            // 
            // sQLProtokollExportierenToolStripMenuItem
            // 
            this.sQLProtokollExportierenToolStripMenuItem.Name = "sQLProtokollExportierenToolStripMenuItem";
            this.sQLProtokollExportierenToolStripMenuItem.Size = new System.Drawing.Size(327, 26);
            this.sQLProtokollExportierenToolStripMenuItem.Text = "SQL Protokoll exportieren";
            this.sQLProtokollExportierenToolStripMenuItem.Click += new System.EventHandler(this.sQLProtokollExportierenToolStripMenuItem_Click);
            // 
            // sitzungenMonitorToolStripMenuItem
            // 
            this.sitzungenMonitorToolStripMenuItem.Name = "sitzungenMonitorToolStripMenuItem";
            this.sitzungenMonitorToolStripMenuItem.Size = new System.Drawing.Size(327, 26);
            this.sitzungenMonitorToolStripMenuItem.Text = "Sitzungen-Monitor";
            this.sitzungenMonitorToolStripMenuItem.Click += new System.EventHandler(this.sitzungenMonitorToolStripMenuItem1_Click);
            // 
            // mitarbeiterImStapelAnlegenToolStripMenuItem
            // 
            this.mitarbeiterImStapelAnlegenToolStripMenuItem.Name = "mitarbeiterImStapelAnlegenToolStripMenuItem";
            this.mitarbeiterImStapelAnlegenToolStripMenuItem.Size = new System.Drawing.Size(327, 26);
            this.mitarbeiterImStapelAnlegenToolStripMenuItem.Text = "Mitarbeiter im Stapel anlegen";
            this.mitarbeiterImStapelAnlegenToolStripMenuItem.Click += new System.EventHandler(this.mitarbeiterImStapelAnlegenToolStripMenuItem_Click);
            // 
            // umstellungUrlaubStundenTageToolStripMenuItem
            // 
            this.umstellungUrlaubStundenTageToolStripMenuItem.Name = "umstellungUrlaubStundenTageToolStripMenuItem";
            this.umstellungUrlaubStundenTageToolStripMenuItem.Size = new System.Drawing.Size(327, 26);
            this.umstellungUrlaubStundenTageToolStripMenuItem.Text = "Umstellung Urlaub Stunden -> Tage";
            this.umstellungUrlaubStundenTageToolStripMenuItem.Click += new System.EventHandler(this.umstellungUrlaubStundenTageToolStripMenuItem_Click);
            // 
            // alteZeiterfassungLoeschenToolStripMenuItem
            // 
            this.alteZeiterfassungLoeschenToolStripMenuItem.Name = "alteZeiterfassungLoeschenToolStripMenuItem";
            this.alteZeiterfassungLoeschenToolStripMenuItem.Size = new System.Drawing.Size(327, 26);
            this.alteZeiterfassungLoeschenToolStripMenuItem.Text = "Alte Zeiterfassung löschen";
            this.alteZeiterfassungLoeschenToolStripMenuItem.Click += new System.EventHandler(this.alteZeiterfassungLoeschenToolStripMenuItem_Click);
            // 
            // stundenübertragZurücksetzenToolStripMenuItem
            // 
            this.stundenübertragZurücksetzenToolStripMenuItem.Name = "stundenübertragZurücksetzenToolStripMenuItem";
            this.stundenübertragZurücksetzenToolStripMenuItem.Size = new System.Drawing.Size(327, 26);
            this.stundenübertragZurücksetzenToolStripMenuItem.Text = "Stundenübertrag zurücksetzen";
            this.stundenübertragZurücksetzenToolStripMenuItem.Click += new System.EventHandler(this.stundenübertragZurücksetzenToolStripMenuItem_Click);
            // 
            // toolStripMenuItemDateiFenster
            // 
            this.toolStripMenuItemDateiFenster.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAnordnen,
            this.toolStripMenuItemAlleFensterSchliessen,
            this.tsmiFensterBefreien,
            this.schnellstartfensteroeffnenToolStripMenuItem});
            this.toolStripMenuItemDateiFenster.MergeIndex = 18;
            this.toolStripMenuItemDateiFenster.Name = "toolStripMenuItemDateiFenster";
            this.toolStripMenuItemDateiFenster.Size = new System.Drawing.Size(70, 24);
            this.toolStripMenuItemDateiFenster.Text = "&Fenster";
            this.toolStripMenuItemDateiFenster.DropDownOpening += new System.EventHandler(this.toolStripMenuItemDateiFenster_DropDownOpening);
            // 
            // toolStripMenuItemAnordnen
            // 
            this.toolStripMenuItemAnordnen.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemFensterVertikal,
            this.toolStripMenuItemFensterHorizontal,
            this.toolStripMenuItemFensterAbgestuft,
            this.toolStripMenuItemMinimierteAufraeumen});
            this.toolStripMenuItemAnordnen.MergeIndex = 19;
            this.toolStripMenuItemAnordnen.Name = "toolStripMenuItemAnordnen";
            this.toolStripMenuItemAnordnen.Size = new System.Drawing.Size(261, 26);
            this.toolStripMenuItemAnordnen.Text = "&Anordnen";
            // 
            // toolStripMenuItemFensterVertikal
            // 
            this.toolStripMenuItemFensterVertikal.Name = "toolStripMenuItemFensterVertikal";
            this.toolStripMenuItemFensterVertikal.Size = new System.Drawing.Size(225, 26);
            this.toolStripMenuItemFensterVertikal.Text = "&Vertikal";
            this.toolStripMenuItemFensterVertikal.Click += new System.EventHandler(this.TileVerticleToolStripMenuItem_Click);
            // 
            // toolStripMenuItemFensterHorizontal
            // 
            this.toolStripMenuItemFensterHorizontal.Name = "toolStripMenuItemFensterHorizontal";
            this.toolStripMenuItemFensterHorizontal.Size = new System.Drawing.Size(225, 26);
            this.toolStripMenuItemFensterHorizontal.Text = "&Horizontal";
            this.toolStripMenuItemFensterHorizontal.Click += new System.EventHandler(this.TileHorizontalToolStripMenuItem_Click);
            // 
            // toolStripMenuItemFensterAbgestuft
            // 
            this.toolStripMenuItemFensterAbgestuft.Name = "toolStripMenuItemFensterAbgestuft";
            this.toolStripMenuItemFensterAbgestuft.Size = new System.Drawing.Size(225, 26);
            this.toolStripMenuItemFensterAbgestuft.Text = "&Abgestuft";
            this.toolStripMenuItemFensterAbgestuft.Click += new System.EventHandler(this.CascadeToolStripMenuItem_Click);
            // 
            // toolStripMenuItemMinimierteAufraeumen
            // 
            this.toolStripMenuItemMinimierteAufraeumen.Name = "toolStripMenuItemMinimierteAufraeumen";
            this.toolStripMenuItemMinimierteAufraeumen.Size = new System.Drawing.Size(225, 26);
            this.toolStripMenuItemMinimierteAufraeumen.Text = "&Minimierte sortieren";
            this.toolStripMenuItemMinimierteAufraeumen.Click += new System.EventHandler(this.ArrangeIconsToolStripMenuItem_Click);
            // 
            // toolStripMenuItemAlleFensterSchliessen
            // 
            this.toolStripMenuItemAlleFensterSchliessen.Image = global::Personaleinsatzplaner.Properties.Resources.schliessen_alle;
            this.toolStripMenuItemAlleFensterSchliessen.MergeIndex = 20;
            this.toolStripMenuItemAlleFensterSchliessen.Name = "toolStripMenuItemAlleFensterSchliessen";
            this.toolStripMenuItemAlleFensterSchliessen.Size = new System.Drawing.Size(261, 26);
            this.toolStripMenuItemAlleFensterSchliessen.Text = "Alle &Schließen";
            this.toolStripMenuItemAlleFensterSchliessen.Click += new System.EventHandler(this.CloseAllToolStripMenuItem_Click);
            // 
            // tsmiFensterBefreien
            // 
            this.tsmiFensterBefreien.Name = "tsmiFensterBefreien";
            this.tsmiFensterBefreien.Size = new System.Drawing.Size(261, 26);
            this.tsmiFensterBefreien.Text = "Aktuelles Fenster befreien";
            this.tsmiFensterBefreien.Click += new System.EventHandler(this.aktuellesFensterBefreienToolStripMenuItem_Click);
            // 
            // schnellstartfensteroeffnenToolStripMenuItem
            // 
            this.schnellstartfensteroeffnenToolStripMenuItem.Name = "schnellstartfensteroeffnenToolStripMenuItem";
            this.schnellstartfensteroeffnenToolStripMenuItem.Size = new System.Drawing.Size(261, 26);
            this.schnellstartfensteroeffnenToolStripMenuItem.Text = "Schnellstartfenster öffnen";
            this.schnellstartfensteroeffnenToolStripMenuItem.Click += new System.EventHandler(this.schnellstartfensteroeffnenToolStripMenuItem_Click);
            // 
            // toolStripMenuItemHelp
            // 
            this.toolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.indexToolStripMenuItem,
            this.toolStripSeparator8,
            this.tsmiAboutEllemex,
            this.fehlertestToolStripMenuItem,
            this.fernwartungStartenpcvisitToolStripMenuItem});
            this.toolStripMenuItemHelp.MergeIndex = 23;
            this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            this.toolStripMenuItemHelp.Size = new System.Drawing.Size(30, 24);
            this.toolStripMenuItemHelp.Text = "&?";
            // 
            // indexToolStripMenuItem
            // 
            this.indexToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("indexToolStripMenuItem.Image")));
            this.indexToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.indexToolStripMenuItem.Name = "indexToolStripMenuItem";
            this.indexToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.indexToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F1 | System.Windows.Forms.Keys.Control)));
            this.indexToolStripMenuItem.Size = new System.Drawing.Size(278, 26);
            this.indexToolStripMenuItem.Text = "&Hilfe";
            this.indexToolStripMenuItem.Click += new System.EventHandler(this.indexToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(275, 6);
            // 
            // tsmiAboutEllemex
            // 
            this.tsmiAboutEllemex.Image = global::Personaleinsatzplaner.Properties.Resources.about;
            this.tsmiAboutEllemex.Name = "tsmiAboutEllemex";
            this.tsmiAboutEllemex.Size = new System.Drawing.Size(278, 26);
            this.tsmiAboutEllemex.Text = "&Infos über Ellemex";
            this.tsmiAboutEllemex.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // fehlertestToolStripMenuItem
            // 
            this.fehlertestToolStripMenuItem.Name = "fehlertestToolStripMenuItem";
            this.fehlertestToolStripMenuItem.Size = new System.Drawing.Size(278, 26);
            this.fehlertestToolStripMenuItem.Text = "Supportanfrage";
            this.fehlertestToolStripMenuItem.Click += new System.EventHandler(this.SupportAnfrageToolStripMenuItem_Click);
            // 
            // fernwartungStartenpcvisitToolStripMenuItem
            // 
            this.fernwartungStartenpcvisitToolStripMenuItem.Name = "fernwartungStartenpcvisitToolStripMenuItem";
            this.fernwartungStartenpcvisitToolStripMenuItem.Size = new System.Drawing.Size(278, 26);
            this.fernwartungStartenpcvisitToolStripMenuItem.Text = "Fernwartung starten (pcvisit)";
            this.fernwartungStartenpcvisitToolStripMenuItem.Click += new System.EventHandler(this.fernwartungStartenpcvisitToolStripMenuItem_Click);
            // 
            // normalstundenplanungToolStripMenuItem1
            // 
            this.normalstundenplanungToolStripMenuItem1.Name = "normalstundenplanungToolStripMenuItem1";
            this.normalstundenplanungToolStripMenuItem1.Size = new System.Drawing.Size(32, 19);
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel3});
            this.statusStrip.Location = new System.Drawing.Point(0, 331);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.statusStrip.Size = new System.Drawing.Size(1048, 26);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "StatusStrip";
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(1028, 20);
            this.toolStripStatusLabel3.Spring = true;
            this.toolStripStatusLabel3.Text = " ";
            // 
            // webBrowser1
            // 
            this.webBrowser1.CausesValidation = false;
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 28);
            this.webBrowser1.Margin = new System.Windows.Forms.Padding(4);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(27, 25);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(1048, 303);
            this.webBrowser1.TabIndex = 4;
            this.webBrowser1.Visible = false;
            // 
            // MdiHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(1048, 357);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.helpProvider1.SetHelpKeyword(this, "121");
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.TopicId);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MdiHost";
            this.helpProvider1.SetShowHelp(this, true);
            this.Text = "Ellemex";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MDIParentHauptfenster_FormClosing);
            this.Load += new System.EventHandler(this.MdiHost_Load);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.HelpProvider helpProvider1;
        public System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        public System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem anzeigenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fehlertestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem budgetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indexToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem druckToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiEinsatzplanung;
        private System.Windows.Forms.ToolStripMenuItem tsmiExport;
        private System.Windows.Forms.ToolStripMenuItem tsmiGeburtstagskalender;
        private System.Windows.Forms.ToolStripMenuItem tsmiAboutEllemex;
        private System.Windows.Forms.ToolStripMenuItem tsmiFensterBefreien;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportOrdnerVerarbeiten;
        private System.Windows.Forms.ToolStripMenuItem tsmiImport;
        private System.Windows.Forms.ToolStripMenuItem monatsuebertragToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem normalstundenStapelAktualisierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem organigrammToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem organigrammMindMapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem plausibilitaetspruefungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem schnellstartfensteroeffnenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAlleFensterSchliessen;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAnordnen;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemBeenden;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemBenutzerWechseln;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDatei;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDateiFenster;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExtras;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFensterAbgestuft;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFensterHorizontal;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFensterVertikal;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemMinimierteAufraeumen;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOptionen;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemPlanung;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemStammdaten;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem unterschriftenlisteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem abteilungsumsatzplanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem umsaetzeImportierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kostenstellenumlageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ableichZeitstempelPlanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem maKostenJahrStapelErfassenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zutrittscodeVereinbarungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fuerSupporterToolStripMenuItem;
        internal System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.ToolStripMenuItem stempelzeitenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmi_zeitfassungToDesktop;
        private System.Windows.Forms.ToolStripMenuItem urlaubsplanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testfunktionenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wirdEingestelltToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem normalstundenplanungToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem wartungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem datenbankSichernToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem datenbankWiederherstellenToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem datenbanktabelleExportierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem datenbanktabelleImportierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sitzungenMonitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stammdatenStapelbearbeitungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem maAbteilungAufteilungAbleitenToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem normalstundenVereinbarungenExportierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iEEinrichtenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem monatsplanungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sonderauswertungenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem normalstundenverteilungJeFilialeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem auswertungenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pendlerpauschalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem austritteAnalysierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wochenrückblickToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem prämienlisteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importverknüpfungImportordnerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mitarbeiterImStapelAnlegenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sQLProtokollExportierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem reorganisationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stundenInAndereAbteilungUmbuchenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stundenbudgetCheckToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testdatenAnlegenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oesterreichToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem superlangeWochenendenPlanenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem urlaubsantragToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem überstundenberechnungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fashion4000ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem abteilungsumsatzverlaufToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importStammdatenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem einsatzplanungTagesverlaufCheckToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem jahresabschlussAliquoteRestsaldenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oesterreichReportsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dezemberToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem anMitarbeiterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem umstellungUrlaubStundenTageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ueZTeilzeit3MonateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alteZeiterfassungLoeschenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kurzarbeitHelferToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem stundenübertragZurücksetzenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importHochgeladeneDatenInWarteschlangeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zuschlaegeBetaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tageInAbteilungZählenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importSchleifeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem passwortAendernToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rückgängigToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wiederholenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stundenAufAnderenMitarbeiterUmbuchenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pKUVorschauBetaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fernwartungStartenpcvisitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem teamplanDesktopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fotosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem krankmeldungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mitarbeiterStapelbearbeitungToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem urlaubsantragToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem prohandelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tagesUmsatzverlaufToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem advaricsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tagesumsatzverlaufToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem wochenplanDesktopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem urlaubsübersichtToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alteDatenLöschenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem microsoftBookingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem urlaubsplanDesktopToolStripMenuItem;
    }
}
