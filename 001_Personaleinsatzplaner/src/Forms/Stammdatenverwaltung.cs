/*
 * Browses master data in three linked panes: a tree, a list of the selected node's child objects
 * and a property grid. Picking a tree node fills both the grid and the list. Picking a list item
 * updates only the grid.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Personaleinsatzplaner.Presentation;

namespace Personaleinsatzplaner.Forms {
    [Zugriffsberechtigung(Berechtigungstypen.StammdatenEinsehen)]
    public partial class Stammdatenverwaltung : StandardVorlage {

        public DatenZentrum Datasource { get; private set; }
        public static void OpenFormAndNavigateToObject(object o, bool showNurAktive)
        {
            OpenFormAndNavigateToObject(o, showNurAktive, false);
        }
        /// <summary>
        /// Nothing opens if the current user lacks the permission. The active-only filter is set
        /// before Show, and the node is selected only after the form is shown.
        /// </summary>
        public static void OpenFormAndNavigateToObject(object o, bool showNurAktive, bool expand)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(Stammdatenverwaltung), "Stammdaten öffnen"))
            {
                return;
            }

            Stammdatenverwaltung sdv = new Stammdatenverwaltung(Program.Stamm) { MdiParent = Program.Hauptfenster };
            sdv.controllStammdatenTree1.ShowNurAktive = showNurAktive;
            sdv.Show();
            if (o != null) sdv.controllStammdatenTree1.SelectNodeByObjekt(o, expand);
        }
        public Stammdatenverwaltung(DatenZentrum pDatasource) {
            // Datasource is assigned after InitializeComponent, because the designer code sets the
            // tree's Datasource to null.
            InitializeComponent();
            Datasource = pDatasource;
            controllStammdatenTree1.Datasource = Datasource;
        }

        private void controllListViewFuerDatenKlasse1_AuswahlEvent(datenbankKlasse _auswahl) {
            SetPropertyGrid(_auswahl);
        }

        private void controllStammdatenTree1_ObjektSelectedChangedEvent(TreeNode _auswahlTN, object _auswahl) {
            SetPropertyGrid(_auswahl);
            List<datenbankKlasse> liste = new List<datenbankKlasse>();
            // Only direct child nodes are scanned, and Tags that are not datenbankKlasse are
            // skipped, so a leaf node loads an empty list.
            foreach (TreeNode tn in _auswahlTN.Nodes) {
                if (tn.Tag is datenbankKlasse) {
                    liste.Add((datenbankKlasse)tn.Tag);
                }
            }
            controllListViewFuerDatenKlasse1.Laden(liste);

        }

        private void SetPropertyGrid(object _auswahl) {
            // Any selection that is not a datenbankKlasse clears the grid.
            propertyGrid1.SelectedObject = _auswahl is datenbankKlasse ? _auswahl : null;
            ReadOnlyPropGrid.CollapseAndExpandDefault(propertyGrid1);
        }

    }
}
