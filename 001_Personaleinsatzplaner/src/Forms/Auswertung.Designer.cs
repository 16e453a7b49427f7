using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    partial class Auswertung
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
            this.splitContainerLinks = new SplitContainer();
            this.listBoxAuswertungen = new ListBox();
            this.labelBeschreibung = new Label();
            this.controllStammdatenTree1 = new ControllStammdatenTree();
            this.propertyGrid1 = new Tools.Controls.ExtendedPropertyGrid();
            this.buttonAnzeigen = new Button();
            this.toolStrip1 = new ToolStrip();
            this.toolStripButtonMail = new ToolStripButton();
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerLinks)).BeginInit();
            this.splitContainerLinks.Panel1.SuspendLayout();
            this.splitContainerLinks.Panel2.SuspendLayout();
            this.splitContainerLinks.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Panel1.Controls.Add(this.splitContainerLinks);
            this.splitContainer1.Panel1.Controls.Add(this.buttonAnzeigen);
            this.splitContainer1.Panel2.Controls.Add(this.reportViewer1);
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip1);
            this.splitContainer1.Size = new System.Drawing.Size(1200, 700);
            this.splitContainer1.SplitterDistance = 320;
            // 
            // splitContainerLinks
            // 
            this.splitContainerLinks.Dock = DockStyle.Fill;
            this.splitContainerLinks.Orientation = Orientation.Horizontal;
            this.splitContainerLinks.Panel1.Controls.Add(this.controllStammdatenTree1);
            this.splitContainerLinks.Panel1.Controls.Add(this.labelBeschreibung);
            this.splitContainerLinks.Panel1.Controls.Add(this.listBoxAuswertungen);
            this.splitContainerLinks.Panel2.Controls.Add(this.propertyGrid1);
            this.splitContainerLinks.Size = new System.Drawing.Size(320, 670);
            this.splitContainerLinks.SplitterDistance = 420;
            // 
            // listBoxAuswertungen
            // 
            this.listBoxAuswertungen.Dock = DockStyle.Top;
            this.listBoxAuswertungen.FormattingEnabled = true;
            this.listBoxAuswertungen.Height = 160;
            this.listBoxAuswertungen.Format += new ListControlConvertEventHandler(this.listBoxAuswertungen_Format);
            this.listBoxAuswertungen.SelectedIndexChanged += new System.EventHandler(this.listBoxAuswertungen_SelectedIndexChanged);
            // 
            // labelBeschreibung
            // 
            this.labelBeschreibung.Dock = DockStyle.Top;
            this.labelBeschreibung.AutoSize = true;
            this.labelBeschreibung.MaximumSize = new System.Drawing.Size(320, 0);
            // 
            // controllStammdatenTree1
            // 
            this.controllStammdatenTree1.Dock = DockStyle.Fill;
            this.controllStammdatenTree1.EditOnDoppelklick = false;
            this.controllStammdatenTree1.ShowKontextmenue = false;
            this.controllStammdatenTree1.Ueberschrift = "Auswahl";
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = DockStyle.Fill;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // buttonAnzeigen
            // 
            this.buttonAnzeigen.Dock = DockStyle.Bottom;
            this.buttonAnzeigen.Height = 30;
            this.buttonAnzeigen.Image = global::Personaleinsatzplaner.Properties.Resources.Auswertung;
            this.buttonAnzeigen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAnzeigen.Text = "Anzeigen";
            this.buttonAnzeigen.Click += new System.EventHandler(this.buttonAnzeigen_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.Add(this.toolStripButtonMail);
            this.toolStripButtonMail.Text = "Per Mail verschicken";
            this.toolStripButtonMail.Image = global::Personaleinsatzplaner.Properties.Resources.Mail;
            this.toolStripButtonMail.ToolTipText = "Bericht als PDF an die ausgewählten Filialen mailen";
            this.toolStripButtonMail.Click += new System.EventHandler(this.toolStripButtonMail_Click);
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = DockStyle.Fill;
            // 
            // Auswertung
            // 
            this.ClientSize = new System.Drawing.Size(1200, 725);
            this.Controls.Add(this.splitContainer1);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.Name = "Auswertung";
            this.Text = "Auswertungen";
            this.Shown += new System.EventHandler(this.Auswertung_Shown);
            this.splitContainerLinks.Panel1.ResumeLayout(false);
            this.splitContainerLinks.Panel1.PerformLayout();
            this.splitContainerLinks.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerLinks)).EndInit();
            this.splitContainerLinks.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }

        private SplitContainer splitContainer1;
        private SplitContainer splitContainerLinks;
        private ListBox listBoxAuswertungen;
        private Label labelBeschreibung;
        private ControllStammdatenTree controllStammdatenTree1;
        private PropertyGrid propertyGrid1;
        private Button buttonAnzeigen;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonMail;
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;
    }
}
