/*
 * Modal picker for master-data objects. The static ShowDialog checks the given objects in the
 * embedded tree, shows the form, and returns the checked objects if the user pressed "Anwenden",
 * or null for any other way of closing. Caption, description text and control box are set per
 * call.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    public class StammdatenAuswahlDialog : StandardVorlage
    {
        private Button button1;
        private Button buttonAnwenden;
        private System.ComponentModel.IContainer components;
        public ControllStammdatenTree controllStammdatenTree1;

        public StammdatenAuswahlDialog()
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterScreen;
            this.toolStripBeschreibung.Visible = true;
        }

        /// <summary>
        /// Null means cancelled. Passing false for showcontrolbox hides the window's close button
        /// and system menu.
        /// </summary>
        public static IEnumerable<datenbankKlasse> ShowDialog(IEnumerable<datenbankKlasse> objects, string Ueberschrift, string Beschreibung, bool showcontrolbox)
        {
            var tmp = new StammdatenAuswahlDialog();
            tmp.controllStammdatenTree1.setCheckedObjekte(objects);
            tmp.Text = Ueberschrift;
            tmp.Kurzbeschreibung = Beschreibung;
            tmp.ControlBox = showcontrolbox;
            if (tmp.ShowDialog() == DialogResult.OK) return tmp.controllStammdatenTree1.getCheckedObjekte();
            else return null;
        }

        /// <summary>
        /// Setting DialogResult to OK is what makes the static ShowDialog return the checked
        /// objects rather than null.
        /// </summary>
        private void buttonAnwenden_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void AktionParameters_Load(object sender, System.EventArgs e)
        {
           
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.buttonAnwenden = new System.Windows.Forms.Button();
            this.controllStammdatenTree1 = new ControllStammdatenTree();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(302, 183);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 13;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // buttonAnwenden
            // 
            this.buttonAnwenden.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonAnwenden.Location = new System.Drawing.Point(0, 461);
            this.buttonAnwenden.Name = "buttonAnwenden";
            this.buttonAnwenden.Size = new System.Drawing.Size(640, 26);
            this.buttonAnwenden.TabIndex = 15;
            this.buttonAnwenden.Text = "Anwenden";
            this.buttonAnwenden.UseVisualStyleBackColor = true;
            this.buttonAnwenden.Click += new System.EventHandler(this.buttonAnwenden_Click);
            // 
            // controllStammdatenTree1
            // 
            this.controllStammdatenTree1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.controllStammdatenTree1.Datasource = null;
            this.controllStammdatenTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controllStammdatenTree1.Durchsuchbar = false;
            this.controllStammdatenTree1.EditOnDoppelklick = false;
            this.controllStammdatenTree1.EventsRegistriert = false;
            this.controllStammdatenTree1.Location = new System.Drawing.Point(0, 25);
            this.controllStammdatenTree1.Margin = new System.Windows.Forms.Padding(0);
            this.controllStammdatenTree1.Minimiert = false;
            this.controllStammdatenTree1.Name = "controllStammdatenTree1";
            this.controllStammdatenTree1.ShowAbonnements = false;
            this.controllStammdatenTree1.ShowAbteilungen = false;
            this.controllStammdatenTree1.ShowAbteilungstypen = false;
            this.controllStammdatenTree1.ShowAnsichtModi = false;
            this.controllStammdatenTree1.ShowAufenthaltsgenehmigungen = false;
            this.controllStammdatenTree1.ShowAufenthaltstitel = false;
            this.controllStammdatenTree1.ShowAufgaben = false;
            this.controllStammdatenTree1.ShowAufgabentypen = false;
            this.controllStammdatenTree1.ShowBenutzerGruppen = false;
            this.controllStammdatenTree1.ShowBeschaeftigungstypen = false;
            this.controllStammdatenTree1.ShowBesetzungsprofile = false;
            this.controllStammdatenTree1.ShowCheckBoxes = false;
            this.controllStammdatenTree1.ShowDatums = false;
            this.controllStammdatenTree1.ShowEinteilungStatuse = false;
            this.controllStammdatenTree1.ShowFeiertage = false;
            this.controllStammdatenTree1.ShowFeiertagRegionZuweisungen = false;
            this.controllStammdatenTree1.ShowFilialen = false;
            this.controllStammdatenTree1.ShowFilialenmitverwaltung = false;
            this.controllStammdatenTree1.ShowFirmen = false;
            this.controllStammdatenTree1.ShowHierarchie = false;
            this.controllStammdatenTree1.ShowKontextmenue = false;
            this.controllStammdatenTree1.ShowMinimalbesetzungen = false;
            this.controllStammdatenTree1.ShowMitarbeiter = false;
            this.controllStammdatenTree1.ShowMitarbeiterInAbteilungRolle = false;
            this.controllStammdatenTree1.ShowMitarbeiterZusaetzlicheAbteilungen = false;
            this.controllStammdatenTree1.ShowNormalstundenVerteilung = false;
            this.controllStammdatenTree1.ShowNurAktive = true;
            this.controllStammdatenTree1.ShowOeffnungszeitenSets = false;
            this.controllStammdatenTree1.ShowQualifikationen = false;
            this.controllStammdatenTree1.ShowRegionen = false;
            this.controllStammdatenTree1.ShowStaatsbuergerschaften = false;
            this.controllStammdatenTree1.ShowTrainings = false;
            this.controllStammdatenTree1.ShowUeberstundenZuschlaege = false;
            this.controllStammdatenTree1.ShowVorlagenEinteilungen = false;
            this.controllStammdatenTree1.ShowZeitstempelRegelungen = false;
            this.controllStammdatenTree1.Size = new System.Drawing.Size(640, 436);
            this.controllStammdatenTree1.TabIndex = 16;
            this.controllStammdatenTree1.Ueberschrift = "";
            // 
            // StammdatenAuswahlDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 487);
            this.Controls.Add(this.controllStammdatenTree1);
            this.Controls.Add(this.buttonAnwenden);
            this.Controls.Add(this.button1);
            this.Name = "StammdatenAuswahlDialog";
            this.Text = "Aktionsparameter";
            this.Load += new System.EventHandler(this.AktionParameters_Load);
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.buttonAnwenden, 0);
            this.Controls.SetChildIndex(this.controllStammdatenTree1, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
