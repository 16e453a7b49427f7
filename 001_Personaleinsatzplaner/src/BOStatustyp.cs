/*
 * Defines a status-group master-data record that is stored in tbl_stamm_statustyp and edited
 * through property grids, with its member statuses found by scanning the global status cache in
 * Program.Stamm. Groups sort by name, then by ID. For users with master-data rights, the context
 * menu can change the ID. That change inserts a clone under the new ID, moves every status of the
 * old group to the clone and deletes the old group, all inside one transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using System.Windows.Forms;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Properties;
using Tools;
using Tools.Database;


namespace Personaleinsatzplaner
{
    [System.ComponentModel.TypeConverterAttribute(typeof(DatenbankKlassenConverter<BOStatustyp>))]
    [Category("Was")]
    [DisplayName("Statusgruppe")]
    [DefaultProperty("Bezeichnung")]
    [BeiProgrammstartLaden]
    public class BOStatustyp : datenbankKlasse_Stammdaten1, IComparable<BOStatustyp>,
        IDatenfeldAktiv, IDatenfeldBezeichnung, IIDAenderbar
    {
        public BOStatustyp()
        {
        }

        #region Eigenschaften

        [Category("Eigenschaften")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
        [DefaultValue(true)]
        public bool Aktiv { get; set; }

        [Category("Eigenschaften")]
        [StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
        [Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)")]
        public String Bezeichnung { get; set; }

        [Category("Basisinformation")]
        [Description("Eindeutige ID. Soll nach Möglichkeit ident sein mit Ihrer Lohnverrechnung etc.")]
        [ReadOnly(false)]
        [DisplayName("ID")]
        public override int ID
        {
            // Only forwards to the base ID; the override lets the property-grid attributes above,
            // including ReadOnly(false), apply to ID.
            get { return base.ID; }
            set { base.ID = value; }
        }

        [Category("Darstellung")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DefaultValue(true)]
        [Description("Ja = Statusgruppe wird in Planungsansicht nicht angezeigt. Untergeordnete Stati werden auf oberster Ebene ohne Gruppierung angezeigt.\nNein = Untergeordnete Stati werden in Planungsansicht unterhalb dieser Statusgruppe gruppiert dargestellt.")]
        public bool Transparent { get; set; }

        #endregion

        #region Zusätzliche Eigenschaften

        [Browsable(false)]
        public List<BOEinteilungStatus> EinteilungStatusListe
        {
            get
            {
                // Builds a new list on every access by walking all cached statuses and keeping
                // those whose Gruppe == this. Each call therefore costs a full scan, and a group
                // with no statuses yields an empty list rather than null.
                List<BOEinteilungStatus> Liste = new List<BOEinteilungStatus>();
                foreach (BOEinteilungStatus s in Program.Stamm.Statusse.Values)
                    if (s.Gruppe == this)
                        Liste.Add(s);
                return Liste;
            }
        }

        public override string GruppenName
        {
            get { return "Statusgruppen"; }
        }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Statustypen;
        }

        [Browsable(false)]
        public BOStatustyp Self
        {
            get { return this; }
        }

        public override string TabellenName
        {
            get { return "tbl_stamm_statustyp"; }
        }

        #endregion

        #region Methoden

        public int CompareTo(BOStatustyp other)
        {
            // Orders by Bezeichnung through string.Compare, falling back to ID only when the names
            // are equal. For example, "Urlaub"/5 against "Urlaub"/2 gives 5.CompareTo(2) = 1, so
            // ID 2 sorts first. The other group must not be null, since its Bezeichnung is read
            // directly.
            if (Bezeichnung != other.Bezeichnung)
                return string.Compare(Bezeichnung, other.Bezeichnung);
            return ID.CompareTo(other.ID);
        }

        public override datenbankKlasse CloneAndPrepareForCreateNewTemplate()
        {
            BOStatustyp neu = (BOStatustyp)base.CloneAndPrepareForCreateNewTemplate();
            // A copied template must not keep the source's key, so it takes the next free ID from
            // the cache, searching from 1 with no IDs excluded.
            neu.ID = Program.Stamm.Statustypen.GetNextFreieIDInCache(1, Enumerable.Empty<int>());
            return neu;
        }

        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                ContextMenuStrip ks = base.GUIKontextmenueBeiAuswahl;
                // The menu from the base is extended in place, and the entry appears only when the
                // current user holds StammdatenAendern.
                if (Program.BenutzerAktuell.IsBerechtigt(
                    Personaleinsatzplaner.Berechtigungstypen.StammdatenAendern))
                    ks.Items.Add("ID ändern", Resources.bearbeiten, IDAendern);

                return ks;
            }
        }

        public void IDAendern(object sender, EventArgs e)
        {
            ParameterNeueID<BOStatustyp> p = new ParameterNeueID<BOStatustyp>();
            if
                (AktionParameters.ShowDialog(p, "Neue ID", "Geben Sie die neue ID ein") == null) return;

            BOStatustyp newGruppe = (BOStatustyp)Clone();
            // Marking the clone notSaved makes it a new row under the new ID rather than an update
            // of the old one.
            newGruppe.DatenbankStatus = BOStatus.notSaved;
            newGruppe.ID = p.NeueID;

            // Both the old and new group are passed to the scope. Insert, repoint and delete then
            // run as one critical change.
            var t = new TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600), new IEnumerable[] { new List<BOStatustyp>() { this, newGruppe } });
            t.CriticalChange = true;
            using (t)
            {
                // The new group must exist before statuses point to it, and the old one is deleted
                // only after none refer to it any more.
                Program.Stamm.Statustypen.AddInklInDBNeuAnlegen(newGruppe);

                // Statuses are fetched through get with FilterByAll rather than read from the
                // cached Values. ToList fixes the set so the same statuses are both changed and
                // written back.
                var stammStatus = Program.Stamm.Statusse.@get(new FilterByAll<BOEinteilungStatus>(), true, true).Values
                                    .Where(x => x.Gruppe == this).ToList();
                foreach (var s in stammStatus)
                {
                    s.Gruppe = newGruppe;
                    s.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.Statusse.InDBUpdaten(stammStatus);

                Program.Stamm.Statustypen.RemoveInklInDBLoeschen(this);

                // Complete is reached only when the insert, the status update and the delete have
                // all run without throwing.
                t.Complete();
            }
        }

        #endregion
    }
}
