namespace Personaleinsatzplaner.ControllsUser
{
    partial class controllTagUndFilialeAuswahlMitExplorer
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private Personaleinsatzplaner.Presentation.Controls.ExplorerForm ef = new Personaleinsatzplaner.Presentation.Controls.ExplorerForm();
        private Personaleinsatzplaner.Presentation.Controls.TimeSpanPickerForm tsf = new Personaleinsatzplaner.Presentation.Controls.TimeSpanPickerForm();
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBoxAuswahl2 = new Personaleinsatzplaner.Presentation.Controls.StammdatenAuswahlTextBox();
            this.comboBoxPlanAnsichtModus = new Personaleinsatzplaner.ComboBoxErweitertPlanAnsichtModus();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonAuswahl = new System.Windows.Forms.Button();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxTimeSpanPicker = new Personaleinsatzplaner.Presentation.Controls.DateSpanTextBox();
            this.buttonDateSpanPicker = new System.Windows.Forms.Button();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonAktualisieren = new System.Windows.Forms.Button();
            this.buttonModusBearbeitenNeu = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxAuswahl2
            // 
            this.textBoxAuswahl2.AutoCompleteCustomSource.AddRange(new string[] {
            "Ausbildung",
            "Führung",
            "Mitarbeiter",
            "Ausbildung",
            "Führung",
            "Mitarbeiter",
            "Ausbildung",
            "Führung",
            "Mitarbeiter",
            "Ausbildung",
            "Führung",
            "Mitarbeiter",
            "Ausbildung",
            "Führung",
            "Mitarbeiter",
            "Ausbildung",
            "Führung",
            "Mitarbeiter",
            "Ausbildung",
            "Führung",
            "Mitarbeiter",
            "Ausbildung",
            "Führung",
            "Mitarbeiter"});
            this.textBoxAuswahl2.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.textBoxAuswahl2.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxAuswahl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxAuswahl2.Location = new System.Drawing.Point(0, 0);
            this.textBoxAuswahl2.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxAuswahl2.Name = "textBoxAuswahl2";
            this.textBoxAuswahl2.Size = new System.Drawing.Size(688, 20);
            this.textBoxAuswahl2.TabIndex = 0;
            this.toolTip1.SetToolTip(this.textBoxAuswahl2, "Filterauswahl");
            this.textBoxAuswahl2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxAuswahl_KeyDown);
            this.textBoxAuswahl2.Validating += new System.ComponentModel.CancelEventHandler(this.validateObjectSelectionTextBox);
            // 
            // comboBoxPlanAnsichtModus
            // 
            this.comboBoxPlanAnsichtModus.DisplayMember = "Bezeichnung";
            this.comboBoxPlanAnsichtModus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxPlanAnsichtModus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPlanAnsichtModus.FormattingEnabled = true;
            this.comboBoxPlanAnsichtModus.Location = new System.Drawing.Point(0, 0);
            this.comboBoxPlanAnsichtModus.Margin = new System.Windows.Forms.Padding(0);
            this.comboBoxPlanAnsichtModus.Name = "comboBoxPlanAnsichtModus";
            this.comboBoxPlanAnsichtModus.SelectedWert = null;
            this.comboBoxPlanAnsichtModus.Size = new System.Drawing.Size(666, 21);
            this.comboBoxPlanAnsichtModus.TabIndex = 0;
            this.toolTip1.SetToolTip(this.comboBoxPlanAnsichtModus, "Ansicht auswählen");
            this.comboBoxPlanAnsichtModus.ValueMember = "Self";
            this.comboBoxPlanAnsichtModus.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxPlanAnsichtModus_KeyDown);
            this.comboBoxPlanAnsichtModus.Validating += new System.ComponentModel.CancelEventHandler(this.validateViewSelectionCombobox);
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel6, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel7, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel8, 0, 2);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(0, 16);
            this.tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 4;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(710, 70);
            this.tableLayoutPanel5.TabIndex = 3;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel6.Controls.Add(this.textBoxAuswahl2, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.buttonAuswahl, 1, 0);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel6.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(710, 22);
            this.tableLayoutPanel6.TabIndex = 0;
            // 
            // buttonAuswahl
            // 
            this.buttonAuswahl.BackgroundImage = global::Personaleinsatzplaner.Properties.Resources.Filter;
            this.buttonAuswahl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonAuswahl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonAuswahl.Location = new System.Drawing.Point(688, 0);
            this.buttonAuswahl.Margin = new System.Windows.Forms.Padding(0);
            this.buttonAuswahl.Name = "buttonAuswahl";
            this.buttonAuswahl.Size = new System.Drawing.Size(22, 22);
            this.buttonAuswahl.TabIndex = 1;
            this.toolTip1.SetToolTip(this.buttonAuswahl, "Filter auswählen");
            this.buttonAuswahl.UseVisualStyleBackColor = true;
            this.buttonAuswahl.Click += new System.EventHandler(this.buttonAuswahl_Click);
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 2;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel7.Controls.Add(this.textBoxTimeSpanPicker, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.buttonDateSpanPicker, 1, 0);
            this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel7.Location = new System.Drawing.Point(0, 22);
            this.tableLayoutPanel7.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(710, 22);
            this.tableLayoutPanel7.TabIndex = 1;
            // 
            // textBoxTimeSpanPicker
            // 
            this.textBoxTimeSpanPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxTimeSpanPicker.Location = new System.Drawing.Point(0, 0);
            this.textBoxTimeSpanPicker.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxTimeSpanPicker.Name = "textBoxTimeSpanPicker";
            this.textBoxTimeSpanPicker.Size = new System.Drawing.Size(688, 20);
            this.textBoxTimeSpanPicker.TabIndex = 0;
            this.toolTip1.SetToolTip(this.textBoxTimeSpanPicker, "Zeitraum");
            this.textBoxTimeSpanPicker.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxTimeSpanPicker_KeyDown);
            this.textBoxTimeSpanPicker.Validating += new System.ComponentModel.CancelEventHandler(this.validateDateSelectionTextBox);
            // 
            // buttonDateSpanPicker
            // 
            this.buttonDateSpanPicker.BackgroundImage = global::Personaleinsatzplaner.Properties.Resources.Kalender;
            this.buttonDateSpanPicker.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonDateSpanPicker.Location = new System.Drawing.Point(688, 0);
            this.buttonDateSpanPicker.Margin = new System.Windows.Forms.Padding(0);
            this.buttonDateSpanPicker.Name = "buttonDateSpanPicker";
            this.buttonDateSpanPicker.Size = new System.Drawing.Size(22, 22);
            this.buttonDateSpanPicker.TabIndex = 2;
            this.toolTip1.SetToolTip(this.buttonDateSpanPicker, "Zeitraum auswählen");
            this.buttonDateSpanPicker.UseVisualStyleBackColor = true;
            this.buttonDateSpanPicker.Click += new System.EventHandler(this.buttonDateSpanPicker_Click);
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.ColumnCount = 3;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel8.Controls.Add(this.buttonAktualisieren, 2, 0);
            this.tableLayoutPanel8.Controls.Add(this.comboBoxPlanAnsichtModus, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.buttonModusBearbeitenNeu, 1, 0);
            this.tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel8.Location = new System.Drawing.Point(0, 44);
            this.tableLayoutPanel8.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.Size = new System.Drawing.Size(710, 22);
            this.tableLayoutPanel8.TabIndex = 2;
            // 
            // buttonAktualisieren
            // 
            this.buttonAktualisieren.BackgroundImage = global::Personaleinsatzplaner.Properties.Resources.aktualisieren;
            this.buttonAktualisieren.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonAktualisieren.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonAktualisieren.Location = new System.Drawing.Point(688, 0);
            this.buttonAktualisieren.Margin = new System.Windows.Forms.Padding(0);
            this.buttonAktualisieren.Name = "buttonAktualisieren";
            this.buttonAktualisieren.Size = new System.Drawing.Size(22, 22);
            this.buttonAktualisieren.TabIndex = 1;
            this.toolTip1.SetToolTip(this.buttonAktualisieren, "Auswahl laden");
            this.buttonAktualisieren.UseVisualStyleBackColor = true;
            this.buttonAktualisieren.Click += new System.EventHandler(this.buttonAktualisieren_Click);
            // 
            // buttonModusBearbeitenNeu
            // 
            this.buttonModusBearbeitenNeu.BackgroundImage = global::Personaleinsatzplaner.Properties.Resources.Ansicht_Bearbeiten;
            this.buttonModusBearbeitenNeu.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonModusBearbeitenNeu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonModusBearbeitenNeu.Location = new System.Drawing.Point(666, 0);
            this.buttonModusBearbeitenNeu.Margin = new System.Windows.Forms.Padding(0);
            this.buttonModusBearbeitenNeu.Name = "buttonModusBearbeitenNeu";
            this.buttonModusBearbeitenNeu.Size = new System.Drawing.Size(22, 22);
            this.buttonModusBearbeitenNeu.TabIndex = 4;
            this.toolTip1.SetToolTip(this.buttonModusBearbeitenNeu, "Ansicht bearbeiten");
            this.buttonModusBearbeitenNeu.UseVisualStyleBackColor = true;
            this.buttonModusBearbeitenNeu.Click += new System.EventHandler(this.buttonModusBearbeitenNeu_Click);
            // 
            // controllTagUndFilialeAuswahlMitExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel5);
            this.Name = "controllTagUndFilialeAuswahlMitExplorer";
            this.Size = new System.Drawing.Size(710, 86);
            this.Ueberschrift = "Gehe zu";
            this.Controls.SetChildIndex(this.tableLayoutPanel5, 0);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.tableLayoutPanel8.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonAktualisieren;
        private System.Windows.Forms.Button buttonAuswahl;
        private System.Windows.Forms.Button buttonModusBearbeitenNeu;
        private ComboBoxErweitertPlanAnsichtModus comboBoxPlanAnsichtModus;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private Personaleinsatzplaner.Presentation.Controls.StammdatenAuswahlTextBox textBoxAuswahl2;
        private Presentation.Controls.DateSpanTextBox textBoxTimeSpanPicker;
        private System.Windows.Forms.Button buttonDateSpanPicker;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
