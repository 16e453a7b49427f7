// Stand-in for LocalReport and its helper types from Microsoft.Reporting.WinForms (ReportViewer),
// which no package registry here serves. Only the members the program calls. It loads the .rdlc
// report definition from the calling assembly's embedded resources and checks the data sets and
// parameters against it; Render gives the stand-in view as an image or a one-page PDF of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public sealed class LocalReport
    {
        string reportEmbeddedResource;
        internal string ReportName { get; private set; }
        internal List<(string Name, List<(string Name, string DataField)> Fields)> DataSets { get; private set; }
        internal List<string> ParameterNames { get; private set; }
        internal Dictionary<string, string> ParameterValues { get; } = new Dictionary<string, string>();

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        public string DisplayName { get; set; }

        /// <summary>
        /// Name of the .rdlc report definition among the embedded resources of the calling assembly
        /// (or of the entry assembly); any other name is refused.
        /// </summary>
        public string ReportEmbeddedResource
        {
            get => reportEmbeddedResource;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Assembly assembly = new[] { Assembly.GetCallingAssembly(), Assembly.GetEntryAssembly() }
                    .FirstOrDefault(a => a != null && a.GetManifestResourceNames().Contains(value));
                if (assembly == null)
                    throw new ArgumentException($"The report definition '{value}' is not an embedded resource of the calling assembly.", nameof(value));
                XDocument definition;
                using (Stream stream = assembly.GetManifestResourceStream(value))
                    definition = XDocument.Load(stream);
                if (definition.Root.Name.LocalName != "Report")
                    throw new ArgumentException($"'{value}' is not a report definition.", nameof(value));
                DataSets = Descendants(definition.Root, "DataSet")
                    .Select(d => ((string)d.Attribute("Name"), Descendants(d, "Field")
                        .Select(f => ((string)f.Attribute("Name"), (string)Descendants(f, "DataField").FirstOrDefault() ?? (string)f.Attribute("Name"))).ToList()))
                    .ToList();
                ParameterNames = Descendants(definition.Root, "ReportParameter").Select(p => (string)p.Attribute("Name")).ToList();
                ParameterValues.Clear();
                ReportName = Path.GetFileNameWithoutExtension(value).Split('.').Last();
                reportEmbeddedResource = value;
            }
        }

        static IEnumerable<XElement> Descendants(XElement element, string localName)
        {
            return element.Descendants().Where(e => e.Name.LocalName == localName);
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            if (ParameterNames == null)
                throw new InvalidOperationException("The report definition has not been specified.");
            foreach (ReportParameter parameter in parameters)
            {
                if (!ParameterNames.Contains(parameter.Name))
                    throw new ArgumentException($"The report parameter '{parameter.Name}' is not defined in the report '{ReportName}'.");
                ParameterValues[parameter.Name] = parameter.Value;
            }
        }

        /// <summary>Checks that the definition gets every data set and parameter it declares.</summary>
        internal void Pruefen()
        {
            // Every parameter declared in the definition needs a value from SetParameters here.
            // The real LocalReport also accepts a parameter that the definition gives a default
            // value or allows to be null.
            if (DataSets == null)
                throw new InvalidOperationException("The report definition has not been specified.");
            foreach (var dataSet in DataSets.Where(d => !DataSources.Any(s => s.Name == d.Name)))
                throw new InvalidOperationException($"A data source instance has not been supplied for the data source '{dataSet.Name}'.");
            foreach (string name in ParameterNames.Where(p => !ParameterValues.ContainsKey(p)))
                throw new InvalidOperationException($"The '{name}' parameter is missing a value.");
        }

        /// <summary>The rows of a data set: one value per field, read from the items' public properties.</summary>
        internal List<object[]> Zeilen(string dataSet, List<(string Name, string DataField)> fields)
        {
            object value = DataSources.First(s => s.Name == dataSet).Value;
            IEnumerable items = value == null ? new object[0] : value as IEnumerable ?? new[] { value };
            var rows = new List<object[]>();
            foreach (object item in items)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                rows.Add(fields.Select(f => properties.Find(f.DataField, false)?.GetValue(item)).ToArray());
            }
            return rows;
        }

        /// <summary>
        /// "Image" with OutputFormat PNG gives the stand-in view as a PNG, "PDF" a one-page PDF holding
        /// that picture.
        /// </summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            encoding = null;
            streams = new string[0];
            warnings = new Warning[0];
            // Render draws the stub's table view, not the report layout. It supports only "Image"
            // with OutputFormat PNG and "PDF", and it never returns warnings. The real LocalReport
            // renders the layout, can return warnings, and also renders other formats such as
            // Excel and Word.
            string outputFormat = deviceInfo == null ? null : (string)XElement.Parse(deviceInfo).Element("OutputFormat");
            using (Bitmap image = ReportViewer.Abbild(this))
            {
                if (format == "Image" && string.Equals(outputFormat, "PNG", StringComparison.OrdinalIgnoreCase))
                {
                    mimeType = "image/png";
                    fileNameExtension = "png";
                    using (var stream = new MemoryStream())
                    {
                        image.Save(stream, ImageFormat.Png);
                        return stream.ToArray();
                    }
                }
                if (format == "PDF")
                {
                    mimeType = "application/pdf";
                    fileNameExtension = "pdf";
                    return Pdf(image);
                }
            }
            throw new NotSupportedException($"The stand-in report viewer does not render '{format}' ({outputFormat}).");
        }

        /// <summary>A PDF with one page that shows the image (as JPEG) at 96 dpi.</summary>
        static byte[] Pdf(Bitmap image)
        {
            byte[] jpeg;
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            string width = (image.Width * 0.75).ToString(CultureInfo.InvariantCulture);
            string height = (image.Height * 0.75).ToString(CultureInfo.InvariantCulture);
            byte[] content = Encoding.ASCII.GetBytes($"q {width} 0 0 {height} 0 0 cm /Im0 Do Q");
            var pdf = new MemoryStream();
            var offsets = new List<long>();
            void Write(string text) { byte[] b = Encoding.ASCII.GetBytes(text); pdf.Write(b, 0, b.Length); }
            void Objekt(string dictionary, byte[] stream = null)
            {
                offsets.Add(pdf.Position);
                Write($"{offsets.Count} 0 obj\n{dictionary}\n");
                if (stream != null)
                {
                    Write("stream\n");
                    pdf.Write(stream, 0, stream.Length);
                    Write("\nendstream\n");
                }
                Write("endobj\n");
            }
            Write("%PDF-1.4\n");
            Objekt("<< /Type /Catalog /Pages 2 0 R >>");
            Objekt("<< /Type /Pages /Kids [3 0 R] /Count 1 >>");
            Objekt($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {width} {height}] /Resources << /XObject << /Im0 4 0 R >> >> /Contents 5 0 R >>");
            Objekt($"<< /Type /XObject /Subtype /Image /Width {image.Width} /Height {image.Height} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length {jpeg.Length} >>", jpeg);
            Objekt($"<< /Length {content.Length} >>", content);
            long xref = pdf.Position;
            Write($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
            foreach (long offset in offsets)
                Write($"{offset:D10} 00000 n \n");
            Write($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return pdf.ToArray();
        }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public sealed class ReportDataSource
    {
        public string Name { get; }
        public object Value { get; }

        /// <summary>
        /// Name and Value are read-only here and can be set only through this constructor. The real
        /// ReportDataSource also lets both be set later and has a parameterless constructor.
        /// </summary>
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }
    }

    public sealed class ReportParameter
    {
        /// <summary>
        /// Name and Value are internal in this stub, and Value holds a single value. The real
        /// ReportParameter exposes Name publicly and keeps its values in a Values collection.
        /// </summary>
        internal string Name { get; }
        internal string Value { get; }

        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    /// <summary>A rendering warning; the stand-in gives none.</summary>
    public sealed class Warning
    {
    }
}
