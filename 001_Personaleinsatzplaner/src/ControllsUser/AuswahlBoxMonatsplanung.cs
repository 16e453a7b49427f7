/*
 * Implements a collapsible WinForms selection box for monthly planning. The user picks branches,
 * departments and employees, a date range, and a view template from an owner-drawn combo box. Two
 * popup forms, ef and tsf, write their result back into the properties when they are deactivated
 * with DialogResult.OK. Every commit path (Return in any input, the refresh button, or SetAuswahl
 * with _eventFeuern) ends in RaiseTagFilialeGeandert. That method fires AuswahlGeaendert only when
 * a handler is attached, Datasource is set and the permission check passes. The constructor leaves
 * Datasource null, so no event fires until SetAuswahl or the Datasource setter supplies one.
 */
using Cliver;
using Personaleinsatzplaner.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tools;

namespace Personaleinsatzplaner.ControllsUser
{
    public class AuswahlBoxMonatsplanung : controllCollapsable
    {
        /// <summary>
        /// Icon drawn in front of every combo box entry: the Ansicht resource scaled to 10x10 and
        /// converted to black and white.
        /// </summary>
        private Bitmap img;
        private Button buttonAktualisieren;
        private Button buttonAuswahl;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel6;
        private TableLayoutPanel tableLayoutPanel7;
        private TableLayoutPanel tableLayoutPanel8;
        private Presentation.Controls.StammdatenAuswahlTextBox textBoxAuswahl2;
        private Presentation.Controls.DateSpanTextBox textBoxTimeSpanPicker;
        private Button buttonDateSpanPicker;
        private ComboBox comboBoxPlanAnsichtModus;
        private ToolTip toolTip1;

        /// <summary>
        /// Both popup forms are created once per control and reused; their handlers are attached
        /// once in the constructor, so each Show works on the same instance.
        /// </summary>
        private Presentation.Controls.ExplorerForm ef = new Presentation.Controls.ExplorerForm();
        private Presentation.Controls.TimeSpanPickerForm tsf = new Presentation.Controls.TimeSpanPickerForm();

        public AuswahlBoxMonatsplanung()
            : base()
        {
            // Built before InitializeComponent so img already exists when the owner-drawn combo
            // box paints.
            img = ImageHelper.ResizeImage(Resources.Ansicht, 10, 10, false);
            img = ImageHelper.TurnBlackAndWhite(img);

            InitializeComponent();
            InitCombobox();
            // Replaces the coloured images assigned in InitializeComponent with black-and-white
            // versions.
            buttonAuswahl.BackgroundImage = Tools.ImageHelper.TurnBlackAndWhite(Resources.Filter);
            buttonDateSpanPicker.BackgroundImage = Tools.ImageHelper.TurnBlackAndWhite(Resources.Kalender);

            // When Program.DesignMode is set, popup handlers and the default selection are
            // skipped.
            if (Program.DesignMode)
                return;

            // Selections are taken when a popup loses activation, not when it closes; the handlers
            // then check DialogResult.
            tsf.Deactivate += new EventHandler(validateDatePicker);
            tsf.Resize += new EventHandler(DatePicker_resize);

            ef.Deactivate += new EventHandler(validateObjectSelectionTreeview);
            ef.Resize += new EventHandler(ObjectSelectionTreeview_Resize);

            // Default range is today to today.
            textBoxTimeSpanPicker.drawDateSelectionTextBox(DateTime.Now.Date, DateTime.Now.Date);

            // Empty sequences instead of null, so later Count(), Cast and Except calls always have
            // a sequence.
            Agencies = Enumerable.Empty<BOFiliale>();
            Departments = Enumerable.Empty<BOAbteilung>();
            Employees = Enumerable.Empty<BOMitarbeiter>();
            textBoxAuswahl2.drawObjectSelectionTextBox(Agencies, Departments, Employees);

            ViewType = Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_StartStopZeitenBetaTest;
            drawViewSelectionCombobox();
        }

        private void InitCombobox()
        {
            // ValueMember is "Self", so SelectedValue is the KalenderEinstellungen object itself,
            // which parseViewSelectionCombobox casts back.
            comboBoxPlanAnsichtModus.DataSource = Presentation.Helper.KalenderEinstellungen.getKalenderAnsichten();
        }

        public IEnumerable<BOFiliale> Agencies { get; private set; }

        public DatenZentrum Datasource { get; set; }

        public DateTime DateStart { get { return textBoxTimeSpanPicker.DateStart; } }

        public DateTime DateStop { get { return textBoxTimeSpanPicker.DateStop; } }

        public IEnumerable<BOAbteilung> Departments { get; private set; }

        public IEnumerable<BOMitarbeiter> Employees { get; private set; }

        public Presentation.Helper.KalenderEinstellungen ViewType { get; private set; }

        /// <summary>
        /// Setzt die Einstellungen gleich so, wie sie an den rufenden weitergeleitet werden.
        /// Sie feuert ein Event, falls bool eventFeuern auf true ist.
        /// </summary>
        public void SetAuswahl(
            Presentation.Helper.KalenderEinstellungen _ansichtmodus,
            IEnumerable<BOFiliale> _filialen,
            IEnumerable<BOAbteilung> _abteilugnen,
            IEnumerable<BOMitarbeiter> _mitarbeiter,
            DateTime _von, DateTime _bis, bool _eventFeuern, DatenZentrum pDatasource)
        {
            // Also throws when _von is later than _bis; equal dates are accepted and give a
            // one-day range.
            if (_ansichtmodus == null || _filialen == null || _abteilugnen == null || _mitarbeiter == null || _von > _bis || pDatasource == null)
            {
                throw new ArgumentException("Arguments must not be null");
            }

            // Datasource is assigned first so the optional event below can fire; dates are cut to
            // midnight.
            Datasource = pDatasource;
            textBoxTimeSpanPicker.drawDateSelectionTextBox(_von.Date, _bis.Date);
            Agencies = _filialen;
            Departments = _abteilugnen;
            Employees = _mitarbeiter;
            textBoxAuswahl2.drawObjectSelectionTextBox(Agencies, Departments, Employees);
            ViewType = _ansichtmodus;
            drawViewSelectionCombobox();

            // With _eventFeuern false, state and display are updated without notifying listeners.
            if (_eventFeuern)
            {
                RaiseTagFilialeGeandert();
            }
        }

        private void buttonAktualisieren_Click(object sender, EventArgs e)
        {
            // Single-employee view with several employees asks Yes/No; Yes switches to the
            // multi-employee view, No keeps the view and continues.
            if (this.ViewType == Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterEinzel && Employees.Count() > 1
                && Cliver.Message.YesNo("Mehr als 1 Mitarbeiter ausgewählt. Ansicht wechseln von " + Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterEinzel.Bezeichnung
                + " auf " + Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterMehrere.Bezeichnung + "? (Empfohlen, außer Sie wollen im Stapel an jeden Mitarbeiter seine eigene Übersicht mailen oder drucken)"))
            {
                ViewType = Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterMehrere;
                drawViewSelectionCombobox();
            }

            if (Employees.Count() > 1)
            {
                // Departments of the selected employees that are not themselves selected. Example:
                // employees from departments A and B with only A in Departments gives B's readable
                // name.
                string[] nicht_angezeigte_abteilungen = (Employees.Select(x => x.Abteilung).ToHashSet(null))
                        .Except(Departments).Select(x => x.ToStringUserReadable()).ToArray();
                // The holiday-planning view then aborts with a message and raises no event.
                if (ViewType == Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_Urlaubsplanung && nicht_angezeigte_abteilungen.Length > 0)
                {
                    Cliver.Message.Inform("Keine ganze(n) Abteilung(en) ausgewählt (" + String.Join(", ", nicht_angezeigte_abteilungen) + "). Für die Ansicht '" + Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_Urlaubsplanung.Bezeichnung + "' müssen ganze Abteilungen oder einzelne Mitarbeiter ausgewählt werden.");
                    return;
                }
            }

            RaiseTagFilialeGeandert();
        }

        private void buttonAuswahl_Click(object sender, EventArgs e)
        {
            // Positions the popup under the selection text box before it is shown.
            ObjectSelectionTreeview_Resize(null, EventArgs.Empty);
            // All three selections go in as one datenbankKlasse sequence; the flag is true when
            // the view shows the employee heading row or does not show whole departments.
            ef.Show(Agencies.Cast<datenbankKlasse>().Concat(Departments.Cast<datenbankKlasse>()).Concat(Employees.Cast<datenbankKlasse>()), ViewType.ShowRowMitarbeiterUeberschrift || !ViewType.ShowGanzeAbteilungen, ViewType.Bezeichnung);
        }

        private void buttonDateSpanPicker_Click(object sender, EventArgs e)
        {
            DatePicker_resize(null, EventArgs.Empty);
            tsf.Show(this.DateStart, this.DateStop);
        }

        private void comboBoxPlanAnsichtModus_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Validating has not run on Return, so the view is read from the combo box before
                // raising.
                validateViewSelectionCombobox(null, null);
                RaiseTagFilialeGeandert();
            }
        }

        private void DatePicker_resize(object sender, EventArgs e)
        {
            SubForm_Resize(textBoxTimeSpanPicker, buttonDateSpanPicker, tsf);
        }

        private void drawViewSelectionCombobox()
        {
            comboBoxPlanAnsichtModus.SelectedItem = ViewType;
        }

        private void ObjectSelectionTreeview_Resize(object sender, EventArgs e)
        {
            SubForm_Resize(textBoxAuswahl2, buttonAuswahl, ef);
        }

        private void parseViewSelectionCombobox()
        {
            ViewType = (Presentation.Helper.KalenderEinstellungen)comboBoxPlanAnsichtModus.SelectedValue;
        }

        private void RaiseTagFilialeGeandert()
        {
            if (AuswahlGeaendert != null && Datasource != null)
            {
                // When isBerechtigtGui returns false the event is dropped without a message.
                EventArtsMonatsplanungAuswahlFilter eventargs = new EventArtsMonatsplanungAuswahlFilter(this.DateStart, this.DateStop, this.Agencies, this.Departments, this.Employees, this.ViewType, this.Datasource, null);
                if (!eventargs.isBerechtigtGui())
                {
                    return;
                }
                AuswahlGeaendert(this, eventargs);
            }
        }

        private void SubForm_Resize(TextBox t, Button b, Form f)
        {
            Point p = PointToScreen(t.Location);
            // Vertical offset is tableLayoutPanel5's Y plus one text box height for the selection
            // box, or two heights plus 3 for the date box in the second row. Example: Y 16, height
            // 20 gives p.Y+36 and p.Y+59.
            f.Location = new Point(p.X, p.Y + this.tableLayoutPanel5.Location.Y + (t == this.textBoxAuswahl2 ? t.Height : t.Height * 2 + 3));
            // Minimum width spans text box plus button, e.g. 688+22 = 710; minimum height is 100.
            f.MinimumSize = new Size(t.Width + b.Width, 100);
        }

        /// <summary>
        /// Raises with the properties as last stored; the text box's own parsed selection is copied
        /// only in validateObjectSelectionTextBox on Validating.
        /// </summary>
        private void textBoxAuswahl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                RaiseTagFilialeGeandert();
            }
        }

        /// <summary>
        /// DateStart and DateStop read the text box directly, so no copy step is needed before
        /// raising.
        /// </summary>
        private void textBoxTimeSpanPicker_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                RaiseTagFilialeGeandert();
            }
        }

        private void validateDatePicker(object sender, EventArgs e)
        {
            // Only an OK result commits; the calendar selection on tsf.mc is cut to whole days.
            if ((sender as Form).DialogResult == DialogResult.OK)
            {
                textBoxTimeSpanPicker.drawDateSelectionTextBox(tsf.mc.SelectionStart.Date, tsf.mc.SelectionEnd.Date);
            }
        }

        private void validateObjectSelectionTextBox(object sender, CancelEventArgs e)
        {
            // Validating copies the selection parsed by the text box into the properties.
            Agencies = textBoxAuswahl2.Agencies;
            Departments = textBoxAuswahl2.Departments;
            Employees = textBoxAuswahl2.Employees;

            // Exactly one employee and no branch or department switches to the single-employee
            // view; other selections keep ViewType.
            if (Employees.Count() == 1 && Agencies.Count() == 0 && Departments.Count() == 0)
            {
                ViewType = Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterEinzel;
                drawViewSelectionCombobox();
            }            
        }

        private void validateObjectSelectionTreeview(object sender, EventArgs e)
        {
            if ((sender as Form).DialogResult == DialogResult.OK)
            {
                // Reads the checked items from ef.cst and redraws the text box to match.
                Agencies = ef.cst.getCheckedFilialen();
                Departments = ef.cst.getCheckedAbteilungen();
                Employees = ef.cst.getCheckedMitarbeiter();
                textBoxAuswahl2.drawObjectSelectionTextBox(Agencies, Departments, Employees);
            }
        }

        private void validateViewSelectionCombobox(object sender, CancelEventArgs e)
        {
            parseViewSelectionCombobox();
        }

        /// <summary>
        /// Raised only through RaiseTagFilialeGeandert.
        /// </summary>
        public event MonatsplanungAuswahlGeaendertEvent AuswahlGeaendert;

        private void comboBoxPlanAnsichtModus_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            e.DrawBackground();
            e.DrawFocusRectangle();

            // Index is -1 when there is no item to draw, so only background and focus rectangle
            // are painted.
            if (e.Index >= 0 && e.Index < cb.Items.Count)
            {
                string text = cb.Items[e.Index].ToString();

                // Icon at the item's top left; text starts 3 pixels after the icon's width.
                e.Graphics.DrawImage(img, e.Bounds.Left, e.Bounds.Top);
                e.Graphics.DrawString(text, e.Font, new SolidBrush(e.ForeColor), e.Bounds.Left + img.Width + 3, e.Bounds.Top);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases components, which owns toolTip1.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBoxAuswahl2 = new Personaleinsatzplaner.Presentation.Controls.StammdatenAuswahlTextBox();
            this.comboBoxPlanAnsichtModus = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxTimeSpanPicker = new Personaleinsatzplaner.Presentation.Controls.DateSpanTextBox();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonAuswahl = new System.Windows.Forms.Button();
            this.buttonDateSpanPicker = new System.Windows.Forms.Button();
            this.buttonAktualisieren = new System.Windows.Forms.Button();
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
            this.comboBoxPlanAnsichtModus.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxPlanAnsichtModus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPlanAnsichtModus.FormattingEnabled = true;
            this.comboBoxPlanAnsichtModus.Location = new System.Drawing.Point(0, 0);
            this.comboBoxPlanAnsichtModus.Margin = new System.Windows.Forms.Padding(0);
            this.comboBoxPlanAnsichtModus.Name = "comboBoxPlanAnsichtModus";
            this.comboBoxPlanAnsichtModus.Size = new System.Drawing.Size(688, 21);
            this.comboBoxPlanAnsichtModus.TabIndex = 0;
            this.toolTip1.SetToolTip(this.comboBoxPlanAnsichtModus, "Ansicht auswählen");
            this.comboBoxPlanAnsichtModus.ValueMember = "Self";
            this.comboBoxPlanAnsichtModus.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBoxPlanAnsichtModus_DrawItem);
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
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.ColumnCount = 2;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel8.Controls.Add(this.buttonAktualisieren, 1, 0);
            this.tableLayoutPanel8.Controls.Add(this.comboBoxPlanAnsichtModus, 0, 0);
            this.tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel8.Location = new System.Drawing.Point(0, 44);
            this.tableLayoutPanel8.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.Size = new System.Drawing.Size(710, 22);
            this.tableLayoutPanel8.TabIndex = 2;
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
            // AuswahlBoxMonatsplanung
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel5);
            this.Name = "AuswahlBoxMonatsplanung";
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
    }
};
