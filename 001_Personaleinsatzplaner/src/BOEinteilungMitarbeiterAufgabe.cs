/*
 * Holds one assignment of a task type to an employee on a date in a branch. It also builds the
 * right-click menu for an employee and day. That menu lists the tasks already assigned, then the
 * open target tasks, then tasks marked for the branch, then all other active task types. Each list
 * is sorted by name, with separators between groups. Clicking an existing entry deletes it and
 * clicking a new entry saves a prepared assignment, but both handlers are attached only when the
 * current user may plan that employee. getOffeneAufgaben computes the open target tasks that the
 * menu expects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    public class BOEinteilungMitarbeiterAufgabe : datenbankKlasse, Interface.IDatenfeldDatum, Interface.IDatenfeldFiliale, Interface.IDatenfeldMitarbeiter, Interface.IDatenfeldAufgabentyp
    {
        public BOAufgabentyp Aufgabe { get; set; }

        /// <summary>
        /// Like FilialeId and MitarbeiterId below, this id is readable and writable only while
        /// Program.StammIsNull is true and throws otherwise.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.DataAnnotations.Schema.Column("Aufgabe")]
        [EntityFrameworkPropOnly]
        public int? AufgabeId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return aufgabeId;
            }
            set
            {
                if (Program.StammIsNull)
                    aufgabeId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }
        [System.ComponentModel.ReadOnly(true)]
        public DateTime Datum { get; set; }
        public BOFiliale Filiale { get; set; }

        [Browsable(false)]
        [System.ComponentModel.DataAnnotations.Schema.Column("Filiale")]
        [EntityFrameworkPropOnly]
        public int? FilialeId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return filialeId;
            }
            set
            {
                if (Program.StammIsNull)
                    filialeId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }
        public override string GruppenName { get { return "Aufgabenzuteilungen"; } }
        public BOMitarbeiter Mitarbeiter { get; set; }

        [Browsable(false)]
        [System.ComponentModel.DataAnnotations.Schema.Column("Mitarbeiter")]
        [EntityFrameworkPropOnly]
        public int? MitarbeiterId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return mitarbeiterId;
            }
            set
            {
                if (Program.StammIsNull)
                    mitarbeiterId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.EinteilungMitarbeiterAufgabe;
        }
        [Browsable(false)]
        public BOEinteilungMitarbeiterAufgabe Self { get { return this; } }
        public override string TabellenName { get { return "tbl_einteilung_mitarbeiter_aufgabe"; } }

        /// <summary>
        /// Backing values for the three guarded id properties.
        /// </summary>
        private int? aufgabeId;
        private int? filialeId;

        private int? mitarbeiterId;
        /// <summary>
        /// Returns a copy, so the caller's target list is not changed.
        /// </summary>
        public static List<BOAufgabeInFiliale> getOffeneAufgaben(List<BOAufgabeInFiliale> soll, List<BOEinteilungMitarbeiterAufgabe> istListe)
        {
            List<BOAufgabeInFiliale> ret = soll.ToList();

            foreach (BOEinteilungMitarbeiterAufgabe ist in istListe)
            {
                // Each assignment removes at most one matching target entry. Example: targets A,
                // A, B and one assignment of A leave A, B open.
                BOAufgabeInFiliale pAIF = ret.FirstOrDefault(x => x.Aufgabe == ist.Aufgabe);
                if (pAIF != null)
                    ret.Remove(pAIF);
            }

            return ret;
        }
        /// <summary>
        /// Every entry appears even without permission; without it, the entry just gets no click
        /// handler.
        /// </summary>
        public static ContextMenuStrip getGUIKontextFuerMitarbeiterDatum(BOMitarbeiter _m, DateTime _t, BOFiliale _f, List<BOEinteilungMitarbeiterAufgabe> bereitsZugeteilteAufgaben, List<BOAufgabeInFiliale> offeneAufgaben)
        {
            ContextMenuStrip ret = new ContextMenuStrip();

            List<BOAufgabentyp> bereitsGewählteAufgaben = new List<BOAufgabentyp>();

            // Tracks every task type listed so far, so the later groups never show a type twice.
            foreach (BOEinteilungMitarbeiterAufgabe ist in bereitsZugeteilteAufgaben.OrderBy(x => x.Aufgabe.Bezeichnung))
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem(ist.Aufgabe.Bezeichnung, Properties.Resources.Task);
                ret.Items.Add(tsmi);
                if (Program.BenutzerAktuell.IsBerechtigtMitarbeiterZuplanen(_m, _t, _f, null, "Aufgabe einplanen", false, true))
                    tsmi.Click += ist.GUILoeschen;
                bereitsGewählteAufgaben.Add(ist.Aufgabe);
            }

            // Vorausgewählte offene vor die anderen offenen Aufgaben bringen
            foreach (BOAufgabentyp z in offeneAufgaben.Select(x => x.Aufgabe).Except(bereitsGewählteAufgaben).OrderBy(x => x.Bezeichnung))
            {
                ret.Items.Add(CreateNeueAufgabeToolStripMenuItem(_m, _t, _f, z));
                bereitsGewählteAufgaben.Add(z);
            }

            // Except works as a set operation, so each remaining active type appears only once.
            List<BOAufgabentyp> vorgeschlagene = Program.Stamm.Aufgabentypen.get(new FilterByActive<BOAufgabentyp>(true)).Values.Except(bereitsGewählteAufgaben).ToList();
            // Splits the remaining active types into those assigned to this branch in the store
            // and all others.
            List<BOAufgabentyp> vorAusgewählteTop = vorgeschlagene.Intersect(Program.Stamm.AufgabenInFilialen.Values.Where(x => x.Filiale == _f).Select(x => x.Aufgabe)).ToList();
            List<BOAufgabentyp> alleOhneVorauswahl = vorgeschlagene.Except(vorAusgewählteTop).ToList();

            // The separator is added only when there are entries above it and the branch group
            // itself is not empty.
            if (vorAusgewählteTop.Count > 0 && bereitsGewählteAufgaben.Count > 0)
                ret.Items.Add(new ToolStripSeparator());
            foreach (BOAufgabentyp z in vorAusgewählteTop.OrderBy(x => x.Bezeichnung))
            {
                ret.Items.Add(CreateNeueAufgabeToolStripMenuItem(_m, _t, _f, z));
                bereitsGewählteAufgaben.Add(z);
            }

            if (alleOhneVorauswahl.Count > 0)
            {
                // By now the list also holds the branch group, so this separator follows whichever
                // group was last filled.
                if (bereitsGewählteAufgaben.Count > 0)
                    ret.Items.Add(new ToolStripSeparator());
                foreach (BOAufgabentyp z in alleOhneVorauswahl.OrderBy(x => x.Bezeichnung))
                {
                    ret.Items.Add(CreateNeueAufgabeToolStripMenuItem(_m, _t, _f, z));
                }
            }

            return ret;
        }

        /// <summary>
        /// The assignment object is built for every entry, even if it is never clicked. It stays
        /// unsaved, carried in Tag, until the click handler calls Speichern.
        /// </summary>
        private static ToolStripMenuItem CreateNeueAufgabeToolStripMenuItem(BOMitarbeiter _m, DateTime _t, BOFiliale _f, BOAufgabentyp at)
        {
            BOEinteilungMitarbeiterAufgabe pNeueEinteilungMitarbeiterAufgabe = new BOEinteilungMitarbeiterAufgabe();
            pNeueEinteilungMitarbeiterAufgabe.Aufgabe = at;
            pNeueEinteilungMitarbeiterAufgabe.Datum = _t;
            pNeueEinteilungMitarbeiterAufgabe.Mitarbeiter = _m;
            pNeueEinteilungMitarbeiterAufgabe.Filiale = _f;
            ToolStripMenuItem tsmi = new ToolStripMenuItem(at.Bezeichnung, Properties.Resources.TaskNeu_16);
            // Same permission check as for existing entries, with the same arguments.
            if (Program.BenutzerAktuell.IsBerechtigtMitarbeiterZuplanen(_m, _t, _f, null, "Aufgabe einplanen", false, true))
                tsmi.Click += pNeueEinteilungMitarbeiterAufgabe.Speichern;
            tsmi.Tag = pNeueEinteilungMitarbeiterAufgabe;
            return tsmi;
        }

        public override string ToString()
        {
            return "Aufgabe " + this.ID;
        }
        /// <summary>
        /// Needs Mitarbeiter, Filiale and Aufgabe to be set; a null reference in any of them throws
        /// here.
        /// </summary>
        public override string ToStringUserReadable()
        {
            return string.Format("{0} am {1:d} in {2}: {3}", this.Mitarbeiter.Bezeichnung, this.Datum, this.Filiale.Bezeichnung, this.Aufgabe.Bezeichnung);
        }
    }
}
