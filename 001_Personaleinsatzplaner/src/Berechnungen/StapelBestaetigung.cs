/*
 * Sets or clears the confirmation flag on a batch of hourly and daily assignments and writes them
 * back in one transaction. Nothing changes if the batch is empty, if the current user may not
 * confirm any single entry, or if the user declines the prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public static class StapelBestaetigung
    {
        public static void Bestaetigen(List<BOEinteilungMitarbeiterStunde> eL, List<BOEinteilungMitarbeiterTag> aL, Boolean targetBestaetigungsWert)
        {
            if (aL.Count + eL.Count == 0)
                return;
            // All or nothing: one entry without permission cancels the whole batch, without a
            // message.
            if (eL.Any(x => !Program.BenutzerAktuell.IsBerechtigtEinteilungBestaetigen(x, true)) ||
                    aL.Any(x => !Program.BenutzerAktuell.IsBerechtigtEinteilungBestaetigen(x, true)))
                return;
            var msgBestaetigung = targetBestaetigungsWert ? "Einteilungen jetzt bestätigen?" : "Bestätigungen von Einteilungen aufheben?";
            // Only a single entry skips the prompt; for 3 entries the text reads "3 Einteilungen
            // jetzt bestätigen?".
            if (aL.Count() + eL.Count() != 1)
            {
                if (!Cliver.Message.YesNo($"{aL.Count() + eL.Count()} {msgBestaetigung}", true))
                    return;
            }
            // Speichern
            foreach (var x in eL)
            {
                // The flag and the changed status are set before the update calls, so those calls
                // write the new values.
                x.Bestaetigt = targetBestaetigungsWert;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            foreach (var x in aL)
            {
                x.Bestaetigt = targetBestaetigungsWert;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            if (eL.Count > 0 || aL.Count > 0)
            {
                using (var transactionScopeWithFinalEvent = new BusinessModell.Mapper.TransactionScopeWithFinalEvent(Program.Stamm, eL, aL))
                {
                    if (eL.Count > 0)
                    {
                        Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(eL);
                    }
                    if (aL.Count > 0)
                    {
                        Program.Stamm.EinteilungMitarbeiterTag.InDBUpdaten(aL);
                    }
                    // Complete is reached only after both updates have returned without throwing.
                    transactionScopeWithFinalEvent.Complete();
                }
            }
        }

        public static void Bestaetigen(List<BOEinteilungMitarbeiterTag> aL, Boolean targetBestaetigungsWert)
        {
            Bestaetigen(new List<BOEinteilungMitarbeiterStunde>(), aL, targetBestaetigungsWert);
        }
    }
}
