/*
 * Shows a pop-up with a check-box tree (cst) over Program.Stamm, in which the caller ticks
 * organisation units and, optionally, employees. The caller hands the current selection to
 * Show(auswahl, …), then reads DialogResult and the ticked objects from cst once the form hides
 * itself. The OK button and losing focus confirm with OK, while Escape cancels. The check box
 * under the tree mirrors cst.ShowMitarbeiter and rebuilds the tree when it is toggled while the
 * form is visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Forms;

namespace Personaleinsatzplaner.Presentation.Controls;

public class ExplorerForm : Form
{
    public ExplorerForm()
    {
        InitializeComponent();

        if (Program.DesignMode == false)
        {
            this.cst.Datasource = Program.Stamm;
        }

        // InitializeComponent has already subscribed CheckedChanged, so this raises it; the
        // handler's equality guard turns that into a no-op.
        this.checkBoxShowMitarbeiter.Checked = this.cst.ShowMitarbeiter;
    }

    private void ExplorerForm_Load(object sender, EventArgs e)
    {
        if (Program.DesignMode == false)
        {
            this.cst.AnsichtUpdaten();
        }
    }

    public void Show(IEnumerable<datenbankKlasse> auswahl, bool showMitarbeiter, string ansichtBezeichnung)
    {
        // Reset to None so callers can tell confirmation (OK) apart from Escape, which sets
        // Cancel.
        this.DialogResult = DialogResult.None;

        // The first call raises Load, which builds the tree with AnsichtUpdaten before the ticks
        // below are applied.
        Show();

        this.cst.setCheckedObjekte(auswahl);

        // The warning uses the caller's flag as passed, so it still appears when employees are
        // switched on below.
        this.toolTip1.SetToolTip(this.checkBoxShowMitarbeiter, showMitarbeiter ? string.Empty : "Die Ansicht '" + ansichtBezeichnung + "' ist nicht für eine Mitarbeiter-Auswahl ausgelegt. Wählen Sie lieber nur Organisationseinheiten oder im Anschluss eine geeignetere Ansicht aus.");

        // A selection containing any BOMitarbeiter turns the employee nodes on, whatever flag the
        // caller passed.
        if (showMitarbeiter == false)
        {
            if (auswahl.OfType<BOMitarbeiter>().Any() == true)
            {
                showMitarbeiter = true;
            }
        }

        if (this.checkBoxShowMitarbeiter.Checked != showMitarbeiter)
        {
            this.checkBoxShowMitarbeiter.Checked = showMitarbeiter;
        }
    }

    private void ExplorerSchliessen_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;
        this.Hide();
    }

    /// <summary>
    /// Clicking outside the pop-up counts as confirming the selection, unless Escape was pressed.
    /// </summary>
    private void f1_Deactivate(object sender, EventArgs e)
    {
        if (this.DialogResult == DialogResult.None)
            this.DialogResult = DialogResult.OK;
        this.Hide();
    }
    /// <summary>
    /// KeyPreview is set in InitializeComponent, so this sees Escape even while the tree has focus.
    /// </summary>
    private void f1_KeyDown(object sender, KeyEventArgs e)
    {
        // Escape discards the ticks (Cancel) before hiding, which raises Deactivate.
        if (e.KeyCode == Keys.Escape)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
            return;
        }
    }

    public ControllStammdatenTree cst;

    private void InitializeComponent()
    {
            components = new System.ComponentModel.Container();
            button1 = new Button();
            flowLayoutPanel1 = new FlowLayoutPanel();
            checkBoxShowMitarbeiter = new CheckBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            cst = new ControllStammdatenTree();
            toolTip1 = new ToolTip(components);
            flowLayoutPanel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Dock = DockStyle.Fill;
            button1.Image = Properties.Resources.hackerl;
            button1.ImageAlign = ContentAlignment.MiddleLeft;
            button1.Location = new Point(0, 28);
            button1.Margin = new Padding(0);
            button1.Name = "button1";
            button1.Size = new Size(284, 50);
            button1.TabIndex = 1;
            button1.Text = "OK";
            button1.UseVisualStyleBackColor = true;
            button1.Click += ExplorerSchliessen_Click;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(checkBoxShowMitarbeiter);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel1.Location = new Point(3, 3);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(278, 22);
            flowLayoutPanel1.TabIndex = 2;
            flowLayoutPanel1.WrapContents = false;
            // 
            // checkBoxShowMitarbeiter
            // 
            checkBoxShowMitarbeiter.AutoSize = true;
            checkBoxShowMitarbeiter.Location = new Point(3, 3);
            checkBoxShowMitarbeiter.Name = "checkBoxShowMitarbeiter";
            checkBoxShowMitarbeiter.Size = new Size(121, 17);
            checkBoxShowMitarbeiter.TabIndex = 0;
            checkBoxShowMitarbeiter.Text = "Mitarbeiter anzeigen";
            checkBoxShowMitarbeiter.UseVisualStyleBackColor = true;
            checkBoxShowMitarbeiter.CheckedChanged += checkBoxShowMitarbeiter_CheckedChanged;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 0);
            tableLayoutPanel1.Controls.Add(button1, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Bottom;
            tableLayoutPanel1.Location = new Point(0, 216);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            tableLayoutPanel1.Size = new Size(284, 78);
            tableLayoutPanel1.TabIndex = 3;
            // 
            // cst
            // 
            cst.BorderStyle = BorderStyle.FixedSingle;
            cst.Datasource = null;
            cst.Dock = DockStyle.Fill;
            cst.Durchsuchbar = false;
            cst.EditOnDoppelklick = false;
            cst.EventsRegistriert = false;
            cst.Location = new Point(0, 0);
            cst.Margin = new Padding(0);
            cst.Minimiert = false;
            cst.Name = "cst";
            cst.ShowAbonnements = false;
            cst.ShowAbteilungen = true;
            cst.ShowAbteilungstypen = false;
            cst.ShowAnsichtModi = false;
            cst.ShowAufgaben = false;
            cst.ShowAufgabentypen = false;
            cst.ShowBenutzerGruppen = false;
            cst.ShowBeschaeftigungstypen = false;
            cst.ShowBesetzungsprofile = false;
            cst.ShowCheckBoxes = true;
            cst.ShowDatums = false;
            cst.ShowEinteilungStatuse = false;
            cst.ShowFeiertage = false;
            cst.ShowFeiertagRegionZuweisungen = false;
            cst.ShowFilialen = true;
            cst.ShowFilialenmitverwaltung = false;
            cst.ShowFirmen = false;
            cst.ShowHierarchie = false;
            cst.ShowKontextmenue = false;
            cst.ShowMinimalbesetzungen = false;
            cst.ShowMitarbeiter = true;
            cst.ShowMitarbeiterZusaetzlicheAbteilungen = false;
            cst.ShowNormalstundenVerteilung = false;
            cst.ShowNurAktive = true;
            cst.ShowOeffnungszeitenSets = false;
            cst.ShowQualifikationen = false;
            cst.ShowRegionen = false;
            cst.ShowTrainings = false;
            cst.ShowUeberstundenZuschlaege = false;
            cst.ShowVorlagenEinteilungen = false;
            cst.ShowZeitstempelRegelungen = false;
            cst.Size = new Size(284, 216);
            cst.TabIndex = 0;
            cst.Ueberschrift = "";
            // 
            // ExplorerForm
            // 
            AcceptButton = button1;
            ClientSize = new Size(284, 294);
            ControlBox = false;
            Controls.Add(cst);
            Controls.Add(tableLayoutPanel1);
            KeyPreview = true;
            Name = "ExplorerForm";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.Manual;
            Deactivate += f1_Deactivate;
            Load += ExplorerForm_Load;
            KeyDown += f1_KeyDown;
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
    }

    private FlowLayoutPanel flowLayoutPanel1;
    private CheckBox checkBoxShowMitarbeiter;
    private TableLayoutPanel tableLayoutPanel1;
    private ToolTip toolTip1;
    private IContainer components;
    private Button button1;

    private void checkBoxShowMitarbeiter_CheckedChanged(object sender, EventArgs e)
    {
        if (this.cst.ShowMitarbeiter != this.checkBoxShowMitarbeiter.Checked)
        {
            this.cst.ShowMitarbeiter = this.checkBoxShowMitarbeiter.Checked;

            // The tree is rebuilt only while the form is visible; a hidden form just stores the
            // new flag in cst.
            if (this.Visible)
            {
                this.cst.AnsichtUpdaten(true);
            }
        }
    }
}
