using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation.Forms
{
    partial class Plausibilitaetspruefung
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
            this.splitContainer1 = new SplitContainer();
            this.propertyGrid1 = new PropertyGrid();
            this.buttonPruefen = new Button();
            this.dataGridView1 = new DataGridView();
            this.buttonAutokorrektur = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Panel1.Controls.Add(this.buttonPruefen);
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer1.Panel2.Controls.Add(this.buttonAutokorrektur);
            this.splitContainer1.Size = new System.Drawing.Size(1100, 600);
            this.splitContainer1.SplitterDistance = 330;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = DockStyle.Fill;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // buttonPruefen
            // 
            this.buttonPruefen.Dock = DockStyle.Bottom;
            this.buttonPruefen.Height = 30;
            this.buttonPruefen.Text = "Prüfen";
            this.buttonPruefen.Click += new System.EventHandler(this.buttonPruefen_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
                new DataGridViewCheckBoxColumn { DataPropertyName = "Kritisch", HeaderText = "Kritisch", Width = 50 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Gruppe", HeaderText = "Gruppe", Width = 170 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Datum", HeaderText = "Datum", Width = 75, DefaultCellStyle = { Format = "d" } },
                new DataGridViewTextBoxColumn { DataPropertyName = "AbteilungBezeichnung", HeaderText = "Abteilung", Width = 130 },
                new DataGridViewTextBoxColumn { DataPropertyName = "MitarbeiterBezeichnung", HeaderText = "Mitarbeiter", Width = 130 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Detail", HeaderText = "Detail", Width = 300 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Tipp", HeaderText = "Tipp", Width = 250 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Wert", HeaderText = "Wert", Width = 50 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Zustaendig", HeaderText = "Zuständig", Width = 150 } });
            this.dataGridView1.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            // 
            // buttonAutokorrektur
            // 
            this.buttonAutokorrektur.Dock = DockStyle.Bottom;
            this.buttonAutokorrektur.Height = 30;
            this.buttonAutokorrektur.Text = "Autokorrektur";
            this.buttonAutokorrektur.Click += new System.EventHandler(this.buttonAutokorrektur_Click);
            // 
            // Plausibilitaetspruefung
            // 
            this.ClientSize = new System.Drawing.Size(1100, 625);
            this.Controls.Add(this.splitContainer1);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.Name = "Plausibilitaetspruefung";
            this.Text = "Plausibilitätsprüfung";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private SplitContainer splitContainer1;
        private PropertyGrid propertyGrid1;
        private Button buttonPruefen;
        private DataGridView dataGridView1;
        private Button buttonAutokorrektur;
    }
}
