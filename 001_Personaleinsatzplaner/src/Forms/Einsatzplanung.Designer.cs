using Personaleinsatzplaner.ControllsUser;
using Personaleinsatzplaner.Presentation.Controls;
using Personaleinsatzplaner.Presentation.Helper;

namespace Personaleinsatzplaner.Forms
{
    partial class Einsatzplanung
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            this.controllPersonaleinsatz1.EventsSindRegistriert = false;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Einsatzplanung));
            this.controllPersonaleinsatz1 = new controllPersonaleinsatz();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.splitContainerEinteilung = new System.Windows.Forms.SplitContainer();
            this.controllStatus1 = new controllStatus();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.controllEinteilungVorlagen1 = new controllEinteilungVorlagen();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.controllMitarbeiterUeberZeitraumInfo1 = new Personaleinsatzplaner.ControllsUser.controllInfobox();
            this.splitter4 = new System.Windows.Forms.Splitter();
            this.controllTagUndFilialeAuswahlMitExplorer1 = new Personaleinsatzplaner.ControllsUser.controllTagUndFilialeAuswahlMitExplorer();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.datei2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.legendeDruckvorschauToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.verknuepfungSpeichernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ansichtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.controllPersonaleinsatz1)).BeginInit();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.splitContainerEinteilung.Panel1.SuspendLayout();
            this.splitContainerEinteilung.Panel2.SuspendLayout();
            this.splitContainerEinteilung.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // controllPersonaleinsatz1
            // 
            this.controllPersonaleinsatz1.AusgewaehlteAbteilung = null;
            this.controllPersonaleinsatz1.AusgewaehlteFiliale = null;
            this.controllPersonaleinsatz1.AusgewaehlterMitarbeiter = null;
            this.controllPersonaleinsatz1.AusgewaehltesDatum = new System.DateTime(((long)(0)));
            this.controllPersonaleinsatz1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controllPersonaleinsatz1.EventsSindRegistriert = false;
            this.controllPersonaleinsatz1.Location = new System.Drawing.Point(0, 0);
            this.controllPersonaleinsatz1.Margin = new System.Windows.Forms.Padding(4);
            this.controllPersonaleinsatz1.Name = "controllPersonaleinsatz1";
            this.controllPersonaleinsatz1.Size = new System.Drawing.Size(578, 400);
            this.controllPersonaleinsatz1.TabIndex = 0;
            this.controllPersonaleinsatz1.AuswahlGeaendert += new controllPersonaleinsatz.AuswahlGeaendertEvent(this.controllPersonaleinsatz1_AuswahlGeaendert);
            this.controllPersonaleinsatz1.AuswahlChangedEvent += new controllPersonaleinsatz.OnAuswahlChangedEventHandler(this.controllPersonaleinsatz1_AuswahlChangedEvent);
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanelVisible = false;
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainerEinteilung);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(782, 400);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 25);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.RightToolStripPanelVisible = false;
            this.toolStripContainer1.Size = new System.Drawing.Size(782, 400);
            this.toolStripContainer1.TabIndex = 4;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.menuStrip);
            // 
            // splitContainerEinteilung
            // 
            this.splitContainerEinteilung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerEinteilung.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerEinteilung.Location = new System.Drawing.Point(0, 0);
            this.splitContainerEinteilung.Name = "splitContainerEinteilung";
            // 
            // splitContainerEinteilung.Panel1
            // 
            this.splitContainerEinteilung.Panel1.AutoScroll = true;
            this.splitContainerEinteilung.Panel1.AutoScrollMinSize = new System.Drawing.Size(10, 0);
            this.splitContainerEinteilung.Panel1.Controls.Add(this.controllStatus1);
            this.splitContainerEinteilung.Panel1.Controls.Add(this.splitter1);
            this.splitContainerEinteilung.Panel1.Controls.Add(this.controllEinteilungVorlagen1);
            this.splitContainerEinteilung.Panel1.Controls.Add(this.splitter2);
            this.splitContainerEinteilung.Panel1.Controls.Add(this.controllMitarbeiterUeberZeitraumInfo1);
            this.splitContainerEinteilung.Panel1.Controls.Add(this.splitter4);
            this.splitContainerEinteilung.Panel1.Controls.Add(this.controllTagUndFilialeAuswahlMitExplorer1);
            this.splitContainerEinteilung.Panel1MinSize = 200;
            // 
            // splitContainerEinteilung.Panel2
            // 
            this.splitContainerEinteilung.Panel2.Controls.Add(this.controllPersonaleinsatz1);
            this.splitContainerEinteilung.Size = new System.Drawing.Size(782, 400);
            this.splitContainerEinteilung.SplitterDistance = 200;
            this.splitContainerEinteilung.TabIndex = 3;
            // 
            // controllStatus1
            // 
            this.controllStatus1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.controllStatus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controllStatus1.EventOnStundenStatus = true;
            this.controllStatus1.EventOnTagStatus = true;
            this.controllStatus1.Location = new System.Drawing.Point(0, 285);
            this.controllStatus1.Margin = new System.Windows.Forms.Padding(0);
            this.controllStatus1.Minimiert = false;
            this.controllStatus1.Name = "controllStatus1";
            this.controllStatus1.ShowStundenEinteilungen = true;
            this.controllStatus1.ShowTagesEinteilungen = true;
            this.controllStatus1.Size = new System.Drawing.Size(200, 115);
            this.controllStatus1.TabIndex = 1;
            this.controllStatus1.Ueberschrift = "Status";
            this.controllStatus1.statusAuswahl += new statusAusgewaehltEventHandler(this.statusAusgewaehltEvent);
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 282);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(200, 3);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // controllEinteilungVorlagen1
            // 
            this.controllEinteilungVorlagen1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.controllEinteilungVorlagen1.Dock = System.Windows.Forms.DockStyle.Top;
            this.controllEinteilungVorlagen1.Location = new System.Drawing.Point(0, 264);
            this.controllEinteilungVorlagen1.Margin = new System.Windows.Forms.Padding(0);
            this.controllEinteilungVorlagen1.Minimiert = true;
            this.controllEinteilungVorlagen1.Name = "controllEinteilungVorlagen1";
            this.controllEinteilungVorlagen1.Size = new System.Drawing.Size(200, 18);
            this.controllEinteilungVorlagen1.TabIndex = 1;
            this.controllEinteilungVorlagen1.Ueberschrift = "Vorlagen";
            this.controllEinteilungVorlagen1.vorlageAuswahl += new vorlageAusgewaehltEventHandler(this.controllEinteilungVorlagen1_vorlageAuswahl);
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter2.Location = new System.Drawing.Point(0, 261);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(200, 3);
            this.splitter2.TabIndex = 1;
            this.splitter2.TabStop = false;
            // 
            // controllMitarbeiterUeberZeitraumInfo1
            // 
            this.controllMitarbeiterUeberZeitraumInfo1.BackColor = System.Drawing.Color.White;
            this.controllMitarbeiterUeberZeitraumInfo1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.controllMitarbeiterUeberZeitraumInfo1.Dock = System.Windows.Forms.DockStyle.Top;
            this.controllMitarbeiterUeberZeitraumInfo1.Location = new System.Drawing.Point(0, 87);
            this.controllMitarbeiterUeberZeitraumInfo1.Margin = new System.Windows.Forms.Padding(0);
            this.controllMitarbeiterUeberZeitraumInfo1.Minimiert = false;
            this.controllMitarbeiterUeberZeitraumInfo1.Name = "controllMitarbeiterUeberZeitraumInfo1";
            this.controllMitarbeiterUeberZeitraumInfo1.Size = new System.Drawing.Size(200, 174);
            this.controllMitarbeiterUeberZeitraumInfo1.TabIndex = 6;
            this.controllMitarbeiterUeberZeitraumInfo1.Ueberschrift = "Info";
            // 
            // splitter4
            // 
            this.splitter4.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter4.Location = new System.Drawing.Point(0, 84);
            this.splitter4.Name = "splitter4";
            this.splitter4.Size = new System.Drawing.Size(200, 3);
            this.splitter4.TabIndex = 1;
            this.splitter4.TabStop = false;
            // 
            // controllTagUndFilialeAuswahlMitExplorer1
            // 
            this.controllTagUndFilialeAuswahlMitExplorer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.controllTagUndFilialeAuswahlMitExplorer1.Datasource = null;
            this.controllTagUndFilialeAuswahlMitExplorer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.controllTagUndFilialeAuswahlMitExplorer1.Location = new System.Drawing.Point(0, 0);
            this.controllTagUndFilialeAuswahlMitExplorer1.Margin = new System.Windows.Forms.Padding(0);
            this.controllTagUndFilialeAuswahlMitExplorer1.Minimiert = false;
            this.controllTagUndFilialeAuswahlMitExplorer1.Name = "controllTagUndFilialeAuswahlMitExplorer1";
            this.controllTagUndFilialeAuswahlMitExplorer1.Size = new System.Drawing.Size(200, 84);
            this.controllTagUndFilialeAuswahlMitExplorer1.TabIndex = 9;
            this.controllTagUndFilialeAuswahlMitExplorer1.Ueberschrift = "Gehe zu";
            this.controllTagUndFilialeAuswahlMitExplorer1.AuswahlGeaendert += new Personaleinsatzplaner.ControllsUser.AuswahlGeaendertEvent(this.controllTagUndFilialeAuswahl1_AuswahlGeaendert);
            // 
            // menuStrip
            // 
            this.menuStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.datei2ToolStripMenuItem,
            this.ansichtToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(111, 24);
            this.menuStrip.TabIndex = 1;
            this.menuStrip.Text = "menuStrip";
            this.menuStrip.Visible = false;
            // 
            // datei2ToolStripMenuItem
            // 
            this.datei2ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.legendeDruckvorschauToolStripMenuItem,
            this.verknuepfungSpeichernToolStripMenuItem});
            this.datei2ToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.datei2ToolStripMenuItem.MergeIndex = 0;
            this.datei2ToolStripMenuItem.Name = "datei2ToolStripMenuItem";
            this.datei2ToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.datei2ToolStripMenuItem.Text = "&Datei";
            // 
            // legendeDruckvorschauToolStripMenuItem
            // 
            this.legendeDruckvorschauToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.legendeDruckvorschauToolStripMenuItem.MergeIndex = 0;
            this.legendeDruckvorschauToolStripMenuItem.Name = "legendeDruckvorschauToolStripMenuItem";
            this.legendeDruckvorschauToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.legendeDruckvorschauToolStripMenuItem.Text = "Legende-Druckvorschau";
            this.legendeDruckvorschauToolStripMenuItem.Click += new System.EventHandler(this.legendeDruckvorschauToolStripMenuItem_Click);
            // 
            // verknuepfungSpeichernToolStripMenuItem
            // 
            this.verknuepfungSpeichernToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.verknuepfungSpeichernToolStripMenuItem.MergeIndex = 1;
            this.verknuepfungSpeichernToolStripMenuItem.Name = "verknuepfungSpeichernToolStripMenuItem";
            this.verknuepfungSpeichernToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.verknuepfungSpeichernToolStripMenuItem.Text = "Verknüpfung speichern";
            this.verknuepfungSpeichernToolStripMenuItem.Click += new System.EventHandler(this.verknuepfungSpeichernToolStripMenuItem_Click);
            // 
            // ansichtToolStripMenuItem
            // 
            this.ansichtToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.navigationToolStripMenuItem});
            this.ansichtToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.ansichtToolStripMenuItem.MergeIndex = 2;
            this.ansichtToolStripMenuItem.Name = "ansichtToolStripMenuItem";
            this.ansichtToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
            this.ansichtToolStripMenuItem.Text = "&Fenster";
            // 
            // navigationToolStripMenuItem
            // 
            this.navigationToolStripMenuItem.Checked = true;
            this.navigationToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.navigationToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.navigationToolStripMenuItem.MergeIndex = 0;
            this.navigationToolStripMenuItem.Name = "navigationToolStripMenuItem";
            this.navigationToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.navigationToolStripMenuItem.Text = "Navigation";
            this.navigationToolStripMenuItem.Click += new System.EventHandler(this.navigationToolStripMenuItem_Click);
            // 
            // Einsatzplanung
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(782, 425);
            this.Controls.Add(this.toolStripContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "Einsatzplanung";
            this.Text = "Tagesplanung";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formEinsatzplanung_FormClosing);
            this.Load += new System.EventHandler(this.pepEinteilung_Load);
            this.Controls.SetChildIndex(this.toolStripContainer1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.controllPersonaleinsatz1)).EndInit();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.splitContainerEinteilung.Panel1.ResumeLayout(false);
            this.splitContainerEinteilung.Panel2.ResumeLayout(false);
            this.splitContainerEinteilung.ResumeLayout(false);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStripMenuItem ansichtToolStripMenuItem;
        private controllEinteilungVorlagen controllEinteilungVorlagen1;
        private Personaleinsatzplaner.ControllsUser.controllInfobox controllMitarbeiterUeberZeitraumInfo1;
        public controllPersonaleinsatz controllPersonaleinsatz1;
        private controllStatus controllStatus1;
        public Personaleinsatzplaner.ControllsUser.controllTagUndFilialeAuswahlMitExplorer controllTagUndFilialeAuswahlMitExplorer1;
        private System.Windows.Forms.ToolStripMenuItem datei2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem legendeDruckvorschauToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem navigationToolStripMenuItem;
        public System.Windows.Forms.SplitContainer splitContainerEinteilung;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Splitter splitter4;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStripMenuItem verknuepfungSpeichernToolStripMenuItem;
    }
}
