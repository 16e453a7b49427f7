using Personaleinsatzplaner.ControllsUser;

namespace Personaleinsatzplaner.Forms
{
    partial class Tageseinteilungen
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.auswahlBoxMonatsplanung1 = new Personaleinsatzplaner.ControllsUser.AuswahlBoxMonatsplanung();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.controllStatus1 = new Personaleinsatzplaner.controllStatus();
            this.controllAbwesenheitenKalender1 = new Personaleinsatzplaner.controllAbwesenheitenKalender();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.dateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.druckenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.druckenJeMitarbeiterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timerNeuLaden = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // auswahlBoxMonatsplanung1
            // 
            this.auswahlBoxMonatsplanung1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.auswahlBoxMonatsplanung1.Dock = System.Windows.Forms.DockStyle.Top;
            this.auswahlBoxMonatsplanung1.Location = new System.Drawing.Point(0, 0);
            this.auswahlBoxMonatsplanung1.Margin = new System.Windows.Forms.Padding(0);
            this.auswahlBoxMonatsplanung1.Minimiert = false;
            this.auswahlBoxMonatsplanung1.Name = "auswahlBoxMonatsplanung1";
            this.auswahlBoxMonatsplanung1.Size = new System.Drawing.Size(884, 86);
            this.auswahlBoxMonatsplanung1.TabIndex = 0;
            this.auswahlBoxMonatsplanung1.Ueberschrift = "Gehe zu";
            this.auswahlBoxMonatsplanung1.AuswahlGeaendert += new Personaleinsatzplaner.ControllsUser.MonatsplanungAuswahlGeaendertEvent(this.auswahlBoxMonatsplanung1_AuswahlGeaendert);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 86);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.controllStatus1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.controllAbwesenheitenKalender1);
            this.splitContainer1.Size = new System.Drawing.Size(884, 375);
            this.splitContainer1.SplitterDistance = 180;
            this.splitContainer1.TabIndex = 1;
            // 
            // controllStatus1
            // 
            this.controllStatus1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.controllStatus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controllStatus1.EventOnStundenStatus = false;
            this.controllStatus1.EventOnTagStatus = true;
            this.controllStatus1.Location = new System.Drawing.Point(0, 0);
            this.controllStatus1.Margin = new System.Windows.Forms.Padding(0);
            this.controllStatus1.Minimiert = false;
            this.controllStatus1.Name = "controllStatus1";
            this.controllStatus1.ShowStundenEinteilungen = false;
            this.controllStatus1.ShowTagesEinteilungen = true;
            this.controllStatus1.Size = new System.Drawing.Size(180, 375);
            this.controllStatus1.TabIndex = 0;
            this.controllStatus1.Ueberschrift = "Status (Doppelklick)";
            this.controllStatus1.statusAuswahl += new Personaleinsatzplaner.statusAusgewaehltEventHandler(this.controllStatus1_statusAuswahl);
            // 
            // controllAbwesenheitenKalender1
            // 
            this.controllAbwesenheitenKalender1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controllAbwesenheitenKalender1.Location = new System.Drawing.Point(0, 0);
            this.controllAbwesenheitenKalender1.Name = "controllAbwesenheitenKalender1";
            this.controllAbwesenheitenKalender1.Size = new System.Drawing.Size(700, 375);
            this.controllAbwesenheitenKalender1.TabIndex = 0;
            this.controllAbwesenheitenKalender1.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.controllAbwesenheitenKalender1_KeyDown);
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dateiToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(884, 24);
            this.menuStrip.TabIndex = 2;
            this.menuStrip.Visible = false;
            // 
            // dateiToolStripMenuItem
            // 
            this.dateiToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.druckenToolStripMenuItem,
            this.druckenJeMitarbeiterToolStripMenuItem});
            this.dateiToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.dateiToolStripMenuItem.MergeIndex = 0;
            this.dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
            this.dateiToolStripMenuItem.Text = "Datei";
            // 
            // druckenToolStripMenuItem
            // 
            this.druckenToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.druckenToolStripMenuItem.MergeIndex = 0;
            this.druckenToolStripMenuItem.Name = "druckenToolStripMenuItem";
            this.druckenToolStripMenuItem.Text = "Kalender drucken";
            this.druckenToolStripMenuItem.Click += new System.EventHandler(this.druckenToolStripMenuItem_Click);
            // 
            // druckenJeMitarbeiterToolStripMenuItem
            // 
            this.druckenJeMitarbeiterToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.druckenJeMitarbeiterToolStripMenuItem.MergeIndex = 1;
            this.druckenJeMitarbeiterToolStripMenuItem.Name = "druckenJeMitarbeiterToolStripMenuItem";
            this.druckenJeMitarbeiterToolStripMenuItem.Text = "Je Mitarbeiter drucken";
            this.druckenJeMitarbeiterToolStripMenuItem.Click += new System.EventHandler(this.druckenJeMitarbeiterToolStripMenuItem_Click);
            // 
            // timerNeuLaden
            // 
            this.timerNeuLaden.Interval = 300;
            this.timerNeuLaden.Tick += new System.EventHandler(this.timerNeuLaden_Tick);
            // 
            // Tageseinteilungen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 461);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.auswahlBoxMonatsplanung1);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "Tageseinteilungen";
            this.Text = "Wochen-/Monatsplanung";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Tageseinteilungen_FormClosed);
            this.Load += new System.EventHandler(this.Tageseinteilungen_Load);
            this.Controls.SetChildIndex(this.menuStrip, 0);
            this.Controls.SetChildIndex(this.auswahlBoxMonatsplanung1, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Personaleinsatzplaner.ControllsUser.AuswahlBoxMonatsplanung auswahlBoxMonatsplanung1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Personaleinsatzplaner.controllStatus controllStatus1;
        private Personaleinsatzplaner.controllAbwesenheitenKalender controllAbwesenheitenKalender1;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem dateiToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem druckenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem druckenJeMitarbeiterToolStripMenuItem;
        private System.Windows.Forms.Timer timerNeuLaden;
    }
}
