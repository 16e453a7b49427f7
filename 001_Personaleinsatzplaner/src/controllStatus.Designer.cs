namespace Personaleinsatzplaner
{
    partial class controllStatus
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeViewEinteilung = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeViewEinteilung
            // 
            this.treeViewEinteilung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewEinteilung.FullRowSelect = true;
            this.treeViewEinteilung.ItemHeight = 22;
            this.treeViewEinteilung.Location = new System.Drawing.Point(0, 16);
            this.treeViewEinteilung.Name = "treeViewEinteilung";
            this.treeViewEinteilung.ShowNodeToolTips = true;
            this.treeViewEinteilung.Size = new System.Drawing.Size(150, 68);
            this.treeViewEinteilung.TabIndex = 1;
            this.treeViewEinteilung.DoubleClick += new System.EventHandler(this.treeViewEinteilung_DoubleClick);
            // 
            // controllStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeViewEinteilung);
            this.Name = "controllStatus";
            this.Size = new System.Drawing.Size(150, 84);
            this.Ueberschrift = "Status";
            this.Load += new System.EventHandler(this.controllStatus_Load);
            this.Controls.SetChildIndex(this.treeViewEinteilung, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public System.Windows.Forms.TreeView treeViewEinteilung;
    }
}
