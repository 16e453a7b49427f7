/*
 * Static helpers around the WinForms ReportViewer that bind an embedded report and one named data
 * source, render the local report to PDF or PNG, crop the PNG into a bitmap and mail the PDF. The
 * evaluations fill their viewers through UpdateReportViewerSource. PerMailVerschicken later puts
 * the display name set there into the mail subject.
 */
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation;
using Personaleinsatzplaner.Presentation.Forms;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;
using System.Data.SqlClient;
using Personaleinsatzplaner.Enumeration;
using Newtonsoft.Json;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    class ReportViewerHelper
    {
        /// <summary>
        /// Opens a non-modal form with an empty viewer docked to fill it; no report or data source
        /// is set.
        /// </summary>
        public static void TestReport()
        {
            Form form = new Form();
            ReportViewer reportViewer = new Microsoft.Reporting.WinForms.ReportViewer
            {
                Dock = DockStyle.Fill
            };
            form.Controls.Add(reportViewer);
            form.Show();
        }
        /// <summary>
        /// Collects one address per branch, exactly as stored, and prefills the mail dialog with
        /// them; a null dialog result stops the method. Otherwise the report is rendered to PDF,
        /// written to a GUID-named file in the temp folder and sent as an attachment. Send errors
        /// are shown in a message box and are not rethrown.
        /// </summary>
        public static void PerMailVerschicken(IEnumerable<BOFiliale> fils, ReportViewer reportViewer)
        {
            List<string> emails = new List<string>();
            foreach (var fil in fils)
            {
                emails.Add(fil.Mail);
            }

            object _pmv = AktionParameters.ShowDialog(new ParameterMailVerschicken() { Text = "Siehe Anhang", Betreff = "Pep Auswertung: " + reportViewer.LocalReport.DisplayName, EmpfaengerListe = emails }, "Mail verschicken", "");

            if (_pmv == null)
            {
                return;
            }

            ParameterMailVerschicken pmv = (ParameterMailVerschicken)_pmv;

            byte[] _pdfbytes = RenderToPDFBytes(reportViewer);

            string fileName = String.Format(@"{0}ellemex_{1}.pdf", System.IO.Path.GetTempPath(), System.Guid.NewGuid());
            System.IO.File.WriteAllBytes(fileName, _pdfbytes);

            try
            {
                Mailer mailer = new Mailer(pmv.Text, pmv.Betreff, pmv.EmpfaengerListe, false, fileName);
                mailer.Senden();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public static byte[] RenderToPDFBytes(ReportViewer reportViewer)
        {
            Warning[] warnings;
            string encoding, mimeType;
            string[] streams;

            return reportViewer.LocalReport.Render("PDF", null, out mimeType, out encoding, out mimeType, out streams, out warnings);
        }

        public static byte[] RenderToPNG(ReportViewer _report)
        {
            LocalReport r = _report.LocalReport;
            Warning[] warnings;
            string encoding, mimeType, filenameExtension;
            string[] streams;

            // Uses the Image renderer, with the device info selecting PNG as the output format.
            return r.Render("Image",
                "<DeviceInfo><OutputFormat>PNG</OutputFormat></DeviceInfo>"
                , out mimeType, out encoding, out filenameExtension, out streams, out warnings);
        }

        /// <summary>
        /// Crops a fixed 23-pixel margin from every edge, so an 800 x 600 render becomes a 754 x
        /// 554 bitmap starting at (23, 23). Clone returns a copy, which remains usable after the
        /// source bitmap is disposed.
        /// </summary>
        public static Bitmap ReportViewerToBitmap(object _report)
        {
            MemoryStream stream = new MemoryStream(RenderToPNG((ReportViewer)_report));
            using (Bitmap source = new Bitmap(stream))
            {
                int i = 23;
                Rectangle rect = new Rectangle(i, i, source.Width - i * 2, source.Height - i * 2);
                return source.Clone(rect, PixelFormat.Format32bppPArgb);
            }
        }

        public static void UpdateReportViewerSource(ReportViewer rv, string _sourceBezeichnung, object _sourceValue, string _reportName, string displayname)
        {
            UpdateReportViewerSource(rv, _sourceBezeichnung, _sourceValue, _reportName, new List<ReportParameter>(), displayname);
        }

        /// <summary>
        /// Reset discards the previous report before the embedded report and its single data source
        /// are set, and the source name must match the data set name in the report definition.
        /// SetParameters is called only when the list is non-empty.
        /// </summary>
        public static void UpdateReportViewerSource(ReportViewer rv, string _sourceBezeichnung, object _sourceValue, string _reportName, IEnumerable<ReportParameter> _parameters, string displayname)
        {
            rv.Reset();

            rv.LocalReport.DataSources.Clear();
            rv.LocalReport.ReportEmbeddedResource = _reportName;

            rv.LocalReport.DataSources.Add(new ReportDataSource(_sourceBezeichnung, _sourceValue));
            if (_parameters.Count() > 0)
            {
                rv.LocalReport.SetParameters(_parameters);
            }

            rv.RefreshReport();

            rv.LocalReport.DisplayName = displayname;
        }
    }
}
