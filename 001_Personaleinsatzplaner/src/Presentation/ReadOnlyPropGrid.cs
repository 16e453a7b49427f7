/*
 * A property grid with no toolbar that keeps the selection off single property rows: when a
 * property is selected, the selection moves to its parent category or to the first category in the
 * grid. Static helpers get the flat entry list through reflection, find the root item by walking
 * parents, and set whether two contact sections start expanded for an employee object.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation
{
    /// <summary>
    /// propgrid does not show its toolbar
    /// </summary>
    public class ReadOnlyPropGrid : PropertyGrid
    {
        public ReadOnlyPropGrid()
        {
            ToolbarVisible = false;
        }

        protected override void OnSelectedGridItemChanged(SelectedGridItemChangedEventArgs e)
        {
            // Setting SelectedGridItem below raises this handler again, but the new selection is
            // then a category, so this check ends the chain.
            if (e.NewSelection.GridItemType == GridItemType.Property)
            {
                if (e.NewSelection.Parent != null && e.NewSelection.Parent.GridItemType == GridItemType.Category)
                {
                    SelectedGridItem = e.NewSelection.Parent;
                }
                else
                {
                    // A property with no category parent gets the first category in the flat list
                    // instead; if there is no category, the selection stays where it is.
                    var allGridEntries = GetAllEntries();
                    foreach (GridItem gridItem in allGridEntries)
                    {
                        if (gridItem.GridItemType == GridItemType.Category)
                        {
                            SelectedGridItem = gridItem;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects all visible (flat) GridItems in the ProiperteGrid
        /// </summary>
        public GridItemCollection GetAllEntries()
        {
            return GetAllEntries(this);
        }
        /// <summary>
        /// Collects all visible (flat) GridItems in the ProiperteGrid
        /// </summary>
        /// <param name="grid"></param>
        public static GridItemCollection GetAllEntries(PropertyGrid grid)
        {
            // Reads the non-public gridView field declared on the base type of the grid's runtime
            // type (PropertyGrid for a ReadOnlyPropGrid), then calls its non-public
            // GetAllGridEntries.
            var gridView = grid.GetType().BaseType.GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(grid);
            return (GridItemCollection)gridView.GetType().InvokeMember("GetAllGridEntries", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, gridView, null);
        }

        public static GridItem GetRootGridItem(PropertyGrid grid)
        {
            GridItem item = grid.SelectedGridItem;

            // Follows Parent links up from the current selection to the top item, whose GridItems
            // are the top-level sections.
            while (item.Parent != null)
                item = item.Parent;

            return item;
        }

        public static void CollapseAndExpandDefault(PropertyGrid propertyGrid)
        {
            if (propertyGrid.SelectedObject is BOMitarbeiter)
            {
                // Bereich Kontaktdaten aus- bzw. einblenden
                foreach (GridItem gridItem in GetRootGridItem(propertyGrid).GridItems)
                {
                    // Labels must match exactly, so a renamed section keeps its current expanded
                    // state.
                    if (gridItem.Label == "73 Kontaktdaten (privat)")
                    {
                        // Expanded only when the check on Program.Stamm says private contact data
                        // is in use; the emergency section below works the same way.
                        gridItem.Expanded = BOMitarbeiter.KontaktdatenPrivatInVerwendung(Program.Stamm);
                    }
                    if (gridItem.Label == "74 Kontaktdaten Notfall")
                    {
                        gridItem.Expanded = BOMitarbeiter.KontaktdatenNotfallkontaktInVerwendung(Program.Stamm);
                    }
                }
            }
        }
    }
}
