namespace Personaleinsatzplaner.Presentation.Forms
{
    partial class MaJahresKostenStapelUpdaten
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

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle styleStundenAngerechnet = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle styleStundenDifferenz = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle styleJahresStunden = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle styleJahresKosten = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle styleStundenKosten = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle styleStartStundenKosten = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MaJahresKostenStapelUpdaten));
            this.buttonSave = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnMitarbeiter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStundenAngerechnet = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStundenDifferenz = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnJahresStunden = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnJahresKosten = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStundenKosten = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStartStundenKosten = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonSave
            // 
            this.buttonSave.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonSave.Image = global::Personaleinsatzplaner.Properties.Resources.save;
            this.buttonSave.Location = new System.Drawing.Point(0, 347);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(935, 35);
            this.buttonSave.TabIndex = 13;
            this.buttonSave.Text = "                          Speichern";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnMitarbeiter,
            this.ColumnStundenAngerechnet,
            this.ColumnStundenDifferenz,
            this.ColumnJahresStunden,
            this.ColumnJahresKosten,
            this.ColumnStundenKosten,
            this.ColumnStartStundenKosten});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 25);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(935, 322);
            this.dataGridView1.TabIndex = 14;
            this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            // 
            // ColumnMitarbeiter
            // 
            this.ColumnMitarbeiter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ColumnMitarbeiter.DataPropertyName = "Mitarbeiter";
            this.ColumnMitarbeiter.HeaderText = "MA";
            this.ColumnMitarbeiter.Name = "ColumnMitarbeiter";
            this.ColumnMitarbeiter.ReadOnly = true;
            this.ColumnMitarbeiter.Width = 48;
            // 
            // ColumnStundenAngerechnet
            // 
            this.ColumnStundenAngerechnet.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ColumnStundenAngerechnet.DataPropertyName = "JahresStundenAngerechnet";
            styleStundenAngerechnet.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            styleStundenAngerechnet.ForeColor = System.Drawing.Color.Gray;
            styleStundenAngerechnet.Format = "N2";
            styleStundenAngerechnet.NullValue = null;
            this.ColumnStundenAngerechnet.DefaultCellStyle = styleStundenAngerechnet;
            this.ColumnStundenAngerechnet.HeaderText = "Std Angerechnet";
            this.ColumnStundenAngerechnet.Name = "ColumnStundenAngerechnet";
            this.ColumnStundenAngerechnet.ReadOnly = true;
            this.ColumnStundenAngerechnet.Width = 103;
            // 
            // ColumnStundenDifferenz
            // 
            this.ColumnStundenDifferenz.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ColumnStundenDifferenz.DataPropertyName = "JahresStundenDifferenz";
            styleStundenDifferenz.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            styleStundenDifferenz.ForeColor = System.Drawing.Color.Gray;
            styleStundenDifferenz.Format = "N2";
            styleStundenDifferenz.NullValue = "0";
            this.ColumnStundenDifferenz.DefaultCellStyle = styleStundenDifferenz;
            this.ColumnStundenDifferenz.HeaderText = "Std Differenz";
            this.ColumnStundenDifferenz.Name = "ColumnStundenDifferenz";
            this.ColumnStundenDifferenz.ReadOnly = true;
            this.ColumnStundenDifferenz.Width = 86;
            // 
            // ColumnJahresStunden
            // 
            this.ColumnJahresStunden.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ColumnJahresStunden.DataPropertyName = "JahresStundenBezahlt";
            styleJahresStunden.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            styleJahresStunden.ForeColor = System.Drawing.Color.Gray;
            styleJahresStunden.Format = "N2";
            styleJahresStunden.NullValue = null;
            this.ColumnJahresStunden.DefaultCellStyle = styleJahresStunden;
            this.ColumnJahresStunden.HeaderText = "Normalstunden";
            this.ColumnJahresStunden.Name = "ColumnJahresStunden";
            this.ColumnJahresStunden.Width = 103;
            // 
            // ColumnJahresKosten
            // 
            this.ColumnJahresKosten.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ColumnJahresKosten.DataPropertyName = "JahresKosten";
            styleJahresKosten.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            styleJahresKosten.Format = "N0";
            styleJahresKosten.NullValue = null;
            this.ColumnJahresKosten.DefaultCellStyle = styleJahresKosten;
            this.ColumnJahresKosten.HeaderText = "Kosten/Jahr";
            this.ColumnJahresKosten.Name = "ColumnJahresKosten";
            this.ColumnJahresKosten.Width = 90;
            // 
            // ColumnStundenKosten
            // 
            this.ColumnStundenKosten.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ColumnStundenKosten.DataPropertyName = "StundenKosten";
            styleStundenKosten.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            styleStundenKosten.ForeColor = System.Drawing.Color.Gray;
            styleStundenKosten.Format = "N2";
            this.ColumnStundenKosten.DefaultCellStyle = styleStundenKosten;
            this.ColumnStundenKosten.HeaderText = "Kosten/Std. Neu";
            this.ColumnStundenKosten.Name = "ColumnStundenKosten";
            this.ColumnStundenKosten.ReadOnly = true;
            this.ColumnStundenKosten.Width = 103;
            // 
            // ColumnStartStundenKosten
            // 
            this.ColumnStartStundenKosten.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ColumnStartStundenKosten.DataPropertyName = "StartStundenKosten";
            styleStartStundenKosten.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            styleStartStundenKosten.ForeColor = System.Drawing.Color.Gray;
            this.ColumnStartStundenKosten.DefaultCellStyle = styleStartStundenKosten;
            this.ColumnStartStundenKosten.HeaderText = "Kosten/Std. Alt";
            this.ColumnStartStundenKosten.Name = "ColumnStartStundenKosten";
            this.ColumnStartStundenKosten.ReadOnly = true;
            this.ColumnStartStundenKosten.Width = 96;
            // 
            // MaJahresKostenStapelUpdaten
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(935, 382);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.buttonSave);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MaJahresKostenStapelUpdaten";
            this.Text = "Jahresgehälter aktualisieren";
            this.Load += new System.EventHandler(this.MaJahresKostenStapelUpdaten_Load);
            this.Controls.SetChildIndex(this.buttonSave, 0);
            this.Controls.SetChildIndex(this.dataGridView1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMitarbeiter;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStundenAngerechnet;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStundenDifferenz;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnJahresStunden;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnJahresKosten;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStundenKosten;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStartStundenKosten;
    }
}
