/*
 * Holds a region identified by an ISO-3166-2 style Kuerzel, which both the country prefix checks
 * and the conversion to and from the Regionen enum read. Regions cannot be inserted, edited or
 * deleted by hand. With the StammdatenAendern permission, the selection context menu pushes this
 * region onto branches or groups of employees in bulk. Each menu item carries its precomputed
 * target list in Tag, which the click handlers hand to the matching RegionMehrfachZuweisen
 * overload. GUIStandardRegionWechseln applies one chosen AT or DE region everywhere.
 * GUIErstelleStandardwerte seeds the "NF" placeholder region that IsNotSet detects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Region (ISO-3166-2) für Feiertage, Filialen und Mitarbeiter
    /// </summary>
    [TypeConverter(typeof(DatenbankKlassenConverter<BORegion>))]
    [Category("Wo")]
    [DisplayName("Region")]
    [DefaultProperty("Bezeichnung")]
    [BeiProgrammstartLaden]
    public class BORegion : datenbankKlasse_Stammdaten1, IComparable<BORegion>, Interface.IDatenfeldBezeichnung, Interface.IDatenfeldAktiv, Interface.IStammdatenEintragPflicht
    {
        [Category("Eigenschaften")]
        [Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)")]
        [StringLength(50, ErrorMessage = "Max. 50 Zeichen.")]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// This code is stored in the Kuerzel property and must be set. The Is* properties call
        /// StartsWith on it, and ToEnum calls Replace on it, without a null check.
        /// </summary>
        [Description("Geben Sie den ISO-3166-2-Code als Kürzel für diesen Eintrag an.\nMax. 6 Zeichen.")]
        [DisplayName("Kürzel")]
        [Category("Eigenschaften")]
        [StringLength(6, ErrorMessage = "Max. 6 Zeichen.")]
        public string Kuerzel { get; set; }

        [Browsable(false)]
        public bool IsAT
        {
            // This is a prefix test, so every subdivision code that begins with the country part
            // matches as well as the bare country code.
            get { return Kuerzel.StartsWith("AT"); }
        }

        [Browsable(false)]
        public bool IsDE
        {
            get { return Kuerzel.StartsWith("DE"); }
        }

        [Browsable(false)]
        public bool IsCH
        {
            get { return Kuerzel.StartsWith("CH"); }
        }

        [Browsable(false)]
        public bool IsNotSet
        {
            // Detects the placeholder region created in GUIErstelleStandardwerte with Kuerzel
            // "NF".
            get { return Kuerzel.StartsWith("NF"); }
        }

        public BORegion()
        {
        }

        public override string GruppenName
        {
            get { return "Regionen"; }
        }

        /// <summary>
        /// Together with the two overrides below, this keeps regions from being added, removed or
        /// edited manually. Changes come only from the seeding and bulk-assignment code in this
        /// class.
        /// </summary>
        internal override bool isManualyDeletable
        {
            get { return false; }
        }

        internal override bool isManualyInsertable
        {
            get { return false; }
        }

        internal override bool isManualyEditable
        {
            get { return false; }
        }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Regionen;
        }

        [Browsable(false)]
        public BORegion Self
        {
            get { return this; }
        }

        public override string TabellenName
        {
            get { return "tbl_stamm_region"; }
        }

        /// <summary>
        /// Kontextmenü zum Hinterlegen der Region bei Filialen, Abteilungen und Mitarbeitern
        /// </summary>
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                ContextMenuStrip menue;
                // Without the permission the result is an empty new menu, not the base menu. The
                // hiding loop at the end then has nothing to act on.
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    menue = base.GUIKontextmenueBeiAuswahl;
                    menue.Items.Add(new ToolStripSeparator());
                    ToolStripMenuItem hinterlegenItem = new ToolStripMenuItem("Hinterlegen bei...");
                    menue.Items.Add(hinterlegenItem);

                    ToolStripMenuItem filialenItem = new ToolStripMenuItem("allen Filialen");
                    // Each Tag list is built when the menu is opened and already excludes branches
                    // or employees that reference this exact region object. A later click
                    // therefore acts on that snapshot, and an empty list makes the handler do
                    // nothing.
                    filialenItem.Tag = BOContainerTExtensions.SelectE<BOFiliale>(Program.Stamm.Filialen, true, true, false)
                        .Where(x => !ReferenceEquals(x.Region, this))
                        .ToList();
                    // Branch items use FilialenZuweisen_Click. All employee items share
                    // MitarbeiternZuweisen_Click, which relies on Tag holding a
                    // List<BOMitarbeiter>.
                    filialenItem.Click += FilialenZuweisen_Click;
                    hinterlegenItem.DropDownItems.Add(filialenItem);
                    hinterlegenItem.DropDownItems.Add(new ToolStripSeparator());

                    ToolStripMenuItem mitarbeiterItem = new ToolStripMenuItem("allen Mitarbeitern");
                    hinterlegenItem.DropDownItems.Add(mitarbeiterItem);

                    ToolStripMenuItem alleMitarbeiterItem = new ToolStripMenuItem("Aktiven und inaktiven Mitarbeitern");
                    alleMitarbeiterItem.Tag = BOContainerTExtensions.SelectE<BOMitarbeiter>(Program.Stamm.Mitarbeiter, true, false)
                        .Where(x => !ReferenceEquals(x.Region, this))
                        .ToList();
                    alleMitarbeiterItem.Click += MitarbeiternZuweisen_Click;
                    mitarbeiterItem.DropDownItems.Add(alleMitarbeiterItem);

                    ToolStripMenuItem aktiveMitarbeiterItem = new ToolStripMenuItem("Nur aktiven Mitarbeitern");
                    aktiveMitarbeiterItem.Tag = BOContainerTExtensions.SelectE<BOMitarbeiter>(Program.Stamm.Mitarbeiter, true, true, false)
                        .Where(x => !ReferenceEquals(x.Region, this))
                        .ToList();
                    aktiveMitarbeiterItem.Click += MitarbeiternZuweisen_Click;
                    mitarbeiterItem.DropDownItems.Add(aktiveMitarbeiterItem);

                    // Adds one submenu per branch, ordered by AnzeigeRang. Each branch submenu
                    // holds one nested item per department of that branch.
                    foreach (BOFiliale filiale in BOContainerTExtensions.SelectE<BOFiliale>(Program.Stamm.Filialen, true, true, false).OrderBy(x => x.AnzeigeRang))
                    {
                        ToolStripMenuItem filialeItem = new ToolStripMenuItem("allen Mitarbeitern der Filiale " + filiale.Bezeichnung);
                        filialeItem.BackColor = filiale.Farbe;
                        filialeItem.Tag = BOContainerTExtensions.SelectE2<BOMitarbeiter>(Program.Stamm.Mitarbeiter, true, filiale, true, false)
                            .Where(x => !ReferenceEquals(x.Region, this))
                            .ToList();
                        filialeItem.Click += MitarbeiternZuweisen_Click;
                        hinterlegenItem.DropDownItems.Add(filialeItem);

                        foreach (BOAbteilung abteilung in BOContainerTExtensions.SelectE<BOAbteilung>(Program.Stamm.Abteilungen, true, filiale, true, false).OrderBy(x => x.AnzeigeRang))
                        {
                            ToolStripMenuItem abteilungItem = new ToolStripMenuItem("allen Mitarbeitern der Abteilung " + abteilung.Bezeichnung);
                            // Department items reuse the branch colour, so they stay visually
                            // grouped under their branch.
                            abteilungItem.BackColor = filiale.Farbe;
                            abteilungItem.Tag = BOContainerTExtensions.SelectE<BOMitarbeiter>(Program.Stamm.Mitarbeiter, true, abteilung, true, false)
                                .Where(x => !ReferenceEquals(x.Region, this))
                                .ToList();
                            abteilungItem.Click += MitarbeiternZuweisen_Click;
                            filialeItem.DropDownItems.Add(abteilungItem);
                        }
                    }

                    // The holiday-region assignment menu is merged in only when more than one
                    // region is active. With a single active region there is no choice to map
                    // holidays to.
                    if (Program.Stamm.Regionen.Values.Where(x => x.Aktiv).Count() > 1)
                    {
                        menue.Items.Add(new ToolStripSeparator());
                        ToolStripManager.Merge(Program.Stamm.FeiertagRegionZuweisungen.BeispielElement.GUIKontextmenueOhneAuswahl, menue);
                    }
                }
                else
                {
                    menue = new ContextMenuStrip();
                }
                // Hides the "Mitarbeitern die Region der Filiale zuweisen" item that
                // GUIKontextmenueOhneAuswahl adds, in case the menu inherited from the base
                // includes it. Only top-level items are checked.
                foreach (ToolStripItem item in menue.Items)
                {
                    if (item.Text.StartsWith("Mitarbeitern die Region"))
                    {
                        item.Visible = false;
                    }
                }
                return menue;
            }
        }

        private void FilialenZuweisen_Click(object sender, EventArgs e)
        {
            // The sender's Tag holds the list stored when the menu was built. Because the list
            // type is List<BOFiliale>, the branch overload is chosen.
            List<BOFiliale> filialen = (sender as ToolStripMenuItem).Tag as List<BOFiliale>;
            RegionMehrfachZuweisen(filialen);
        }

        private void MitarbeiternZuweisen_Click(object sender, EventArgs e)
        {
            List<BOMitarbeiter> mitarbeiter = (sender as ToolStripMenuItem).Tag as List<BOMitarbeiter>;
            RegionMehrfachZuweisen(mitarbeiter);
        }

        /// <summary>
        /// Hinterlegt die Region nach Rückfrage bei allen übergebenen Mitarbeitern
        /// </summary>
        private void RegionMehrfachZuweisen(List<BOMitarbeiter> tosave)
        {
            // An empty list does nothing and shows no dialog. Every object gets the geaendert
            // status before the whole list is written in one InDBUpdaten call.
            if (tosave.Count > 0 && DialogResult.Yes == MessageBox.Show(string.Format("Region {0} wirklich bei ({1}) Mitarbeitern hinterlegen?", Bezeichnung, tosave.Count), "Sicher?", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                foreach (BOMitarbeiter mitarbeiter in tosave)
                {
                    mitarbeiter.Region = this;
                    mitarbeiter.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                }
                Program.Stamm.Mitarbeiter.InDBUpdaten(tosave);
                MessageBox.Show(string.Format("Region wurde bei {0} Mitarbeitern hinterlegt", tosave.Count));
            }
        }

        /// <summary>
        /// Hinterlegt die Region nach Rückfrage bei allen übergebenen Filialen
        /// </summary>
        private void RegionMehrfachZuweisen(List<BOFiliale> tosave)
        {
            // This works like the employee overload. An empty list shows no dialog, and after
            // confirmation every branch is marked geaendert and all of them are saved in one
            // InDBUpdaten call.
            if (tosave.Count > 0 && DialogResult.Yes == MessageBox.Show(string.Format("Region {0} wirklich bei ({1}) Filialen hinterlegen?", Bezeichnung, tosave.Count), "Sicher?", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                foreach (BOFiliale filiale in tosave)
                {
                    filiale.Region = this;
                    filiale.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                }
                Program.Stamm.Filialen.InDBUpdaten(tosave);
                MessageBox.Show(string.Format("Region wurde bei {0} Filialen hinterlegt", tosave.Count));
            }
        }

        /// <summary>
        /// Lässt den Benutzer eine Standardregion wählen und hinterlegt sie bei allen Filialen und Mitarbeitern
        /// </summary>
        public static BORegion GUIStandardRegionWechseln(bool ignoreBerechtigung)
        {
            // Passing ignoreBerechtigung = true skips the permission prompt entirely. Otherwise a
            // missing permission returns null before any dialog is shown.
            if (!ignoreBerechtigung && !Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Standardregion hinterlegen"))
            {
                return null;
            }
            // Only regions whose Kuerzel starts with AT or DE are offered, sorted by name. The
            // names array is built from this same list, so the index returned by the dialog maps
            // directly back into regionen.
            List<BORegion> regionen = Program.Stamm.Regionen.Values
                .Where(x => x.IsAT || x.IsDE)
                .OrderBy(x => x.Bezeichnung)
                .ToList();
            string[] bezeichnungen = regionen.Select(x => x.Bezeichnung).ToArray();
            int auswahl = Cliver.Message.Ask("Wählen Sie Ihre Region aus.\n\nTipp für Bayern: https://www.statistik.bayern.de/statistik/gebiet_bevoelkerung/zensus/himmelfahrt/index.php", 0, bezeichnungen);
            // A negative choice means nothing was selected, and the method returns null without
            // changing anything.
            if (auswahl >= 0)
            {
                // The branch call and the employee call each ask their own Yes/No question.
                // Declining one still lets the other run, and neither list is filtered, so records
                // that already hold the region are saved again.
                regionen[auswahl].RegionMehrfachZuweisen(Program.Stamm.Filialen.Values.ToList());
                regionen[auswahl].RegionMehrfachZuweisen(Program.Stamm.Mitarbeiter.Values.ToList());
                if (!regionen[auswahl].Aktiv)
                {
                    regionen[auswahl].AktivStatusWechseln(true);
                }
                // First() throws if no region with an "NF" Kuerzel exists, so the placeholder from
                // GUIErstelleStandardwerte has to be present before this runs.
                BORegion nichtFestgelegt = Program.Stamm.Regionen.Values.Where(x => x.IsNotSet).First();
                if (nichtFestgelegt.Aktiv)
                {
                    nichtFestgelegt.AktivStatusWechseln(true);
                }
                return regionen[auswahl];
            }
            return null;
        }

        public override ContextMenuStrip GUIKontextmenueOhneAuswahl
        {
            get
            {
                ContextMenuStrip menue = base.GUIKontextmenueOhneAuswahl;
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    // The "assign branch region" action is only offered when a choice exists,
                    // which means more than one active region and the change permission.
                    if (Program.Stamm.Regionen.Values.Where(x => x.Aktiv).Count() > 1)
                    {
                        ToolStripMenuItem anwendenItem = new ToolStripMenuItem("Mitarbeitern die Region der Filiale zuweisen");
                        anwendenItem.Click += anwenden3_Click;
                        menue.Items.Add(anwendenItem);
                    }
                }
                return menue;
            }
        }

        /// <summary>
        /// Weist den gewählten Mitarbeitern die Region ihrer Filiale zu
        /// </summary>
        private void anwenden3_Click(object sender, EventArgs e)
        {
            // The dialog returns null on cancel, and then nothing is changed. Otherwise
            // parameter.Mitarbeiter holds the employees the user picked.
            Parameter.ParamMitarbeiterMultiple parameter = Forms.AktionParameters.ShowDialog(new Parameter.ParamMitarbeiterMultiple(), "Region von Filiale übernehmen", "Mitarbeitern die Region der jeweiligen Filiale zuweisen") as Parameter.ParamMitarbeiterMultiple;
            if (parameter == null)
            {
                return;
            }
            foreach (BOMitarbeiter mitarbeiter in parameter.Mitarbeiter)
            {
                // Each employee takes the Region object of its ParentFiliale, so ParentFiliale
                // must be set. The whole set is then saved in one batch update.
                mitarbeiter.Region = mitarbeiter.ParentFiliale.Region;
                mitarbeiter.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.Mitarbeiter.InDBUpdaten(parameter.Mitarbeiter);
        }

        public int CompareTo(BORegion other)
        {
            // Ties on Bezeichnung are broken by ID. Two regions with the same name therefore still
            // get a stable order, and 0 is returned only when the IDs are also equal.
            if (Bezeichnung != other.Bezeichnung)
            {
                return Bezeichnung.CompareTo(other.Bezeichnung);
            }
            return ID.CompareTo(other.ID);
        }

        public void GUIErstelleStandardwerte(Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, Parameter.SMTPMailZugangsdaten mailInfo)
        {
            // Only datenZentrum is used. It inserts and saves a single active region with
            // Bezeichnung "Nicht Festgelegt" and Kuerzel "NF".
            datenZentrum.Regionen.AddRangeInklInDBNeuAnlegen(new List<BORegion>
            {
                new BORegion { Bezeichnung = "Nicht Festgelegt", Kuerzel = "NF", Aktiv = true }
            });
        }

        [Category("Eigenschaften")]
        [Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DefaultValue(true)]
        public bool Aktiv { get; set; }

        public static BORegion GetFromEnum(Regionen region)
        {
            // Enum member names use underscores where Kuerzel codes use hyphens, so a member AB_CD
            // looks up Kuerzel "AB-CD". The method returns null when no region has that code.
            string kuerzel = region.ToString().Replace('_', '-');
            return Program.Stamm.Regionen.Values.FirstOrDefault(x => x.Kuerzel == kuerzel);
        }

        public Regionen ToEnum()
        {
            // This is the reverse mapping, "AB-CD" to "AB_CD". When no enum member has that name,
            // DefaultIfEmpty supplies Regionen.NF instead of throwing.
            string enumname = Kuerzel.Replace('-', '_');
            return Tools.Enums.EnumHelper.Get<Regionen>()
                .Where(x => x.ToString() == enumname)
                .DefaultIfEmpty(Regionen.NF)
                .FirstOrDefault();
        }
    }
}
