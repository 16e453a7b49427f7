/*
 * Defines a department type as a master-data record that is shown in property grids and stored in
 * table tbl_stamm_abteilungstyp. A caller can seed default department types for a customer branch,
 * and the IDs for each new batch come from the parent list's free-ID search. Users with the
 * StammdatenAendern permission get a context-menu entry to change an ID. Changing an ID inserts a
 * copy under the new ID, repoints every department that used the old record, then deletes the old
 * record, all inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Tools.Database;
using Tools.UITypeEditors;
using System.Data;
using Tools;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(DatenbankKlassenConverter<BOAbteilungstyp>)), Category("Was"), DisplayName("Abteilungstyp"), DefaultProperty("Bezeichnung"), BeiProgrammstartLaden]
    public class BOAbteilungstyp : datenbankKlasse_Stammdaten1, IIDAenderbar, IDatenfeldAktiv, IStammdatenEintragPflicht, IDatenfeldBezeichnung
    {
        /// <summary>
        /// New records start active, so they appear in lists until someone switches them off.
        /// </summary>
        private bool aktiv = true;

        [Category("Eigenschaften"), Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?"), TypeConverter(typeof(BooleanconverterDE)), DefaultValue(true)]
        public bool Aktiv { get => this.aktiv; set => this.aktiv = value; }

        [Category("Eigenschaften"), Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)"), System.ComponentModel.DataAnnotations.StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// ReadOnly(false) lets the ID be typed into the property grid, and the override only
        /// forwards to the base value.
        /// </summary>
        [Category("Basisinformation"), DisplayName("ID"), Description("Eindeutige ID. Soll nach Möglichkeit ident sein mit Ihrer Warenwirtschaft / Lohnverrechnung etc."), ReadOnly(false)]
        public override int ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                base.ID = value;
            }
        }

        public override string GruppenName => "Abteilungstypen";

        /// <summary>
        /// Beinhaltet das Kontextmenü, welches beim rechten Mausklick in den GUI-Datagridviews auftaucht.
        /// </summary>
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            // Users without StammdatenAendern get an empty menu. Users with it get the base menu
            // plus "ID ändern", which is wired to IDAendern.
            get
            {
                ContextMenuStrip kst;
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    kst = base.GUIKontextmenueBeiAuswahl;
                    if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                    {
                        kst.Items.Add("ID ändern", Properties.Resources.bearbeiten, this.IDAendern);
                    }
                }
                else
                    kst = new ContextMenuStrip();
                return kst;
            }
        }

        /// <summary>
        /// Gibt die Liste zurück, in der genau dieses Datenbankobjekt vorkommen kann.
        /// </summary>
        /// <returns></returns>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum) => datenZentrum.Abteilungstypen;

        [Browsable(false)]
        public BOAbteilungstyp Self => this;


        public override string TabellenName => "tbl_stamm_abteilungstyp";

        /// <summary>
        /// The seeded set depends on the branch. Every branch gets "Verwaltung". Fashion retail
        /// adds "Verkauf", and also "DOB" and "HAKA" when a branch has several departments, which
        /// makes four records. Bakery adds "Verkauf", and "Backstube" when there are several
        /// departments. Any other branch gets only "Verwaltung".
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            List<BOAbteilungstyp> liste = new List<BOAbteilungstyp>();
            // Nothing is queued yet, so this first call excludes no IDs. Later calls exclude the
            // IDs already taken in this batch, because those records are not saved until the end.
            liste.Add(new BOAbteilungstyp() { Aktiv = true, Bezeichnung = "Verwaltung", ID = this.GetGetParentListe(datenZentrum).GetNextFreieIDInCache(1, new List<int>()) });
            if (branche == Kundenbranche.Einzelhandel_Mode)
            {
                liste.Add(new BOAbteilungstyp() { Aktiv = true, Bezeichnung = "Verkauf", ID = this.GetGetParentListe(datenZentrum).GetNextFreieIDInCache(1, liste.Select(x => x.ID).ToList()) });
                if (mehrereAbteilungenJeFiliale)
                {
                    liste.Add(new BOAbteilungstyp() { Aktiv = true, Bezeichnung = "DOB", ID = this.GetGetParentListe(datenZentrum).GetNextFreieIDInCache(1, liste.Select(x => x.ID).ToList()) });
                    liste.Add(new BOAbteilungstyp() { Aktiv = true, Bezeichnung = "HAKA", ID = this.GetGetParentListe(datenZentrum).GetNextFreieIDInCache(1, liste.Select(x => x.ID).ToList()) });
                }
            }
            else if(branche == Kundenbranche.Einzelhandel_Baecker)
            {
                liste.Add(new BOAbteilungstyp() { Aktiv = true, Bezeichnung = "Verkauf", ID = this.GetGetParentListe(datenZentrum).GetNextFreieIDInCache(1, liste.Select(x => x.ID).ToList()) });
                if (mehrereAbteilungenJeFiliale)
                {
                    liste.Add(new BOAbteilungstyp() { Aktiv = true, Bezeichnung = "Backstube", ID = this.GetGetParentListe(datenZentrum).GetNextFreieIDInCache(1, liste.Select(x => x.ID).ToList()) });
                }
            }
            // The whole batch is stored in one call, only after every ID has been assigned.
            datenZentrum.Abteilungstypen.AddRangeInklInDBNeuAnlegen(liste);
        }

        /// <summary>
        /// Produces text such as "Verkauf (2)".
        /// </summary>
        public override string ToStringUserReadable() => $"{Bezeichnung} ({ID})";

        #region ID ändern macht viele zusätzliche Abfragen
        public void IDAendern(object sender, EventArgs e)
        {
            // If the dialog returns null, the change is cancelled and nothing is touched.
            ParameterNeueID<BOAbteilungstyp> parameterIDAendern = new ParameterNeueID<BOAbteilungstyp>();
            if (AktionParameters.ShowDialog(parameterIDAendern, "Neue ID", "Geben Sie die neue ID ein") == null)
                return;

            // The copy is marked notSaved so that it is inserted as a new row under the new ID
            // instead of updating the old one.
            BOAbteilungstyp neu = (BOAbteilungstyp)this.Clone();
            neu.DatenbankStatus = BOStatus.notSaved;
            neu.ID = parameterIDAendern.NeueID;

            // The transaction is given both the old and the new object, a timeout built from 3600,
            // and is flagged as a critical change.
            TransactionScopeWithFinalEvent ts = new TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600), new[] { new List<BOAbteilungstyp> { this, neu } });
            ts.CriticalChange = true;
            using (TransactionScopeWithFinalEvent tf = ts)
            {
                // The order matters. The new type must exist before departments point to it, and
                // the old type is deleted only after no department refers to it any more.
                Program.Stamm.Abteilungstypen.AddInklInDBNeuAnlegen(neu);
                // Departments are matched by reference to this instance, not by ID.
                List<BOAbteilung> abteilungenZuAendern = Program.Stamm.Abteilungen.Values.Where(x => x.AbteilungsTyp == this).ToList();
                foreach (BOAbteilung abteilung in abteilungenZuAendern)
                {
                    abteilung.AbteilungsTyp = neu;
                    abteilung.DatenbankStatus = BOStatus.geaendert;
                }

                Program.Stamm.Abteilungen.InDBUpdaten(abteilungenZuAendern);
                Program.Stamm.Abteilungstypen.RemoveInklInDBLoeschen(this);


                // Complete is reached only if every step above succeeded. If one throws, the scope
                // is disposed without completing.
                tf.Complete();
            }
        }
        public class parameterNeueID
        {
            int neueID;

            public int NeueID
            {
                get => this.neueID;
                set
                {
                    // An unused ID is accepted as is.
                    if (Program.Stamm.Abteilungstypen[value] == null)
                    {
                        this.neueID = value;
                        return;
                    }

                    // For a taken ID, the loop counts upward to the next unused one for the error
                    // message. For example, with 5 and 6 taken, a value of 5 reports 7 as free,
                    // and the value is not stored.
                    int freieID = value;
                    while (Program.Stamm.Abteilungstypen[freieID] != null)
                        freieID++;
                    throw new Exception($"Die ID {value} gehört {Program.Stamm.Abteilungstypen[value].ToStringUserReadable()}. Die nächste freie ID ist: {freieID}");
                }
            }
            public parameterNeueID() { }
        }
        #endregion

        public override datenbankKlasse CloneAndPrepareForCreateNewTemplate()
        {
            // The template copy gets the next free ID in Program.Stamm, searching from 1 with no
            // extra exclusions, so it does not keep the source's ID.
            var x = (BOAbteilungstyp)base.CloneAndPrepareForCreateNewTemplate();
            x.ID = GetGetParentListe(Program.Stamm).GetNextFreieIDInCache(1, new List<int>());
            return x;
        }
    }
}
