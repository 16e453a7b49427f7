namespace Personaleinsatzplaner
{
	partial class ControllStammdatenTree
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.treeView1 = new Tools.Controls.TriStateCheckBoxesTreeView();
			this.checkBoxShowInAktive = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.buttonEinAusKlappen = new System.Windows.Forms.Button();
			this.buttonSuche = new System.Windows.Forms.Button();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.AutoCheckChilds = true;
			this.treeView1.AutoCheckParents = true;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.Location = new System.Drawing.Point(0, 16);
			this.treeView1.Name = "treeView1";
			this.treeView1.ShowNodeToolTips = true;
			this.treeView1.Size = new System.Drawing.Size(945, 28);
			this.treeView1.TabIndex = 0;
			this.treeView1.UseTriStateCheckBoxes = false;
			this.treeView1.AfterTriStateCheck += new Tools.Controls.TriStateCheckBoxesTreeView.AfterTriStateCheckEventHandler(this.treeView1_AfterTriStateCheck);
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			this.treeView1.DoubleClick += new System.EventHandler(this.treeView1_DoubleClick);
			this.treeView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView1_KeyDown);
			this.treeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseClick);
			// 
			// checkBoxShowInAktive
			// 
			this.checkBoxShowInAktive.AutoSize = true;
			this.checkBoxShowInAktive.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkBoxShowInAktive.Location = new System.Drawing.Point(0, 0);
			this.checkBoxShowInAktive.Margin = new System.Windows.Forms.Padding(0);
			this.checkBoxShowInAktive.Name = "checkBoxShowInAktive";
			this.checkBoxShowInAktive.Size = new System.Drawing.Size(65, 22);
			this.checkBoxShowInAktive.TabIndex = 2;
			this.checkBoxShowInAktive.Text = "Inaktive";
			this.checkBoxShowInAktive.UseVisualStyleBackColor = true;
			this.checkBoxShowInAktive.CheckedChanged += new System.EventHandler(this.checkBoxShowAktive_CheckedChanged);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.tableLayoutPanel1.Controls.Add(this.checkBoxShowInAktive, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.buttonEinAusKlappen, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.buttonSuche, 2, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 44);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(945, 22);
			this.tableLayoutPanel1.TabIndex = 3;
			// 
			// buttonEinAusKlappen
			// 
			this.buttonEinAusKlappen.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonEinAusKlappen.Location = new System.Drawing.Point(65, 0);
			this.buttonEinAusKlappen.Margin = new System.Windows.Forms.Padding(0);
			this.buttonEinAusKlappen.Name = "buttonEinAusKlappen";
			this.buttonEinAusKlappen.Size = new System.Drawing.Size(853, 22);
			this.buttonEinAusKlappen.TabIndex = 3;
			this.buttonEinAusKlappen.Text = "Aufklappen";
			this.buttonEinAusKlappen.UseVisualStyleBackColor = true;
			this.buttonEinAusKlappen.Click += new System.EventHandler(this.buttonEinAusKlappen_Click);
			// 
			// buttonSuche
			// 
			this.buttonSuche.BackgroundImage = global::Personaleinsatzplaner.Properties.Resources.verbindung_suchen;
			this.buttonSuche.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.buttonSuche.Location = new System.Drawing.Point(918, 0);
			this.buttonSuche.Margin = new System.Windows.Forms.Padding(0);
			this.buttonSuche.Name = "buttonSuche";
			this.buttonSuche.Size = new System.Drawing.Size(27, 22);
			this.buttonSuche.TabIndex = 4;
			this.buttonSuche.UseVisualStyleBackColor = true;
			this.buttonSuche.Click += new System.EventHandler(this.buttonSuche_Click);
			// 
			// ControllStammdatenTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ControllStammdatenTree";
			this.Ueberschrift = "Explorer";
			this.Load += new System.EventHandler(this.ControllStammdatenTree_Load);
			this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
			this.Controls.SetChildIndex(this.treeView1, 0);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button buttonEinAusKlappen;
		private System.Windows.Forms.CheckBox checkBoxShowInAktive;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Button buttonSuche;
	}
}
