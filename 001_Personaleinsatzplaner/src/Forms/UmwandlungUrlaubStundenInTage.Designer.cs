using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    partial class UmwandlungUrlaubStundenInTage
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
            this.checkBoxAufrunden = new CheckBox();
            this.labelDezimalstellen = new Label();
            this.numericUpDownDezimalstellen = new NumericUpDown();
            this.labelBasis = new Label();
            this.comboBoxBasis = new ComboBox();
            this.buttonBerechnen = new Button();
            this.dataGridView1 = new DataGridView();
            this.buttonUmstellen = new Button();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDezimalstellen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Dock = DockStyle.Top;
            this.flowLayoutPanel1.Height = 32;
            this.flowLayoutPanel1.Controls.AddRange(new Control[] { this.checkBoxAufrunden, this.labelDezimalstellen, this.numericUpDownDezimalstellen, this.labelBasis, this.comboBoxBasis, this.buttonBerechnen });
            this.checkBoxAufrunden.AutoSize = true;
            this.checkBoxAufrunden.Text = "Aufrunden (sonst kaufmännisch)";
            this.labelDezimalstellen.AutoSize = true;
            this.labelDezimalstellen.Padding = new Padding(10, 6, 0, 0);
            this.labelDezimalstellen.Text = "Dezimalstellen";
            this.numericUpDownDezimalstellen.Maximum = 2;
            this.numericUpDownDezimalstellen.Width = 40;
            this.labelBasis.AutoSize = true;
            this.labelBasis.Padding = new Padding(10, 6, 0, 0);
            this.labelBasis.Text = "Basis";
            this.comboBoxBasis.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxBasis.Width = 130;
            this.buttonBerechnen.AutoSize = true;
            this.buttonBerechnen.Text = "Berechnen";
            this.buttonBerechnen.Click += new System.EventHandler(this.buttonBerechnen_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridView1.Dock = DockStyle.Fill;
            // 
            // buttonUmstellen
            // 
            this.buttonUmstellen.Dock = DockStyle.Bottom;
            this.buttonUmstellen.Enabled = false;
            this.buttonUmstellen.Height = 35;
            this.buttonUmstellen.Text = "Urlaub auf Tage umstellen";
            this.buttonUmstellen.Click += new System.EventHandler(this.buttonUmstellen_Click);
            // 
            // UmwandlungUrlaubStundenInTage
            // 
            this.ClientSize = new System.Drawing.Size(1100, 550);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.buttonUmstellen);
            this.Controls.Add(this.dataGridView1);
            this.Controls.SetChildIndex(this.dataGridView1, 0);
            this.Name = "UmwandlungUrlaubStundenInTage";
            this.Text = "Umstellung Urlaub Stunden -> Tage";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDezimalstellen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox checkBoxAufrunden;
        private Label labelDezimalstellen;
        private NumericUpDown numericUpDownDezimalstellen;
        private Label labelBasis;
        private ComboBox comboBoxBasis;
        private Button buttonBerechnen;
        private DataGridView dataGridView1;
        private Button buttonUmstellen;
    }
}
