/*
 * Builds a printable HTML page of line charts, drawing each one as inline SVG with hand-computed
 * coordinates. CreateLineChartsHtmlFile wraps one div per chart and hands the result to Templates
 * for the page frame. Svg first gathers every value to choose a rounded y-range and step, then
 * sizes the title, legend and label margins. It then emits the gridlines, axes, x labels and, per
 * series, an optional filled area, a polyline and optional point circles. The nested settings
 * classes are plain property bags that Svg reads, with null anywhere treated as "not set".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace Tools.Html
{
    /// <summary>
    /// Line charts as inline SVG in a self-contained HTML page. The settings classes follow the
    /// shape of chart.js options (lower-case names). Lines are drawn as straight segments.
    /// </summary>
    public static class Charts
    {
        /// <summary>
        /// One chart's settings. Values of zero or less for chartHeight and chartMaxWidth fall back
        /// to 400 and 940 pixels.
        /// </summary>
        public class chart
        {
            public string htmlElementName { get; set; }
            public int chartHeight { get; set; }
            public int chartMaxWidth { get; set; }
            public optionalSettings options { get; set; }
            public string type { get; set; }
            public dataSource data { get; set; }
        }

        public class dataSource
        {
            /// <summary>
            /// One x label per point. Labels are drawn only for indexes that exist here, even when
            /// a series is longer.
            /// </summary>
            public string[] labels { get; set; }
            public dataset[] datasets { get; set; }

            public class dataset
            {
                public string label { get; set; }
                /// <summary>
                /// Point i is placed at x label i. A shorter series simply ends early.
                /// </summary>
                public decimal[] data { get; set; }
                public Color backgroundColor { get; set; }
                public Color borderColor { get; set; }
                /// <summary>
                /// Written as the SVG stroke-dasharray, for example {5,3} becomes "5,3". Null or
                /// empty gives a solid line.
                /// </summary>
                public int[] borderDash { get; set; }
                public bool fill { get; set; }
                public int lineTension { get; set; }
                public int pointRadius { get; set; }
            }
        }

        public class optionalSettings
        {
            public titleOptions title { get; set; }
            public scaleOptions scales { get; set; }
            public bool maintainAspectRatio { get; set; }
            /// <summary>
            /// Only an explicit false drops the max-width style. A missing options object counts as
            /// responsive.
            /// </summary>
            public bool responsive { get; set; }

            public class titleOptions
            {
                public bool display { get; set; }
                public string text { get; set; }
            }

            public class scaleOptions
            {
                public axesOptions yAxes { get; set; }

                public class axesOptions
                {
                    public ticksOptions ticks { get; set; }

                    public class ticksOptions
                    {
                        public bool beginAtZero { get; set; }
                        /// <summary>
                        /// Raises the top of the scale when the data stays below it. A lower value
                        /// never cuts data off.
                        /// </summary>
                        public decimal suggestedMax { get; set; }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the page: heading, description (line breaks kept) and one chart after the
        /// other, each kept on one printed page; querformat prints in landscape.
        /// </summary>
        public static string CreateLineChartsHtmlFile(chart[] charts, string titel, string beschreibung, bool querformat)
        {
            var sb = new StringBuilder();
            using (new Tag(sb, "h1"))
                sb.Append(WebUtility.HtmlEncode(titel));
            if (!string.IsNullOrEmpty(beschreibung))
                using (new Tag(sb, "p"))
                    sb.Append(WebUtility.HtmlEncode(beschreibung).Replace("\n", "<br/>"));
            foreach (var ch in charts)
                using (new Tag(sb, $"div id=\"{WebUtility.HtmlEncode(ch.htmlElementName)}\" class=\"chart\"" + (ch.options?.responsive == false ? string.Empty : $" style=\"max-width: {Breite(ch)}px\"")))
                    sb.AppendLine(Svg(ch));
            return Templates.SurroundBodyContentHtml5_Utf8(sb.ToString(),
                ".chart { page-break-inside: avoid; margin-bottom: 1em; } .chart svg { width: 100%; height: auto; }",
                false, titel, querformat ? Templates.sizes.A4_quer : Templates.sizes.Normal);
        }

        /// <summary>
        /// Default SVG width when none is given.
        /// </summary>
        private static int Breite(chart ch) => ch.chartMaxWidth > 0 ? ch.chartMaxWidth : 940;

        private static string Svg(chart ch)
        {
            int breite = Breite(ch), hoehe = ch.chartHeight > 0 ? ch.chartHeight : 400;
            var reihen = ch.data?.datasets ?? new dataSource.dataset[0];
            var labels = ch.data?.labels ?? new string[0];
            // Points are spaced by the longest of the label list and all series, so every series
            // shares one x grid.
            int n = Math.Max(labels.Length, reihen.Select(d => d.data?.Length ?? 0).DefaultIfEmpty(0).Max());
            var werte = reihen.Where(d => d.data != null).SelectMany(d => d.data).ToList();
            var ticks = ch.options?.scales?.yAxes?.ticks;

            decimal max = Math.Max(werte.DefaultIfEmpty(0).Max(), ticks?.suggestedMax ?? 0);
            decimal min = werte.DefaultIfEmpty(0).Min();
            // The scale includes zero unless ticks are given with beginAtZero false.
            if (ticks == null || ticks.beginAtZero)
                min = Math.Min(min, 0);
            // Avoids a zero range, which would divide by zero in Y. For example, all values 5 with
            // beginAtZero false give 5..6.
            if (max <= min)
                max = min + 1;
            // Aims at about eight intervals and then widens min and max to whole steps. For
            // example, values 0..37 give a raw step of 4.625, rounded to 5, and the scale becomes
            // 0..40.
            decimal schritt = Schrittweite((max - min) / 8);
            min = Math.Floor(min / schritt) * schritt;
            max = Math.Ceiling(max / schritt) * schritt;

            string titel = ch.options?.title?.display == true ? ch.options.title.text : null;
            const int links = 70, rechts = 20;
            // Legend entries are laid out in rows that wrap at the chart width.
            var legende = new List<(dataSource.dataset reihe, int x, int zeile)>();
            int lx = links, lzeile = 0;
            foreach (var r in reihen)
            {
                // Each entry needs a 28 px line plus a gap and roughly 6.5 px per character. A
                // 3-letter label takes 40 + 19 = 59 px.
                int w = 40 + (int)((r.label ?? string.Empty).Length * 6.5);
                // Starts a new row when the entry would overflow, except as the first entry of a
                // row, which always stays.
                if (lx + w > breite - rechts && lx > links) { lx = links; lzeile++; }
                legende.Add((r, lx, lzeile));
                lx += w;
            }
            int legendeOben = titel != null ? 40 : 14;
            // The plot starts below the title and legend rows. With a title and two legend rows
            // this is 40 + 36 + 8 = 84.
            int oben = legendeOben + (reihen.Length > 0 ? (lzeile + 1) * 18 : 0) + 8;
            // Leaves room for the rotated x labels, at 5.6 px per character of the longest label
            // and at most 170 px. A 10-character label gives 72.
            int unten = 16 + (int)Math.Min(170, labels.Select(l => (l ?? string.Empty).Length).DefaultIfEmpty(0).Max() * 5.6);
            int x0 = links, x1 = breite - rechts, y0 = oben, y1 = hoehe - unten;
            // Points are spread evenly from x0 to x1. A single point is centred. With width 940
            // and four points the spacing is 850/3 ≈ 283.3.
            Func<int, double> X = i => n <= 1 ? (x0 + x1) / 2.0 : x0 + i * (double)(x1 - x0) / (n - 1);
            // Maps min to the bottom edge y1 and max to the top edge y0.
            Func<decimal, double> Y = v => y1 - (double)((v - min) / (max - min)) * (y1 - y0);

            var s = new StringBuilder();
            s.AppendLine($"<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 {breite} {hoehe}\" font-family=\"Arial, sans-serif\" font-size=\"11\">");
            if (titel != null)
                s.AppendLine($"<text x=\"{breite / 2}\" y=\"24\" text-anchor=\"middle\" font-size=\"15\" font-weight=\"bold\">{WebUtility.HtmlEncode(titel)}</text>");
            foreach (var (r, x, zeile) in legende)
            {
                int y = legendeOben + zeile * 18 + 8;
                s.AppendLine($"<line x1=\"{x}\" y1=\"{y}\" x2=\"{x + 28}\" y2=\"{y}\" stroke=\"{GridHtmlConverter.ColorToHex(r.borderColor)}\" stroke-width=\"3\"{Strich(r)}/>");
                s.AppendLine($"<text x=\"{x + 33}\" y=\"{y + 4}\">{WebUtility.HtmlEncode(r.label ?? string.Empty)}</text>");
            }
            // Because min and max are whole multiples of schritt, this draws one line per step
            // including both ends, for example nine lines for 0..40 by 5.
            for (decimal v = min; v <= max; v += schritt)
            {
                string y = Z(Y(v));
                s.AppendLine($"<line x1=\"{x0}\" y1=\"{y}\" x2=\"{x1}\" y2=\"{y}\" stroke=\"#dddddd\"/>");
                // Tick texts use the current culture's separators. Coordinates use Z instead.
                s.AppendLine($"<text x=\"{x0 - 6}\" y=\"{y}\" dy=\"4\" text-anchor=\"end\">{v.ToString("#,##0.##", CultureInfo.CurrentCulture)}</text>");
            }
            s.AppendLine($"<line x1=\"{x0}\" y1=\"{y0}\" x2=\"{x0}\" y2=\"{y1}\" stroke=\"#888888\"/>");
            s.AppendLine($"<line x1=\"{x0}\" y1=\"{y1}\" x2=\"{x1}\" y2=\"{y1}\" stroke=\"#888888\"/>");
            for (int i = 0; i < labels.Length; i++)
                s.AppendLine($"<text transform=\"translate({Z(X(i))},{y1 + 10}) rotate(-60)\" text-anchor=\"end\" font-size=\"10\">{WebUtility.HtmlEncode(labels[i] ?? string.Empty)}</text>");
            foreach (var r in reihen.Where(d => d.data != null && d.data.Length > 0))
            {
                string punkte = string.Join(" ", r.data.Select((v, i) => Z(X(i)) + "," + Z(Y(v))));
                if (r.fill)
                    s.AppendLine($"<polygon points=\"{Z(X(0))},{y1} {punkte} {Z(X(r.data.Length - 1))},{y1}\" fill=\"{GridHtmlConverter.ColorToHex(r.backgroundColor)}\" fill-opacity=\"0.3\" stroke=\"none\"/>");
                s.AppendLine($"<polyline points=\"{punkte}\" fill=\"none\" stroke=\"{GridHtmlConverter.ColorToHex(r.borderColor)}\" stroke-width=\"2\"{Strich(r)}/>");
                if (r.pointRadius > 0)
                    for (int i = 0; i < r.data.Length; i++)
                        s.AppendLine($"<circle cx=\"{Z(X(i))}\" cy=\"{Z(Y(r.data[i]))}\" r=\"{r.pointRadius}\" fill=\"{GridHtmlConverter.ColorToHex(r.backgroundColor)}\" stroke=\"{GridHtmlConverter.ColorToHex(r.borderColor)}\"/>");
            }
            s.Append("</svg>");
            return s.ToString();
        }

        private static string Strich(dataSource.dataset r) =>
            r.borderDash != null && r.borderDash.Length > 0 ? $" stroke-dasharray=\"{string.Join(",", r.borderDash)}\"" : string.Empty;

        /// <summary>
        /// Invariant culture keeps a point as the decimal separator, which SVG requires, and one
        /// decimal place keeps the markup short.
        /// </summary>
        private static string Z(double d) => d.ToString("0.#", CultureInfo.InvariantCulture);

        /// <summary>Rounds a raw step up to 1, 2 or 5 times a power of ten.</summary>
        private static decimal Schrittweite(decimal roh)
        {
            double r = (double)roh;
            if (r <= 0)
                return 1;
            // The power of ten at or below r. For example, r = 0.3 gives 0.1 with f = 3, so the
            // step becomes 0.5.
            double zehner = Math.Pow(10, Math.Floor(Math.Log10(r)));
            double f = r / zehner;
            return (decimal)((f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * zehner);
        }
    }
}
