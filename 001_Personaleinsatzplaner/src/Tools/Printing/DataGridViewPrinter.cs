using System.Drawing.Printing;
using System.Linq;

namespace Tools.Printing
{
    public static class DataGridViewPrinter
    {
        /// <summary>
        /// True when a printer of exactly this name is installed on this computer.
        /// </summary>
        public static bool IsPrinterInstalled(string druckerName)
        {
            return !string.IsNullOrEmpty(druckerName) && PrinterSettings.InstalledPrinters.Cast<string>().Contains(druckerName);
        }
    }
}
