/*
 * Merges back-to-back hour assignments into single entries. In each run of touching entries whose
 * attributes match, the first entry takes the last entry's stop time and the summed
 * ZuschlagTagWoche, and the other entries are marked deleted. The date-range overload loads
 * entries and delegates to the list overload. The deletions and the updates are written together
 * in one TransactionScopeWithFinalEvent. The returned object holds the input, the extended entries
 * and the removed entries, and Bericht reports their counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using System.Transactions;
using Cliver;
using System.Runtime.InteropServices.ComTypes;

namespace Personaleinsatzplaner.Aktionen.Simple
{
   public class EinteilungenKomprimieren
   {
      public static EinteilungenKomprimieren Ausfuehren(DateTime _start, DateTime _stop)
      {
         // Equal start and stop dates are allowed and select a single day.
         if (_start > _stop)
            throw new ArgumentException("Ungültige Parameter - start muss kleiner gleich stop sein");
         
         // Read fresh from the database, without change events.
         return Ausfuehren(Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(_start, _stop), true, true).Values.ToList());
      }
      public static EinteilungenKomprimieren Ausfuehren(List<BOEinteilungMitarbeiterStunde> pZuKomprimieren)
      {
         try
         {
            bool boolInTransaction = Transaction.Current != null;
         }
         catch
         {
         }

         // Entries dated on or before their employee's PlusMinusKorrDatum are never merged, but
         // they still appear in Vorher and Nachher. Sorting by date, employee and start time
         // places mergeable entries next to each other for the adjacent grouping below.
         List<BOEinteilungMitarbeiterStunde> lstAlleEinteilungen = pZuKomprimieren
             .Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum)
             .OrderBy(x => x.Datum)
             .ThenBy(x => x.Mitarbeiter)
             .ThenBy(x => x.Startzeit).ToList();

         List<BOEinteilungMitarbeiterStunde> eingespart = new List<BOEinteilungMitarbeiterStunde>();
         List<BOEinteilungMitarbeiterStunde> verlaengert = new List<BOEinteilungMitarbeiterStunde>();
         // Two neighbours belong to one run when date, employee, status, department, overtime type
         // and the Tag, Woche and DZ overtime values all match. In addition, the first entry's
         // stop time must equal the second entry's start time. For example, 08:00–10:00 and
         // 10:00–12:00 form one run, while 08:00–10:00 and 10:15–12:00 do not. Runs with only one
         // entry are skipped.
         foreach (IEnumerable<BOEinteilungMitarbeiterStunde> x in lstAlleEinteilungen.GroupAdjacentBy((x,y) =>
                                                                                                                x.Datum == y.Datum
                                                                                                             && x.Mitarbeiter == y.Mitarbeiter
                                                                                                             && x.Status == y.Status
                                                                                                             && x.Abteilung == y.Abteilung
                                                                                                             && x.UeberstundenTyp == y.UeberstundenTyp
                                                                                                             && x.Stopzeit == y.Startzeit
                                                                                                             && x.UeberstundeTag == y.UeberstundeTag
                                                                                                             && x.UeberstundeWoche == y.UeberstundeWoche
                                                                                                             && x.UeberstundeDZ == y.UeberstundeDZ
               ).Where(x => x.Count() > 1))
         {
            // Within a run the entries touch in start-time order, so the last entry carries the
            // run's end. For example, a run of 08:00–10:00 and 10:00–12:00 becomes 08:00–12:00.
            x.First().Stopzeit = x.Last().Stopzeit;
            // The sum includes the first entry's own value, so its old value is not added twice.
            // For example, values 1 and 2 give 3.
            x.First().ZuschlagTagWoche = x.Sum(z => z.ZuschlagTagWoche);
            x.First().DatenbankStatus = Tools.Database.BOStatus.geaendert; // sicher ist sicher
            verlaengert.Add(x.First());


            List<BOEinteilungMitarbeiterStunde> removed = x.Skip(1).ToList(); // Erster wird verlängert - deswegen skip1
            // The deleted status is set on the in-memory objects before they are handed to
            // RemoveRangeInklInDBLoeschen.
            removed.ForEach(y => y.DatenbankStatus = Tools.Database.BOStatus.deleted);
            eingespart.AddRange(removed);
         }

         // When no run had two or more entries, nothing is written and no transaction is opened.
         if (eingespart.Count > 0 || verlaengert.Count > 0)
         {
            using (TransactionScopeWithFinalEvent t = new TransactionScopeWithFinalEvent(Program.Stamm, eingespart, verlaengert))
            {
               Program.Stamm.EinteilungMitarbeiterStunde.RemoveRangeInklInDBLoeschen(eingespart);
               Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(verlaengert);
               // Complete is reached only if both writes return without throwing.
               t.Complete();
            }
         }

         // Nachher is the input minus the deleted entries. The extended entries stay in Nachher as
         // the same objects, now carrying their new stop time.
         return new EinteilungenKomprimieren()
         {
            Vorher = pZuKomprimieren,
            Eingespart = eingespart,
            Verlaengert = verlaengert,
            Nachher = pZuKomprimieren.Except(eingespart).ToList()
         };
      }

      public string Bericht
      {
         get
         {
            // Bericht reads the stored sequences, so it can be called any number of times after
            // Ausfuehren.
            return string.Format("Es wurden {0} Einteilungen verarbeitet, {1} Einteilungen verlängert und {2} Einteilungen gelöscht",
                       this.Vorher.Count(),
                       this.Verlaengert.Count(),
                       this.Eingespart.Count());
         }
      }

      public IEnumerable<BOEinteilungMitarbeiterStunde> Vorher { get; private set; }
      public IEnumerable<BOEinteilungMitarbeiterStunde> Nachher { get; private set; }
      public IEnumerable<BOEinteilungMitarbeiterStunde> Verlaengert { get; private set; }
      public IEnumerable<BOEinteilungMitarbeiterStunde> Eingespart { get; private set; }
   }

}
