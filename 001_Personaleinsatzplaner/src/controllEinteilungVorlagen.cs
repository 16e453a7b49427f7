/*
 * Collapsible panel listing assignment templates for one employee, day and department, raising
 * vorlageAuswahl when a template row is double-clicked. Update stores the three inputs, takes the
 * department from the employee when none is given, and reloads; until all three are set the list
 * stays empty. Each template row shows function key, status and rounded times, is coloured by
 * status and carries the template in Tag. A final row summarizes the minimal templates and only
 * shows a hint when double-clicked.
 */
using Personaleinsatzplaner.Aktionen;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tools;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// LEER wenn nicht von Aktion_MA_Tagesansicht_Einteilung_Vorlage.vb aufgerufen
    /// </summary>
    [DefaultEvent("vorlageAuswahl")]
    public class controllEinteilungVorlagen : controllCollapsable
    {
        public event vorlageAusgewaehltEventHandler vorlageAuswahl;

        #region Variablen

        private BOAbteilung Abteilung;
        private DateTime? Datum;
        private BOMitarbeiter Mitarbeiter;

        #endregion Variablen

        #region Steuerelemente

        private System.Windows.Forms.Button buttonNeu;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        public System.Windows.Forms.ListView treeViewEinteilung;

        #endregion Steuerelemente

        public controllEinteilungVorlagen() : base()
        {

            InitializeComponent();

            listeLaden();

        }
        public void Update(BOMitarbeiter _m, DateTime? _d, BOAbteilung _a)
        {

            Mitarbeiter = _m;
            Datum = _d;
            Abteilung = _a;
            if (Abteilung == null && Mitarbeiter != null)
            {
                Abteilung = Mitarbeiter.Abteilung;
            }
            listeLaden();
        }

        private void listeLaden()
        {
            treeViewEinteilung.Items.Clear();
            // Any missing input leaves the list cleared; the constructor's call always ends here
            // because the fields are still null.
            if (Mitarbeiter == null || Abteilung == null || Datum == null)
            {
                return;
            }
            List<BOEinteilngsVorlage> vorlagebos = BOEinteilngsVorlage.getVorlagenFuer(Mitarbeiter, Datum.Value, Abteilung);
            for (int i = 0; i < vorlagebos.Count; i++)
            {
                if (i > 0)
                {
                    // A blank separator row is added whenever status or the integer part of Von
                    // differs from the previous entry, so grouping follows the order
                    // getVorlagenFuer returns. Example: same status with Von 8.5 then 8.75 stays
                    // together; 8.75 then 9.0 gets a separator.
                    if (vorlagebos[i - 1].Status != vorlagebos[i].Status || (int)vorlagebos[i - 1].Von != (int)vorlagebos[i].Von)
                    {
                        treeViewEinteilung.Items.Add(string.Empty);
                    }
                }
                BOEinteilngsVorlage vorlageBO = vorlagebos[i];
                ListViewItem li = new ListViewItem($@"[F{vorlageBO.Funktionstaste}] {vorlageBO.Status.Bezeichnung} {vorlageBO.Von.ToTimeStringRoundedHmm()} - {vorlageBO.Bis.ToTimeStringRoundedHmm()}");
                li.Tag = vorlageBO;
                li.BackColor = vorlageBO.Status.Farbe;
                treeViewEinteilung.Items.Add(li);
            }

            // Minimal templates for all departments share one row whose Tag is the whole
            // collection, which the double-click handler tells apart from a single template.
            var minimalvorlagenFuerAlleAbteilungen = Minimalvorlage.Get(Mitarbeiter, Datum.Value);
            if (minimalvorlagenFuerAlleAbteilungen.Any())
            {
                var ezs = string.Join(", ", minimalvorlagenFuerAlleAbteilungen.Select(x => x.Startzeit.ToTimeStringRoundedHmm() + " - " + x.Stopzeit.ToTimeStringRoundedHmm()));
                ListViewItem li = new ListViewItem("[Shift]+[Status-Kürzel] " + ezs);
                li.Tag = minimalvorlagenFuerAlleAbteilungen;
                treeViewEinteilung.Items.Add(li);
            }
        }

        private void RaiseVorlageAusgewaehlt(BOEinteilngsVorlage _vorlage)
        {
            // Null templates are dropped, so subscribers only see real selections.
            if (_vorlage != null)
            {
                vorlageAuswahl(_vorlage);
            }
        }

        private void treeViewEinteilung_DoubleClick(object sender, EventArgs e)
        {
            ListView s = (ListView)sender;
            if (s.SelectedItems.Count > 0)
            {
                if (s.SelectedItems[0].Tag is BOEinteilngsVorlage)
                {
                    RaiseVorlageAusgewaehlt((BOEinteilngsVorlage)s.SelectedItems[0].Tag);
                }
                else if (s.SelectedItems[0].Tag is IEnumerable<Minimalvorlage>)
                {
                    MessageBox.Show("Die Shift-Taste in Kombination mit einem Status-Kürzel verwenden, um einen beliebigen Stundenstatus für die Dauer der Standard-Besetzung einzutragen. Bei Mehrfachauswahl wird für jeden Tag die jeweils hinterlegten Standard-Zeiten herangezogen.");
                }
                // The selection is cleared after every double-click on a selected row, whatever
                // its Tag holds.
                s.SelectedItems.Clear();
            }
        }

        private void treeViewEinteilung_Resize(object sender, EventArgs e)
        {
            // Keeps the single header-less column 6 pixels narrower than the control and skips the
            // assignment when the width already fits.
            if (columnHeader1.Width != this.Width - 6)
            {
                columnHeader1.Width = this.Width - 6;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeViewEinteilung = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonNeu = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // treeViewEinteilung
            // 
            this.treeViewEinteilung.AutoArrange = false;
            this.treeViewEinteilung.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.treeViewEinteilung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewEinteilung.FullRowSelect = true;
            this.treeViewEinteilung.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.treeViewEinteilung.LabelWrap = false;
            this.treeViewEinteilung.Location = new System.Drawing.Point(0, 16);
            this.treeViewEinteilung.Margin = new System.Windows.Forms.Padding(0);
            this.treeViewEinteilung.MultiSelect = false;
            this.treeViewEinteilung.Name = "treeViewEinteilung";
            this.treeViewEinteilung.ShowGroups = false;
            this.treeViewEinteilung.ShowItemToolTips = true;
            this.treeViewEinteilung.Size = new System.Drawing.Size(289, 194);
            this.treeViewEinteilung.TabIndex = 1;
            this.treeViewEinteilung.UseCompatibleStateImageBehavior = false;
            this.treeViewEinteilung.View = System.Windows.Forms.View.Details;
            this.treeViewEinteilung.DoubleClick += new System.EventHandler(this.treeViewEinteilung_DoubleClick);
            this.treeViewEinteilung.Resize += new System.EventHandler(this.treeViewEinteilung_Resize);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // buttonNeu
            // 
            this.buttonNeu.BackgroundImage = global::Personaleinsatzplaner.Properties.Resources.neu;
            this.buttonNeu.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonNeu.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonNeu.Location = new System.Drawing.Point(0, 210);
            this.buttonNeu.Margin = new System.Windows.Forms.Padding(0);
            this.buttonNeu.Name = "buttonNeu";
            this.buttonNeu.Size = new System.Drawing.Size(289, 22);
            this.buttonNeu.TabIndex = 2;
            this.buttonNeu.UseVisualStyleBackColor = true;
            this.buttonNeu.Visible = false;
            // 
            // controllEinteilungVorlagen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeViewEinteilung);
            this.Controls.Add(this.buttonNeu);
            this.Name = "controllEinteilungVorlagen";
            this.Size = new System.Drawing.Size(289, 232);
            this.Ueberschrift = "Vorlagen";
            this.Controls.SetChildIndex(this.buttonNeu, 0);
            this.Controls.SetChildIndex(this.treeViewEinteilung, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
