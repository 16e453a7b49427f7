/*
 * Maximized, read-only day plan for a user who has been identified by a time-recording code. It
 * reuses the staffing control with a toolbar reduced to forward and back, and with a view mode
 * cloned from the configured standard "who is here" mode. Load filters the plan to today for the
 * given branches. Users allowed to view other people's plans also get a branch combo box, which
 * re-filters the shown date range through SetFilialAuswahl. Closing can also close the main window
 * when the constructor flag asks for it.
 */
using Newtonsoft.Json;
using Personaleinsatzplaner.ControllsUser;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Forms
{
    [Zugriffsberechtigung(Berechtigungstypen.EinteilungFremdEinsehen)]
    public class TagesansichtZeiterfassungsTerminal : System.Windows.Forms.Form
    {
        private BOPlanansichtmodus AnsichtModus;

        private System.ComponentModel.IContainer components;
        private controllPersonaleinsatz controllPersonaleinsatz1;
        private ComboBoxErweitertFiliale comboBoxErweitertFiliale1;
       
        public List<BOFiliale> Filialen { get; set; }
        public bool CloseAppOnFormClose {get;}

        /// <summary>
        /// Applies the view settings to a clone of the configured standard mode, then forces it
        /// read-only with the edit toolbar switched on.
        /// </summary>
        public TagesansichtZeiterfassungsTerminal(BOBenutzer bZeiterfassungscodeGeprueft, List<BOFiliale> fL, bool closeAppOnFormClose)
        {
            this.InitializeComponent();
            this.Filialen = fL;
            this.AnsichtModus = Program.ConfigServer.StandardAnsichtWerIstGeradeDaPAM.Clone() as BOPlanansichtmodus;
            this.AnsichtModus.Einstellungen.ShowSymbolleisteBearbeiten = true;
            // Hides every toolbar item except the forward and back buttons.
            foreach (var item in this.controllPersonaleinsatz1.toolStrip1.Items)
            {
                (item as System.Windows.Forms.ToolStripItem).Visible = item == this.controllPersonaleinsatz1.toolStripButtonWeiter || item == this.controllPersonaleinsatz1.toolStripButtonZuerueck;
            }
            this.controllPersonaleinsatz1.ToolbarFuerTagesansichtZeiterfassungTerminal = true;
            this.controllPersonaleinsatz1.CurrentUser = bZeiterfassungscodeGeprueft;
            this.AnsichtModus.Einstellungen.Schreibschutz = true;

            // The branch combo box appears only with this permission. It preselects the user's own
            // branch and adds an empty entry. The change handler is attached after the
            // preselection, so the initial value does not trigger a re-filter.
            var fremdeinsehen = bZeiterfassungscodeGeprueft.IsBerechtigt(Berechtigungstypen.EinteilungFremdEinsehen);
            this.comboBoxErweitertFiliale1.Visible = fremdeinsehen;
            if (fremdeinsehen)
            {
                this.comboBoxErweitertFiliale1.SelectedWert = bZeiterfassungscodeGeprueft.Mitarbeiter.ParentFiliale;
                this.comboBoxErweitertFiliale1.Items.Add(string.Empty);
                this.comboBoxErweitertFiliale1.SelectedValueChanged += new System.EventHandler(this.comboBoxErweitertFiliale1_SelectedValueChanged);
            }
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.CloseAppOnFormClose = closeAppOnFormClose;
        }

        private void comboBoxErweitertFiliale1_SelectedValueChanged(object sender, System.EventArgs e)
        {
            var f = this.comboBoxErweitertFiliale1.SelectedWert; 
            SetFilialAuswahl(f);
        }

        /// <summary>
        /// A branch restricts the plan to that one branch, and null means all active branches. The
        /// date range shown now is kept, so AngezeigteFixDatums must contain at least one date.
        /// </summary>
        public void SetFilialAuswahl(BOFiliale f)
        {
            if (f != null) this.Filialen = new List<BOFiliale>() { f };
            else this.Filialen = Program.Stamm.Filialen.Values.Where(x => x.Aktiv).ToList();
            if (!Program.DesignMode)
            {
                this.controllPersonaleinsatz1.SetFilter(new EventArtsAuswahlFilter(this.controllPersonaleinsatz1.AngezeigteFixDatums.First(), this.controllPersonaleinsatz1.AngezeigteFixDatums.Last(), this.Filialen, new List<BOAbteilung>(), new List<BOMitarbeiter>(), this.AnsichtModus, Program.Stamm), true);
            }
        }

        /// <summary>
        /// The main window is closed only when the flag is set and it still exists and is not
        /// disposed.
        /// </summary>
        private void TagesansichtZeiterfassungsTerminal_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if (CloseAppOnFormClose && Program.Hauptfenster != null && !Program.Hauptfenster.IsDisposed)
            {
                Program.Hauptfenster.Close();
            }
        }

        /// <summary>
        /// The first filter covers today only, from the branches passed to the constructor. The
        /// Program.DesignMode check skips loading in the designer.
        /// </summary>
        private void TagesansichtZeiterfassungsTerminal_Load(object sender, System.EventArgs e)
        {
            if (!Program.DesignMode)
            {
                this.controllPersonaleinsatz1.SetFilter(new EventArtsAuswahlFilter(System.DateTime.Now.Date, System.DateTime.Now.Date, this.Filialen, new List<BOAbteilung>(), new List<BOMitarbeiter>(), this.AnsichtModus, Program.Stamm), true);
            }
           
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagesansichtZeiterfassungsTerminal));
            this.controllPersonaleinsatz1 = new Personaleinsatzplaner.ControllsUser.controllPersonaleinsatz();
            this.comboBoxErweitertFiliale1 = new ComboBoxErweitertFiliale();
            ((System.ComponentModel.ISupportInitialize)(this.controllPersonaleinsatz1)).BeginInit();
            this.SuspendLayout();
            // 
            // controllPersonaleinsatz1
            // 
            this.controllPersonaleinsatz1.AusgewaehlteAbteilung = null;
            this.controllPersonaleinsatz1.AusgewaehlteFiliale = null;
            this.controllPersonaleinsatz1.AusgewaehlterMitarbeiter = null;
            this.controllPersonaleinsatz1.AusgewaehltesDatum = new System.DateTime(((long)(0)));
            this.controllPersonaleinsatz1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controllPersonaleinsatz1.EventsSindRegistriert = true;
            this.controllPersonaleinsatz1.Location = new System.Drawing.Point(0, 21);
            this.controllPersonaleinsatz1.Name = "controllPersonaleinsatz1";
            this.controllPersonaleinsatz1.Size = new System.Drawing.Size(725, 391);
            this.controllPersonaleinsatz1.TabIndex = 1;
            // 
            // comboBoxErweitertFiliale1
            // 
            this.comboBoxErweitertFiliale1.DisplayMember = "Bezeichnung";
            this.comboBoxErweitertFiliale1.Dock = System.Windows.Forms.DockStyle.Top;
            this.comboBoxErweitertFiliale1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxErweitertFiliale1.FormattingEnabled = true;
            this.comboBoxErweitertFiliale1.Location = new System.Drawing.Point(0, 0);
            this.comboBoxErweitertFiliale1.Name = "comboBoxErweitertFiliale1";
            this.comboBoxErweitertFiliale1.SelectedWert = null;
            this.comboBoxErweitertFiliale1.Size = new System.Drawing.Size(725, 21);
            this.comboBoxErweitertFiliale1.TabIndex = 2;
            this.comboBoxErweitertFiliale1.ValueMember = "SelfAsDK";
            this.comboBoxErweitertFiliale1.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 16F);
            // 
            // TagesansichtZeiterfassungsTerminal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(725, 412);
            this.Controls.Add(this.controllPersonaleinsatz1);
            this.Controls.Add(this.comboBoxErweitertFiliale1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TagesansichtZeiterfassungsTerminal";
            this.Text = "Tagesplan";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TagesansichtZeiterfassungsTerminal_FormClosed);
            this.Load += new System.EventHandler(this.TagesansichtZeiterfassungsTerminal_Load);
            ((System.ComponentModel.ISupportInitialize)(this.controllPersonaleinsatz1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
