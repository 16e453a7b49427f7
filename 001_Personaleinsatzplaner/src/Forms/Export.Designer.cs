using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    partial class Export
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
            this.labelTabelle = new Label();
            this.comboBoxTabelle = new ComboBox();
            this.labelFormat = new Label();
            this.comboBoxFormat = new ComboBox();
            this.buttonExportieren = new Button();
            this.SuspendLayout();
            // 
            // labelTabelle
            // 
            this.labelTabelle.Location = new System.Drawing.Point(12, 40);
            this.labelTabelle.Size = new System.Drawing.Size(80, 21);
            this.labelTabelle.Text = "Tabelle";
            // 
            // comboBoxTabelle
            // 
            this.comboBoxTabelle.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxTabelle.Location = new System.Drawing.Point(100, 37);
            this.comboBoxTabelle.Size = new System.Drawing.Size(270, 21);
            // 
            // labelFormat
            // 
            this.labelFormat.Location = new System.Drawing.Point(12, 70);
            this.labelFormat.Size = new System.Drawing.Size(80, 21);
            this.labelFormat.Text = "Format";
            // 
            // comboBoxFormat
            // 
            this.comboBoxFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFormat.Location = new System.Drawing.Point(100, 67);
            this.comboBoxFormat.Size = new System.Drawing.Size(270, 21);
            // 
            // buttonExportieren
            // 
            this.buttonExportieren.Dock = DockStyle.Bottom;
            this.buttonExportieren.Height = 30;
            this.buttonExportieren.Image = global::Personaleinsatzplaner.Properties.Resources.save;
            this.buttonExportieren.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonExportieren.Text = "Exportieren...";
            this.buttonExportieren.Click += new System.EventHandler(this.buttonExportieren_Click);
            // 
            // Export
            // 
            this.ClientSize = new System.Drawing.Size(385, 135);
            this.Controls.Add(this.labelTabelle);
            this.Controls.Add(this.comboBoxTabelle);
            this.Controls.Add(this.labelFormat);
            this.Controls.Add(this.comboBoxFormat);
            this.Controls.Add(this.buttonExportieren);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "Export";
            this.Text = "Datenbanktabelle exportieren";
            this.ResumeLayout(false);
        }

        private Label labelTabelle;
        private ComboBox comboBoxTabelle;
        private Label labelFormat;
        private ComboBox comboBoxFormat;
        private Button buttonExportieren;
    }
}
