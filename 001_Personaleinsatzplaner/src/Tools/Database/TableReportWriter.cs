/*
 * Renders lists of row objects as semicolon-separated CSV or as HTML tables, with the columns
 * found by reflection on T. Spalten picks and orders the columns and Text turns values into
 * display text; both writers share them, so headers and cells line up. The HTML writer first
 * gathers the data rows of all sections to decide which columns to drop or show once above the
 * tables. It then writes each section with its own header, body and footer of sum rows, and can
 * wrap the result in a printable page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace Tools.Database
{
    /// <summary>
    /// Schreibt Listen von Zeilenobjekten als Tabelle (HTML oder CSV). Spalten sind die öffentlichen
    /// Eigenschaften von T ohne [Browsable(false)], sortiert nach [XmlElement(Order)], überschrieben
    /// mit [DisplayName] oder dem Eigenschaftsnamen.
    /// </summary>
    public static class TableReportWriter<T>
    {
        /// <summary>Ein Tabellenabschnitt: Titel, Datenzeilen und Summenzeilen.</summary>
        public class TRWDataSet
        {
            public string Titel { get; set; }
            public IEnumerable<T> DataList { get; set; } = Enumerable.Empty<T>();
            public IEnumerable<T> SumList { get; set; } = Enumerable.Empty<T>();
        }

        private static List<PropertyInfo> Spalten()
        {
            // Indexers and write-only properties are skipped. A property without XmlElement gets
            // Order int.MaxValue and so comes last, and ties keep the order GetProperties
            // returned. For example, properties with Order 2, no attribute and Order 1 give Order
            // 1, then Order 2, then the unattributed one.
            return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<BrowsableAttribute>()?.Browsable != false)
                .Select((p, i) => new { p, i, o = p.GetCustomAttribute<XmlElementAttribute>()?.Order ?? int.MaxValue })
                .OrderBy(x => x.o).ThenBy(x => x.i).Select(x => x.p).ToList();
        }

        private static string Ueberschrift(PropertyInfo p) => p.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? p.Name;

        private static string Text(object wert)
        {
            switch (wert)
            {
                case null: return string.Empty;
                // A value at exactly midnight shows only the short date, while 14:30 on the same
                // day adds the time; both formats follow the current culture.
                case DateTime d: return d.TimeOfDay == TimeSpan.Zero ? d.ToString("d") : d.ToString("g");
                // At most two decimals, rounded, with group separators: 1234.567m gives 1,234.57
                // in an English culture and 1.234,57 in a German one.
                case decimal m: return m.ToString("#,##0.##");
                case double f: return f.ToString("#,##0.##");
                case bool b: return b ? "ja" : "nein";
                default: return wert.ToString();
            }
        }

        /// <param name="mitUeberschrift">erste Zeile mit den Spaltenüberschriften</param>
        /// <param name="texteInAnfuehrungszeichen">Textwerte immer in "" setzen (sonst nur bei Bedarf)</param>
        public static string FromObjectListToCsvString(IEnumerable<T> zeilen, bool mitUeberschrift, bool texteInAnfuehrungszeichen = false)
        {
            var spalten = Spalten();
            var sb = new StringBuilder();
            if (mitUeberschrift)
                sb.AppendLine(string.Join(";", spalten.Select(p => CsvFeld(Ueberschrift(p), texteInAnfuehrungszeichen))));
            foreach (var zeile in zeilen)
                sb.AppendLine(string.Join(";", spalten.Select(p =>
                {
                    var wert = p.GetValue(zeile);
                    // Strings are quoted on request, other values only when needed. Numbers go
                    // through IFormattable at full precision without grouping, so 1234.567m stays
                    // 1234.567, unlike the HTML text. Dates, bools and null use Text.
                    return wert is string s ? CsvFeld(s, texteInAnfuehrungszeichen)
                        : CsvFeld(wert is IFormattable f && !(wert is DateTime) ? f.ToString(null, CultureInfo.CurrentCulture) : Text(wert), false);
                })));
            return sb.ToString();
        }

        private static string CsvFeld(string s, bool immerQuoten)
        {
            // Quote when forced or when the field holds the separator, a quote or a line break;
            // inner quotes are doubled, so a"b becomes "a""b".
            if (immerQuoten || s.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0)
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            return s;
        }

        /// <param name="ganzesDokument">true: vollständige HTML-Seite, false: nur die Tabellen</param>
        /// <param name="querformat">Druckformat A4 quer</param>
        /// <param name="einheitlicheSpaltenEinsparen">Spalten mit überall gleichem Wert nicht als Spalte, sondern einmal über der Tabelle zeigen</param>
        /// <param name="leereSpaltenEinsparen">Spalten ohne jeden Wert weglassen</param>
        public static string FromObjectListToHtmlTableString(List<TRWDataSet> daten, bool ganzesDokument, bool querformat, string beschreibung, string titel,
            bool einheitlicheSpaltenEinsparen, bool leereSpaltenEinsparen)
        {
            var spalten = Spalten();
            var alle = daten.SelectMany(x => x.DataList ?? Enumerable.Empty<T>()).ToList();
            // Values come only from data rows, never from sum rows, and are computed once per
            // column for both pruning steps and the values shown above the tables.
            var werte = spalten.ToDictionary(p => p, p => alle.Select(z => Text(p.GetValue(z))).ToList());
            var einheitlich = new List<PropertyInfo>();
            if (leereSpaltenEinsparen)
                spalten = spalten.Where(p => werte[p].Any(w => w.Length > 0)).ToList();
            // With one data row or none every column would count as uniform, so lifting needs at
            // least two. Empty columns are pruned first, so an all-empty column is lifted only
            // when leereSpaltenEinsparen is false.
            if (einheitlicheSpaltenEinsparen && alle.Count > 1)
            {
                einheitlich = spalten.Where(p => werte[p].Distinct().Count() == 1).ToList();
                spalten = spalten.Except(einheitlich).ToList();
            }

            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(titel))
                sb.AppendLine($"<h2>{WebUtility.HtmlEncode(titel)}</h2>");
            if (!string.IsNullOrEmpty(beschreibung))
                sb.AppendLine($"<p>{WebUtility.HtmlEncode(beschreibung).Replace("\n", "<br>")}</p>");
            foreach (var p in einheitlich)
                sb.AppendLine($"<div>{WebUtility.HtmlEncode(Ueberschrift(p))}: <b>{WebUtility.HtmlEncode(werte[p][0])}</b></div>");

            foreach (var set in daten)
            {
                if (!string.IsNullOrEmpty(set.Titel))
                    sb.AppendLine($"<h3>{WebUtility.HtmlEncode(set.Titel)}</h3>");
                sb.AppendLine("<table class=\"trw\"><thead><tr>");
                spalten.ForEach(p => sb.Append($"<th>{WebUtility.HtmlEncode(Ueberschrift(p))}</th>"));
                sb.AppendLine("</tr></thead><tbody>");
                Zeilen(sb, spalten, set.DataList, "td");
                sb.AppendLine("</tbody><tfoot>");
                // Sum rows go in the footer as th cells, setting them apart from the td data
                // cells.
                Zeilen(sb, spalten, set.SumList, "th");
                sb.AppendLine("</tfoot></table>");
            }

            if (!ganzesDokument)
                return sb.ToString();
            return "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(titel) + "</title><style>" +
                "@page{size:A4 " + (querformat ? "landscape" : "portrait") + ";margin:10mm}" +
                "body{font-family:Arial,sans-serif;font-size:11px}table.trw{border-collapse:collapse;margin-bottom:12px}" +
                "table.trw th,table.trw td{border:1px solid #999;padding:2px 4px;text-align:left;vertical-align:top}" +
                "table.trw thead th{background:#eee}</style></head><body>\n" + sb + "</body></html>";
        }

        private static void Zeilen(StringBuilder sb, List<PropertyInfo> spalten, IEnumerable<T> zeilen, string zelle)
        {
            foreach (var z in zeilen ?? Enumerable.Empty<T>())
            {
                sb.Append("<tr>");
                // Encoding comes before line breaks are turned into <br>; otherwise the tag itself
                // would be escaped.
                spalten.ForEach(p => sb.Append($"<{zelle}>{WebUtility.HtmlEncode(Text(p.GetValue(z))).Replace("\n", "<br>")}</{zelle}>"));
                sb.AppendLine("</tr>");
            }
        }
    }
}
