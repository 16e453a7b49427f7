/*
 * Moves hour assignments to another department, another status, or both. One parameter dialog
 * selects a date range, employees, old statuses and old departments. The matching entries are
 * reduced to those that would actually change and listed in a confirmation question. After the
 * user agrees, the new values are set and all changed entries are written in one
 * TransactionScopeWithFinalEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cliver;
using Personaleinsatzplaner.Dialoge;
using System.Windows.Forms;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.BusinessModell.Mapper;

namespace Personaleinsatzplaner.Aktionen.Simple
{
   public static class StundenUmbuchenAktion
   {
      /// <summary>
      /// The dialog starts with the widest supported date range. Because the field is static, later
      /// calls show the previous input.
      /// </summary>
      static StundenUmbuchen paramStundenUmbuchen = new StundenUmbuchen()
      {
         DatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN,
         DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX
      };

      public static void StundenUmbuchenStart()
      {
         if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Stunden umbuchen"))
            return;

         if (AktionParameters.ShowDialog(paramStundenUmbuchen, "Einteilungen umbuchen", "Wählen Sie aus elche Einteilungen umgebucht werden sollen.") == null)
            return;

         // Date, employee and old-status filtering happens in the get call, and the old-department
         // filter runs afterwards in memory.
         List<BOEinteilungMitarbeiterStunde> einteilungen = Program.Stamm.EinteilungMitarbeiterStunde
             .get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterStunde>(paramStundenUmbuchen.DatumStart, paramStundenUmbuchen.DatumStop, paramStundenUmbuchen.Mitarbeiter, paramStundenUmbuchen.StatusseAlt), false, true)
             .Values.Where(x => paramStundenUmbuchen.AbteilungenAlt.Contains(x.Abteilung)).ToList();
         

         // This keeps only entries that a given new value would change. For example, with
         // AbteilungNeu set to A and StatusNeu null, an entry already in A is dropped. With both
         // new values null, every entry is dropped and the empty-list message is shown.
         einteilungen = einteilungen.Where(x => (paramStundenUmbuchen.AbteilungNeu != null && x.Abteilung != paramStundenUmbuchen.AbteilungNeu) || (paramStundenUmbuchen.StatusNeu != null && x.Status != paramStundenUmbuchen.StatusNeu)).ToList();
         if (einteilungen.Count == 0)
         {
            MessageBox.Show("Von der Änderung sind keine Einteilungen betroffen");
            return;
         }

         string strEinteilungen = string.Join("\n", einteilungen.Select(x => x.ToStringUserReadable()).ToArray());

         // A null new department or status is formatted as empty text in the question.
         if (Cliver.Message.YesNo(string.Format("Wollen Sie wirklich folgende {0} Einteilungen in die Abteilung {1} verschieben bzw. auf den Status {2} ändern?\n{3}", einteilungen.Count, paramStundenUmbuchen.AbteilungNeu, paramStundenUmbuchen.StatusNeu, strEinteilungen)))
         {
            foreach (BOEinteilungMitarbeiterStunde einteilung in einteilungen)
            {
               if (paramStundenUmbuchen.AbteilungNeu != null)
                  einteilung.Abteilung = paramStundenUmbuchen.AbteilungNeu;
               if (paramStundenUmbuchen.StatusNeu != null)
                  einteilung.Status = paramStundenUmbuchen.StatusNeu;
               // Every listed entry is marked changed, even when only one of its two fields
               // actually differed.
               einteilung.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            using (TransactionScopeWithFinalEvent ts = new TransactionScopeWithFinalEvent(Program.Stamm, false, einteilungen))
            {
               Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(einteilungen);
               ts.Complete();
            }
            // The final message names only the department. When AbteilungNeu is null, the ?.
            // operator yields null, which is printed as empty text.
            MessageBox.Show(string.Format("Es wurden {0} Einteilungen in die Abteilung {1} verschoben", einteilungen.Count, paramStundenUmbuchen.AbteilungNeu?.ToStringUserReadable()));
         }
      }
   }
}
