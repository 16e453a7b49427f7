/*
 * Builds an HTML organization chart of employees and opens it, drawing the boxes in the browser
 * with the Google visualization OrgChart package. exportHierarchy asks for consent and settings,
 * then collects the active employees plus a chosen number of subordinate levels. It splits them by
 * branch, department or supervisor, or keeps them as one group, and writes one JavaScript
 * DataTable and one chart div per group. exportNodeRekursiv turns one employee into a DataTable
 * row, and jsLiteral escapes its text for a single-quoted JavaScript string. The settings object
 * is a static field created once, so its defaults are fixed at first use of the class and reused
 * on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tools;
using Tools.Html;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Forms;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Net;

namespace Personaleinsatzplaner.Aktionen.Schnittstellen
{
    class ExportMitarbeiterOrganigrammToHtml
    {
        /// <summary>
        /// Created once per process when the class is first used. Stichtag is therefore that day's
        /// date, and Mitarbeiter holds the employees active at that moment; later calls reuse this
        /// same instance.
        /// </summary>
        private static ExportOrganigramm parameter = new ExportOrganigramm
        {
            Abteilung = false,
            Aufgabengebietbeschreibung = true,
            Filiale = false,
            Foto = true,
            Id = false,
            VorName = true,
            NachName = false,
            Wochenstunden = false,
            Fotobreite = 40,
            Fotohoehe = 60,
            Stichtag = DateTime.Now.Date,
            Mitarbeiter = Program.Stamm.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.ToList(),
            Gruppierung = Enumeration.BoolFilialeAbteilungMitarbeiter.Keine
        };

        public static void exportHierarchy(DatenZentrum pDatasource)
        {
            try
            {             
                // Declining the consent question ends the export before any dialog or file work.
                if (!Cliver.Message.YesNo("Für die grafische Darstellung des Organigramms wird ein online Service von Google verwendet. Sind Sie mit den 'Nutzungsbedingungen für Google APIs' einverstanden?\nhttps://developers.google.com/terms"))
                {
                    return;
                }

                // A null result means the settings dialog was cancelled.
                object tmp = AktionParameters.ShowDialog(parameter, "Orgranigramm erzeugen", "Einstellungen für Orgranigrammerzeugung");
                if (tmp == null)
                {
                    return;
                }

                // The starting set is the selected employees active on Stichtag, ordered by branch
                // display rank, branch ID, then name.
                List<BOMitarbeiter> mL = parameter.Mitarbeiter.Where(x => x.isNslAktiv(parameter.Stichtag)).OrderBy(x => x.ParentFiliale.AnzeigeRang).ThenBy(x => x.ParentFiliale.ID).ThenBy(x => x.Bezeichnung).ToList();

                // Each pass adds one hierarchy level: every employee active on Stichtag whose
                // supervisor is already in the list and who is not in it yet. With Unterebenen =
                // 2, the first pass adds direct reports and the second adds their reports; Except
                // keeps earlier entries from being added twice.
                for (int i = 0; i < parameter.Unterebenen; i++)
                {
                    List<BOMitarbeiter> nextLayer = Program.Stamm.Mitarbeiter.Values.Where(x => x.isNslAktiv(parameter.Stichtag) && mL.Exists(y => x.VorgesetzterMa == y)).Except(mL).Distinct().ToList();
                    mL.AddRange(nextLayer);
                }


                Dictionary<int, List<BOMitarbeiter>> groupDictionary = new Dictionary<int, List<BOMitarbeiter>>();

                // Each dictionary key becomes the JavaScript name suffix and the div id of one
                // chart. In the grouped modes it is also the ID looked up again for the heading.
                if (parameter.Gruppierung == Enumeration.BoolFilialeAbteilungMitarbeiter.Keine)
                {
                    groupDictionary.Add(1, mL);
                }
                else if (parameter.Gruppierung == Enumeration.BoolFilialeAbteilungMitarbeiter.Filiale)
                {
                    groupDictionary = mL.GroupBy( x => x.ParentFiliale).ToDictionary(x => x.Key.ID, y => y.ToList());
                }
                else if (parameter.Gruppierung == Enumeration.BoolFilialeAbteilungMitarbeiter.Abteilung)
                {
                    groupDictionary = mL.GroupBy(x => x.Abteilung).ToDictionary(x => x.Key.ID, y => y.ToList());
                }
                else if (parameter.Gruppierung == Enumeration.BoolFilialeAbteilungMitarbeiter.Mitarbeiter)
                {
                    // Employees without a supervisor share the key int.MinValue, which the heading
                    // prints as "Chefs".
                    groupDictionary = mL.GroupBy(x => x.VorgesetzterMa).ToDictionary(x => x.Key?.ID ?? int.MinValue, y => y.ToList());
                }

                StringBuilder sb = new StringBuilder();
                // The mark-of-the-web comment makes Internet Explorer treat the local file as
                // coming from localhost, so its scripts may run.
                sb.AppendLine("<!DOCTYPE><!-- saved from url=(0016)http://localhost -->");
                using (new Tag(sb, "html"))
                {
                    using (new Tag(sb, "head"))
                    {
                        // The using block is empty so that only the external loader script element
                        // is produced, before the inline script that calls google.load.
                        using (new Tag(sb, "script type='text/javascript' src='https://www.google.com/jsapi'")){}
                        using (new Tag(sb, "script type='text/javascript'"))
                        {
                            // startScripts runs while the script is parsed; the loader calls
                            // drawChart only after the orgchart package is ready.
                            sb.AppendLine(@"
      startScripts();

      function startScripts(){
          google.load('visualization', '1', {packages:['orgchart']});
          google.setOnLoadCallback(drawChart);
      }

      function drawChart() {");

                            foreach (var entry in groupDictionary)
                            {
                                // For key 3 this declares data3 with the three columns the
                                // OrgChart reads: node, parent node and tooltip.
                                sb.AppendFormat(@"
        var data{0} = new google.visualization.DataTable();
        data{0}.addColumn('string', 'Name');
        data{0}.addColumn('string', 'Manager');
        data{0}.addColumn('string', 'ToolTip');
        data{0}.addRows([", entry.Key).AppendLine();

                                //add parents that are not in list (e.g. inactive)
                                for (int i = 0; i < entry.Value.Count; i++)
                                {
                                    // Count is read on every pass, so a supervisor appended here
                                    // is checked in turn and its own missing supervisor is added
                                    // as well, pulling in the whole chain upward. Without this,
                                    // rows would name parents absent from the table.
                                    if(entry.Value[i].VorgesetzterMa != null && !entry.Value.Contains(entry.Value[i].VorgesetzterMa))
                                    {
                                        entry.Value.Add(entry.Value[i].VorgesetzterMa);
                                    }
                                }

                                // exportNodeRekursiv produces each row string, and the rows are
                                // joined with commas into the addRows array literal.
                                string[] dateRows = entry.Value.OrderBy(x => x.ParentFiliale).ThenBy(x => x.Abteilung).ThenBy(x => x.Vorname).Select(x => exportNodeRekursiv(x, parameter)).ToArray();
                                sb.AppendLine(String.Join(",\r\n", dateRows));

                                sb.AppendLine(@"
                            ]);");
                                // The doubled braces are format escapes for the literal options
                                // object; allowHtml lets the formatted labels render as HTML.
                                sb.AppendFormat(@"
        var chart{0} = new google.visualization.OrgChart(document.getElementById('chart_div{0}'));
        chart{0}.draw(data{0}, {{allowHtml:true, allowCollapse:true}});", entry.Key).AppendLine();
                            }
                            sb.AppendLine(@"
      }");
                        }
                        using (new Tag(sb, "style"))
                        {
                            sb.AppendLine(@"
.google-visualization-orgchart-table * {
padding:0px;
}
.google-visualization-orgchart-nodesel {
border:0px;
}
.google-visualization-orgchart-node {
border:0px;
}
.google-visualization-orgchart-lineleft {
border-left:1px solid #000000
}
.google-visualization-orgchart-lineright
{
border-right:1px solid #000000
}
.google-visualization-orgchart-linebottom {
  border-bottom: 1px solid #000000;
}
");
                        }
                    }
                    using (new Tag(sb, "body"))
                    {
                        // Writes one heading, date line and chart div per group, in the same order
                        // the script declared them.
                        foreach (var entry in groupDictionary)
                        {
                            using (new Tag(sb, "H1 style='display: inline'"))
                            {
                                sb.Append("Organigramm&nbsp");

                                if (parameter.Gruppierung == Enumeration.BoolFilialeAbteilungMitarbeiter.Filiale)
                                {
                                    sb.AppendFormat("{0}&nbsp", WebUtility.HtmlEncode(pDatasource.Filialen[entry.Key].Bezeichnung));
                                }
                                else if (parameter.Gruppierung == Enumeration.BoolFilialeAbteilungMitarbeiter.Abteilung)
                                {
                                    sb.AppendFormat("{0}&nbsp", WebUtility.HtmlEncode(pDatasource.Abteilungen[entry.Key].Bezeichnung));
                                }
                                else if (parameter.Gruppierung == Enumeration.BoolFilialeAbteilungMitarbeiter.Mitarbeiter)
                                {
                                    // Group names are HTML-encoded because they come from master
                                    // data text.
                                    sb.AppendFormat("{0}&nbsp", entry.Key == int.MinValue ? "Chefs" : WebUtility.HtmlEncode(pDatasource.Mitarbeiter[entry.Key].Bezeichnung));
                                }
                            }

                            // When Stichtag is not today, the print date is shown as well, so the
                            // two dates can be told apart.
                            if (DateTime.Now.Date == parameter.Stichtag.Date)
                            {
                                sb.AppendFormat("(Stand: {0:d})", parameter.Stichtag).AppendLine();
                            }
                            else
                            {
                                sb.AppendFormat("(Stand: {0:d}, gedruckt am {1:d})", parameter.Stichtag, DateTime.Now.Date).AppendLine();
                            }

                            // The id matches the getElementById call in drawChart;
                            // page-break-after puts each group on its own printed page.
                            using (new Tag(sb, $"div id='chart_div{entry.Key}' style='page-break-after:always'")) { }
                        }
                    }
                }


                // With no save path set, a temporary .htm path is assigned to Speicherort.
                if (parameter.Speicherpfad == null)
                {
                    parameter.Speicherort = Tools.IO.CreateTempFilePath("htm");
                }

                File.WriteAllText(parameter.Speicherpfad.FullName, sb.ToString(), Encoding.UTF8);
                // Opens the written file with the program associated with its extension.
                Process.Start(parameter.Speicherpfad.FullName);
            }
            catch (Exception ex)
            {
                // Any exception raised during the export is shown as a message box instead of
                // propagating.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns one DataTable row as JavaScript array text: [{v:ID,f:label HTML}, supervisor ID,
        /// tooltip]. The label is a div colored with the branch color, holding the photo and each
        /// field switched on in the settings.
        /// </summary>
        private static string exportNodeRekursiv(BOMitarbeiter m, ExportOrganigramm parameter)
        {
            StringBuilder inner = new StringBuilder();
            inner.AppendFormat(@"<div style=""BACKGROUND-COLOR:{0}"">", GridHtmlConverter.ColorToHex(m.ParentFiliale.Farbe));
            if (parameter.Foto)
            {
                DirectoryInfo di;
                if (parameter.Speicherpfad != null)
                {
                    // Photos go into a folder named after the output file plus "Bilder", placed
                    // beside it; for C:\x\Org.htm that is C:\x\OrgBilder, created if missing.
                    di = new DirectoryInfo(Path.Combine(parameter.Speicherpfad.Directory.FullName, String.Format("{0}Bilder", Path.GetFileNameWithoutExtension(parameter.Speicherpfad.FullName))));
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                }
                else
                {
                    di = new DirectoryInfo(statischeVariablen.Pfade.DruckBilderCache);
                }

                // One PNG is written per employee ID, so repeated exports overwrite the same file.
                string picPath = Path.Combine(di.FullName, $"{m.ID}.png");

                BOMitarbeiterFoto.GetFoto(m).Save(picPath, ImageFormat.Png);

                Uri picUri = new Uri(picPath);
                // For a saved file the src is relative, for example OrgBilder/7.png, so the folder
                // can be moved together with the HTML. For the cache folder it is an absolute file
                // URI.
                string imagePath = parameter.Speicherpfad == null ? picUri.AbsoluteUri : new Uri(parameter.Speicherpfad.FullName).MakeRelativeUri(picUri).ToString();
                inner.AppendFormat(@"<p><img src=""{0}"" width = {1} height = {2}></p>",
                                    WebUtility.HtmlEncode(imagePath), parameter.Fotobreite, parameter.Fotohoehe);
            }

            if (parameter.VorName)
            {
                inner.AppendFormat(@"<p>{0}</p>", WebUtility.HtmlEncode(m.Vorname));
            }
            if (parameter.NachName)
            {
                inner.AppendFormat(@"<p>{0}</p>", WebUtility.HtmlEncode(m.Nachname));
            }
            if (parameter.Id)
            {
                inner.AppendFormat(@"<p># {0}</p>", m.ID);
            }
            if (parameter.Wochenstunden)
            {
                inner.AppendFormat(@"<p>{0} h</p>", m.GetNormalStundenEintragFuerTag(parameter.Stichtag).WochenStundenKontrollzahl);
            }
            if (parameter.Filiale)
            {
                inner.AppendFormat(@"<p>{0}</p>", WebUtility.HtmlEncode(m.ParentFiliale.Bezeichnung));
            }
            if (parameter.Abteilung)
            {
                inner.AppendFormat(@"<p>{0}</p>", WebUtility.HtmlEncode(m.Abteilung.Bezeichnung));
            }

            // v holds the ID that subordinates' rows reference, and f holds the displayed label. A
            // missing supervisor formats as '', which the chart shows as a root. Line breaks in
            // the tooltip become <br/>.
            return String.Format("[{{v:'{0}',f:'{1}'}}, '{2}', '{3}']", m.ID, jsLiteral(inner.ToString()), m.VorgesetzterMa?.ID, jsLiteral(WebUtility.HtmlEncode(m.Aufgabengebietbeschreibung).Replace(Environment.NewLine, "<br/>")));
        }

        private static string jsLiteral(string s)
        {
            // Backslashes are escaped first so that the backslashes added for quotes and line
            // breaks are not doubled again. "</" becomes "<\/" so label text cannot close the
            // surrounding script element.
            return s.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n").Replace("</", "<\\/");
        }
    }
}
