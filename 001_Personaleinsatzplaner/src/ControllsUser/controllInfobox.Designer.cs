namespace Personaleinsatzplaner.ControllsUser
{
    partial class controllInfobox
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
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
            this.labelMitarbeiterinfo = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelMitarbeiterinfo
            // 
            this.labelMitarbeiterinfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.labelMitarbeiterinfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelMitarbeiterinfo.Location = new System.Drawing.Point(0, 16);
            this.labelMitarbeiterinfo.Multiline = true;
            this.labelMitarbeiterinfo.Name = "labelMitarbeiterinfo";
            this.labelMitarbeiterinfo.ReadOnly = true;
            this.labelMitarbeiterinfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.labelMitarbeiterinfo.Size = new System.Drawing.Size(945, 50);
            this.labelMitarbeiterinfo.TabIndex = 2;
            this.labelMitarbeiterinfo.Text = "Info";
            this.labelMitarbeiterinfo.ClientSizeChanged += new System.EventHandler(this.tb_Changed);
            this.labelMitarbeiterinfo.TextChanged += new System.EventHandler(this.tb_Changed);
            // 
            // controllInfobox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelMitarbeiterinfo);
            this.Name = "controllInfobox";
            this.Ueberschrift = "Infobox";
            this.Controls.SetChildIndex(this.labelMitarbeiterinfo, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox labelMitarbeiterinfo;
    }
}
