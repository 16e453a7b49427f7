/*
 * Checks the Internet Explorer print settings through RegistryHelper and writes them only when
 * that check fails, then reports either outcome, or the message of any exception, in a message
 * box.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using Tools;

namespace Personaleinsatzplaner.Aktionen.Installationshilfen
{
   static class IEDruckeinstellungen
   {
      public static void SetPrinterSettingsGUI()
      {
         string PsdPfad = string.Empty;
         string dtdPfad = string.Empty;
         decimal wert = 0.23622M;
         bool CheckProp = true;

         try
         {
            // Both path arguments are empty strings, and the same decimal value is passed for all
            // four numeric arguments. The check and the write get identical arguments, so the
            // write targets exactly the state the check looked for.
            if (RegistryHelper.checkIEPrintSettings(PsdPfad, dtdPfad, wert, wert, wert, wert, CheckProp))
               MessageBox.Show("Internetexplorer konfigurieren:\nDruckeinstellungen waren bereits richtig eingestellt.");
            else
            {
               RegistryHelper.setIEPrintSettings(PsdPfad, dtdPfad, wert, wert, wert, wert, CheckProp);
               MessageBox.Show("Internetexplorer konfigurieren:\nDruckerränder angepasst... OK\n\nFertig!");
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message);
         }
      }
   }
}
