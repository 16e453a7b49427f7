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
            AnsichtEntfernen();
        }

        void AnsichtEntfernen()
        {
            foreach (Control control in Controls.Cast<Control>().ToList())
                control.Dispose();
        }

        public void RefreshReport()
        {
            // A missing data source or parameter throws from here at once. The real control shows
            // such processing errors inside its own display area instead of throwing from
            // RefreshReport.
            LocalReport.Pruefen();
            Control view = Ansicht(LocalReport);
            view.Dock = DockStyle.Fill;
            SuspendLayout();
            AnsichtEntfernen();
            Controls.Add(view);
            ResumeLayout();
        }

        /// <summary>
        /// The same content as the view, drawn into a bitmap with every row of every table (up to
        /// a height of 10000 pixels).
        /// </summary>
        internal static Bitmap Abbild(LocalReport report)
        {
            report.Pruefen();
            const int rand = 10, maxHoehe = 10000;
            Font font = SystemFonts.DefaultFont, bold = new Font(font, FontStyle.Bold), titel = new Font(font.FontFamily, 12, FontStyle.Bold);
            // each block: a line of text or a table (header + rows)
            var bloecke = new List<(string Text, Font Font, string[][] Tabelle)>
            {
                (report.DisplayName ?? report.ReportName, titel, null)
            };
            bloecke.AddRange(report.ParameterNames.Select(p => (p + ": " + report.ParameterValues[p], font, (string[][])null)));
            foreach (var dataSet in report.DataSets)
            {
                List<object[]> rows = report.Zeilen(dataSet.Name, dataSet.Fields);
                bloecke.Add(($"{dataSet.Name} ({rows.Count})", bold, null));
                bloecke.Add((null, font, new[] { dataSet.Fields.Select(f => f.Name).ToArray() }
                    .Concat(rows.Select(r => r.Select(v => string.Format("{0}", v)).ToArray())).ToArray()));
            }
            int zeile = font.Height + 4;
            using (var leer = new Bitmap(1, 1))
            using (var messen = Graphics.FromImage(leer))
            {
                int Breite(string text, Font f) => (int)Math.Ceiling(messen.MeasureString(text, f).Width);
                var spalten = bloecke.Select(b => b.Tabelle == null ? null : Enumerable.Range(0, b.Tabelle[0].Length)
                    .Select(i => Math.Min(300, b.Tabelle.Max(r => Breite(r[i], r == b.Tabelle[0] ? bold : font)) + 6)).ToArray()).ToList();
                int breite = bloecke.Select((b, i) => b.Tabelle == null ? Breite(b.Text, b.Font) : spalten[i].Sum()).Max() + 2 * rand + 1;
                int hoehe = Math.Min(maxHoehe, bloecke.Sum(b => b.Tabelle == null ? b.Font.Height + 4 : b.Tabelle.Length * zeile + 6) + 2 * rand);
                var bitmap = new Bitmap(breite, hoehe);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    int y = rand;
                    for (int i = 0; i < bloecke.Count && y < hoehe; i++)
                    {
                        var b = bloecke[i];
                        if (b.Tabelle == null)
                        {
                            g.DrawString(b.Text, b.Font, Brushes.Black, rand, y);
                            y += b.Font.Height + 4;
                            continue;
                        }
                        foreach (string[] r in b.Tabelle)
                        {
                            int x = rand;
                            for (int c = 0; c < r.Length; c++)
                            {
                                var zelle = new Rectangle(x, y, spalten[i][c], zeile);
                                g.DrawRectangle(Pens.Gray, zelle);
                                g.DrawString(r[c], r == b.Tabelle[0] ? bold : font, Brushes.Black, new RectangleF(x + 3, y + 2, zelle.Width - 4, zelle.Height - 2));
                                x += zelle.Width;
                            }
                            y += zeile;
                            if (y >= hoehe) break;
                        }
                        y += 6;
                    }
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Title, the parameters as "name: value" lines and one table per data set; the tables share
        /// the height.
        /// </summary>
        static Control Ansicht(LocalReport report)
        {
            var layout = new TableLayoutPanel { ColumnCount = 1, BackColor = Color.White };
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
                Add(grid, new RowStyle(SizeType.Percent, 100f / report.DataSets.Count));
            }
            return layout;
        }
    }
}
