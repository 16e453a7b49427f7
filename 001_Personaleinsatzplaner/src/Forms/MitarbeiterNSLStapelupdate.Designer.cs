using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    partial class MitarbeiterNSLStapelupdate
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
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.buttonAuswahl = new Button();
            this.labelGueltigAb = new Label();
            this.dateTimePickerGueltigAb = new DateTimePicker();
            this.dataGridView1 = new DataGridView();
            this.ColumnUrlaub = new DataGridViewTextBoxColumn();
            this.buttonSpeichern = new Button();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Dock = DockStyle.Top;
            this.flowLayoutPanel1.Height = 32;
            this.flowLayoutPanel1.Controls.AddRange(new Control[] { this.buttonAuswahl, this.labelGueltigAb, this.dateTimePickerGueltigAb });
            this.buttonAuswahl.AutoSize = true;
            this.buttonAuswahl.Text = "Mitarbeiter wählen...";
            this.buttonAuswahl.Click += new System.EventHandler(this.buttonAuswahl_Click);
            this.labelGueltigAb.AutoSize = true;
            this.labelGueltigAb.Padding = new Padding(10, 6, 0, 0);
            this.labelGueltigAb.Text = "Neue Werte gültig ab";
            this.dateTimePickerGueltigAb.Format = DateTimePickerFormat.Short;
            this.dateTimePickerGueltigAb.Width = 100;
            this.dateTimePickerGueltigAb.ValueChanged += new System.EventHandler(this.dateTimePickerGueltigAb_ValueChanged);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.ColumnUrlaub.Width = 70;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
                new DataGridViewTextBoxColumn { DataPropertyName = "Mitarbeiter", HeaderText = "Mitarbeiter", Width = 160, ReadOnly = true },
                new DataGridViewTextBoxColumn { DataPropertyName = "DatumStart", HeaderText = "Bisher gültig ab", Width = 75, ReadOnly = true, DefaultCellStyle = { Format = "d" } },
                new DataGridViewTextBoxColumn { DataPropertyName = "DatumStop", HeaderText = "Gültig bis", Width = 75, ReadOnly = true, DefaultCellStyle = { Format = "d" } },
                new DataGridViewTextBoxColumn { DataPropertyName = "WochenStundenKontrollzahl", HeaderText = "Wochenstunden", Width = 70 },
                new DataGridViewTextBoxColumn { DataPropertyName = "NormalzeitMontag", HeaderText = "Mo", Width = 45 },
                new DataGridViewTextBoxColumn { DataPropertyName = "NormalzeitDienstag", HeaderText = "Di", Width = 45 },
                new DataGridViewTextBoxColumn { DataPropertyName = "NormalzeitMittwoch", HeaderText = "Mi", Width = 45 },
                new DataGridViewTextBoxColumn { DataPropertyName = "NormalzeitDonnerstag", HeaderText = "Do", Width = 45 },
                new DataGridViewTextBoxColumn { DataPropertyName = "NormalzeitFreitag", HeaderText = "Fr", Width = 45 },
                new DataGridViewTextBoxColumn { DataPropertyName = "NormalzeitSamstagEingabe", HeaderText = "Sa", Width = 45 },
                new DataGridViewTextBoxColumn { DataPropertyName = "NormalzeitSonntag", HeaderText = "So", Width = 45 },
                this.ColumnUrlaub,
                new DataGridViewTextBoxColumn { DataPropertyName = "StundenlohnCalcString", HeaderText = "Lohn-Kosten/Std", Width = 70 },
                new DataGridViewTextBoxColumn { DataPropertyName = "Anmerkung", HeaderText = "Anmerkung", Width = 200 } });
            this.dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            // 
            // buttonSpeichern
            // 
            this.buttonSpeichern.Dock = DockStyle.Bottom;
            this.buttonSpeichern.Height = 35;
            this.buttonSpeichern.Image = global::Personaleinsatzplaner.Properties.Resources.save;
            this.buttonSpeichern.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSpeichern.Text = "Speichern";
            this.buttonSpeichern.Click += new System.EventHandler(this.buttonSpeichern_Click);
            // 
            // MitarbeiterNSLStapelupdate
            // 
            this.ClientSize = new System.Drawing.Size(1050, 500);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.buttonSpeichern);
            this.Controls.Add(this.dataGridView1);
            this.Controls.SetChildIndex(this.dataGridView1, 0);
            this.Name = "MitarbeiterNSLStapelupdate";
            this.Text = "Arbeitsvereinbarungen überarbeiten";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonAuswahl;
        private Label labelGueltigAb;
        private DateTimePicker dateTimePickerGueltigAb;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColumnUrlaub;
        private Button buttonSpeichern;
    }
}
