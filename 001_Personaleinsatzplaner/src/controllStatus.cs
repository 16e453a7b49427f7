/*
 * Shows the active BOEinteilungStatus entries of Program.Stamm in a tree. Statuses without a group
 * or in a transparent group sit at the top, and the others sit under one node per group, ordered
 * by group name. ShowTagesEinteilungen and ShowStundenEinteilungen decide which statuses are
 * listed. EventOnTagStatus and EventOnStundenStatus decide which of them are drawn black and raise
 * statusAuswahl on double-click. The tree is built on Load and rebuilt whenever Stamm's
 * DataChanged reports a changed status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Presentation;
using View = Personaleinsatzplaner.Presentation.View;

namespace Personaleinsatzplaner
{
    [DefaultEvent("statusAuswahl")]
    public partial class controllStatus : controllCollapsable

    {
        public bool EventOnStundenStatus { get; set; }
        public bool EventOnTagStatus { get; set; }

        public event statusAusgewaehltEventHandler statusAuswahl;

        public bool ShowStundenEinteilungen { get; set; }
        public bool ShowTagesEinteilungen { get; set; }

        private ImageList statusImageList;

        /// <summary>
        /// Built on first use and then kept; Stamm_DataChanged replaces the cached list.
        /// </summary>
        private ImageList StatusImageList
        {
            get
            {
                if (statusImageList == null) statusImageList = Presentation.View.getImageListIconsExplorer(Program.Stamm);
                return statusImageList;
            }
        }

        public controllStatus()
        {
            InitializeComponent();

            // In the designer the constructor stops before building the image list from
            // Program.Stamm.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;

            treeViewEinteilung.ImageList = StatusImageList;
        }

        private void listeLaden()
        {
            // Updates are suspended while all nodes are cleared and rebuilt, so the tree redraws
            // once.
            treeViewEinteilung.BeginUpdate();
            treeViewEinteilung.SuspendLayout();
            treeViewEinteilung.Nodes.Clear();
            var statusListe = Program.Stamm.Statusse.Values.Where(x => x.Aktiv).ToList();
            AddListe(statusListe.Where(x => x.Gruppe == null || x.Gruppe.Transparent), treeViewEinteilung.Nodes);
            var gruppenL = (from c in statusListe where c.Gruppe != null && !c.Gruppe.Transparent group c by c.Gruppe
                into sGruppe
                orderby sGruppe.Key.Bezeichnung
                select sGruppe).ToList();
            // A group node is added even when AddListe then adds none of its statuses.
            foreach (var sG in gruppenL)
            {
                var sGTN = statusGruppeTreeNodeErzeugen(sG.Key);
                treeViewEinteilung.Nodes.Add(sGTN);
                AddListe(sG, sGTN.Nodes);
            }

            treeViewEinteilung.ResumeLayout();
            treeViewEinteilung.EndUpdate();
        }

        private void AddListe(IEnumerable<BOEinteilungStatus> sL, TreeNodeCollection parentCol)
        {
            var listeAufsteigend = sL.OrderBy(x => x.Bezeichnung);
            // A status is listed when it is day-based and day entries are shown, or hour-based and
            // hour entries are shown.
            foreach (var s in listeAufsteigend)
                if ((s.Tageweise && ShowTagesEinteilungen) || (s.Stundenweise && ShowStundenEinteilungen))
                    parentCol.Add(statusTreeNodeErzeugen(s));
        }

        private void statuesAendern(object sender)
        {
            var tV = (TreeView) sender;
            // Group nodes carry no Tag and are ignored; a status fires only under the same
            // condition that colours its node black in statusTreeNodeErzeugen.
            if (tV.SelectedNode != null)
                if (tV.SelectedNode.Tag != null)
                    if (tV.SelectedNode.Tag is BOEinteilungStatus)
                        if ((((BOEinteilungStatus) tV.SelectedNode.Tag).Stundenweise && EventOnStundenStatus) ||
                            (((BOEinteilungStatus) tV.SelectedNode.Tag).Tageweise && EventOnTagStatus))
                            statusAusgewaehlt((BOEinteilungStatus) tV.SelectedNode.Tag);
        }

        private void statusAusgewaehlt(BOEinteilungStatus _status)
        {
            if (_status != null) statusAuswahl(this, new EventArtsStatusauswahl(_status));
        }

        private TreeNode statusGruppeTreeNodeErzeugen(BOStatustyp sG)
        {
            var sGN = new TreeNode(sG.Bezeichnung);
            // Icon keys are set only for a group with entries in EinteilungStatusListe.
            if (sG.EinteilungStatusListe.Count > 0)
            {
                sGN.ImageKey = View.getImageListIconsExplorerKey(sG);
                sGN.SelectedImageKey = View.getImageListIconsExplorerKey(sG);
            }

            return sGN;
        }

        private TreeNode statusTreeNodeErzeugen(BOEinteilungStatus eS)
        {
            // The label shows the shortcut in capitals, so "Urlaub" with shortcut "u" reads
            // "Urlaub (U)"; the Tag keeps the status for statuesAendern.
            var eSTN = new TreeNode($"{eS.Bezeichnung} ({eS.TastenKuerzel.ToUpper()})");
            eSTN.Tag = eS;
            eSTN.ToolTipText = eS.Farbe.Name;
            eSTN.ImageKey = View.getImageListIconsExplorerKey(eS);
            eSTN.SelectedImageKey = View.getImageListIconsExplorerKey(eS);

            if ((EventOnStundenStatus && eS.Stundenweise) || (EventOnTagStatus && eS.Tageweise))
                eSTN.ForeColor = Color.Black;
            else
                eSTN.ForeColor = Color.Gray;

            return eSTN;
        }

        private void treeViewEinteilung_DoubleClick(object sender, EventArgs e)
        {
            statuesAendern(sender);
        }

        private void controllStatus_Load(object sender, EventArgs e)
        {
            // The handler is attached only outside design mode; Dispose checks IsRegistered before
            // detaching it.
            if (!Program.DesignMode)
            {
                listeLaden();
                Program.Stamm.DataChanged += Stamm_DataChanged;
            }
        }

        private void Stamm_DataChanged(object sender, DatenZentrum.DatenChangedEventArgs e)
        {
            // Only changes that include a BOEinteilungStatus rebuild the cached image list and the
            // tree.
            if (e.AllChanged.OfType<BOEinteilungStatus>().Any())
            {
                statusImageList = View.getImageListIconsExplorer(Program.Stamm);
                listeLaden();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (Program.Stamm.IsRegistered(this, nameof(Stamm_DataChanged)))
                Program.Stamm.DataChanged -= Stamm_DataChanged;
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Carries the chosen status to statusAuswahl handlers; Status is set only by the constructor.
    /// </summary>
    public class EventArtsStatusauswahl : EventArgs
    {
        public EventArtsStatusauswahl(BOEinteilungStatus pStatus)
        {
            Status = pStatus;
        }

        public BOEinteilungStatus Status { get; private set; }
    }
}
