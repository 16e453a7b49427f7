/*
 * Creates several employees from one template employee. Two parameter dialogs ask for the template
 * and for a comma-separated list of numbers. The numbers are parsed and passed together with the
 * template to ImportUmsatzConverter.BatchCreateEmployeeDummies.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Cliver;
using Personaleinsatzplaner.Dialoge;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Forms;

namespace Personaleinsatzplaner.Aktionen.Simple
{
   public static class MitarbeiterStapelanlegen
   {
      /// <summary>
      /// The static parameter objects live for the whole process, so values entered in an earlier
      /// call are still set on the next call.
      /// </summary>
      static ParamMitarbeiter parameter1 = new ParamMitarbeiter();
      static pText parameter2 = new pText() { Text = string.Empty };

      public static void MitarbeiterStapelgenerieren()
      {
         if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Mitarbeiter im Stapel generieren"))
            return;

         if (AktionParameters.ShowDialog(parameter1, "Mitarbeiter erzeugen", "Geben Sie einen Mitarbeiter als Vorlage an.") == null)
            return;

         if (AktionParameters.ShowDialog(parameter2, "Mitarbeiter erzeugen", "Kommagetrennte Liste mit Mitarbeiternummern") == null)
            return;
         // Closing both dialogs with a result is not enough to continue: an unset template or an
         // empty list also ends the action.
         if (parameter1.Mitarbeiter == null)
            return;
         if (string.IsNullOrEmpty(parameter2.Text))
            return;
         try
         {
            // Each entry is trimmed and parsed. For example, '12, 15 ,20' gives 12, 15 and 20. An
            // empty or non-numeric entry such as '12,,15' makes int.Parse throw before anything is
            // created.
            int[] anlagenr = parameter2.Text.Split(',').Select(x => int.Parse(x.Trim())).ToArray();

            ImportUmsatzConverter.BatchCreateEmployeeDummies(parameter1.Mitarbeiter, anlagenr);
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message);
         }

      }
   }
}
