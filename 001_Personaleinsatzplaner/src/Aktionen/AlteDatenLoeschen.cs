/*
 * Deletes, in one batch, every record of several date-based kinds dated before a chosen cutoff,
 * after permission checks and a dialog that asks for the cutoff. Each kind is loaded from the
 * earliest supported date up to the day before the cutoff. It is sorted, listed to the user and
 * removed in memory and in the database only if the user confirms it. Sales figures, department
 * assignments and branch assignments are confirmed together and removed inside one transaction
 * scope. The cutoff is checked by AlteDatenLoeschenParam.isValid, which keeps at least
 * minJahreBehalten years of data.
 */
using Cliver;
using Message = Cliver.Message;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tools;

namespace Personaleinsatzplaner.Aktionen
{
    class AlteDatenLoeschen
    {
        /// <summary>
        /// Number of years that must be kept; used both for the default cutoff and for the check in
        /// isValid.
        /// </summary>
        public const int minJahreBehalten = 7;
        /// <summary>
        /// Static, so the cutoff the user chose last stays in place for the next call in the same
        /// process. It starts at 1 January of the current year minus seven, so in year Y the
        /// default is 1 January of Y−7.
        /// </summary>
        static AlteDatenLoeschenParam param = new AlteDatenLoeschenParam() { LoeschenBisExkl = new DateTime(DateTime.Now.Year - minJahreBehalten, 1, 1) };

        /// <summary>
        /// Needs both edit permissions and the super-admin role; only the super-admin check shows
        /// its own message here before returning.
        /// </summary>
        public static void GuiStart()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Alte Daten löschen"))
                return;
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungAlleMitarbeiterAendern, "Alte Daten löschen"))
                return;
            if (!Program.BenutzerAktuell.IsSuperAdministrator)
            {
                MessageBox.Show("Nur Super-Admin (" + Program.ConfigServer.Superadministrator.Bezeichnung + ") kann alte Daten im Stapel löschen");
                return;
            }
            // A null result means the dialog was cancelled, so nothing is selected or deleted.
            if (Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(param, "Alte Daten löschen", "Ab welchem Stichtag sollen Daten erhalten bleiben?") == null)
                return;

            // The cutoff date itself is kept: the selection range ends one day before it, so a
            // cutoff of 1 January selects records up to 31 December of the year before.
            DateTime bis = param.LoeschenBisExkl.Date.AddDays(-1);

            // The same pattern repeats for each record kind. Load the range, sort by date and then
            // by IDs so the confirmation list is readable, and ask once for that kind alone.
            // Answering No skips only that kind; the next kind is still offered.
            List<BOKundenTerminBuchung> ktbs = Program.Stamm.KundenTerminBuchungen.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Mitarbeiter.ID).ToList();
            // The count check comes before First(), which would throw on an empty list.
            if (ktbs.Count > 0)
                if (Message.YesNo(String.Format("Wollen Sie wirklich {0} {1} löschen?\n\n", ktbs.Count(), ktbs.First().GruppenName) + string.Join("\n", ktbs.Select(x => x.ToStringUserReadable()))))
                    Program.Stamm.KundenTerminBuchungen.RemoveRangeInklInDBLoeschen(ktbs);
            List<BOEinteilungMitarbeiterStunde> es = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Abteilung.ID).ThenBy(x => x.Mitarbeiter.ID).ToList();
            if (es.Count > 0)
                if (Message.YesNo(String.Format("Wollen Sie wirklich {0} {1} löschen?\n\n", es.Count(), es.First().GruppenName) + string.Join("\n", es.Select(x => x.ToStringUserReadable()))))
                    Program.Stamm.EinteilungMitarbeiterStunde.RemoveRangeInklInDBLoeschen(es);
            List<BOEinteilungMitarbeiterTag> ets = Program.Stamm.EinteilungMitarbeiterTag.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Abteilung.ID).ThenBy(x => x.Mitarbeiter.ID).ToList();
            if (ets.Count > 0)
                if (Message.YesNo(String.Format("Wollen Sie wirklich {0} {1} löschen?\n\n", ets.Count(), ets.First().GruppenName) + string.Join("\n", ets.Select(x => x.ToStringUserReadable()))))
                    Program.Stamm.EinteilungMitarbeiterTag.RemoveRangeInklInDBLoeschen(ets);
            List<BOZeitstempel> zs = Program.Stamm.Zeitstempel.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Mitarbeiter.ID).ToList();
            if (zs.Count > 0)
                if (Message.YesNo(String.Format("Wollen Sie wirklich {0} {1} löschen?\n\n", zs.Count(), zs.First().GruppenName) + string.Join("\n", zs.Select(x => x.ToStringUserReadable()))))
                    Program.Stamm.Zeitstempel.RemoveRangeInklInDBLoeschen(zs);
            List<BOZeitaufzeichnung> zas = Program.Stamm.Zeitaufzeichnung.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Mitarbeiter.ID).ToList();
            if (zas.Count > 0)
                if (Message.YesNo(String.Format("Wollen Sie wirklich {0} {1} löschen?\n\n", zas.Count(), zas.First().GruppenName) + string.Join("\n", zas.Select(x => x.ToStringUserReadable()))))
                    Program.Stamm.Zeitaufzeichnung.RemoveRangeInklInDBLoeschen(zas);
            List<BOEinteilungMitarbeiterAufgabe> emas = Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Mitarbeiter.ID).ToList();
            if (emas.Count > 0)
                if (Message.YesNo(String.Format("Wollen Sie wirklich {0} {1} löschen?\n\n", emas.Count(), emas.First().GruppenName) + string.Join("\n", emas.Select(x => x.ToStringUserReadable()))))
                    Program.Stamm.EinteilungMitarbeiterAufgabe.RemoveRangeInklInDBLoeschen(emas);
            List<BOEinteilungMitarbeiterBeschreibung> embs = Program.Stamm.EinteilungMitarbeiterBeschreibung.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Mitarbeiter.ID).ToList();
            if (embs.Count > 0)
                if (Message.YesNo(String.Format("Wollen Sie wirklich {0} {1} löschen?\n\n", embs.Count(), embs.First().GruppenName) + string.Join("\n", embs.Select(x => x.ToStringUserReadable()))))
                    Program.Stamm.EinteilungMitarbeiterBeschreibung.RemoveRangeInklInDBLoeschen(embs);
            List<BOMitarbeiterumsatz> mus = Program.Stamm.Mitarbeiterumsaetze.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Mitarbeiter.ID).ToList();
            List<BOEinteilungAbteilung> eas = Program.Stamm.EinteilungAbteilung.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Abteilung.ID).ToList();
            List<BOEinteilungFiliale> efs = Program.Stamm.EinteilungFiliale.SelectE(statischeVariablen.SUPPORTED_DATETIME_MIN, bis).OrderBy(x => x.Datum).ThenBy(x => x.Filiale.ID).ToList();
            // These three kinds are confirmed in one question, so any of them may be empty.
            // FirstOrDefault with ?. avoids an exception and leaves the group name blank for an
            // empty list.
            if (mus.Count > 0 || eas.Count > 0 || efs.Count > 0)
                if (Message.YesNo(String.Format("Wollen Sie wirklich {0} {1} und {2} {3} und {4} {5} löschen?\n\n", mus.Count(), mus.FirstOrDefault()?.GruppenName, eas.Count(), eas.FirstOrDefault()?.GruppenName, efs.Count(), efs.FirstOrDefault()?.GruppenName) + string.Join("\n", mus.Select(x => x.ToStringUserReadable())) + "\n\n" + string.Join("\n", eas.Select(x => x.ToStringUserReadable())) + "\n\n" + string.Join("\n", efs.Select(x => x.ToStringUserReadable()))))
                    using (TransactionScopeWithFinalEvent tse = new TransactionScopeWithFinalEvent(Program.Stamm, mus, eas, efs))
                    {
                        Program.Stamm.Mitarbeiterumsaetze.RemoveRangeInklInDBLoeschen(mus);
                        Program.Stamm.EinteilungAbteilung.RemoveRangeInklInDBLoeschen(eas);
                        Program.Stamm.EinteilungFiliale.RemoveRangeInklInDBLoeschen(efs);
                        // Complete is reached only after all three removals have returned; if one
                        // throws, it is skipped.
                        tse.Complete();
                    }

            // Shown even when the user declined every deletion.
            Message.Inform("Fertig. Teilnahmen bei Schulungen wurden nicht gelöscht. Bei Bedarf wenden Sie Sich bitte an den Ellemex-Support.");
        }
    }

    /// <summary>
    /// Holds the cutoff date entered in the dialog and validates it before the deletion runs.
    /// </summary>
    class AlteDatenLoeschenParam : IParameterValidierung
    {
        [System.ComponentModel.DisplayName("Neuer Start-Stichtag (Zeitraum davor löschen)")]
        public DateTime LoeschenBisExkl { get; set; }

        public string isValid()
        {
            // Returns a message when the cutoff plus seven years falls on today or later, and an
            // empty string when the cutoff is accepted. A cutoff of 1 January Y−7 gives 1 January
            // Y, which is accepted on any later day of year Y.
            if (LoeschenBisExkl.AddYears(AlteDatenLoeschen.minJahreBehalten) >= DateTime.Now.Date)
                return string.Format("Es müssen rechtlich meist mindestens {0} Jahre aufbewahrt werden. Wenden Sie Sich bitte an den Ellemex-Support, wenn Sie neuere Daten im Stapel löschen möchten.", AlteDatenLoeschen.minJahreBehalten);
            return string.Empty;
        }
    }
}
