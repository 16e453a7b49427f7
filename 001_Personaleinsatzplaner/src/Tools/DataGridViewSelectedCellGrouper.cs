using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tools
{
    /// <summary>
    /// The selected cells of a grid, by row (key: row index). Within a row, cells of columns that
    /// follow each other in display order form one group, left to right.
    /// </summary>
    public class DataGridViewSelectedCellGrouper
    {
        public DataGridViewSelectedCellGrouper(DataGridView grid)
        {
            foreach (var zeile in grid.SelectedCells.Cast<DataGridViewCell>().GroupBy(x => x.RowIndex).OrderBy(x => x.Key))
                Zeilen.Add(zeile.Key, new AuswahlZeile(grid, zeile));
        }

        public Dictionary<int, AuswahlZeile> Zeilen { get; } = new Dictionary<int, AuswahlZeile>();

        public class AuswahlZeile
        {
            internal AuswahlZeile(DataGridView grid, IEnumerable<DataGridViewCell> zellen)
            {
                var spalten = grid.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible).OrderBy(x => x.DisplayIndex).ToList();
                var gruppe = new List<DataGridViewCell>();
                foreach (var zelle in zellen.OrderBy(x => x.OwningColumn.DisplayIndex))
                {
                    if (gruppe.Count > 0 && spalten.IndexOf(zelle.OwningColumn) != spalten.IndexOf(gruppe.Last().OwningColumn) + 1)
                    {
                        ZellenGroupiert.Add(gruppe.ToArray());
                        gruppe.Clear();
                    }
                    gruppe.Add(zelle);
                }
                if (gruppe.Count > 0)
                    ZellenGroupiert.Add(gruppe.ToArray());
            }

            public List<DataGridViewCell[]> ZellenGroupiert { get; } = new List<DataGridViewCell[]>();
        }
    }
}
