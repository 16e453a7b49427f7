using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Tools.Html;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Grid cell for one time column of one day row. It paints colour bars, vertical clock marks
    /// and attendance lines positioned by fraction of the column's time span.
    /// </summary>
    public class DataGridViewCellZeitspanne : DataGridViewTextBoxCell, IDataGridViewCellWithCustomBorders
    {
        private static Pen StempelPen = new Pen(Color.Black, 2.0f);
        private static Pen StempelNachtragPen = new Pen(statischeVariablen.DefaultWarningColor, 2.0f);
        private static Pen AnwesenheitPen = new Pen(Color.Black, 2.0f) { DashStyle = DashStyle.Dash };

        /// <summary>
        /// Key is the fraction of the column (0..1) where a bar ends, value its colour. Painting
        /// goes from the largest key down, so each smaller bar overdraws the left part of the
        /// larger one.
        /// </summary>
        public SortedList<decimal, Color> Farbbalken { get; set; }
        public List<Line> Linien { get; set; }
        public List<Punkt> Punkte { get; set; }

        /// <param name="zeit">mit Dezimalstellen, Einteilungszeiten sind in 1/4 Stunde definiert, es gibt aber auch Einteilungen/Anwesenheit, die auf Sekunden genau war, z.B. [9.63;11.62]. Diese sind also NICHT mit minuten zu verstehen</param>
        public void AddEinteilungFarbbalken(decimal zeit, bool isstartzeit, Color farbe)
        {
            // Fraction of this column; e.g. column 9.00-10.00, zeit 9.25 gives 0.25. Not clamped,
            // so a time outside the column later fails in GetLeftX.
            decimal prozent = timeToPercent(zeit);

            // 1 markiert einen Farbbalken, der auf der ganzen Spalte eingezeichnet werden soll
            // 0-1 einen, der nur eine bestimmte Position einnimmt
            // Wird einer angehängt, wir der vorherige gelöscht

            try
            {
                // A start fills from the start point to the right edge: the colour sits at key 1
                // and white covers everything left of the start.
                if (isstartzeit)
                {
                    // Only a white full-width entry is replaced; an existing coloured key 1 stays
                    // and the Add below throws ArgumentException for the duplicate key.
                    if (Farbbalken.ContainsKey(1) && Farbbalken[1] == Color.White) { Farbbalken.Remove(1); }
                    Farbbalken.Add(1, farbe);
                    if (!Farbbalken.ContainsKey(prozent)) { Farbbalken.Add(prozent, Color.White); }
                }
                else
                {
                    // A stop colours from the left edge up to the stop point and leaves the rest
                    // white, so a coloured key 1 is replaced by white.
                    if (Farbbalken.ContainsKey(1) && Farbbalken[1] != Color.White) { Farbbalken.Remove(1); }
                    if (!Farbbalken.ContainsKey(1)) { Farbbalken.Add(1, Color.White); }
                    // A white marker at the same point, left by an earlier start, gives way to the
                    // colour; any other existing key makes the Add throw.
                    if (Farbbalken.ContainsKey(prozent) && Farbbalken[prozent] == Color.White) { Farbbalken.Remove(prozent); }
                    Farbbalken.Add(prozent, farbe);
                }
            }
            catch (ArgumentException e)
            {
                // The rethrown message gathers the column, row owner and existing bars so a
                // duplicate-key failure can be traced. It assumes the row Tag is a
                // ScheduleTreeNodeEmployee; otherwise b is null and the message build itself
                // throws.
                DataGridViewColumnZeitspalte spalte = (DataGridViewColumnZeitspalte)OwningColumn;
                Berechnungen.ScheduleTreeNodeEmployee b = OwningRow.Tag as Berechnungen.ScheduleTreeNodeEmployee;

                String message = String.Format("{0:d}/{1}/{2}. Einteilungen: {3}. Zeile: {4}. Bestehende Einträge: {5}; neuer Eintrag: {6} (Originalzeit: {7}, Startzeit: {8}, Farbe: {9}). Spalte: {10}-{11} = {12} Dauer.",
                    b.Date,
                    b.Parent.Department.BezeichnungMitFilialeVorangestellt,
                    b.Employee,
                    String.Join(", ", b.EinteilungMitarbeiterStundeLvlDate_SortedByTime.Select(x => String.Format("{0}: {1}-{2}", x.Status.Bezeichnung, x.Startzeit, x.Stopzeit)).ToArray()),
                    RowIndex,
                    String.Join(", ", Farbbalken.Select(x => x.Key.ToString() + ": " + x.Value.ToString()).ToArray()),
                    prozent,
                    zeit,
                    isstartzeit,
                    farbe,
                    spalte.Startzeit,
                    spalte.Stopzeit,
                    spalte.Dauer);

                throw new ArgumentException(message, e);
            }
        }

        //
        // Summary:
        //     Initializes a new instance of the System.Windows.Forms.DataGridViewTextBoxCell
        //     class.
        public DataGridViewCellZeitspanne()
        {
            Linien = new List<Line>();
            Punkte = new List<Punkt>();
            Farbbalken = new SortedList<decimal, Color>();
        }

        //
        // Summary:
        //     Gets or sets the border style settings that are in effect on the cell's top, bottom,
        //     left, and right edges.
        //
        // Parameters:
        //   dataGridViewAdvancedBorderStyleInput:
        //     A literal System.Windows.Forms.DataGridViewAdvancedBorderStyle that represents the
        //     border settings that are in effect for the cell before changing based on the
        //     state properties of the cell.
        //
        //   dataGridViewAdvancedBorderStylePlaceholder:
        //     A programming convenience for use during calculations of the border style for
        //     a cell.
        //
        //   singleVerticalBorderAdded:
        //     true to indicate that a border is also to be added; otherwise, false.
        //
        //   singleHorizontalBorderAdded:
        //     true to indicate that a border is also to be added; otherwise, false.
        //
        //   firstVisibleColumn:
        //     true to indicate that the column is the first ordered column; otherwise, false.
        //
        //   firstVisibleRow:
        //     true to indicate that the row is the first ordered row; otherwise, false.
        //
        // Returns:
        //     A System.Windows.Forms.DataGridViewAdvancedBorderStyle that represents the border
        //     style for the cell based on the border style settings provided in the dataGridViewAdvancedBorderStyleInput
        //     parameter, the column header and row header cell style settings, and the state
        //     properties of the cell.
        public override DataGridViewAdvancedBorderStyle AdjustCellBorderStyle(DataGridViewAdvancedBorderStyle dataGridViewAdvancedBorderStyleInput,
            DataGridViewAdvancedBorderStyle dataGridViewAdvancedBorderStylePlaceHolder,
            bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded,
            bool firstVisibleColumn, bool firstVisibleRow)
        {
            dataGridViewAdvancedBorderStylePlaceHolder.Left = DataGridViewAdvancedCellBorderStyle.None;
            dataGridViewAdvancedBorderStylePlaceHolder.Top = DataGridViewAdvancedCellBorderStyle.None;
            // A right border is drawn only where the column ends on a whole hour and the cell
            // isn't selected, so quarter-hour columns of one hour read as one block.
            dataGridViewAdvancedBorderStylePlaceHolder.Right = ((DataGridViewColumnZeitspalte)OwningColumn).Stopzeit % 1 != 0 || Selected ? DataGridViewAdvancedCellBorderStyle.None : dataGridViewAdvancedBorderStyleInput.Right;
            dataGridViewAdvancedBorderStylePlaceHolder.Bottom = dataGridViewAdvancedBorderStyleInput.Bottom;

            return dataGridViewAdvancedBorderStylePlaceHolder;
        }

        //
        // Summary:
        //     Gets the width, in pixels, of a cell border.
        //
        // Returns:
        //     A System.Int32 that represents the width, in pixels, of the bottom border of the
        //     cell.
        public int GetBorderBottomWidth()
        {
            return 1;
        }

        //
        // Summary:
        //     Gets the width, in pixels, of a cell border.
        //
        // Returns:
        //     A System.Int32 that represents the width, in pixels, of the left border of the
        //     cell.
        public int GetBorderLeftWidth()
        {
            return 0;
        }

        //
        // Summary:
        //     Gets the width, in pixels, of a cell border.
        //
        // Returns:
        //     A System.Int32 that represents the width, in pixels, of the right border of the
        //     cell.
        public int GetBorderRightWidth()
        {
            // Must match AdjustCellBorderStyle: width 1 only at full-hour column ends.
            return ((DataGridViewColumnZeitspalte)OwningColumn).Stopzeit % 1 == 0 ? 1 : 0;
        }

        //
        // Summary:
        //     Gets the width, in pixels, of the top border of the cell.
        //
        // Returns:
        //     A System.Int32 that represents the width, in pixels, of the top border of the
        //     cell.
        public int GetBorderTopWidth()
        {
            // Only the first row draws a top border; lower rows rely on the bottom border of the
            // row above.
            return DataGridView.Rows[0] == OwningRow ? 1 : 0;
        }



        //
        // Summary:
        //     Paints a System.Windows.Forms.DataGridViewTextBoxCell cell or in-progress edit.
        //
        // Parameters:
        //   graphics:
        //     The System.Drawing.Graphics used to paint the System.Windows.Forms.DataGridViewTextBoxCell.
        //
        //   clipBounds:
        //     A System.Drawing.Rectangle that represents the area of the dataGridView that
        //     needs to be repainted.
        //
        //   cellBounds:
        //     A System.Drawing.Rectangle that represents the area of the cell where it is painted.
        //
        //   rowIndex:
        //     The row index of the cell.
        //
        //   cellState:
        //     One or more field of the System.Windows.Forms.DataGridViewElementStates enumeration
        //     and the value of cell.State for the cell.
        //
        //   value:
        //     The contents of the cell or edit control.
        //
        //   formattedValue:
        //     The cell or edit control value converted to type System.String using the applicable
        //     formatting.
        //
        //   errorText:
        //     An error message that is associated with the cell or edit control.
        //
        //   cellStyle:
        //     A System.Windows.Forms.DataGridViewCellStyle for the cell or edit control.
        //
        //   advancedBorderStyle:
        //     A System.Windows.Forms.DataGridViewAdvancedBorderStyle for the border of the cell
        //     or edit control.
        //
        //   paintParts:
        //     A bitwise combination of the System.Windows.Forms.DataGridViewPaintParts enumeration
        //     values that specifies which parts of the cell need to be painted.
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // Wenn vorhanden, kommt der Füllbalken als Hintergrundfarbe drüber
            if (Farbbalken.Count > 0)
            {
                // The bars replace the background, so the base paint below is limited to border,
                // foreground and error icon to keep it from overpainting them.
                PaintFarbbalken(graphics, cellBounds, Farbbalken, ((cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected));
                paintParts = DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.ErrorIcon;
            }

            // Das wichtigst ist, dass der Rahmen der Zeile und die Error-Box von unterhalb (Zeilenfarbe) nicht übermalt wird.
            // Das ganze Zeug wird mit paintparts teilweise abgestellt
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, String.Empty, errorText, cellStyle, advancedBorderStyle, paintParts);

            // danach brauen wir den Text noch
            // Das tut .net ganz ans Anfang auch automatisch, aber das stört bei der Farbe und bei den Linien am Rand bis an den oberen Rand des Grids wird Weiß eingezeichnet, die dann durch gesd nicht mehr verschwinden.
            TextRenderer.DrawText(graphics, formattedValue.ToString(), cellStyle.Font, cellBounds, cellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);

            // Das Errorzeug wird hier in der letzten Version wieder gezeichnet (eigener Parameter ist dauazu da), weil sonst Fehler im Planungsmodus, der immer die Grünfarbene Hintergrundfarbe momentan hat, nicht angezeigt werden. Außerdem gibt es Edgecasefehler wie folgender, wo der Zeitstempel soweit nach rechts parken soll, dass er auf Fehlerzeile überlappt.
            // Die Stempel sind nicht exakt an den Rand geklammert: 24.07.2019 18:15 - 24.07.2019 18:55
            // Aufgefallen bei Zeitspannen, die keine ganze Stunde ergeben, Beispiel: Import der Stempelzeiten 24.07.2019 18:15 - 24.07.2019 18:55, sind die Stempel nicht an den Rand geklammert.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, String.Empty, errorText, cellStyle, advancedBorderStyle, DataGridViewPaintParts.ErrorIcon);

            // Punkte
            if (Punkte.Count > 0 || Linien.Count > 0)
            {
                // All marks are drawn full height in black first; corrected or imported ones then
                // get a shorter coloured mark on top, covering the middle half of the same line.
                PaintPunkte(graphics, cellBounds, Punkte.Select(x => x.Uhrzeit).ToList(), StempelPen, true);
                PaintPunkte(graphics, cellBounds, Punkte.Where(x => x.ImportiertOderNachgetragen).Select(x => x.Uhrzeit).ToList(), StempelNachtragPen, false);
                PaintLines(graphics, cellBounds, Linien, AnwesenheitPen);
            }
        }

        /// <summary>
        /// erwartet keine prozent, aber zeit.
        /// </summary>
        private decimal timeToPercent(decimal time)
        {
            DataGridViewColumnZeitspalte col = (DataGridViewColumnZeitspalte)OwningColumn;
            return (time - col.Startzeit) / col.Dauer;
        }
        private void PaintPunkte(Graphics graphics, Rectangle cellBounds, List<decimal> zeiten, Pen pen, bool fullHeight)
        {
            foreach (decimal zeit in zeiten)
            {
                PaintPunkt(graphics, cellBounds, pen, fullHeight, zeit);
            }
        }
        /// <summary>
        /// zeichnet eine Senkrechte bei einer bestimmten Uhrzeit
        /// und gibt die x-koordinate zurück, an der sie gezeichnet ist
        /// </summary>
        private int PaintPunkt(Graphics graphics, Rectangle cellBounds, Pen pen, bool fullHeight, decimal zeit)
        {
            // The +1 offsets for the pixel GetLeftX removes for positions past the left edge.
            int x = GetLeftX(ref cellBounds, timeToPercent(zeit)) + 1;

            // Full-height marks start one pixel above the cell to join the mark in the row above.
            int y1 = fullHeight ? cellBounds.Top - 1 : cellBounds.Top + cellBounds.Height / 4;
            int y2 = fullHeight ? cellBounds.Top + cellBounds.Height : cellBounds.Top + (cellBounds.Height / 4) * 3;

            graphics.DrawLine(pen, x, y1, x, y2);

            return x;
        }
        private static int GetLeftX(ref Rectangle cellBounds, decimal prozent)
        {
            // Only fractions 0..1 inclusive are drawable; a time outside the column throws.
            if (!prozent.IsBetweenII(0m, 1m))
            {
                throw new InvalidOperationException();
            }
            // Last pixel index of the cell; e.g. width 41, fraction 0.5 gives 20, shortened to 19
            // below.
            int width = cellBounds.Width - 1;

            int breite = (int)Math.Round(prozent * width, 0, MidpointRounding.AwayFromZero);
            // leicht verkuerzen, wenns nicht das erste x im balken ist, sondern schon darüber hinaus
            if (breite > 0)
            {
                breite--;
            }
            return cellBounds.Left + breite; ;
        }
        private void PaintLines(Graphics graphics, Rectangle cellBounds, List<Line> linien, Pen pen)
        {
            foreach (Line linie in linien)
            {
                int x1 = cellBounds.Left;
                int x2 = cellBounds.Right;
                // Only the first and last segment of an attendance span get a vertical end mark;
                // middle segments run edge to edge.
                if (linie.first)
                {
                    x1 = PaintPunkt(graphics, cellBounds, pen, true, linie.start);
                }
                if (linie.last)
                {
                    x2 = PaintPunkt(graphics, cellBounds, pen, true, linie.stop);
                }



                // Attendance is shown as dashed lines along the top and bottom edge of the cell.
                graphics.DrawLine(pen, x1, cellBounds.Top, x2, cellBounds.Top);
                graphics.DrawLine(pen, x1, cellBounds.Bottom - 1, x2, cellBounds.Bottom - 1);
            }
        }
        private void PaintFarbbalken(Graphics graphics, Rectangle cellBounds, SortedList<decimal, Color> farbbalken, bool isCellSelected)
        {
            // Largest key first so the narrower bars stay visible on top of the wider ones.
            foreach (KeyValuePair<decimal, Color> farbbalkenItem in farbbalken.Reverse())
            {
                int left = cellBounds.Left;
                int right = GetLeftX(ref cellBounds, farbbalkenItem.Key);

                Color colorFarbbalken = farbbalkenItem.Value;

                if (isCellSelected)
                {
                    colorFarbbalken = controllPersonaleinsatz.GetSelectedColor(farbbalkenItem.Value);
                }

                // The +2 width reaches the right end pixel of the bar; the bottom pixel row is
                // left for the border.
                graphics.FillRectangle(new SolidBrush(colorFarbbalken), left, cellBounds.Top, right - left + 2, cellBounds.Bottom - 1 - cellBounds.Top);
            }
        }
    }
}
