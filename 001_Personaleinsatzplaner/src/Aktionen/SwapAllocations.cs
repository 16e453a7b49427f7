/*
 * Swaps staffing allocations either between two employees on one date or for one employee between
 * two dates. CacheData loads the hour, day and task allocations of the affected positions into
 * three lists. ausfuehren calls it first, then validates the parameters, checks that each employee
 * is active on the date they receive, and asks the user to confirm the permission checks that
 * isBenutzerBerechtigt builds from those lists. Hour and day allocations are rewritten through
 * ModifyAllocation, while task allocations are edited in place and saved directly.
 * isBenutzerBerechtigt reads the cached lists, so CacheData must have run before it.
 */
using Cliver;
using Personaleinsatzplaner.Berechnungen;
using static Personaleinsatzplaner.Berechnungen.BerechtigungsCheck;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using Tools.Database;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// problematisch ist nur, dass der gleiche mitarbeiter nochmal getauscht wird, eine transitivität ist sonst nicht relevant
    /// </summary>
    public class SwapAllocations
    {
        /// <summary>
        /// Employee1 on DateEmp1 and Employee2 on DateEmp2 are the two positions being exchanged,
        /// and each cached entry moves from one to the other.
        /// </summary>
        public BOMitarbeiter Employee1 { get; set; }
        public BOMitarbeiter Employee2 { get; set; }
        public DateTime DateEmp1 { get; set; }
        public DateTime DateEmp2 { get; set; }

        /// <summary>
        /// Hour, day and task allocations of the affected positions, filled by CacheData; they stay
        /// null when neither swap mode applies.
        /// </summary>
        List<BOEinteilungMitarbeiterStunde> eL;
        List<BOEinteilungMitarbeiterTag> aL;
        List<BOEinteilungMitarbeiterAufgabe> auL;

        /// <summary>
        /// swap given positions of two dates for a single employee
        ///
        /// initiales Datensetup für Anwesenheiten(Tabellen)
        /// Einteilungsstunden const
        ///
        /// not yet tracked:
        /// abrechnungsStunden const
        /// </summary>
        public SwapAllocations(BOMitarbeiter m, DateTime d1, DateTime d2)
        {
            // Both employee properties hold the same object, so with differing dates tagTausch is
            // true and maTausch false.
            Employee1 = m;
            Employee2 = m;
            DateEmp1 = d1;
            DateEmp2 = d2;
        }

        /// <summary>
        /// swap day of two employees
        ///
        /// initiales Datensetup für Anwesenheiten(Tabellen)
        /// Einteilungsstunden const
        ///
        /// not yet tracked:
        /// abrechnungsStunden const
        /// </summary>
        public SwapAllocations(BOMitarbeiter m1, BOMitarbeiter m2, DateTime d)
        {
            // The same date on both sides makes this a maTausch when the two employees differ.
            Employee1 = m1;
            Employee2 = m2;
            DateEmp1 = d;
            DateEmp2 = d;
        }

        void CacheData()
        {
            // Distinct collapses the pair to one entry when both properties are the same employee,
            // and the count then tells the two modes apart.
            var mL = new List<BOMitarbeiter>() { Employee1, Employee2 }.Distinct().ToList();
            if (maTausch && mL.Count == 2 && DateEmp1 == DateEmp2)
            { // selbst Parameter
                eL = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(DateEmp1, mL, true, true).ToList();
                aL = Program.Stamm.EinteilungMitarbeiterTag.SelectE(DateEmp1, mL, true, true).ToList();
                auL = Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(DateEmp1, mL, true, true).ToList();
            }
            else if (tagTausch && mL.Count == 1 && DateEmp1 != DateEmp2)
            { // selbst Parameter
                // Both dates are queried together, so entries from either day land in the same
                // lists.
                var dL = new List<DateTime> { DateEmp1, DateEmp2 };

                eL = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(dL, mL, true, true).ToList();
                aL = Program.Stamm.EinteilungMitarbeiterTag.SelectE(dL, mL, true, true).ToList();
                auL = Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(dL, mL, true, true).ToList();
            }
        }

        /// <summary>
        /// Two different employees on one date; tagTausch requires the opposite on both
        /// comparisons, so at most one of them is true.
        /// </summary>
        bool maTausch { get => Employee1 != Employee2 && DateEmp1 == DateEmp2; }

        bool tagTausch { get => Employee1 == Employee2 && DateEmp1 != DateEmp2; }


        public bool CheckParametersOK()
        {
            // Rejects the cases where both employees and dates differ, or where both are the same.
            if (!maTausch && !tagTausch)
                return false;

            return Employee1 != null && Employee2 != null && DateEmp1.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX) && DateEmp2.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX);
        }

        /// <summary>
        /// kann verschoben werden, wenn er vorm schieben nach ergänzung in der Datenbank die ausgeführten Aktionen überprüfen lässt
        /// </summary>
        public MultiCheck isBenutzerBerechtigt()
        {
            // Each cached entry yields two sets of checks: one for where it sits now and one for
            // where it will sit after the swap.
            MultiCheck mc = new MultiCheck();
            // Employee1-Anwesenheiten zu ihren alten Daten!
            mc.AddRange(eL.SelectMany(e => new BerechtigungsCheck(mitarbeiter: e.Mitarbeiter, datum: e.Datum, status: e.Status, filiale: e.Abteilung.Filiale, checkObAktuellAktiv: true).PositivChecks));
            mc.AddRange(aL.SelectMany(e => new BerechtigungsCheck(mitarbeiter: e.Mitarbeiter, datum: e.Datum, status: e.Status, filiale: e.Mitarbeiter.Abteilung.Filiale, checkObAktuellAktiv: true).PositivChecks));
            mc.AddRange(auL.SelectMany(e => new BerechtigungsCheck(mitarbeiter: e.Mitarbeiter, datum: e.Datum, status: null, filiale: e.Filiale, checkObAktuellAktiv: true).PositivChecks));

            // Employee2-Anwesenheiten zu ihren neuen Daten!
            mc.AddRange(eL.SelectMany(e => new BerechtigungsCheck(
                mitarbeiter: e.Mitarbeiter == Employee1 ? Employee2 : Employee1,
                datum: e.Datum == DateEmp1 ? DateEmp2 : DateEmp1,
                status: e.Status,
                filiale: e.Abteilung.Filiale,
                checkObAktuellAktiv: true).PositivChecks));
            // For day entries, the branch comes from the receiving employee's department, whereas
            // hour entries keep the branch of their own department.
            mc.AddRange(aL.SelectMany(e => new BerechtigungsCheck(
                mitarbeiter: e.Mitarbeiter == Employee1 ? Employee2 : Employee1,
                datum: e.Datum == DateEmp1 ? DateEmp2 : DateEmp1,
                status: e.Status,
                filiale: (e.Mitarbeiter == Employee1 ? Employee2 : Employee1).Abteilung.Filiale,
                checkObAktuellAktiv: true).PositivChecks));
            mc.AddRange(auL.SelectMany(e => new BerechtigungsCheck(
                mitarbeiter: e.Mitarbeiter == Employee1 ? Employee2 : Employee1,
                datum: e.Datum == DateEmp1 ? DateEmp2 : DateEmp1,
                status: null,
                filiale: e.Filiale,
                checkObAktuellAktiv: true).PositivChecks));

            return mc;
        }

        public void ausfuehren()
        {
            CacheData();
            if (!CheckParametersOK())
                throw new InvalidOperationException("Parameter von Mitarbeitertausch sind ungültig.");

            // Each employee must be active on the date they receive: Employee1 on DateEmp2 and
            // Employee2 on DateEmp1. A failure shows an error and returns before anything is
            // changed.
            if (!Employee1.isNslAktiv(DateEmp2) || Employee1.Eintrittinfirma > DateEmp2 || !Employee1.Aktiv)
            {
                Message.Error($"{Employee1} ist per {DateEmp2:d} inaktiv");
                return;
            }
            if (!Employee2.isNslAktiv(DateEmp1) || Employee2.Eintrittinfirma > DateEmp1 || !Employee2.Aktiv)
            {
                Message.Error($"{Employee2} ist per {DateEmp1:d} inaktiv");
                return;
            }

            var mc = isBenutzerBerechtigt();

            // A non-empty result from ContinueAfterAskUser stops the swap with nothing modified.
            if (!string.IsNullOrEmpty(ContinueAfterAskUser(true, mc, Program.BenutzerAktuell)))
                return;

            // Mapping example: swapping A and B on date D sends an entry of A to B and keeps D,
            // since both dates equal D. Swapping A's days D1 and D2 sends an entry on D1 to D2 and
            // keeps A. l1 and l3 are entries at their new positions with status (and department
            // for hours), while l2 and l4 repeat the old positions without status.
            var l1 = eL.Select(x => (ModifyAllocation.Param)new ModifyAllocation.ParamHour(x.Datum == DateEmp1 ? DateEmp2 : DateEmp1, x.Mitarbeiter == Employee1 ? Employee2 : Employee1, x.Startzeit, x.Stopzeit) { Department = x.Abteilung, Status = x.Status }).ToList();
            var l2 = eL.Select(x => (ModifyAllocation.Param)new ModifyAllocation.ParamHour(x.Datum, x.Mitarbeiter, x.Startzeit, x.Stopzeit)).ToList();
            var l3 = aL.Select(x => (ModifyAllocation.Param)new ModifyAllocation.ParamDay(x.Datum == DateEmp1 ? DateEmp2 : DateEmp1, x.Mitarbeiter == Employee1 ? Employee2 : Employee1) { Status = x.Status }).ToList();
            var l4 = aL.Select(x => (ModifyAllocation.Param)new ModifyAllocation.ParamDay(x.Datum, x.Mitarbeiter)).ToList();

            // Old positions are handled before new ones; because each target position is also
            // another entry's source, running l3 or l1 first would let the later old-position
            // calls act on the freshly written entries.
            if (l4.Count > 0) // leerung von Employee1 oder von Employee2
                new ModifyAllocation(l4, Program.Stamm) { MsgToGiveWarnings = true, MsgToConfirmDeleteDay = false }.ausfuehren(); // aL-Ersatz
            if (l2.Count > 0)
                new ModifyAllocation(l2, Program.Stamm) { MsgToGiveWarnings = true, MsgToConfirmDeleteDay = false }.ausfuehren(); // eL-Ersatz
            if (l3.Count > 0)
                new ModifyAllocation(l3, Program.Stamm) { MsgToGiveWarnings = true, MsgToConfirmDeleteDay = false }.ausfuehren(); // aL-Ersatz
            if (l1.Count > 0)
                new ModifyAllocation(l1, Program.Stamm) { MsgToGiveWarnings = true, MsgToConfirmDeleteDay = false }.ausfuehren(); // eL-Ersatz

            // Task entries are changed on the cached objects themselves and saved in one call
            // rather than through ModifyAllocation.
            auL.ForEach(x => x.Mitarbeiter = x.Mitarbeiter == Employee1 ? Employee2 : Employee1);
            auL.ForEach(x => x.Datum = x.Datum == DateEmp1 ? DateEmp2 : DateEmp1);
            // Only entries marked geaendert are taken up by InDBUpdaten.
            auL.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
            Program.Stamm.EinteilungMitarbeiterAufgabe.InDBUpdaten(auL);

            // nicht bearbeitet: Stundenanrechnungen
        }
    }
}
