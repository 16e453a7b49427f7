using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    partial class SupportKontakt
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
            this.labelMail = new Label();
            this.textBoxMail = new TextBox();
            this.labelAnfrage = new Label();
            this.textBoxAnfrage = new TextBox();
            this.checkBoxScreenshot = new CheckBox();
            this.linkLabelFernwartung = new LinkLabel();
            this.buttonSenden = new Button();
            this.buttonAbbrechen = new Button();
            this.SuspendLayout();
            // 
            // labelMail
            // 
            this.labelMail.Location = new System.Drawing.Point(12, 15);
            this.labelMail.Size = new System.Drawing.Size(90, 20);
            this.labelMail.Text = "Antwort an";
            // 
            // textBoxMail
            // 
            this.textBoxMail.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxMail.Location = new System.Drawing.Point(108, 12);
            this.textBoxMail.Size = new System.Drawing.Size(364, 20);
            // 
            // labelAnfrage
            // 
            this.labelAnfrage.Location = new System.Drawing.Point(12, 45);
            this.labelAnfrage.Size = new System.Drawing.Size(460, 20);
            this.labelAnfrage.Text = "Ihr Anliegen";
            // 
            // textBoxAnfrage
            // 
            this.textBoxAnfrage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxAnfrage.Location = new System.Drawing.Point(12, 68);
            this.textBoxAnfrage.Multiline = true;
            this.textBoxAnfrage.ScrollBars = ScrollBars.Vertical;
            this.textBoxAnfrage.Size = new System.Drawing.Size(460, 220);
            // 
            // checkBoxScreenshot
            // 
            this.checkBoxScreenshot.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.checkBoxScreenshot.AutoSize = true;
            this.checkBoxScreenshot.Location = new System.Drawing.Point(12, 298);
            this.checkBoxScreenshot.Text = "Bildschirmfoto mitsenden";
            // 
            // linkLabelFernwartung
            // 
            this.linkLabelFernwartung.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.linkLabelFernwartung.AutoSize = true;
            this.linkLabelFernwartung.Location = new System.Drawing.Point(360, 299);
            this.linkLabelFernwartung.Text = "Fernwartung starten";
            this.linkLabelFernwartung.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelFernwartung_LinkClicked);
            // 
            // buttonSenden
            // 
            this.buttonSenden.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonSenden.Location = new System.Drawing.Point(316, 326);
            this.buttonSenden.Size = new System.Drawing.Size(75, 25);
            this.buttonSenden.Text = "Senden";
            this.buttonSenden.Click += new System.EventHandler(this.buttonSenden_Click);
            // 
            // buttonAbbrechen
            // 
            this.buttonAbbrechen.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonAbbrechen.DialogResult = DialogResult.Cancel;
            this.buttonAbbrechen.Location = new System.Drawing.Point(397, 326);
            this.buttonAbbrechen.Size = new System.Drawing.Size(75, 25);
            this.buttonAbbrechen.Text = "Abbrechen";
            // 
            // SupportKontakt
            // 
            this.CancelButton = this.buttonAbbrechen;
            this.ClientSize = new System.Drawing.Size(484, 361);
            this.Controls.AddRange(new Control[] { this.labelMail, this.textBoxMail, this.labelAnfrage, this.textBoxAnfrage, this.checkBoxScreenshot, this.linkLabelFernwartung, this.buttonSenden, this.buttonAbbrechen });
            this.MinimizeBox = false;
            this.Name = "SupportKontakt";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Supportanfrage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelMail;
        private TextBox textBoxMail;
        private Label labelAnfrage;
        private TextBox textBoxAnfrage;
        private CheckBox checkBoxScreenshot;
        private LinkLabel linkLabelFernwartung;
        private Button buttonSenden;
        private Button buttonAbbrechen;
    }
}
