using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using Tools;
using Personaleinsatzplaner.Presentation.Controls;
using Personaleinsatzplaner.Presentation;

namespace Personaleinsatzplaner.ControllsUser
{
    /// <summary>
    /// Eine Ansicht bestehend auf mehreren Steuerelementen mit der der Anwender Zeiträume und Daten auswählen kann welche in einer Ansicht verwendet werden und Daten bzw. Ansichten verändert werden können.
    /// </summary>
    public partial class controllTagUndFilialeAuswahlMitExplorer : controllCollapsable
    {
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public controllTagUndFilialeAuswahlMitExplorer()
        {
            InitializeComponent();

            // setze Hintergrund der Buttons
            buttonDateSpanPicker.BackgroundImage = Personaleinsatzplaner.Properties.Resources.Kalender.TurnBlackAndWhite();
            buttonAuswahl.BackgroundImage = Personaleinsatzplaner.Properties.Resources.Filter.TurnBlackAndWhite();
            buttonModusBearbeitenNeu.BackgroundImage = Personaleinsatzplaner.Properties.Resources.Ansicht_Bearbeiten.TurnBlackAndWhite();
            
            // In the designer, no subforms are wired and no data is set up; only the button images
            // are changed.
            if (Program.DesignMode) { return; }

            // mache das Explorer, wie auch den Datepicker, wenn schon aktiv, anhand des Deaktivations Eventes zu schließen
            tsf.Deactivate += validateDatePicker;
            // Whenever a subform is resized, it is moved back under its text box.
            tsf.Resize += DatePicker_resize;
            ef.Deactivate += validateObjectSelectionTreeview;
            ef.Resize += ObjectSelectionTreeview_Resize;

            // Initailisiere die Textboxen
            textBoxTimeSpanPicker.drawDateSelectionTextBox(DateTime.Now.Date, DateTime.Now.Date);
            // The collections start empty, never null, so the Count and Concat calls below work
            // before any selection has been made.
            Agencies = Enumerable.Empty<BOFiliale>();
            Departments = Enumerable.Empty<BOAbteilung>();
            Employees = Enumerable.Empty<BOMitarbeiter>();
            textBoxAuswahl2.drawObjectSelectionTextBox(Agencies, Departments, Employees);

            // initialisiere Tooltips
            toolTip1.SetToolTip(textBoxTimeSpanPicker, "Zeitraum Kürzel:\n" + string.Join("\n", textBoxTimeSpanPicker.AutoCompleteCustomSource.Cast<string>().Distinct().ToArray()));
            // The shortcut list is written out here because the autocomplete source of the filter
            // box holds many duplicate entries.
            toolTip1.SetToolTip(textBoxAuswahl2, "Planungs-Einheit Kürzel:\n" + string.Join("\n", "Ausbildung", "Mitarbeiter", "Führung", "Meine direkten Mitarbeiter", "Meine Mitarbeiter", "Meine Abteilungen", "Meine Filialen"));
        }

        #region Events

        /// <summary>
        /// Wird ausgelöst wenn eine gültige Auswahl übernommen werden soll
        /// </summary>
        public event AuswahlGeaendertEvent AuswahlGeaendert;

        #endregion

        #region Properties

        /// <summary>
        /// Die Datasource auf welche sich die Auswahl bezieht
        /// </summary>
        public DatenZentrum Datasource { get; set; }

        /// <summary>
        /// Das Startdatum welches ausgewählt wurde
        /// </summary>
        public DateTime DateStart { get { return textBoxTimeSpanPicker.DateStart; } }

        /// <summary>
        /// Das Enddatum welches ausgewählt wurde
        /// </summary>
        public DateTime DateStop { get { return textBoxTimeSpanPicker.DateStop; } }

        /// <summary>
        /// Alle Abteilungen welche ausgewählt wurden
        /// </summary>
        public IEnumerable<BOAbteilung> Departments { get; private set; }

        /// <summary>
        /// Alle Filialen welche ausgewählt wurden
        /// </summary>
        public IEnumerable<BOFiliale> Agencies { get; private set; }

        /// <summary>
        /// Alle Mitarbeiter welche ausgewählt wurden
        /// </summary>
        public IEnumerable<BOMitarbeiter> Employees { get; private set; }

        /// <summary>
        /// Der aktuell in der ComboBox ausgewählte Ansicht Modus
        /// </summary>
        public BOPlanansichtmodus ViewType { get; private set; }

        #endregion

        #region Methods

        #region MethodsGUI

        private void drawViewSelectionCombobox()
        {
            // Only active view modes are listed. If ViewType is inactive, it cannot be found in
            // the list when it is selected again.
            comboBoxPlanAnsichtModus.Befuellen(Datasource.Plantoolansichtmodi.get(new FilterByActive<BOPlanansichtmodus>(true)).Values.ToList());
            comboBoxPlanAnsichtModus.SelectedWert = ViewType;
        }

        #endregion

        #region methodsLogic
       
        private void parseViewSelectionCombobox()
        {
            ViewType = comboBoxPlanAnsichtModus.SelectedWert;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Sets the choice values of this GUI-Element
        /// </summary>
        /// <param name="_ansichtmodus">selected view-type</param> 
        /// <param name="_filialen">selected agencies</param> 
        /// <param name="_abteilugnen">selected departments</param> 
        /// <param name="_mitarbeiter">selected employees</param> 
        /// <param name="_von">selected start of time entervall</param> 
        /// <param name="_bis">selected end of time entervall</param> 
        /// <param name="_eventFeuern">fire selection changed event after values set</param>
        /// <param name="pDatasource">datasource to which the selection pertains</param>
        public void SetAuswahl(BOPlanansichtmodus _ansichtmodus, IEnumerable<BOFiliale> _filialen, IEnumerable<BOAbteilung> _abteilugnen, IEnumerable<BOMitarbeiter> _mitarbeiter, DateTime _von, DateTime _bis, bool _eventFeuern, DatenZentrum pDatasource)
        {
            // The range is checked before the time part is cut off, so a start later than the end
            // on the same day is also rejected, although after truncation both would fall on one
            // date.
            if (_ansichtmodus == null || _filialen == null || _abteilugnen == null || _mitarbeiter == null || _von > _bis || pDatasource == null)
                throw new ArgumentException("Arguments must not be null");
            // The data source has to be set first, because drawViewSelectionCombobox below reads
            // the view modes from it.
            Datasource = pDatasource;

            // Zeitraum im DatumTextbox anzeigen
            textBoxTimeSpanPicker.drawDateSelectionTextBox(_von.Date, _bis.Date);

            // Filialen übernehmen
            Agencies = _filialen;

            // Abteilungen übernehmen
            Departments = _abteilugnen;

            // Mitarbeiter übernehmen
            Employees = _mitarbeiter;

            // Auswahl im Auswahltextbox anzeigen
            textBoxAuswahl2.drawObjectSelectionTextBox(Agencies, Departments, Employees);

            // Ansicht-Modus in der Combobox auswählen
            ViewType = _ansichtmodus;
            // ViewType must be set before the combo box is redrawn, because the redraw selects it
            // again.
            drawViewSelectionCombobox();

            // Event feuern wenn gewünscht
            if (_eventFeuern)
            {
                RaiseTagFilialeGeandert();
            }
        }

        #endregion

        #endregion

        #region EventHandler

        /// <summary>
        /// Hilfsmethode für den Zeitraumebutton
        /// </summary>
        private void DatePicker_resize(object sender, EventArgs e)
        {
            SubForm_Resize(textBoxTimeSpanPicker, buttonDateSpanPicker, tsf);
        }

        /// <summary>
        /// Hilfsmethode für den Explorerbutton
        /// </summary>
        private void ObjectSelectionTreeview_Resize(object sender, EventArgs e)
        {
            SubForm_Resize(textBoxAuswahl2, buttonAuswahl, ef);
        }

        private void buttonAktualisieren_Click(object sender, EventArgs e)
        {
            RaiseTagFilialeGeandert();
        }

        private void buttonModusBearbeitenNeu_Click(object sender, EventArgs e)
        {
            BOPlanansichtmodus new_value = ViewType;
            if (ViewType != null)
            {
                var edit = "Bearbeiten";
                var copy = "Neu";
                var abbr = "Abbrechen";
                // The button order is cancel, edit, new, so the answer index 0, 1 or 2 matches
                // that order.
                var p = Cliver.Message.Ask($"Wollen Sie den Ansicht-Modus '{ViewType.Bezeichnung}' bearbeiten, oder ihn als Vorlage verwenden um einen neuen Ansicht-Modus zu erstellen?", 0, new string[] { abbr, edit, copy });
                if (p == 0) return;
                // Editing changes the current object itself, so new_value keeps the same reference
                // and the combo box is redrawn to show the changed name.
                if (p == 1) ViewType.GUIEditieren(null, EventArgs.Empty);
                else if (p == 2) new_value = ViewType.GUINeuMitRueckgabewert(null, EventArgs.Empty) as BOPlanansichtmodus;
            }
            else new_value = Datasource.Plantoolansichtmodi.BeispielElement.GUINeuMitRueckgabewert(null, EventArgs.Empty) as BOPlanansichtmodus;
            // A null result, for example from a cancelled new dialog, leaves the current view
            // unchanged.
            if (new_value != null)
            {
                ViewType = new_value;
                drawViewSelectionCombobox();
            }
        }

        /// <summary>
        /// Positioniert ein Unterfenster unterhalb der zugehörigen TextBox
        /// </summary>
        /// <param name="t">TextBox zum berechnen der Position</param>
        /// <param name="b">Button zum berechnen der Position und Größe</param>
        /// <param name="f">Form welche berechnet werden soll</param>
        private void SubForm_Resize(TextBox t, Button b, Form f)
        {
            Point upperleft = this.PointToScreen(t.Location);
            // The Y offset depends on the field: the filter box is in the first row, so one height
            // is added; the date box is in the second row, so two heights plus three pixels are
            // added to clear the filter row and the gap above it.
            f.Location = new Point(upperleft.X, upperleft.Y + tableLayoutPanel5.Location.Y + ((t == textBoxAuswahl2) ? t.Height : (t.Height*2 + 3)));
            f.MinimumSize = new Size(t.Width + b.Width, 100);
        }

        /// <summary>
        /// Wird von allen Elementen aufgerufen für die der Aktualisieren Event benötigt wird
        /// </summary>
        private void RaiseTagFilialeGeandert()
        {
            // Without a listener or a data source there is nothing to report to, and the event
            // check needs the data source. An invalid or unauthorised selection is dropped without
            // any message.
            if (AuswahlGeaendert != null && Datasource != null)
            {
                var e = new EventArtsAuswahlFilter(DateStart, DateStop, Agencies, Departments, Employees, ViewType, Datasource);
                // Both the validity check and the permission check must pass before the event is
                // raised.
                if (e.isValidGui() && e.isBerechtigtGui()) AuswahlGeaendert(this, e);

            }
        }

        /// <summary>
        /// Fenster zur Filterauswahl öffnen.
        /// </summary>
        private void buttonAuswahl_Click(object sender, EventArgs e)
        {
            // The window is positioned before it is shown, since the control may have moved since
            // the last time.
            ObjectSelectionTreeview_Resize(null, EventArgs.Empty);
            // Branches, departments and employees go to the explorer as one sequence, so each must
            // be non-null; they start empty in the constructor and SetAuswahl rejects null.
            var address = (Agencies as IEnumerable<datenbankKlasse>).Concat(Departments).Concat(Employees);
            // Entries start checked when no view is set, when the view shows the employee heading
            // row, or when it shows neither department nor branch rows.
            var prechecked = ViewType == null || ViewType.Einstellungen.ShowRowMitarbeiterUeberschrift || (!ViewType.Einstellungen.ShowRowAbteilung && !ViewType.Einstellungen.ShowRowFiliale); 
            ef.Show(address, prechecked, ViewType?.Bezeichnung);
        }

        /// <summary>
        /// Hilfsmethode für den Zeitraumbutton
        /// </summary>
        private void buttonDateSpanPicker_Click(object sender, EventArgs e)
        {
            // Placed the same way as the explorer, just below the date box.
            DatePicker_resize(null, EventArgs.Empty);
            tsf.Show(DateStart, DateStop);
        }

        /// <summary>
        /// Wird ausgeführt wenn der Zeitraumtextbox validiert wird
        /// </summary>
        private void validateDateSelectionTextBox(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Wird ausgeführt wenn im Zeitraumtextbox Enter gedrückt wird
        /// </summary>
        private void textBoxTimeSpanPicker_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                RaiseTagFilialeGeandert();
            }
        }

        /// <summary>
        /// Wird geland wenn der Ansichtscombobox enter gedrückt wird
        /// </summary>
        private void comboBoxPlanAnsichtModus_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // comboBox soll sich ggf. eigenständig aktualisieren
                validateViewSelectionCombobox(null, null);
                RaiseTagFilialeGeandert();
            }
        }

        /// <summary>
        /// Wird ausgeführt wenn in einem der Auswahltextbox Enter gedrückt wird
        /// </summary>
        private void textBoxAuswahl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                RaiseTagFilialeGeandert();
            }
        }

        /// <summary>
        /// Wird ausgeführt wenn das Zeitraum-Auswahlfenster geschlossen wird
        /// </summary>
        private void validateDatePicker(object sender, EventArgs e)
        {
            // wenn der Anwender mit Ok bestätigt hat wird die Auswahl übernommen
            if (((Form)sender).DialogResult == DialogResult.OK)
            {
                // The dates are cut to whole days, as in SetAuswahl.
                textBoxTimeSpanPicker.drawDateSelectionTextBox(tsf.mc.SelectionStart.Date, tsf.mc.SelectionEnd.Date);
            }
        }

        /// <summary>
        /// Wird ausgeführt wenn der Explorer geschlossen wird
        /// </summary>
        private void validateObjectSelectionTreeview(object sender, EventArgs e)
        {
            // wenn der Anwender mit Ok bestätigt hat wird die Auswahl übernommen
            if (((Form)sender).DialogResult == DialogResult.OK)
            {
                // The checked items replace the whole selection; the lists are not merged.
                Agencies = ef.cst.getCheckedFilialen();
                Departments = ef.cst.getCheckedAbteilungen();
                Employees = ef.cst.getCheckedMitarbeiter();
                textBoxAuswahl2.drawObjectSelectionTextBox(Agencies, Departments, Employees);
            }
        }

        /// <summary>
        /// Wird ausgeführt wenn der Attanwender ein Element aus dem Auswahlcombobox auswählt
        /// </summary>
        private void validateViewSelectionCombobox(object sender, System.ComponentModel.CancelEventArgs e)
        {
            parseViewSelectionCombobox();
            
        }

        /// <summary>
        /// Hilfsmethode welche im Event des ObjektAuswahlTextBox auszuführen ist
        /// </summary>
        private void validateObjectSelectionTextBox(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Objekte aus eingabe übergeben
            Agencies = textBoxAuswahl2.Agencies;
            Departments = textBoxAuswahl2.Departments;
            Employees = textBoxAuswahl2.Employees;

            // Switches between the two standard views when the selection fits one better: a single
            // employee with no branch or department moves the planning view to the timesheet view,
            // and a single branch moves it back. Other views chosen by the user are left
            // unchanged.
            if (Employees.Count() == 1 && Agencies.Count() == 0 && Departments.Count() == 0 && ViewType == Program.ConfigServer.StandardAnsichtPlanungPAM)
            {
                ViewType = Program.ConfigServer.StandardAnsichtStundenblattPAM;
                drawViewSelectionCombobox();
            }
            else if (Employees.Count() == 0 && Agencies.Count() == 1 && Departments.Count() == 0 && ViewType == Program.ConfigServer.StandardAnsichtStundenblattPAM)
            {
                ViewType = Program.ConfigServer.StandardAnsichtPlanungPAM;
                drawViewSelectionCombobox();
            }
        }

        #endregion
    }
}
