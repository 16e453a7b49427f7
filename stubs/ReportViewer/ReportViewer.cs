// Stand-in for the ReportViewer control of Microsoft.Reporting.WinForms, which no package registry
// here serves. It renders no report layout: it shows what the report was given, its parameters and
// each data set as a table with one column per field of the .rdlc definition.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer : UserControl
    {
        public LocalReport LocalReport { get; private set; } = new LocalReport();

        /// <summary>Drops the report definition, data sources and parameters.</summary>
        public void Reset()
        {
            LocalReport = new LocalReport();
            Controls.Clear();
        }

        public void RefreshReport()
        {
            LocalReport.Pruefen();
            Control view = Ansicht(LocalReport, false);
            view.Dock = DockStyle.Fill;
            SuspendLayout();
            Controls.Clear();
            Controls.Add(view);
            ResumeLayout();
        }

        /// <summary>The view with every row of every table shown, drawn into a bitmap.</summary>
        internal static Bitmap Abbild(LocalReport report)
        {
            report.Pruefen();
            using (Control view = Ansicht(report, true))
            {
                view.Size = view.PreferredSize;
                var bitmap = new Bitmap(Math.Max(view.Width, 100), Math.Max(view.Height, 100));
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.White);
                view.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                return bitmap;
            }
        }

        /// <summary>
        /// Title, the parameters as "name: value" lines and one table per data set. With allRows
        /// each table is as tall as its rows (for rendering), otherwise the tables share the height.
        /// </summary>
        static Control Ansicht(LocalReport report, bool allRows)
        {
            var layout = new TableLayoutPanel { ColumnCount = 1, BackColor = Color.White, AutoSize = allRows };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            void Add(Control control, RowStyle style)
            {
                layout.RowStyles.Add(style);
                layout.Controls.Add(control, 0, layout.RowCount++);
            }
            Add(new Label { Text = report.DisplayName ?? report.ReportName, Font = new Font(SystemFonts.DefaultFont.FontFamily, 12, FontStyle.Bold), AutoSize = true }, new RowStyle(SizeType.AutoSize));
            if (report.ParameterNames.Count > 0)
                Add(new Label { Text = string.Join(Environment.NewLine, report.ParameterNames.Select(p => p + ": " + report.ParameterValues[p])), AutoSize = true }, new RowStyle(SizeType.AutoSize));
            foreach (var dataSet in report.DataSets)
            {
                List<object[]> rows = report.Zeilen(dataSet.Name, dataSet.Fields);
                Add(new Label { Text = $"{dataSet.Name} ({rows.Count})", AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) }, new RowStyle(SizeType.AutoSize));
                var grid = new DataGridView
                {
                    Dock = DockStyle.Fill,
                    ReadOnly = true,
                    AllowUserToAddRows = false,
                    AllowUserToDeleteRows = false,
                    RowHeadersVisible = false,
                    BackgroundColor = Color.White,
                    AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                };
                foreach (var field in dataSet.Fields)
                    grid.Columns.Add(field.Name, field.Name);
                foreach (object[] row in rows)
                    grid.Rows.Add(row);
                if (allRows)
                {
                    grid.Dock = DockStyle.None;
                    grid.ScrollBars = ScrollBars.None;
                    grid.Size = new Size(Math.Max(grid.Columns.GetColumnsWidth(DataGridViewElementStates.Visible) + 3, 400),
                        Math.Min(grid.ColumnHeadersHeight + grid.Rows.GetRowsHeight(DataGridViewElementStates.Visible) + 3, 10000));
                }
                Add(grid, allRows ? new RowStyle(SizeType.AutoSize) : new RowStyle(SizeType.Percent, 100f / report.DataSets.Count));
            }
            return layout;
        }
    }
}
