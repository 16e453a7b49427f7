namespace Personaleinsatzplaner.Forms
{
    partial class Zeiterfassung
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
            this.components = new System.ComponentModel.Container();
            this.labelFilialen = new System.Windows.Forms.Label();
            this.labelUhrzeit = new System.Windows.Forms.Label();
            this.tableLayoutPanelEingabe = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxCode = new System.Windows.Forms.TextBox();
            this.buttonStempeln = new System.Windows.Forms.Button();
            this.buttonTagesplan = new System.Windows.Forms.Button();
            this.buttonBeenden = new System.Windows.Forms.Button();
            this.labelMeldung = new System.Windows.Forms.Label();
            this.listViewAnwesend = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSeit = new System.Windows.Forms.ColumnHeader();
            this.timerUhr = new System.Windows.Forms.Timer(this.components);
            this.timerMeldung = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanelEingabe.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelFilialen
            // 
            this.labelFilialen.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelFilialen.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 16F, System.Drawing.FontStyle.Bold);
            this.labelFilialen.Name = "labelFilialen";
            this.labelFilialen.Size = new System.Drawing.Size(800, 36);
            this.labelFilialen.TabIndex = 0;
            this.labelFilialen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelUhrzeit
            // 
            this.labelUhrzeit.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelUhrzeit.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 24F);
            this.labelUhrzeit.Name = "labelUhrzeit";
            this.labelUhrzeit.Size = new System.Drawing.Size(800, 50);
            this.labelUhrzeit.TabIndex = 1;
            this.labelUhrzeit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanelEingabe
            // 
            this.tableLayoutPanelEingabe.ColumnCount = 4;
            this.tableLayoutPanelEingabe.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEingabe.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableLayoutPanelEingabe.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableLayoutPanelEingabe.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanelEingabe.Controls.Add(this.textBoxCode, 0, 0);
            this.tableLayoutPanelEingabe.Controls.Add(this.buttonStempeln, 1, 0);
            this.tableLayoutPanelEingabe.Controls.Add(this.buttonTagesplan, 2, 0);
            this.tableLayoutPanelEingabe.Controls.Add(this.buttonBeenden, 3, 0);
            this.tableLayoutPanelEingabe.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanelEingabe.Name = "tableLayoutPanelEingabe";
            this.tableLayoutPanelEingabe.RowCount = 1;
            this.tableLayoutPanelEingabe.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this.tableLayoutPanelEingabe.Size = new System.Drawing.Size(800, 56);
            this.tableLayoutPanelEingabe.TabIndex = 2;
            // 
            // textBoxCode
            // 
            this.textBoxCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxCode.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 24F);
            this.textBoxCode.Name = "textBoxCode";
            this.textBoxCode.TabIndex = 0;
            this.textBoxCode.UseSystemPasswordChar = true;
            this.textBoxCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxCode_KeyDown);
            // 
            // buttonStempeln
            // 
            this.buttonStempeln.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonStempeln.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 14F);
            this.buttonStempeln.Name = "buttonStempeln";
            this.buttonStempeln.TabIndex = 1;
            this.buttonStempeln.Text = "Stempeln";
            this.buttonStempeln.UseVisualStyleBackColor = true;
            this.buttonStempeln.Click += new System.EventHandler(this.buttonStempeln_Click);
            // 
            // buttonTagesplan
            // 
            this.buttonTagesplan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonTagesplan.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 14F);
            this.buttonTagesplan.Name = "buttonTagesplan";
            this.buttonTagesplan.TabIndex = 2;
            this.buttonTagesplan.Text = "Tagesplan";
            this.buttonTagesplan.UseVisualStyleBackColor = true;
            this.buttonTagesplan.Click += new System.EventHandler(this.buttonTagesplan_Click);
            // 
            // buttonBeenden
            // 
            this.buttonBeenden.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonBeenden.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 14F);
            this.buttonBeenden.Name = "buttonBeenden";
            this.buttonBeenden.TabIndex = 3;
            this.buttonBeenden.Text = "Beenden";
            this.buttonBeenden.UseVisualStyleBackColor = true;
            this.buttonBeenden.Click += new System.EventHandler(this.buttonBeenden_Click);
            // 
            // labelMeldung
            // 
            this.labelMeldung.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelMeldung.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 20F, System.Drawing.FontStyle.Bold);
            this.labelMeldung.Name = "labelMeldung";
            this.labelMeldung.Size = new System.Drawing.Size(800, 60);
            this.labelMeldung.TabIndex = 3;
            this.labelMeldung.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // listViewAnwesend
            // 
            this.listViewAnwesend.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderSeit});
            this.listViewAnwesend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewAnwesend.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 14F);
            this.listViewAnwesend.FullRowSelect = true;
            this.listViewAnwesend.Name = "listViewAnwesend";
            this.listViewAnwesend.TabIndex = 4;
            this.listViewAnwesend.TabStop = false;
            this.listViewAnwesend.UseCompatibleStateImageBehavior = false;
            this.listViewAnwesend.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Anwesend";
            this.columnHeaderName.Width = 400;
            // 
            // columnHeaderSeit
            // 
            this.columnHeaderSeit.Text = "seit";
            this.columnHeaderSeit.Width = 120;
            // 
            // timerUhr
            // 
            this.timerUhr.Enabled = true;
            this.timerUhr.Interval = 1000;
            this.timerUhr.Tick += new System.EventHandler(this.timerUhr_Tick);
            // 
            // timerMeldung
            // 
            this.timerMeldung.Interval = 5000;
            this.timerMeldung.Tick += new System.EventHandler(this.timerMeldung_Tick);
            // 
            // Zeiterfassung
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.listViewAnwesend);
            this.Controls.Add(this.labelMeldung);
            this.Controls.Add(this.tableLayoutPanelEingabe);
            this.Controls.Add(this.labelUhrzeit);
            this.Controls.Add(this.labelFilialen);
            this.Name = "Zeiterfassung";
            this.Text = "Zeiterfassung";
            this.Load += new System.EventHandler(this.Zeiterfassung_Load);
            this.tableLayoutPanelEingabe.ResumeLayout(false);
            this.tableLayoutPanelEingabe.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelFilialen;
        private System.Windows.Forms.Label labelUhrzeit;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelEingabe;
        private System.Windows.Forms.TextBox textBoxCode;
        private System.Windows.Forms.Button buttonStempeln;
        private System.Windows.Forms.Button buttonTagesplan;
        private System.Windows.Forms.Button buttonBeenden;
        private System.Windows.Forms.Label labelMeldung;
        private System.Windows.Forms.ListView listViewAnwesend;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderSeit;
        private System.Windows.Forms.Timer timerUhr;
        private System.Windows.Forms.Timer timerMeldung;
    }
}
