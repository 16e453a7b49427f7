namespace Personaleinsatzplaner.ControllsUser
{
    partial class controllPersonaleinsatz
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.EventsSindRegistriert = false;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(controllPersonaleinsatz));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonZuerueck = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonWeiter = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonAktualisieren = new System.Windows.Forms.ToolStripButton();
            this.printToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonMail = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAnsicht = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabelBlaettern = new System.Windows.Forms.ToolStripLabel();
            this.grid = new System.Windows.Forms.DataGridView();
            this.ColumnBeschriftung = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnBerechnung = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNormalstunden = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStundenwert = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPlusMinus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUeberstundenzuschlag = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaub = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSchulungen = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnKommentar = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAufgaben = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUmsatz = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.timerNeuZeichnen = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonZuerueck,
            this.toolStripButtonWeiter,
            this.toolStripSeparator1,
            this.toolStripButtonAktualisieren,
            this.printToolStripButton,
            this.toolStripButtonMail,
            this.toolStripButtonAnsicht,
            this.toolStripLabelBlaettern});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(578, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonZuerueck
            // 
            this.toolStripButtonZuerueck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonZuerueck.Name = "toolStripButtonZuerueck";
            this.toolStripButtonZuerueck.Text = "◄";
            this.toolStripButtonZuerueck.ToolTipText = "Zurück";
            this.toolStripButtonZuerueck.Click += new System.EventHandler(this.toolStripButtonZuerueck_Click);
            // 
            // toolStripButtonWeiter
            // 
            this.toolStripButtonWeiter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonWeiter.Name = "toolStripButtonWeiter";
            this.toolStripButtonWeiter.Text = "►";
            this.toolStripButtonWeiter.ToolTipText = "Weiter";
            this.toolStripButtonWeiter.Click += new System.EventHandler(this.toolStripButtonWeiter_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // toolStripButtonAktualisieren
            // 
            this.toolStripButtonAktualisieren.Image = global::Personaleinsatzplaner.Properties.Resources.aktualisieren;
            this.toolStripButtonAktualisieren.Name = "toolStripButtonAktualisieren";
            this.toolStripButtonAktualisieren.Text = "Aktualisieren";
            this.toolStripButtonAktualisieren.Click += new System.EventHandler(this.toolStripButtonAktualisieren_Click);
            // 
            // printToolStripButton
            // 
            this.printToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("printToolStripButton.Image")));
            this.printToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printToolStripButton.Name = "printToolStripButton";
            this.printToolStripButton.Text = "&Drucken";
            this.printToolStripButton.Click += new System.EventHandler(this.printToolStripButton_Click);
            // 
            // toolStripButtonMail
            // 
            this.toolStripButtonMail.Image = global::Personaleinsatzplaner.Properties.Resources.Mail;
            this.toolStripButtonMail.Name = "toolStripButtonMail";
            this.toolStripButtonMail.Text = "Mailen";
            this.toolStripButtonMail.Click += new System.EventHandler(this.toolStripButtonMail_Click);
            // 
            // toolStripButtonAnsicht
            // 
            this.toolStripButtonAnsicht.Image = global::Personaleinsatzplaner.Properties.Resources.Ansicht_Bearbeiten;
            this.toolStripButtonAnsicht.Name = "toolStripButtonAnsicht";
            this.toolStripButtonAnsicht.Text = "Ansicht anpassen";
            this.toolStripButtonAnsicht.Click += new System.EventHandler(this.toolStripButtonAnsicht_Click);
            // 
            // toolStripLabelBlaettern
            // 
            this.toolStripLabelBlaettern.Name = "toolStripLabelBlaettern";
            this.toolStripLabelBlaettern.Visible = false;
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnBeschriftung,
            this.ColumnBerechnung,
            this.ColumnNormalstunden,
            this.ColumnStundenwert,
            this.ColumnPlusMinus,
            this.ColumnUeberstundenzuschlag,
            this.ColumnUrlaub,
            this.ColumnSchulungen,
            this.ColumnKommentar,
            this.ColumnAufgaben,
            this.ColumnUmsatz});
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.grid.Location = new System.Drawing.Point(0, 25);
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grid.Size = new System.Drawing.Size(578, 375);
            this.grid.TabIndex = 1;
            this.grid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellDoubleClick);
            this.grid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grid_CellMouseClick);
            this.grid.CurrentCellChanged += new System.EventHandler(this.grid_CurrentCellChanged);
            this.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grid_KeyDown);
            this.grid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.grid_KeyPress);
            this.grid.Resize += new System.EventHandler(this.grid_Resize);
            // 
            // ColumnBeschriftung
            // 
            this.ColumnBeschriftung.Frozen = true;
            this.ColumnBeschriftung.HeaderText = "Beschriftung";
            this.ColumnBeschriftung.Name = "ColumnBeschriftung";
            this.ColumnBeschriftung.ReadOnly = true;
            this.ColumnBeschriftung.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnBerechnung
            // 
            this.ColumnBerechnung.HeaderText = "Einteilung";
            this.ColumnBerechnung.Name = "ColumnBerechnung";
            this.ColumnBerechnung.ReadOnly = true;
            this.ColumnBerechnung.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnNormalstunden
            // 
            this.ColumnNormalstunden.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnNormalstunden.DefaultCellStyle.Format = "N2";
            this.ColumnNormalstunden.HeaderText = "Soll";
            this.ColumnNormalstunden.Name = "ColumnNormalstunden";
            this.ColumnNormalstunden.ReadOnly = true;
            this.ColumnNormalstunden.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnStundenwert
            // 
            this.ColumnStundenwert.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnStundenwert.DefaultCellStyle.Format = "N2";
            this.ColumnStundenwert.HeaderText = "Std.";
            this.ColumnStundenwert.Name = "ColumnStundenwert";
            this.ColumnStundenwert.ReadOnly = true;
            this.ColumnStundenwert.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnPlusMinus
            // 
            this.ColumnPlusMinus.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnPlusMinus.DefaultCellStyle.Format = "N2";
            this.ColumnPlusMinus.HeaderText = "+/-";
            this.ColumnPlusMinus.Name = "ColumnPlusMinus";
            this.ColumnPlusMinus.ReadOnly = true;
            this.ColumnPlusMinus.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnUeberstundenzuschlag
            // 
            this.ColumnUeberstundenzuschlag.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUeberstundenzuschlag.DefaultCellStyle.Format = "N2";
            this.ColumnUeberstundenzuschlag.HeaderText = "Zuschl.";
            this.ColumnUeberstundenzuschlag.Name = "ColumnUeberstundenzuschlag";
            this.ColumnUeberstundenzuschlag.ReadOnly = true;
            this.ColumnUeberstundenzuschlag.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnUrlaub
            // 
            this.ColumnUrlaub.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlaub.DefaultCellStyle.Format = "N2";
            this.ColumnUrlaub.HeaderText = "Url.";
            this.ColumnUrlaub.Name = "ColumnUrlaub";
            this.ColumnUrlaub.ReadOnly = true;
            this.ColumnUrlaub.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnSchulungen
            // 
            this.ColumnSchulungen.HeaderText = "Schul.";
            this.ColumnSchulungen.Name = "ColumnSchulungen";
            this.ColumnSchulungen.ReadOnly = true;
            this.ColumnSchulungen.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnKommentar
            // 
            this.ColumnKommentar.HeaderText = "Kommentar";
            this.ColumnKommentar.Name = "ColumnKommentar";
            this.ColumnKommentar.ReadOnly = true;
            this.ColumnKommentar.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnAufgaben
            // 
            this.ColumnAufgaben.HeaderText = "Aufg.";
            this.ColumnAufgaben.Name = "ColumnAufgaben";
            this.ColumnAufgaben.ReadOnly = true;
            this.ColumnAufgaben.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnUmsatz
            // 
            this.ColumnUmsatz.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUmsatz.DefaultCellStyle.Format = "N0";
            this.ColumnUmsatz.HeaderText = "Ums.";
            this.ColumnUmsatz.Name = "ColumnUmsatz";
            this.ColumnUmsatz.ReadOnly = true;
            this.ColumnUmsatz.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // timerNeuZeichnen
            // 
            this.timerNeuZeichnen.Interval = 300;
            this.timerNeuZeichnen.Tick += new System.EventHandler(this.timerNeuZeichnen_Tick);
            // 
            // controllPersonaleinsatz
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.toolStrip1);
            this.Name = "controllPersonaleinsatz";
            this.Size = new System.Drawing.Size(578, 400);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.ToolStrip toolStrip1;
        public System.Windows.Forms.ToolStripButton toolStripButtonZuerueck;
        public System.Windows.Forms.ToolStripButton toolStripButtonWeiter;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonAktualisieren;
        private System.Windows.Forms.ToolStripButton printToolStripButton;
        private System.Windows.Forms.ToolStripButton toolStripButtonMail;
        private System.Windows.Forms.ToolStripButton toolStripButtonAnsicht;
        private System.Windows.Forms.ToolStripLabel toolStripLabelBlaettern;
        public System.Windows.Forms.DataGridView grid;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnBeschriftung;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnBerechnung;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnNormalstunden;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnStundenwert;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnPlusMinus;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnUeberstundenzuschlag;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnUrlaub;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnSchulungen;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnKommentar;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnAufgaben;
        public System.Windows.Forms.DataGridViewTextBoxColumn ColumnUmsatz;
        private System.Windows.Forms.Timer timerNeuZeichnen;
    }
}
