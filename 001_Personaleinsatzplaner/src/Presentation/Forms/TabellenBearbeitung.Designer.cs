using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation.Forms
{
    partial class TabellenBearbeitung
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
            this.dataGridView1 = new DataGridView();
            this.buttonSpeichern = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            this.dataGridView1.DataError += new DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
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
            // TabellenBearbeitung
            // 
            this.ClientSize = new System.Drawing.Size(1100, 550);
            this.Controls.Add(this.buttonSpeichern);
            this.Controls.Add(this.dataGridView1);
            this.Controls.SetChildIndex(this.dataGridView1, 0);
            this.Name = "TabellenBearbeitung";
            this.Text = "Mitarbeiter im Stapel bearbeiten";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private DataGridView dataGridView1;
        private Button buttonSpeichern;
    }
}
