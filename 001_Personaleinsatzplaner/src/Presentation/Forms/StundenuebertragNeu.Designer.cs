namespace Personaleinsatzplaner.Presentation.Forms
{
    partial class StundenuebertragNeu
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                GridNeuZeichnenTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.buttonAktualisieren = new System.Windows.Forms.Button();
            this.buttonPlausiblitaet = new System.Windows.Forms.Button();
            this.buttonEinspielen = new System.Windows.Forms.Button();
            this.tableLayoutPanel45 = new System.Windows.Forms.TableLayoutPanel();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanelMaInfo = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBoxMitarbeiter = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxKorrektur = new System.Windows.Forms.TextBox();
            this.buttonSaveKorrektur = new System.Windows.Forms.Button();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.labelKorrekturBerechnung = new System.Windows.Forms.Label();
            this.buttonUeberstundenzuschlagInfo = new System.Windows.Forms.Button();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxUrlaubKorr = new System.Windows.Forms.TextBox();
            this.buttonSaveUrlKorr = new System.Windows.Forms.Button();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.labelUrlKorrBerechnung = new System.Windows.Forms.Label();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxAnmerkung = new System.Windows.Forms.TextBox();
            this.buttonSaveAnmerkung = new System.Windows.Forms.Button();
            this.buttonShowLog = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.dateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.druckvorschauToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAllgemeinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zuruecksetzenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controllStammdatenTree1 = new Personaleinsatzplaner.ControllStammdatenTree();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ColumnFiliale = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDatum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnMitarbeiter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWochenStunden = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPMZuletzt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPMAngerechnet = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPMVerrechnet = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPMKorrektur = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPMNeu = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubZuletzt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlZuletztTage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubZuletztInTage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubVerbraucht = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlKonsumTage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubVerbrauchtInTage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubKorrektur = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlKorrekturTage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubKorrekturInTage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubNeu = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlNeuTage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubNeuInTage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubNeuWochen = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUrlaubBis = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSortierspalte = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel45);
            this.splitContainer1.Size = new System.Drawing.Size(1184, 561);
            this.splitContainer1.SplitterDistance = 260;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.controllStammdatenTree1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonAktualisieren, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.buttonPlausiblitaet, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.buttonEinspielen, 0, 4);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.dateTimePicker1, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Text = "Stichtag";
            this.label1.Name = "label1";
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker1.TabIndex = 0;
            this.dateTimePicker1.Name = "dateTimePicker1";
            // 
            // controllStammdatenTree1
            // 
            this.controllStammdatenTree1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.controllStammdatenTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controllStammdatenTree1.Margin = new System.Windows.Forms.Padding(0);
            this.controllStammdatenTree1.Minimiert = false;
            this.controllStammdatenTree1.ShowCheckBoxes = true;
            this.controllStammdatenTree1.ShowFilialen = true;
            this.controllStammdatenTree1.ShowAbteilungen = true;
            this.controllStammdatenTree1.ShowMitarbeiter = true;
            this.controllStammdatenTree1.ShowDatums = true;
            this.controllStammdatenTree1.ShowNurAktive = true;
            this.controllStammdatenTree1.ShowKontextmenue = false;
            this.controllStammdatenTree1.Ueberschrift = "Mitarbeiter";
            this.controllStammdatenTree1.TabIndex = 1;
            this.controllStammdatenTree1.Name = "controllStammdatenTree1";
            // 
            // buttonAktualisieren
            // 
            this.buttonAktualisieren.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonAktualisieren.Image = global::Personaleinsatzplaner.Properties.Resources.aktualisieren;
            this.buttonAktualisieren.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAktualisieren.Text = "Laden";
            this.buttonAktualisieren.UseVisualStyleBackColor = true;
            this.buttonAktualisieren.Click += new System.EventHandler(this.buttonAktualisieren_Click);
            this.buttonAktualisieren.Name = "buttonAktualisieren";
            // 
            // buttonPlausiblitaet
            // 
            this.buttonPlausiblitaet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonPlausiblitaet.Image = global::Personaleinsatzplaner.Properties.Resources.question_symbol;
            this.buttonPlausiblitaet.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonPlausiblitaet.Text = "Plausibilitätsprüfung";
            this.buttonPlausiblitaet.UseVisualStyleBackColor = true;
            this.buttonPlausiblitaet.Click += new System.EventHandler(this.buttonPlausiblitaet_Click);
            this.buttonPlausiblitaet.Name = "buttonPlausiblitaet";
            // 
            // buttonEinspielen
            // 
            this.buttonEinspielen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonEinspielen.Image = global::Personaleinsatzplaner.Properties.Resources.save;
            this.buttonEinspielen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonEinspielen.Text = "Einspielen";
            this.buttonEinspielen.UseVisualStyleBackColor = true;
            this.buttonEinspielen.Click += new System.EventHandler(this.buttonEinspielen_Click);
            this.buttonEinspielen.Enabled = false;
            this.buttonEinspielen.Name = "buttonEinspielen";
            // 
            // tableLayoutPanel45
            // 
            this.tableLayoutPanel45.ColumnCount = 1;
            this.tableLayoutPanel45.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel45.Controls.Add(this.dataGridView1, 0, 0);
            this.tableLayoutPanel45.Controls.Add(this.tableLayoutPanelMaInfo, 0, 1);
            this.tableLayoutPanel45.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel45.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel45.Name = "tableLayoutPanel45";
            this.tableLayoutPanel45.RowCount = 2;
            this.tableLayoutPanel45.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel45.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            // 
            // tableLayoutPanelMaInfo
            // 
            this.tableLayoutPanelMaInfo.ColumnCount = 4;
            this.tableLayoutPanelMaInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tableLayoutPanelMaInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanelMaInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanelMaInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanelMaInfo.Controls.Add(this.pictureBoxMitarbeiter, 0, 0);
            this.tableLayoutPanelMaInfo.Controls.Add(this.tableLayoutPanel4, 1, 0);
            this.tableLayoutPanelMaInfo.Controls.Add(this.tableLayoutPanel5, 2, 0);
            this.tableLayoutPanelMaInfo.Controls.Add(this.tableLayoutPanel7, 3, 0);
            this.tableLayoutPanelMaInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelMaInfo.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelMaInfo.Name = "tableLayoutPanelMaInfo";
            this.tableLayoutPanelMaInfo.RowCount = 1;
            this.tableLayoutPanelMaInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // pictureBoxMitarbeiter
            // 
            this.pictureBoxMitarbeiter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxMitarbeiter.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxMitarbeiter.TabStop = false;
            this.pictureBoxMitarbeiter.Name = "pictureBoxMitarbeiter";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel6, 0, 2);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 3;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Text = "Stundenkorrektur";
            this.label2.Name = "label2";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel3.Controls.Add(this.textBoxKorrektur, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.buttonSaveKorrektur, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // textBoxKorrektur
            // 
            this.textBoxKorrektur.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxKorrektur.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxKorrektur.TextChanged += new System.EventHandler(this.textBoxKorrektur_TextChanged);
            this.textBoxKorrektur.Name = "textBoxKorrektur";
            // 
            // buttonSaveKorrektur
            // 
            this.buttonSaveKorrektur.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonSaveKorrektur.Text = "Speichern";
            this.buttonSaveKorrektur.UseVisualStyleBackColor = true;
            this.buttonSaveKorrektur.Visible = false;
            this.buttonSaveKorrektur.Click += new System.EventHandler(this.buttonSaveKorrektur_Click);
            this.buttonSaveKorrektur.Name = "buttonSaveKorrektur";
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel6.Controls.Add(this.labelKorrekturBerechnung, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.buttonUeberstundenzuschlagInfo, 1, 0);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // labelKorrekturBerechnung
            // 
            this.labelKorrekturBerechnung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelKorrekturBerechnung.Name = "labelKorrekturBerechnung";
            // 
            // buttonUeberstundenzuschlagInfo
            // 
            this.buttonUeberstundenzuschlagInfo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonUeberstundenzuschlagInfo.Size = new System.Drawing.Size(26, 26);
            this.buttonUeberstundenzuschlagInfo.Image = global::Personaleinsatzplaner.Properties.Resources.question_symbol;
            this.buttonUeberstundenzuschlagInfo.UseVisualStyleBackColor = true;
            this.buttonUeberstundenzuschlagInfo.Visible = false;
            this.buttonUeberstundenzuschlagInfo.Click += new System.EventHandler(this.buttonUeberstundenzuschlagInfo_Click);
            this.buttonUeberstundenzuschlagInfo.Name = "buttonUeberstundenzuschlagInfo";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel9, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel8, 0, 2);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 3;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Text = "Urlaubskorrektur";
            this.label3.Name = "label3";
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 2;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel9.Controls.Add(this.textBoxUrlaubKorr, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.buttonSaveUrlKorr, 1, 0);
            this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel9.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 1;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // textBoxUrlaubKorr
            // 
            this.textBoxUrlaubKorr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxUrlaubKorr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxUrlaubKorr.TextChanged += new System.EventHandler(this.textBoxUrlaubKorr_TextChanged);
            this.textBoxUrlaubKorr.Name = "textBoxUrlaubKorr";
            // 
            // buttonSaveUrlKorr
            // 
            this.buttonSaveUrlKorr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonSaveUrlKorr.Text = "Speichern";
            this.buttonSaveUrlKorr.UseVisualStyleBackColor = true;
            this.buttonSaveUrlKorr.Visible = false;
            this.buttonSaveUrlKorr.Click += new System.EventHandler(this.buttonSaveUrlKorr_Click);
            this.buttonSaveUrlKorr.Name = "buttonSaveUrlKorr";
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.ColumnCount = 1;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.Controls.Add(this.labelUrlKorrBerechnung, 0, 0);
            this.tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel8.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // labelUrlKorrBerechnung
            // 
            this.labelUrlKorrBerechnung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelUrlKorrBerechnung.Name = "labelUrlKorrBerechnung";
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 2;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel7.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.textBoxAnmerkung, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.buttonSaveAnmerkung, 1, 1);
            this.tableLayoutPanel7.Controls.Add(this.buttonShowLog, 0, 2);
            this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel7.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 3;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Text = "Anmerkung";
            this.label4.Name = "label4";
            // 
            // textBoxAnmerkung
            // 
            this.textBoxAnmerkung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxAnmerkung.Multiline = true;
            this.textBoxAnmerkung.TextChanged += new System.EventHandler(this.textBoxAnmerkung_TextChanged);
            this.textBoxAnmerkung.Name = "textBoxAnmerkung";
            // 
            // buttonSaveAnmerkung
            // 
            this.buttonSaveAnmerkung.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonSaveAnmerkung.Text = "Speichern";
            this.buttonSaveAnmerkung.UseVisualStyleBackColor = true;
            this.buttonSaveAnmerkung.Visible = false;
            this.buttonSaveAnmerkung.Click += new System.EventHandler(this.buttonSaveAnmerkung_Click);
            this.buttonSaveAnmerkung.Name = "buttonSaveAnmerkung";
            // 
            // buttonShowLog
            // 
            this.buttonShowLog.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonShowLog.Size = new System.Drawing.Size(160, 26);
            this.buttonShowLog.Text = "Berechnung anzeigen";
            this.buttonShowLog.UseVisualStyleBackColor = true;
            this.buttonShowLog.Visible = false;
            this.buttonShowLog.Click += new System.EventHandler(this.buttonShowLog_Click);
            this.buttonShowLog.Name = "buttonShowLog";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnFiliale,
            this.ColumnDatum,
            this.ColumnID,
            this.ColumnMitarbeiter,
            this.ColumnWochenStunden,
            this.ColumnPMZuletzt,
            this.ColumnPMAngerechnet,
            this.ColumnPMVerrechnet,
            this.ColumnPMKorrektur,
            this.ColumnPMNeu,
            this.ColumnUrlaubZuletzt,
            this.ColumnUrlZuletztTage,
            this.ColumnUrlaubZuletztInTage,
            this.ColumnUrlaubVerbraucht,
            this.ColumnUrlKonsumTage,
            this.ColumnUrlaubVerbrauchtInTage,
            this.ColumnUrlaubKorrektur,
            this.ColumnUrlKorrekturTage,
            this.ColumnUrlaubKorrekturInTage,
            this.ColumnUrlaubNeu,
            this.ColumnUrlNeuTage,
            this.ColumnUrlaubNeuInTage,
            this.ColumnUrlaubNeuWochen,
            this.ColumnUrlaubBis,
            this.ColumnSortierspalte});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 20;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.CurrentCellChanged += new System.EventHandler(this.dataGridView1_CurrentCellChanged);
            this.dataGridView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseClick);
            this.dataGridView1.Name = "dataGridView1";
            // 
            // ColumnFiliale
            // 
            this.ColumnFiliale.HeaderText = "Fil.";
            this.ColumnFiliale.Name = "ColumnFiliale";
            this.ColumnFiliale.ReadOnly = true;
            this.ColumnFiliale.Width = 45;
            // 
            // ColumnDatum
            // 
            this.ColumnDatum.DefaultCellStyle.Format = "d";
            this.ColumnDatum.HeaderText = "Letzter Übertrag";
            this.ColumnDatum.Name = "ColumnDatum";
            this.ColumnDatum.ReadOnly = true;
            this.ColumnDatum.Width = 75;
            // 
            // ColumnID
            // 
            this.ColumnID.HeaderText = "ID";
            this.ColumnID.Name = "ColumnID";
            this.ColumnID.ReadOnly = true;
            this.ColumnID.Width = 40;
            // 
            // ColumnMitarbeiter
            // 
            this.ColumnMitarbeiter.HeaderText = "Mitarbeiter";
            this.ColumnMitarbeiter.Name = "ColumnMitarbeiter";
            this.ColumnMitarbeiter.ReadOnly = true;
            this.ColumnMitarbeiter.Frozen = true;
            this.ColumnMitarbeiter.Width = 160;
            // 
            // ColumnWochenStunden
            // 
            this.ColumnWochenStunden.DefaultCellStyle.Format = "0.##";
            this.ColumnWochenStunden.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnWochenStunden.HeaderText = "Wochen-stunden";
            this.ColumnWochenStunden.Name = "ColumnWochenStunden";
            this.ColumnWochenStunden.ReadOnly = true;
            this.ColumnWochenStunden.Width = 55;
            // 
            // ColumnPMZuletzt
            // 
            this.ColumnPMZuletzt.DefaultCellStyle.Format = "0.##";
            this.ColumnPMZuletzt.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnPMZuletzt.HeaderText = "+/- Std. zuletzt";
            this.ColumnPMZuletzt.Name = "ColumnPMZuletzt";
            this.ColumnPMZuletzt.ReadOnly = true;
            this.ColumnPMZuletzt.Width = 60;
            // 
            // ColumnPMAngerechnet
            // 
            this.ColumnPMAngerechnet.DefaultCellStyle.Format = "0.##";
            this.ColumnPMAngerechnet.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnPMAngerechnet.HeaderText = "Std. angerechnet";
            this.ColumnPMAngerechnet.Name = "ColumnPMAngerechnet";
            this.ColumnPMAngerechnet.ReadOnly = true;
            this.ColumnPMAngerechnet.Width = 65;
            // 
            // ColumnPMVerrechnet
            // 
            this.ColumnPMVerrechnet.DefaultCellStyle.Format = "0.##";
            this.ColumnPMVerrechnet.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnPMVerrechnet.HeaderText = "Normal-stunden";
            this.ColumnPMVerrechnet.Name = "ColumnPMVerrechnet";
            this.ColumnPMVerrechnet.ReadOnly = true;
            this.ColumnPMVerrechnet.Width = 65;
            // 
            // ColumnPMKorrektur
            // 
            this.ColumnPMKorrektur.DefaultCellStyle.Format = "0.##";
            this.ColumnPMKorrektur.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnPMKorrektur.HeaderText = "Std. Korrektur";
            this.ColumnPMKorrektur.Name = "ColumnPMKorrektur";
            this.ColumnPMKorrektur.ReadOnly = true;
            this.ColumnPMKorrektur.Width = 60;
            // 
            // ColumnPMNeu
            // 
            this.ColumnPMNeu.DefaultCellStyle.Format = "0.##";
            this.ColumnPMNeu.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnPMNeu.HeaderText = "+/- Std. neu";
            this.ColumnPMNeu.Name = "ColumnPMNeu";
            this.ColumnPMNeu.ReadOnly = true;
            this.ColumnPMNeu.Width = 60;
            // 
            // ColumnUrlaubZuletzt
            // 
            this.ColumnUrlaubZuletzt.DefaultCellStyle.Format = "0.##";
            this.ColumnUrlaubZuletzt.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlaubZuletzt.HeaderText = "Urlaub Std. zuletzt";
            this.ColumnUrlaubZuletzt.Name = "ColumnUrlaubZuletzt";
            this.ColumnUrlaubZuletzt.ReadOnly = true;
            this.ColumnUrlaubZuletzt.Visible = false;
            this.ColumnUrlaubZuletzt.Width = 60;
            // 
            // ColumnUrlZuletztTage
            // 
            this.ColumnUrlZuletztTage.DefaultCellStyle.Format = "0.##";
            this.ColumnUrlZuletztTage.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlZuletztTage.HeaderText = "Urlaub Tage zuletzt";
            this.ColumnUrlZuletztTage.Name = "ColumnUrlZuletztTage";
            this.ColumnUrlZuletztTage.ReadOnly = true;
            this.ColumnUrlZuletztTage.Visible = false;
            this.ColumnUrlZuletztTage.Width = 60;
            // 
            // ColumnUrlaubZuletztInTage
            // 
            this.ColumnUrlaubZuletztInTage.HeaderText = "≈ Tage";
            this.ColumnUrlaubZuletztInTage.Name = "ColumnUrlaubZuletztInTage";
            this.ColumnUrlaubZuletztInTage.ReadOnly = true;
            this.ColumnUrlaubZuletztInTage.Visible = false;
            this.ColumnUrlaubZuletztInTage.Width = 45;
            // 
            // ColumnUrlaubVerbraucht
            // 
            this.ColumnUrlaubVerbraucht.DefaultCellStyle.Format = "0.##";
            this.ColumnUrlaubVerbraucht.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlaubVerbraucht.HeaderText = "Urlaub Std. verbraucht";
            this.ColumnUrlaubVerbraucht.Name = "ColumnUrlaubVerbraucht";
            this.ColumnUrlaubVerbraucht.ReadOnly = true;
            this.ColumnUrlaubVerbraucht.Visible = false;
            this.ColumnUrlaubVerbraucht.Width = 65;
            // 
            // ColumnUrlKonsumTage
            // 
            this.ColumnUrlKonsumTage.DefaultCellStyle.Format = "0.##";
            this.ColumnUrlKonsumTage.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlKonsumTage.HeaderText = "Urlaub Tage verbraucht";
            this.ColumnUrlKonsumTage.Name = "ColumnUrlKonsumTage";
            this.ColumnUrlKonsumTage.ReadOnly = true;
            this.ColumnUrlKonsumTage.Visible = false;
            this.ColumnUrlKonsumTage.Width = 65;
            // 
            // ColumnUrlaubVerbrauchtInTage
            // 
            this.ColumnUrlaubVerbrauchtInTage.HeaderText = "≈ Tage";
            this.ColumnUrlaubVerbrauchtInTage.Name = "ColumnUrlaubVerbrauchtInTage";
            this.ColumnUrlaubVerbrauchtInTage.ReadOnly = true;
            this.ColumnUrlaubVerbrauchtInTage.Visible = false;
            this.ColumnUrlaubVerbrauchtInTage.Width = 45;
            // 
            // ColumnUrlaubKorrektur
            // 
            this.ColumnUrlaubKorrektur.DefaultCellStyle.Format = "0.##";
            this.ColumnUrlaubKorrektur.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlaubKorrektur.HeaderText = "Urlaub Std. Korrektur";
            this.ColumnUrlaubKorrektur.Name = "ColumnUrlaubKorrektur";
            this.ColumnUrlaubKorrektur.ReadOnly = true;
            this.ColumnUrlaubKorrektur.Visible = false;
            this.ColumnUrlaubKorrektur.Width = 60;
            // 
            // ColumnUrlKorrekturTage
            // 
            this.ColumnUrlKorrekturTage.DefaultCellStyle.Format = "0.##";
            this.ColumnUrlKorrekturTage.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlKorrekturTage.HeaderText = "Urlaub Tage Korrektur";
            this.ColumnUrlKorrekturTage.Name = "ColumnUrlKorrekturTage";
            this.ColumnUrlKorrekturTage.ReadOnly = true;
            this.ColumnUrlKorrekturTage.Visible = false;
            this.ColumnUrlKorrekturTage.Width = 60;
            // 
            // ColumnUrlaubKorrekturInTage
            // 
            this.ColumnUrlaubKorrekturInTage.HeaderText = "≈ Tage";
            this.ColumnUrlaubKorrekturInTage.Name = "ColumnUrlaubKorrekturInTage";
            this.ColumnUrlaubKorrekturInTage.ReadOnly = true;
            this.ColumnUrlaubKorrekturInTage.Visible = false;
            this.ColumnUrlaubKorrekturInTage.Width = 45;
            // 
            // ColumnUrlaubNeu
            // 
            this.ColumnUrlaubNeu.DefaultCellStyle.Format = "0.##";
            this.ColumnUrlaubNeu.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlaubNeu.HeaderText = "Urlaub Std. neu";
            this.ColumnUrlaubNeu.Name = "ColumnUrlaubNeu";
            this.ColumnUrlaubNeu.ReadOnly = true;
            this.ColumnUrlaubNeu.Visible = false;
            this.ColumnUrlaubNeu.Width = 60;
            // 
            // ColumnUrlNeuTage
            // 
            this.ColumnUrlNeuTage.DefaultCellStyle.Format = "0.##";
            this.ColumnUrlNeuTage.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlNeuTage.HeaderText = "Urlaub Tage neu";
            this.ColumnUrlNeuTage.Name = "ColumnUrlNeuTage";
            this.ColumnUrlNeuTage.ReadOnly = true;
            this.ColumnUrlNeuTage.Visible = false;
            this.ColumnUrlNeuTage.Width = 60;
            // 
            // ColumnUrlaubNeuInTage
            // 
            this.ColumnUrlaubNeuInTage.HeaderText = "≈ Tage";
            this.ColumnUrlaubNeuInTage.Name = "ColumnUrlaubNeuInTage";
            this.ColumnUrlaubNeuInTage.ReadOnly = true;
            this.ColumnUrlaubNeuInTage.Visible = false;
            this.ColumnUrlaubNeuInTage.Width = 45;
            // 
            // ColumnUrlaubNeuWochen
            // 
            this.ColumnUrlaubNeuWochen.DefaultCellStyle.Format = "0.#";
            this.ColumnUrlaubNeuWochen.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnUrlaubNeuWochen.HeaderText = "Urlaub neu in Wochen";
            this.ColumnUrlaubNeuWochen.Name = "ColumnUrlaubNeuWochen";
            this.ColumnUrlaubNeuWochen.ReadOnly = true;
            this.ColumnUrlaubNeuWochen.Width = 60;
            // 
            // ColumnUrlaubBis
            // 
            this.ColumnUrlaubBis.DefaultCellStyle.Format = "d";
            this.ColumnUrlaubBis.HeaderText = "Urlaubsjahr bis";
            this.ColumnUrlaubBis.Name = "ColumnUrlaubBis";
            this.ColumnUrlaubBis.ReadOnly = true;
            this.ColumnUrlaubBis.Width = 75;
            // 
            // ColumnSortierspalte
            // 
            this.ColumnSortierspalte.HeaderText = "Sortierung";
            this.ColumnSortierspalte.Name = "ColumnSortierspalte";
            this.ColumnSortierspalte.ReadOnly = true;
            this.ColumnSortierspalte.Visible = false;
            this.ColumnSortierspalte.Width = 50;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.dateiToolStripMenuItem });
            this.menuStrip1.Visible = false;
            this.menuStrip1.Name = "menuStrip1";
            // 
            // dateiToolStripMenuItem
            // 
            this.dateiToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.druckvorschauToolStripMenuItem, this.exportToolStripMenuItem, this.exportAllgemeinToolStripMenuItem, this.zuruecksetzenToolStripMenuItem });
            this.dateiToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.dateiToolStripMenuItem.MergeIndex = 0;
            this.dateiToolStripMenuItem.Text = "Datei";
            this.dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
            // 
            // druckvorschauToolStripMenuItem
            // 
            this.druckvorschauToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.druckvorschauToolStripMenuItem.MergeIndex = 0;
            this.druckvorschauToolStripMenuItem.Text = "Stundenübertrag Druckvorschau";
            this.druckvorschauToolStripMenuItem.Click += new System.EventHandler(this.druckvorschauToolStripMenuItem_Click);
            this.druckvorschauToolStripMenuItem.Name = "druckvorschauToolStripMenuItem";
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.exportToolStripMenuItem.MergeIndex = 1;
            this.exportToolStripMenuItem.Text = "Export für Lohnverrechnung";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            // 
            // exportAllgemeinToolStripMenuItem
            // 
            this.exportAllgemeinToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.exportAllgemeinToolStripMenuItem.MergeIndex = 2;
            this.exportAllgemeinToolStripMenuItem.Text = "Tabelle als CSV";
            this.exportAllgemeinToolStripMenuItem.Click += new System.EventHandler(this.exportAllgemeinToolStripMenuItem_Click);
            this.exportAllgemeinToolStripMenuItem.Name = "exportAllgemeinToolStripMenuItem";
            // 
            // zuruecksetzenToolStripMenuItem
            // 
            this.zuruecksetzenToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.zuruecksetzenToolStripMenuItem.MergeIndex = 3;
            this.zuruecksetzenToolStripMenuItem.Text = "Stundenstände zurücksetzen";
            this.zuruecksetzenToolStripMenuItem.Click += new System.EventHandler(this.zuruecksetzenToolStripMenuItem_Click);
            this.zuruecksetzenToolStripMenuItem.Name = "zuruecksetzenToolStripMenuItem";
            // 
            // StundenuebertragNeu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 561);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "StundenuebertragNeu";
            this.Text = "Stundenübertrag";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.StundenuebertragNeu_FormClosing);
            this.Load += new System.EventHandler(this.StundenuebertragNeu_Load);
            this.Controls.SetChildIndex(this.menuStrip1, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
