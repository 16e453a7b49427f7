namespace Personaleinsatzplaner.Forms
{
    partial class PropGridDatenklasse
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
            this.propertyGrid1 = new Tools.Controls.ExtendedPropertyGrid();
            this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
            this.buttonSpeichern = new System.Windows.Forms.Button();
            this.buttonAbbrechen = new System.Windows.Forms.Button();
            this.tableLayoutPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 25);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(434, 470);
            this.propertyGrid1.TabIndex = 0;
            // 
            // tableLayoutPanelButtons
            // 
            this.tableLayoutPanelButtons.ColumnCount = 2;
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelButtons.Controls.Add(this.buttonSpeichern, 0, 0);
            this.tableLayoutPanelButtons.Controls.Add(this.buttonAbbrechen, 1, 0);
            this.tableLayoutPanelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanelButtons.Location = new System.Drawing.Point(0, 495);
            this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
            this.tableLayoutPanelButtons.RowCount = 1;
            this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelButtons.Size = new System.Drawing.Size(434, 34);
            this.tableLayoutPanelButtons.TabIndex = 1;
            // 
            // buttonSpeichern
            // 
            this.buttonSpeichern.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonSpeichern.Image = global::Personaleinsatzplaner.Properties.Resources.save;
            this.buttonSpeichern.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSpeichern.Name = "buttonSpeichern";
            this.buttonSpeichern.TabIndex = 0;
            this.buttonSpeichern.Text = "Speichern";
            this.buttonSpeichern.UseVisualStyleBackColor = true;
            this.buttonSpeichern.Click += new System.EventHandler(this.buttonSpeichern_Click);
            // 
            // buttonAbbrechen
            // 
            this.buttonAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonAbbrechen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonAbbrechen.Image = global::Personaleinsatzplaner.Properties.Resources.abbrechen;
            this.buttonAbbrechen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAbbrechen.Name = "buttonAbbrechen";
            this.buttonAbbrechen.TabIndex = 1;
            this.buttonAbbrechen.Text = "Abbrechen";
            this.buttonAbbrechen.UseVisualStyleBackColor = true;
            this.buttonAbbrechen.Click += new System.EventHandler(this.buttonAbbrechen_Click);
            // 
            // PropGridDatenklasse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonAbbrechen;
            this.ClientSize = new System.Drawing.Size(434, 529);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.tableLayoutPanelButtons);
            this.MinimizeBox = false;
            this.Name = "PropGridDatenklasse";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Eintrag bearbeiten";
            this.Controls.SetChildIndex(this.tableLayoutPanelButtons, 0);
            this.Controls.SetChildIndex(this.propertyGrid1, 0);
            this.tableLayoutPanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected Tools.Controls.ExtendedPropertyGrid propertyGrid1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelButtons;
        protected System.Windows.Forms.Button buttonSpeichern;
        private System.Windows.Forms.Button buttonAbbrechen;
    }
}
