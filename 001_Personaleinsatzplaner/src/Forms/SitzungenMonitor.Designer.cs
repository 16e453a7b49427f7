using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    partial class SitzungenMonitor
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
            this.toolStripButtonAktualisieren = new ToolStripButton();
            this.toolStripButtonNurAktive = new ToolStripButton();
            this.dataGridView1 = new DataGridView();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripButtonAktualisieren, this.toolStripButtonNurAktive });
            this.toolStripButtonAktualisieren.Text = "Aktualisieren";
            this.toolStripButtonAktualisieren.Image = global::Personaleinsatzplaner.Properties.Resources.aktualisieren;
            this.toolStripButtonAktualisieren.Click += new System.EventHandler(this.toolStripButtonAktualisieren_Click);
            this.toolStripButtonNurAktive.Text = "Nur aktive";
            this.toolStripButtonNurAktive.CheckOnClick = true;
            this.toolStripButtonNurAktive.Checked = true;
            this.toolStripButtonNurAktive.Click += new System.EventHandler(this.toolStripButtonAktualisieren_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.Dock = DockStyle.Fill;
            // 
            // SitzungenMonitor
            // 
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.SetChildIndex(this.dataGridView1, 0);
            this.Name = "SitzungenMonitor";
            this.Text = "Sitzungen-Monitor";
            this.Load += new System.EventHandler(this.SitzungenMonitor_Load);
            this.toolStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonAktualisieren;
        private ToolStripButton toolStripButtonNurAktive;
        private DataGridView dataGridView1;
    }
}
