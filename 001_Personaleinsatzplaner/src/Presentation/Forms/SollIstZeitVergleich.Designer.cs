using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation.Forms
{
    partial class SollIstZeitVergleich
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
            this.toolStrip1 = new ToolStrip();
            this.toolStripButtonAuswahl = new ToolStripButton();
            this.toolStripButtonAktualisieren = new ToolStripButton();
            this.toolStripButtonZeitabgleich = new ToolStripButton();
            this.toolStripButtonMail = new ToolStripButton();
            this.toolStripButtonBegruenden = new ToolStripButton();
            this.dataGridView1 = new DataGridView();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripButtonAuswahl, this.toolStripButtonAktualisieren, this.toolStripButtonZeitabgleich, this.toolStripButtonMail, this.toolStripButtonBegruenden });
            this.toolStripButtonAuswahl.Text = "Auswahl...";
            this.toolStripButtonAuswahl.Image = global::Personaleinsatzplaner.Properties.Resources.Filter;
            this.toolStripButtonAuswahl.Click += new System.EventHandler(this.toolStripButtonAuswahl_Click);
            this.toolStripButtonAktualisieren.Text = "Aktualisieren";
            this.toolStripButtonAktualisieren.Image = global::Personaleinsatzplaner.Properties.Resources.aktualisieren;
            this.toolStripButtonAktualisieren.Click += new System.EventHandler(this.toolStripButtonAktualisieren_Click);
            this.toolStripButtonZeitabgleich.Text = "Zeitabgleich öffnen";
            this.toolStripButtonZeitabgleich.Image = global::Personaleinsatzplaner.Properties.Resources.Einsatzplanung_ZoomIn;
            this.toolStripButtonZeitabgleich.Click += new System.EventHandler(this.toolStripButtonZeitabgleich_Click);
            this.toolStripButtonMail.Text = "Mail an Mitarbeiter";
            this.toolStripButtonMail.Image = global::Personaleinsatzplaner.Properties.Resources.Mail;
            this.toolStripButtonMail.Click += new System.EventHandler(this.toolStripButtonMail_Click);
            this.toolStripButtonBegruenden.Text = "Begründen...";
            this.toolStripButtonBegruenden.Click += new System.EventHandler(this.toolStripButtonBegruenden_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
                new DataGridViewTextBoxColumn { DataPropertyName = "Mitarbeiter", HeaderText = "Mitarbeiter", Width = 150 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Datum", HeaderText = "Datum", Width = 75, DefaultCellStyle = { Format = "ddd dd.MM.yy" } },
                new DataGridViewTextBoxColumn { DataPropertyName = "Abweichung", HeaderText = "Abweichung", Width = 70 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Plan", HeaderText = "Plan", Width = 150 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Gestempelt", HeaderText = "Gestempelt", Width = 150 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Klaerung", HeaderText = "Zu klären", Width = 350 } });
            this.dataGridView1.CellDoubleClick += (s, e) => this.toolStripButtonZeitabgleich_Click(s, e);
            // 
            // SollIstZeitVergleich
            // 
            this.ClientSize = new System.Drawing.Size(1000, 550);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.SetChildIndex(this.dataGridView1, 0);
            this.Name = "SollIstZeitVergleich";
            this.Text = "Abgleich Zeitstempel / Plan";
            this.Shown += new System.EventHandler(this.SollIstZeitVergleich_Shown);
            this.toolStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonAuswahl;
        private ToolStripButton toolStripButtonAktualisieren;
        private ToolStripButton toolStripButtonZeitabgleich;
        private ToolStripButton toolStripButtonMail;
        private ToolStripButton toolStripButtonBegruenden;
        private DataGridView dataGridView1;
    }
}
