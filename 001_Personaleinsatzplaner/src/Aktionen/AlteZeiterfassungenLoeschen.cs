/*
 * Deletes, for a given list of employees, their time stamps, time records and closed time
 * comparisons dated on or before each employee's own PlusMinusKorrDatum. It first checks the
 * user's permissions and role, then lists everything found and asks for two confirmations. The
 * three deletions run in one transaction scope.
 */
using Personaleinsatzplaner.BusinessModell;
using System.Linq;
using System.Collections.Generic;
using Cliver;
using Message = Cliver.Message;
using System.Windows.Forms;
using Personaleinsatzplaner.BusinessModell.Mapper;

namespace Personaleinsatzplaner.Aktionen
{
    public static class AlteZeiterfassungenLoeschen
    {
        public static void ZeiterfassungUndZeitempelLoeschen(List<BOMitarbeiter> list)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                return;

            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinstellungenAendern))
                return;

            // Besides the two permissions, the user must be super-admin or personnel
            // administrator; otherwise the method returns without any message.
            if (!Program.BenutzerAktuell.IsSuperAdministrator && !Program.BenutzerAktuell.IsPersonalverwalter)
                return;

            var alleZeitstempel = Program.Stamm.Zeitstempel.SelectE();
            var zeitaufzeichnungen = Program.Stamm.Zeitaufzeichnung.SelectE();
            var zeitvergleicheAbgeschlossen = Program.Stamm.ZeitvergleicheAbgeschlossen.SelectE();

            // Each kind is loaded in full and then filtered in memory. The date limit is per
            // employee and inclusive, and the sort by employee then date groups the confirmation
            // list.
            var deletableZeitstempels = alleZeitstempel.Where(x=> list.Contains(x.Mitarbeiter) && x.Datum <= x.Mitarbeiter.PlusMinusKorrDatum).OrderBy(x=> x.Mitarbeiter.ID).ThenBy(x=> x.Datum).ToList();
            var deletableZeitaufzeichnungen = zeitaufzeichnungen.Where(x=> list.Contains(x.Mitarbeiter) && x.Datum <= x.Mitarbeiter.PlusMinusKorrDatum).OrderBy(x => x.Mitarbeiter.ID).ThenBy(x => x.Datum).ToList();
            var deletableZeitvergleiche = zeitvergleicheAbgeschlossen.Where(x=> list.Contains(x.Mitarbeiter) && x.Datum <= x.Mitarbeiter.PlusMinusKorrDatum).OrderBy(x => x.Mitarbeiter.ID).ThenBy(x => x.Datum).ToList();

            // Total across all three kinds, shown in the first question; the three listings follow
            // it, one per kind.
            var complete = deletableZeitstempels.Count + deletableZeitaufzeichnungen.Count + deletableZeitvergleiche.Count;
            var rangeZeitstempel         = string.Join("\n", deletableZeitstempels.Select(x => x.ToStringUserReadable()).ToArray());
            var rangeZeitaufzeichnung    = string.Join("\n", deletableZeitaufzeichnungen.Select(x => x.ToStringUserReadable()).ToArray());
            var rangeZeitvergleicheAbges = string.Join("\n", deletableZeitvergleiche.Select(x => x.ToStringUserReadable()).ToArray());


            // Both questions must be answered Yes; the first No ends the method with nothing
            // deleted.
            if (Message.YesNo($"Wollen Sie wirklich folgende {complete} Einträge löschen?\n{rangeZeitstempel}\n{rangeZeitaufzeichnung}\n{rangeZeitvergleicheAbges}"))
                if (Message.YesNo($"Sicher löschen? Kann nicht rückgängig gemacht werden!"))
                {
                    // All three removals share one scope, and Complete is reached only if none of
                    // them throws.
                    using (var tse = new TransactionScopeWithFinalEvent(Program.Stamm, false, deletableZeitstempels, deletableZeitaufzeichnungen, deletableZeitvergleiche))
                    {
                        Program.Stamm.Zeitstempel.RemoveRangeInklInDBLoeschen(deletableZeitstempels, true);
                        Program.Stamm.Zeitaufzeichnung.RemoveRangeInklInDBLoeschen(deletableZeitaufzeichnungen, true);
                        Program.Stamm.ZeitvergleicheAbgeschlossen.RemoveRangeInklInDBLoeschen(deletableZeitvergleiche, true);
                        tse.Complete();
                    }
                }

        }
    }
}
