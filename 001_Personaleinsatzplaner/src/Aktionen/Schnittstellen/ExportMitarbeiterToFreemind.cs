/*
 * Writes employees as a mind-map (.mm) XML tree that follows the supervisor hierarchy, then opens
 * it. exportFreemindHierarchy takes settings and a target path from the user, writes the roots
 * first and walks down through exportFreeMindNodeRekursiv. Each employee is removed from the
 * shared working list before it is written, so every employee appears exactly once. Employees
 * whose supervisor is outside the list become extra top-level branches. Photos are saved as image
 * files in a folder beside the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Personaleinsatzplaner.Forms;
using System.Windows.Forms;
using Personaleinsatzplaner.Parameter;
using System.Data.SqlClient;
using Tools.Html;
using System.IO;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Net;

namespace Personaleinsatzplaner.Aktionen.Schnittstellen
{
    class ExportMitarbeiterToFreemind
    {
        public static void exportFreemindHierarchy(DatenZentrum pDatasource)
        {
            try
            {
                // These settings are created fresh on each call, with every field shown by
                // default.
                ExportOrganigramm parameter = new ExportOrganigramm
                {
                    Abteilung = true,
                    Aufgabengebietbeschreibung = true,
                    Filiale = true,
                    Foto = true,
                    Id = true,
                    VorName = true,
                    NachName = true,
                    Wochenstunden = true,
                    Fotobreite = 20,
                    Fotohoehe = 30,
                    Stichtag = DateTime.Now.Date,
                    Mitarbeiter = pDatasource.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.ToList(),
                    Gruppierung = Enumeration.BoolFilialeAbteilungMitarbeiter.Keine
                };
                object tmp = AktionParameters.ShowDialog(parameter, "Orgranigramm erzeugen", "Einstellungen für Orgranigrammerzeugung");

                if (tmp == null)
                {
                    return;
                }

                // The object returned by the dialog replaces the local settings.
                parameter = (ExportOrganigramm)tmp;

                SaveFileDialog Speicherdialog = new SaveFileDialog
                {
                    Filter = "mm Freemind ab Version 1.0.1 (*.mm)|*.mm",
                    DefaultExt = "mm",
                    AddExtension = true
                };
                if (Speicherdialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                FileInfo fi = new FileInfo(Speicherdialog.FileName);

                // The chosen path decides where the map and its picture folder are written.
                parameter.Speicherpfad = fi;

                StringBuilder sb = new StringBuilder();
                sb.AppendLine(@"<map version=""1.0.1"">");
                sb.AppendLine(@"<!-- To view this file, download free mind mapping software FreeMind from http://freemind.sourceforge.net -->");
                // A single root node, labelled with today's date, wraps all employee trees.
                sb.AppendLine(String.Format(@"<node TEXT=""Organigramm {0:d}"">", DateTime.Now));

                // Employees active on Stichtag, ordered by branch ID then name; the recursion
                // consumes this list as its pool.
                List<BOMitarbeiter> mL = parameter.Mitarbeiter.Where(x => x.isNslAktiv(parameter.Stichtag)).OrderBy(x => x.ParentFiliale.ID).ThenBy(x => x.Bezeichnung).ToList();

                // The loop runs over a snapshot because the recursion removes entries from mL, and
                // the Contains check skips anyone already written as a subordinate. In this first
                // pass, employees with no supervisor or who are their own supervisor become roots.
                foreach (var m in mL.ToArray())
                {
                    if (m.VorgesetzterMa == null || m.VorgesetzterMa == m)
                    {
                        if (mL.Contains(m))
                        {
                            mL.Remove(m);
                            exportFreeMindNodeRekursiv(sb, mL, m, parameter);
                        }
                    }

                }

                // Anyone left over has a supervisor outside the pool, for example one inactive on
                // Stichtag. Such employees are placed at top level, together with their remaining
                // subtrees.
                foreach (var m in mL.ToArray())
                {
                    if (mL.Contains(m))
                    {
                        mL.Remove(m);
                        exportFreeMindNodeRekursiv(sb, mL, m, parameter);
                    }
                }

                sb.AppendLine(@"</node>");
                sb.AppendLine(@"</map>");

                File.WriteAllText(parameter.Speicherpfad.FullName, sb.ToString(), Encoding.Default);
                Process.Start(parameter.Speicherpfad.FullName);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Writes one node as an HTML table with the photo cell on the left and the text cell on
        /// the right, then an optional note, then child nodes for every pool member whose
        /// supervisor is m. The caller must remove m from mL first.
        /// </summary>
        private static void exportFreeMindNodeRekursiv(StringBuilder sb, List<BOMitarbeiter> mL, BOMitarbeiter m, ExportOrganigramm parameter)
        {
            sb.AppendLine(String.Format(@"<node BACKGROUND_COLOR=""{0}"">", GridHtmlConverter.ColorToHex(m.ParentFiliale.Farbe)));
            sb.AppendLine("<richcontent TYPE=\"NODE\"><html><head></head><body>");
            sb.AppendLine("<table><tr>");
            sb.AppendLine("<td>");

            if (parameter.Foto)
            {
                // For the map C:\x\Org.mm the folder is C:\x\OrgBilder, and the src is
                // OrgBilder\<ID>.bmp, relative to the map file.
                string path = String.Format("{0}Bilder", Path.GetFileNameWithoutExtension(parameter.Speicherpfad.FullName));
                string pah = String.Format("{0}/{1}", parameter.Speicherpfad.Directory.FullName, path);

                if (!Directory.Exists(pah))
                {
                    Directory.CreateDirectory(pah);
                }

                string pictpath = String.Format("{0}/{1}.bmp", pah, m.ID);

                BOMitarbeiterFoto.GetFoto(m).Save(pictpath);

                sb.AppendLine(String.Format(@"<p><img src=""{0}\{1}.bmp"" width = {2} height = {3}></p>", path, m.ID, parameter.Fotobreite, parameter.Fotohoehe));
            }

            sb.AppendLine("</td>");
            sb.AppendLine("<td>");

            // Name, ID and hours share one paragraph, separated by spaces; the paragraph is left
            // out when none of them is selected.
            if (parameter.VorName || parameter.NachName || parameter.Id || parameter.Wochenstunden)
            {
                StringBuilder sbTagStunden = new StringBuilder("<p>");

                if (parameter.VorName)
                {
                    sbTagStunden.AppendFormat("{0} ", WebUtility.HtmlEncode(m.Vorname));
                }
                if (parameter.NachName)
                {
                    sbTagStunden.AppendFormat("{0} ", WebUtility.HtmlEncode(m.Nachname));
                }
                if (parameter.Id)
                {
                    sbTagStunden.AppendFormat("{0} ", m.ID);
                }
                if (parameter.Wochenstunden)
                {
                    // #0.## prints at most two decimals: 38.5 gives 38.5h, and 40 gives 40h.
                    sbTagStunden.AppendFormat("{0:#0.##}h", m.GetNormalStundenEintragFuerTag(parameter.Stichtag).WochenStundenKontrollzahl);
                }

                sbTagStunden.Append(@"</p>");
                sb.AppendLine(sbTagStunden.ToString());
            }

            if (parameter.Filiale || parameter.Abteilung)
            {
                StringBuilder sbFilAbt = new StringBuilder("<p>");
                if (parameter.Filiale)
                {
                    sbFilAbt.AppendFormat("{0}; ", WebUtility.HtmlEncode(m.ParentFiliale.Bezeichnung));
                }
                if (parameter.Abteilung)
                {
                    sbFilAbt.AppendFormat("{0}; ", WebUtility.HtmlEncode(m.Abteilung.Bezeichnung));
                }


                sbFilAbt.Append(@"</p>");
                sb.AppendLine(sbFilAbt.ToString());
            }

            sb.AppendLine("</td>");
            sb.AppendLine("</tr></table>");
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");
            sb.AppendLine("</richcontent>");

            // The job description goes into a separate note, and only when it is switched on and
            // not empty.
            if (parameter.Aufgabengebietbeschreibung && !string.IsNullOrEmpty(m.Aufgabengebietbeschreibung))
            {
                sb.AppendLine("<richcontent TYPE=\"NOTE\"><html><head></head><body><p>");
                sb.AppendLine(WebUtility.HtmlEncode(m.Aufgabengebietbeschreibung).Replace(Environment.NewLine, "<br/>"));
                sb.AppendLine("</p></body></html></richcontent>");
            }

            // The loop iterates a snapshot again because deeper calls remove entries. Each child
            // is removed before its recursive call, so no employee is written twice.
            foreach (var x in mL.ToArray())
            {
                if (mL.Contains(x))
                {
                    if (x.VorgesetzterMa == m)
                    {
                        mL.Remove(x);
                        exportFreeMindNodeRekursiv(sb, mL, x, parameter);
                    }
                }
            }

            sb.AppendLine(@"</node>");
        }
    }
}
