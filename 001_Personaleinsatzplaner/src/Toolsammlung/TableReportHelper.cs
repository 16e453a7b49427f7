using System.Collections.Generic;
using System.Linq;
using Tools;
using System.IO;
using Tools.Database;
using System.Windows.Forms;
using System.Text;

namespace Personaleinsatzplaner.Toolsammlung
{
    public class TableReportHelper<T>

    {
        /// <summary>
        /// Button index 0 is print preview and 1 is CSV. Any other choice, including Abbrechen,
        /// does nothing.
        /// </summary>
        public static void GUIAskUser(List<TableReportWriter<T>.TRWDataSet> data, bool landscape,
            string description, string title, bool einheitlicheSpaltenEinsparen, bool leereSpaltenEinsparen)
        {
            var result = Cliver.Message.Ask("Ausgabe", 0, new []{"Druckvorschau", "CSV Datei", "Abbrechen"});
            if (result == 0)
            {
                ToHtml(data, landscape, description, title, einheitlicheSpaltenEinsparen, leereSpaltenEinsparen);
            }
            else if (result == 1)
            {
                ToCsv(data);
            }
        }

        public static void Generate(List<TableReportWriter<T>.TRWDataSet> data, bool landscape,
            string description, string title, bool einheitlicheSpaltenEinsparen, bool leereSpaltenEinsparen, TabellenAusgabeModus modus)
        {
            if (modus == TabellenAusgabeModus.Druckvorschau)
            {
                ToHtml(data, landscape, description, title, einheitlicheSpaltenEinsparen, leereSpaltenEinsparen);
            }
            else if (modus == TabellenAusgabeModus.CSV)
            {
                ToCsv(data);
            }
        }
        
        /// <summary>
        /// Writes the data rows followed by the sum rows of every data set into one UTF-8 CSV. Only
        /// IOException is caught; other errors are passed on.
        /// </summary>
        private static void ToCsv(List<TableReportWriter<T>.TRWDataSet> data)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog() { DefaultExt = "csv" };
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    File.WriteAllText(saveFileDialog.FileName,
                        TableReportWriter<T>.FromObjectListToCsvString(data.SelectMany(x => x.DataList.Concat(x.SumList)), true),
                        Encoding.UTF8);
                }
                catch (IOException io)
                {
                    MessageBox.Show(io.Message);
                }
            }
        }

        /// <summary>
        /// Saves the HTML table to a temp .htm file and opens it with the program associated with
        /// .htm files.
        /// </summary>
        private static void ToHtml(List<TableReportWriter<T>.TRWDataSet> data, bool landscape, string description, string title, bool einheitlicheSpaltenEinsparen, bool leereSpaltenEinsparen)
        {
            System.Diagnostics.Process.Start(
                Tools.IO.saveStringInTempfileUTF8(
                    TableReportWriter<T>.FromObjectListToHtmlTableString(data, true, landscape, description, title, einheitlicheSpaltenEinsparen, leereSpaltenEinsparen)
                ,"htm"));
        }
    }
}
