namespace Personaleinsatzplaner.Forms {
    partial class Stammdatenverwaltung {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Stammdatenverwaltung));
            this.controllStammdatenTree1 = new ControllStammdatenTree();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.controllListViewFuerDatenKlasse1 = new Personaleinsatzplaner.ControllsUser.controllListViewFuerDatenKlasse();
            this.propertyGrid1 = new Personaleinsatzplaner.Presentation.ReadOnlyPropGrid();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // controllStammdatenTree1
            // 
            this.controllStammdatenTree1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.controllStammdatenTree1.Datasource = null;
            this.controllStammdatenTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controllStammdatenTree1.Durchsuchbar = true;
            this.controllStammdatenTree1.EditOnDoppelklick = false;
            this.controllStammdatenTree1.EventsRegistriert = true;
            this.controllStammdatenTree1.Location = new System.Drawing.Point(0, 0);
            this.controllStammdatenTree1.Margin = new System.Windows.Forms.Padding(0);
            this.controllStammdatenTree1.Minimiert = false;
            this.controllStammdatenTree1.Name = "controllStammdatenTree1";
            this.controllStammdatenTree1.ShowAbonnements = true;
            this.controllStammdatenTree1.ShowAbteilungen = true;
            this.controllStammdatenTree1.ShowAbteilungstypen = true;
            this.controllStammdatenTree1.ShowAnsichtModi = true;
            this.controllStammdatenTree1.ShowAufgaben = true;
            this.controllStammdatenTree1.ShowAufgabentypen = true;
            this.controllStammdatenTree1.ShowBenutzerGruppen = true;
            this.controllStammdatenTree1.ShowBeschaeftigungstypen = true;
            this.controllStammdatenTree1.ShowBesetzungsprofile = true;
            this.controllStammdatenTree1.ShowCheckBoxes = false;
            this.controllStammdatenTree1.ShowEinteilungStatuse = true;
            this.controllStammdatenTree1.ShowFeiertage = true;
            this.controllStammdatenTree1.ShowFeiertagRegionZuweisungen = true;
            this.controllStammdatenTree1.ShowFilialen = true;
            this.controllStammdatenTree1.ShowFilialenmitverwaltung = true;
            this.controllStammdatenTree1.ShowFirmen = true;
            this.controllStammdatenTree1.ShowHierarchie = false;
            this.controllStammdatenTree1.ShowKontextmenue = true;
            this.controllStammdatenTree1.ShowMinimalbesetzungen = true;
            this.controllStammdatenTree1.ShowMitarbeiter = true;
            this.controllStammdatenTree1.ShowMitarbeiterZusaetzlicheAbteilungen = true;
            this.controllStammdatenTree1.ShowNormalstundenVerteilung = true;
            this.controllStammdatenTree1.ShowNurAktive = true;
            this.controllStammdatenTree1.ShowQualifikationen = true;
            this.controllStammdatenTree1.ShowRegionen = true;
            this.controllStammdatenTree1.ShowTrainings = true;
            this.controllStammdatenTree1.ShowUeberstundenZuschlaege = true;
            this.controllStammdatenTree1.ShowVorlagenEinteilungen = true;
            this.controllStammdatenTree1.ShowZeitstempelRegelungen = true;
            this.controllStammdatenTree1.ShowOeffnungszeitenSets = true;
            this.controllStammdatenTree1.ShowStaatsbuergerschaften = true;
            this.controllStammdatenTree1.ShowAufenthaltstitel = true;
            this.controllStammdatenTree1.ShowAufenthaltsgenehmigungen = true;
            this.controllStammdatenTree1.Size = new System.Drawing.Size(213, 313);
            this.controllStammdatenTree1.TabIndex = 0;
            this.controllStammdatenTree1.Ueberschrift = "Explorer";
            this.controllStammdatenTree1.ObjektSelectedChangedEvent += new ControllStammdatenTree.OnObjektSelectedChangedEventHandler(this.controllStammdatenTree1_ObjektSelectedChangedEvent);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.controllListViewFuerDatenKlasse1);
            this.splitContainer1.Panel2.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Size = new System.Drawing.Size(516, 313);
            this.splitContainer1.SplitterDistance = 258;
            this.splitContainer1.TabIndex = 3;
            // 
            // controllListViewFuerDatenKlasse1
            // 
            this.controllListViewFuerDatenKlasse1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.controllListViewFuerDatenKlasse1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controllListViewFuerDatenKlasse1.Location = new System.Drawing.Point(0, 0);
            this.controllListViewFuerDatenKlasse1.Margin = new System.Windows.Forms.Padding(0);
            this.controllListViewFuerDatenKlasse1.Minimiert = false;
            this.controllListViewFuerDatenKlasse1.Name = "controllListViewFuerDatenKlasse1";
            this.controllListViewFuerDatenKlasse1.ShowKontextMenue = true;
            this.controllListViewFuerDatenKlasse1.Size = new System.Drawing.Size(258, 313);
            this.controllListViewFuerDatenKlasse1.TabIndex = 0;
            this.controllListViewFuerDatenKlasse1.Ueberschrift = "Unterelemente";
            this.controllListViewFuerDatenKlasse1.View = System.Windows.Forms.View.Details;
            this.controllListViewFuerDatenKlasse1.AuswahlEvent += new Personaleinsatzplaner.ControllsUser.controllListViewFuerDatenKlasse.OnAuswahlEventHandler(this.controllListViewFuerDatenKlasse1_AuswahlEvent);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Enabled = true;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(254, 313);
            this.propertyGrid1.TabIndex = 2;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 25);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.controllStammdatenTree1);
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer1);
            this.splitContainer2.Size = new System.Drawing.Size(733, 313);
            this.splitContainer2.SplitterDistance = 213;
            this.splitContainer2.TabIndex = 1;
            // 
            // Stammdatenverwaltung
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(733, 338);
            this.Controls.Add(this.splitContainer2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Stammdatenverwaltung";
            this.Text = "Stammdaten";
            this.Controls.SetChildIndex(this.splitContainer2, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Personaleinsatzplaner.ControllsUser.controllListViewFuerDatenKlasse controllListViewFuerDatenKlasse1;
        private ControllStammdatenTree controllStammdatenTree1;
        private Personaleinsatzplaner.Presentation.ReadOnlyPropGrid propertyGrid1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
    }
}
