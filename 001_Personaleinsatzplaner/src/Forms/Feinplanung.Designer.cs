namespace Personaleinsatzplaner.Forms
{
    partial class Feinplanung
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
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.labelArt = new System.Windows.Forms.Label();
            this.comboBoxArt = new System.Windows.Forms.ComboBox();
            this.labelFiliale = new System.Windows.Forms.Label();
            this.comboBoxFiliale = new System.Windows.Forms.ComboBox();
            this.labelJahr = new System.Windows.Forms.Label();
            this.numericUpDownJahr = new System.Windows.Forms.NumericUpDown();
            this.labelVergleichsjahre = new System.Windows.Forms.Label();
            this.numericUpDownVergleichsjahre = new System.Windows.Forms.NumericUpDown();
            this.checkBoxOhneCorona = new System.Windows.Forms.CheckBox();
            this.buttonLaden = new System.Windows.Forms.Button();
            this.labelModus = new System.Windows.Forms.Label();
            this.comboBoxModus = new System.Windows.Forms.ComboBox();
            this.labelVerteilung = new System.Windows.Forms.Label();
            this.comboBoxVerteilung = new System.Windows.Forms.ComboBox();
            this.buttonAbleiten = new System.Windows.Forms.Button();
            this.buttonStundenAusUmsatz = new System.Windows.Forms.Button();
            this.buttonRunden = new System.Windows.Forms.Button();
            this.buttonZuruecksetzen = new System.Windows.Forms.Button();
            this.buttonSpeichern = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridViewMonate = new System.Windows.Forms.DataGridView();
            this.dataGridViewTage = new System.Windows.Forms.DataGridView();
            this.flowLayoutPanel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMonate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTage)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.labelArt,
            this.comboBoxArt,
            this.labelFiliale,
            this.comboBoxFiliale,
            this.labelJahr,
            this.numericUpDownJahr,
            this.labelVergleichsjahre,
            this.numericUpDownVergleichsjahre,
            this.checkBoxOhneCorona,
            this.buttonLaden,
            this.labelModus,
            this.comboBoxModus,
            this.labelVerteilung,
            this.comboBoxVerteilung,
            this.buttonAbleiten,
            this.buttonStundenAusUmsatz,
            this.buttonRunden,
            this.buttonZuruecksetzen,
            this.buttonSpeichern,
            this.labelStatus});
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 25);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(984, 62);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // labelArt
            // 
            this.labelArt.Name = "labelArt";
            this.labelArt.AutoSize = true;
            this.labelArt.Margin = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.labelArt.Text = "Planung";
            // 
            // comboBoxArt
            // 
            this.comboBoxArt.Name = "comboBoxArt";
            this.comboBoxArt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxArt.Width = 80;
            // 
            // labelFiliale
            // 
            this.labelFiliale.Name = "labelFiliale";
            this.labelFiliale.AutoSize = true;
            this.labelFiliale.Margin = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.labelFiliale.Text = "Filiale";
            // 
            // comboBoxFiliale
            // 
            this.comboBoxFiliale.Name = "comboBoxFiliale";
            this.comboBoxFiliale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFiliale.Width = 150;
            // 
            // labelJahr
            // 
            this.labelJahr.Name = "labelJahr";
            this.labelJahr.AutoSize = true;
            this.labelJahr.Margin = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.labelJahr.Text = "Jahr";
            // 
            // numericUpDownJahr
            // 
            this.numericUpDownJahr.Name = "numericUpDownJahr";
            this.numericUpDownJahr.Maximum = new decimal(new int[] { 2100, 0, 0, 0 });
            this.numericUpDownJahr.Minimum = new decimal(new int[] { 2000, 0, 0, 0 });
            this.numericUpDownJahr.Value = new decimal(new int[] { 2000, 0, 0, 0 });
            this.numericUpDownJahr.Width = 60;
            // 
            // labelVergleichsjahre
            // 
            this.labelVergleichsjahre.Name = "labelVergleichsjahre";
            this.labelVergleichsjahre.AutoSize = true;
            this.labelVergleichsjahre.Margin = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.labelVergleichsjahre.Text = "Vergleichsjahre";
            // 
            // numericUpDownVergleichsjahre
            // 
            this.numericUpDownVergleichsjahre.Name = "numericUpDownVergleichsjahre";
            this.numericUpDownVergleichsjahre.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDownVergleichsjahre.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownVergleichsjahre.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.numericUpDownVergleichsjahre.Width = 40;
            // 
            // checkBoxOhneCorona
            // 
            this.checkBoxOhneCorona.Name = "checkBoxOhneCorona";
            this.checkBoxOhneCorona.Text = "2020-2022 auslassen";
            this.checkBoxOhneCorona.AutoSize = true;
            this.checkBoxOhneCorona.Checked = true;
            // 
            // buttonLaden
            // 
            this.buttonLaden.Name = "buttonLaden";
            this.buttonLaden.Text = "Laden";
            this.buttonLaden.Height = 25;
            this.buttonLaden.UseVisualStyleBackColor = true;
            this.buttonLaden.Image = global::Personaleinsatzplaner.Properties.Resources.aktualisieren;
            this.buttonLaden.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonLaden.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonLaden.Width = 80;
            this.buttonLaden.Click += new System.EventHandler(this.buttonLaden_Click);
            // 
            // labelModus
            // 
            this.labelModus.Name = "labelModus";
            this.labelModus.AutoSize = true;
            this.labelModus.Margin = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.labelModus.Text = "Vergleich nach";
            // 
            // comboBoxModus
            // 
            this.comboBoxModus.Name = "comboBoxModus";
            this.comboBoxModus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModus.Width = 140;
            this.comboBoxModus.SelectedIndexChanged += new System.EventHandler(this.comboBoxModus_SelectedIndexChanged);
            // 
            // labelVerteilung
            // 
            this.labelVerteilung.Name = "labelVerteilung";
            this.labelVerteilung.AutoSize = true;
            this.labelVerteilung.Margin = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.labelVerteilung.Text = "Ausgleich über";
            // 
            // comboBoxVerteilung
            // 
            this.comboBoxVerteilung.Name = "comboBoxVerteilung";
            this.comboBoxVerteilung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVerteilung.Width = 110;
            // 
            // buttonAbleiten
            // 
            this.buttonAbleiten.Name = "buttonAbleiten";
            this.buttonAbleiten.Text = "Aus Vergleich ableiten";
            this.buttonAbleiten.Height = 25;
            this.buttonAbleiten.UseVisualStyleBackColor = true;
            this.buttonAbleiten.AutoSize = true;
            this.buttonAbleiten.Click += new System.EventHandler(this.buttonAbleiten_Click);
            // 
            // buttonStundenAusUmsatz
            // 
            this.buttonStundenAusUmsatz.Name = "buttonStundenAusUmsatz";
            this.buttonStundenAusUmsatz.Text = "Stunden aus Planumsatz";
            this.buttonStundenAusUmsatz.Height = 25;
            this.buttonStundenAusUmsatz.UseVisualStyleBackColor = true;
            this.buttonStundenAusUmsatz.AutoSize = true;
            this.buttonStundenAusUmsatz.Visible = false;
            this.buttonStundenAusUmsatz.Click += new System.EventHandler(this.buttonStundenAusUmsatz_Click);
            // 
            // buttonRunden
            // 
            this.buttonRunden.Name = "buttonRunden";
            this.buttonRunden.Text = "Runden";
            this.buttonRunden.Height = 25;
            this.buttonRunden.UseVisualStyleBackColor = true;
            this.buttonRunden.AutoSize = true;
            this.buttonRunden.Click += new System.EventHandler(this.buttonRunden_Click);
            // 
            // buttonZuruecksetzen
            // 
            this.buttonZuruecksetzen.Name = "buttonZuruecksetzen";
            this.buttonZuruecksetzen.Text = "Zurücksetzen";
            this.buttonZuruecksetzen.Height = 25;
            this.buttonZuruecksetzen.UseVisualStyleBackColor = true;
            this.buttonZuruecksetzen.Image = global::Personaleinsatzplaner.Properties.Resources.zuruecksetzen;
            this.buttonZuruecksetzen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonZuruecksetzen.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonZuruecksetzen.AutoSize = true;
            this.buttonZuruecksetzen.Click += new System.EventHandler(this.buttonZuruecksetzen_Click);
            // 
            // buttonSpeichern
            // 
            this.buttonSpeichern.Name = "buttonSpeichern";
            this.buttonSpeichern.Text = "Speichern";
            this.buttonSpeichern.Height = 25;
            this.buttonSpeichern.UseVisualStyleBackColor = true;
            this.buttonSpeichern.Image = global::Personaleinsatzplaner.Properties.Resources.save;
            this.buttonSpeichern.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSpeichern.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSpeichern.AutoSize = true;
            this.buttonSpeichern.Click += new System.EventHandler(this.buttonSpeichern_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.AutoSize = true;
            this.labelStatus.Margin = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.labelStatus.Text = "";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 87);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.dataGridViewMonate);
            this.splitContainer1.Panel2.Controls.Add(this.dataGridViewTage);
            this.splitContainer1.Size = new System.Drawing.Size(984, 474);
            this.splitContainer1.SplitterDistance = 420;
            this.splitContainer1.TabIndex = 1;
            // 
            // dataGridViewMonate
            // 
            this.dataGridViewMonate.AllowUserToAddRows = false;
            this.dataGridViewMonate.AllowUserToDeleteRows = false;
            this.dataGridViewMonate.AllowUserToResizeRows = false;
            this.dataGridViewMonate.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMonate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewMonate.Name = "dataGridViewMonate";
            this.dataGridViewMonate.RowHeadersVisible = false;
            this.dataGridViewMonate.RowTemplate.Height = 20;
            this.dataGridViewMonate.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewMonate.TabIndex = 0;
            this.dataGridViewMonate.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
            // 
            // dataGridViewTage
            // 
            this.dataGridViewTage.AllowUserToAddRows = false;
            this.dataGridViewTage.AllowUserToDeleteRows = false;
            this.dataGridViewTage.AllowUserToResizeRows = false;
            this.dataGridViewTage.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewTage.Name = "dataGridViewTage";
            this.dataGridViewTage.RowHeadersVisible = false;
            this.dataGridViewTage.RowTemplate.Height = 20;
            this.dataGridViewTage.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewTage.TabIndex = 0;
            this.dataGridViewTage.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
            // 
            // Feinplanung
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "Feinplanung";
            this.Text = "Jahresplanung";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Feinplanung_FormClosing);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMonate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label labelArt;
        private System.Windows.Forms.ComboBox comboBoxArt;
        private System.Windows.Forms.Label labelFiliale;
        private System.Windows.Forms.ComboBox comboBoxFiliale;
        private System.Windows.Forms.Label labelJahr;
        private System.Windows.Forms.NumericUpDown numericUpDownJahr;
        private System.Windows.Forms.Label labelVergleichsjahre;
        private System.Windows.Forms.NumericUpDown numericUpDownVergleichsjahre;
        private System.Windows.Forms.CheckBox checkBoxOhneCorona;
        private System.Windows.Forms.Button buttonLaden;
        private System.Windows.Forms.Label labelModus;
        private System.Windows.Forms.ComboBox comboBoxModus;
        private System.Windows.Forms.Label labelVerteilung;
        private System.Windows.Forms.ComboBox comboBoxVerteilung;
        private System.Windows.Forms.Button buttonAbleiten;
        private System.Windows.Forms.Button buttonStundenAusUmsatz;
        private System.Windows.Forms.Button buttonRunden;
        private System.Windows.Forms.Button buttonZuruecksetzen;
        private System.Windows.Forms.Button buttonSpeichern;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView dataGridViewMonate;
        private System.Windows.Forms.DataGridView dataGridViewTage;
    }
}
