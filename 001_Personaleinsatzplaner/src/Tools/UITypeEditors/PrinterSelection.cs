using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;

namespace Tools.UITypeEditors
{
    /// <summary>
    /// For a string property holding a printer name: offers the installed printers; any other
    /// name can still be typed.
    /// </summary>
    public class PrinterSelection : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => false;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(PrinterSettings.InstalledPrinters.Cast<string>().ToArray());
        }
    }
}
