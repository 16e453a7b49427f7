using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    partial class CustomSQLQueryGUI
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
            this.textBoxSql = new TextBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.buttonAusfuehren = new Button();
            this.buttonExportieren = new Button();
            this.dataGridView1 = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.textBoxSql);
            this.splitContainer1.Panel1.Controls.Add(this.flowLayoutPanel1);
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer1.Size = new System.Drawing.Size(900, 550);
            this.splitContainer1.SplitterDistance = 150;
            // 
            // textBoxSql
            // 
            this.textBoxSql.Dock = DockStyle.Fill;
            this.textBoxSql.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this.textBoxSql.Multiline = true;
            this.textBoxSql.ScrollBars = ScrollBars.Both;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Dock = DockStyle.Bottom;
            this.flowLayoutPanel1.Height = 32;
            this.flowLayoutPanel1.Controls.AddRange(new Control[] { this.buttonAusfuehren, this.buttonExportieren });
            this.buttonAusfuehren.AutoSize = true;
            this.buttonAusfuehren.Text = "Ausführen";
            this.buttonAusfuehren.Click += new System.EventHandler(this.buttonAusfuehren_Click);
            this.buttonExportieren.AutoSize = true;
            this.buttonExportieren.Text = "Ergebnis exportieren...";
            this.buttonExportieren.Click += new System.EventHandler(this.buttonExportieren_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Dock = DockStyle.Fill;
            // 
            // CustomSQLQueryGUI
            // 
            this.ClientSize = new System.Drawing.Size(900, 575);
            this.Controls.Add(this.splitContainer1);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.Name = "CustomSQLQueryGUI";
            this.Text = "SQL Abfrage";
            this.FormClosed += new FormClosedEventHandler(this.CustomSQLQueryGUI_FormClosed);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private SplitContainer splitContainer1;
        private TextBox textBoxSql;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonAusfuehren;
        private Button buttonExportieren;
        private DataGridView dataGridView1;
    }
}
