/*
 * Imports employee photos from a single .jpg or .png file, or from all such files in a directory.
 * Each file goes to the employee whose ID is the run of digits at the start of its file name.
 * Every file's outcome, success message or error, is added to the report with progress given as a
 * percentage of files handled.
 */
using System;
using System.IO;
using System.Linq;
using Personaleinsatzplaner.Aktionen;

namespace Personaleinsatzplaner
{
    public class ImportPhotoAction : ImportAction
    {
        public override string ImportPath => this.filePath;

        public ImportPhotoAction(DatenZentrum pDatasource, string pPath) : base(pDatasource)
        {
            // A null or empty path is rejected when the action is built, not when it runs.
            if (string.IsNullOrEmpty(pPath))
                throw new ArgumentException("Kein Pfad für Bilderimport angegeben");

            this.filePath = pPath;
        }

        public override string Bezeichnung => "Mitarbeiter-Foto-Import";

        private string filePath;

        public override void ExecuteImpl()
        {
            string[] files = new string[] { };
            if (File.Exists(filePath))
            {
                // The extension check is case-sensitive, so a name ending in .JPG lands in the
                // unsupported branch.
                if (filePath.EndsWith(".jpg") || filePath.EndsWith(".png"))
                    files = new[] { filePath };
                else
                    ImportReport.Add($"File '{filePath}'has unspupported file extension", 0, LogType.Error);
            }
            else if (Directory.Exists(filePath))
            {
                // Only the top directory level is listed, and Union drops paths found by both
                // patterns.
                files = Directory.GetFiles(filePath, "*.jpg").Union(Directory.GetFiles(filePath, "*.png")).ToArray();
            }
            else
            {
                ImportReport.Add($"Pfad '{filePath}' für Bilderimport wurde nicht gefunden", 0, LogType.Error);
            }


            // Counting from 1 makes the progress value i * 100 / files.Length reach 100 on the
            // last file; four files report 25, 50, 75 and 100.
            for (int i = 1; i <= files.Length; i++)
            {
                string file = files[i - 1];
                try
                {
                    FileInfo fi = new FileInfo(file);
                    string numberProvided = string.Empty;
                    // Only leading digits count: 0042_foto.jpg gives 0042 and ID 42. A name
                    // starting with a non-digit yields an empty string, so int.Parse throws
                    // FormatException, which is reported as unassignable.
                    foreach (char chr in fi.Name)
                        if (char.IsDigit(chr))
                            numberProvided += chr;
                        else
                            break;

                    int id = int.Parse(numberProvided);

                    var mitarbeiter = Program.Stamm.Mitarbeiter[id];
                    if (mitarbeiter != null)
                    {
                        ImportReport.Add($"Datei '{file}' wird eingelesen...", i * 100 / files.Length, LogType.Status);

                        var msg = BOMitarbeiterFoto.Import(mitarbeiter, file);

                        ImportReport.Add(msg, i * 100 / files.Length, LogType.Report);
                    }
                    else
                    {
                        ImportReport.Add($"Die Datei '{file}' konnte keinem Mitarbeiter zugeordnet werden", i * 100 / files.Length, LogType.Error);
                    }
                }
                catch (FormatException)
                {
                    ImportReport.Add($"Die Datei '{file}' konnte keinem Mitarbeiter zugeordnet werden", i * 100 / files.Length, LogType.Error);
                }
                catch (Exception ex)
                {
                    ImportReport.Add($"Die Datei '{file}' konnte nicht verarbeitet werden. Fehler: {ex.Message}", i * 100 / files.Length, LogType.Error);
                }

            }
        }
    }
}
