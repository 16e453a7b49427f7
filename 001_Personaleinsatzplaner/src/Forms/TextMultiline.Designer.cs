namespace Personaleinsatzplaner.Forms
{
    partial class TextMultiline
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.textBoxText = new System.Windows.Forms.TextBox();
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonSchliessen = new System.Windows.Forms.Button();
            this.buttonSpeichern = new System.Windows.Forms.Button();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxText
            // 
            this.textBoxText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxText.Font = new System.Drawing.Font("Consolas", 9F);
            this.textBoxText.Location = new System.Drawing.Point(0, 25);
            this.textBoxText.MaxLength = 0;
            this.textBoxText.Multiline = true;
            this.textBoxText.Name = "textBoxText";
            this.textBoxText.ReadOnly = true;
            this.textBoxText.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxText.Size = new System.Drawing.Size(584, 301);
            this.textBoxText.TabIndex = 0;
            this.textBoxText.WordWrap = false;
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.buttonSchliessen);
            this.panelButtons.Controls.Add(this.buttonSpeichern);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.panelButtons.Location = new System.Drawing.Point(0, 326);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(584, 35);
            this.panelButtons.TabIndex = 1;
            // 
            // buttonSchliessen
            // 
            this.buttonSchliessen.Image = global::Personaleinsatzplaner.Properties.Resources.abbrechen;
            this.buttonSchliessen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSchliessen.Name = "buttonSchliessen";
            this.buttonSchliessen.Size = new System.Drawing.Size(110, 29);
            this.buttonSchliessen.TabIndex = 1;
            this.buttonSchliessen.Text = "Schließen";
            this.buttonSchliessen.UseVisualStyleBackColor = true;
            this.buttonSchliessen.Click += new System.EventHandler(this.buttonSchliessen_Click);
            // 
            // buttonSpeichern
            // 
            this.buttonSpeichern.Image = global::Personaleinsatzplaner.Properties.Resources.save;
            this.buttonSpeichern.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSpeichern.Name = "buttonSpeichern";
            this.buttonSpeichern.Size = new System.Drawing.Size(140, 29);
            this.buttonSpeichern.TabIndex = 2;
            this.buttonSpeichern.Text = "Speichern unter...";
            this.buttonSpeichern.UseVisualStyleBackColor = true;
            this.buttonSpeichern.Click += new System.EventHandler(this.buttonSpeichern_Click);
            // 
            // TextMultiline
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this.textBoxText);
            this.Controls.Add(this.panelButtons);
            this.Name = "TextMultiline";
            this.Text = "Text";
            this.Controls.SetChildIndex(this.panelButtons, 0);
            this.Controls.SetChildIndex(this.textBoxText, 0);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox textBoxText;
        private System.Windows.Forms.FlowLayoutPanel panelButtons;
        private System.Windows.Forms.Button buttonSchliessen;
        private System.Windows.Forms.Button buttonSpeichern;
    }
}
