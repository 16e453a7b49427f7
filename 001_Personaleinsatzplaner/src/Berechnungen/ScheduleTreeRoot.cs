/*
 * Indexes the planning, time-record, revenue and booking records passed to the constructor by
 * their Datum value, and holds a tree of per-day nodes for the schedule view. Day nodes are not
 * built up front: getOrCreate makes a ScheduleTreeNodeDate on first request and hands it this
 * root, and every other method only reads the days created so far. The Displayed methods walk the
 * levels day → agency → department → employee in ascending day order and flatten one level into a
 * new list. The open-item collectors gather pending tasks, time comparisons, timestamps and break
 * corrections from the existing day nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ToolSammlung;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Root of all subnodes in the schedule
    /// 
    /// used for UI showing the employees working-, break- and blockingtimes per day
    /// </summary>
    public class ScheduleTreeRoot
    {
        /// <summary>
        /// Stored unchanged from the constructor; this class only exposes it.
        /// </summary>
        public DatenZentrum Datasource { get; private set; }        
        #region numbers to display
        /// <summary>
        /// Each lookup is keyed by the record's Datum exactly as given, with no time-of-day
        /// stripped. Asking an ILookup for a missing key yields an empty sequence, not an
        /// exception.
        /// </summary>
        public ILookup<DateTime, ZeitvergleichAbgeschlossen> ZeitvergleicheAbgeschlossen
        { get; private set; }
        public ILookup<DateTime, BOZeitstempel> Zeitstempel
        { get; private set; }
        public ILookup<DateTime, BOKundenTerminBuchung> KundenTerminBuchung
        { get; private set; }  
        public ILookup<DateTime, BOZeitaufzeichnung> Zeitaufzeichnung
        { get; private set; }
        public ILookup<DateTime, BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStunde
        { get; private set; }
        public ILookup<DateTime, BOEinteilungMitarbeiterTag> EinteilungMitarbeiterTag
        { get; private set; }
        public ILookup<DateTime, BOEinteilungMitarbeiterAufgabe> EinteilungMitarbeiterAufgabe
        { get; private set; }
        public ILookup<DateTime, BOEinteilungMitarbeiterBeschreibung> EinteilungMitarbeiterBeschreibung
        { get; private set; }
        public ILookup<DateTime, BOEinteilung_mitarbeiter_training> EinteilungMitarbeiterTraining
        { get; private set; }
        public ILookup<DateTime, BOMitarbeiterumsatz> Mitarbeiterumsatz
        { get; private set; }
        public ILookup<DateTime, BOEinteilungFiliale> EinteilungFiliale
        { get; private set; }
        public ILookup<DateTime, BOEinteilungAbteilung> EinteilungAbteilung
        { get; private set; }
        /// <summary>
        /// Backing field for the lazily loaded list below; it stays null until the first read.
        /// </summary>
        private List<BOMitarbeiterZusatzabteilung> mitarbeiterInAbteilungenAnteilig;
        public List<BOMitarbeiterZusatzabteilung> MitarbeiterInAbteilungenAnteilig
        {
            get
            {
                // The list is loaded on first access and then cached for the lifetime of this
                // root, so later changes in the store are not seen. If getOverviewAktive returns
                // null, the load is attempted again on the next read.
                if (mitarbeiterInAbteilungenAnteilig == null)
                {
                    mitarbeiterInAbteilungenAnteilig = BOMitarbeiterZusatzabteilung.getOverviewAktive();
                }
                return mitarbeiterInAbteilungenAnteilig;
            }
        }
        #endregion


        /// <summary>
        /// Keys are always midnight values (pDate.Date), so every time of day on the same calendar
        /// day maps to one node. It only contains days that were requested through getOrCreate.
        /// </summary>
        private Dictionary<DateTime, ScheduleTreeNodeDate> Subnodes;        

        public ScheduleTreeRoot(DatenZentrum db,
                                List<BOEinteilungFiliale> pEinteilungFiliale,
                                List<BOMitarbeiterumsatz> pMitarbeiterumsatz,
                                List<BOEinteilungMitarbeiterBeschreibung> pEinteilungMitarbeiterBeschreibung,
                                List<BOEinteilungMitarbeiterAufgabe> pEinteilungMitarbeiterAufgabe,
                                List<BOEinteilungMitarbeiterTag> pEinteilungMitarbeiterTag,
                                List<BOEinteilungMitarbeiterStunde> pEinteilungMitarbeiterStunde,
                                List<BOEinteilung_mitarbeiter_training> pEinteilungMitarbeiterTraining,
                                IEnumerable<BOZeitaufzeichnung> pZeitaufzeichnung,
                                IEnumerable<BOZeitstempel> pZeitstempel,
                                IEnumerable<BOEinteilungAbteilung> pEinteilungAbteilung,
                                IEnumerable<ZeitvergleichAbgeschlossen> pZeitvergleicheAbgeschlossen,
                                IEnumerable<BOKundenTerminBuchung> pKundenTerminBuchung)
        {
            Datasource = db;
            // ToLookup runs eagerly, so each input is enumerated once, here. Later changes to the
            // passed lists do not reach these lookups, and a null argument makes the constructor
            // throw.
            EinteilungMitarbeiterStunde = pEinteilungMitarbeiterStunde.ToLookup(x => x.Datum);
            EinteilungMitarbeiterTag = pEinteilungMitarbeiterTag.ToLookup(x => x.Datum);
            EinteilungMitarbeiterAufgabe = pEinteilungMitarbeiterAufgabe.ToLookup(x => x.Datum);
            EinteilungMitarbeiterBeschreibung = pEinteilungMitarbeiterBeschreibung.ToLookup(x => x.Datum);
            EinteilungMitarbeiterTraining = pEinteilungMitarbeiterTraining.ToLookup(x => x.Datum);
            Mitarbeiterumsatz = pMitarbeiterumsatz.ToLookup(x => x.Datum);
            EinteilungFiliale = pEinteilungFiliale.ToLookup(x => x.Datum);
            EinteilungAbteilung = pEinteilungAbteilung.ToLookup(x => x.Datum);
            Zeitaufzeichnung = pZeitaufzeichnung.ToLookup(x => x.Datum);
            Zeitstempel = pZeitstempel.ToLookup(x => x.Datum);
            KundenTerminBuchung = pKundenTerminBuchung.ToLookup(x => x.Datum);
            ZeitvergleicheAbgeschlossen = pZeitvergleicheAbgeschlossen.ToLookup(x => x.Datum);

            // Starts empty; the nodes are added on demand by getOrCreate.
            Subnodes = new Dictionary<DateTime, ScheduleTreeNodeDate>();
        }

        /// <summary>
        /// Uses pDate.Date, so any time on the day matches. The ContainsKey check comes first so
        /// the indexer never throws, and no node is created when the day is absent; the result is
        /// then false.
        /// </summary>
        public bool Contains(DateTime pDate, BOMitarbeiter pEmployee, bool pWhenOnlyVisible)
        {
            return (Subnodes.ContainsKey(pDate.Date) && Subnodes[pDate.Date].Contains(pEmployee, pWhenOnlyVisible));
        }

        public bool Contains(DateTime pDate, BOFiliale pAgency, BOMitarbeiter pEmployee, bool pWhenOnlyVisible)
        {
            return (Subnodes.ContainsKey(pDate.Date) && Subnodes[pDate.Date].Contains(pAgency, pEmployee, pWhenOnlyVisible));
        }

        public bool Contains(DateTime pDate, BOFiliale pAgency)
        {
            return (Subnodes.ContainsKey(pDate.Date) && Subnodes[pDate.Date].Contains(pAgency));
        }

        /// <summary>
        /// Normalises the date before both the check and the insert. For example, 14:30 and 08:00
        /// on the same day both resolve to the one node keyed at 00:00 of that day. The new node
        /// receives this root and the midnight date.
        /// </summary>
        public ScheduleTreeNodeDate getOrCreate(DateTime pDate)
        {
            if (!Subnodes.ContainsKey(pDate.Date))
            {
                Subnodes.Add(pDate.Date, new ScheduleTreeNodeDate(this, pDate.Date));
            }
            return Subnodes[pDate.Date];
        }

        public IEnumerable<ScheduleTreeNodeDate> getSubnodes()
        {
            // Sorting uses the default comparer of ScheduleTreeNodeDate. The result is lazy, so
            // the nodes are re-sorted each time it is enumerated.
            return Subnodes.Values.OrderBy(x => x);
        }

        public IEnumerable<ScheduleTreeNodeDate> getSubDateNodesDisplayed(bool pOnlyDisplayed)
        {
            // A new list is filled, so the caller gets a snapshot and the day collection is not
            // exposed.
            List<ScheduleTreeNodeDate> liste = new List<ScheduleTreeNodeDate>();
            foreach (ScheduleTreeNodeDate subnode in getSubnodes())
            {
                // With pOnlyDisplayed false, every node is included whatever its Displayed flag.
                if (!pOnlyDisplayed || subnode.Displayed)
                {
                    liste.Add(subnode);
                }
            }
            return liste;
        }

        /// <summary>
        /// Agency nodes come out grouped by ascending day, and within a day in the order the day
        /// node's getSubnodes yields them.
        /// </summary>
        public IEnumerable<ScheduleTreeNodeAgency> getSubAgencyNodesDisplayed(bool pOnlyDisplayed)
        {
            List<ScheduleTreeNodeAgency> liste = new List<ScheduleTreeNodeAgency>();
            foreach(ScheduleTreeNodeDate node in getSubnodes())
            {
                foreach (ScheduleTreeNodeAgency subnode in node.getSubnodes())
                {
                    if (!pOnlyDisplayed || subnode.Displayed)
                    {
                        liste.Add(subnode);
                    }
                }
            }
            return liste;
        }
        
        /// <summary>
        /// Same walk as above, one level deeper; a department node is included only on its own
        /// Displayed flag, not that of its agency or day.
        /// </summary>
        public IEnumerable<ScheduleTreeNodeDepartment> getSubDepartmentNodesDisplayed(bool pOnlyDisplayed)
        {
            List<ScheduleTreeNodeDepartment> liste = new List<ScheduleTreeNodeDepartment>();
            foreach(ScheduleTreeNodeDate nodeDate in getSubnodes())
            {
                foreach(ScheduleTreeNodeAgency nodeAgency in nodeDate.getSubnodes())
                {
                    foreach (ScheduleTreeNodeDepartment subnode in nodeAgency.getSubnodes())
                    {
                        if (!pOnlyDisplayed || subnode.Displayed)
                        {
                            liste.Add(subnode);
                        }
                    }
                }
            }
            return liste;
        }

        /// <summary>
        /// Returns at most one employee node per day and employee, even when the employee sits in
        /// several agencies or departments on that day.
        /// </summary>
        public IEnumerable<ScheduleTreeNodeEmployee> getSubEmployeeNodesDisplayedKomprimizedPerDay(bool pOnlyDisplayed)
        {
            List<ScheduleTreeNodeEmployee> liste = new List<ScheduleTreeNodeEmployee>();
            foreach (ScheduleTreeNodeDate nodeDate in getSubnodes())
            {
                foreach (ScheduleTreeNodeAgency nodeAgency in nodeDate.getSubnodes())
                {
                    foreach (ScheduleTreeNodeDepartment nodeDepartment in nodeAgency.getSubnodes())
                    {
                        foreach (ScheduleTreeNodeEmployee subnode in nodeDepartment.getSubnodes())
                        {
                            if (!pOnlyDisplayed || subnode.Displayed)
                            {
                                // The first node met in walk order is kept. For example, if an
                                // employee has nodes in two departments on one day, only the node
                                // from the department visited first is returned. Exists scans the
                                // whole list each time, so the cost grows with the square of the
                                // number of nodes.
                                if (!liste.Exists(x => x.Date == subnode.Date && x.Employee == subnode.Employee))
                                {
                                    liste.Add(subnode);

                                }
                            }
                        }
                    }
                }
            }
            return liste;
        }

        /// <summary>
        /// Unlike the compressed variant, the same employee can appear several times per day, once
        /// for each department node that holds them.
        /// </summary>
        public IEnumerable<ScheduleTreeNodeEmployee> getSubEmployeeNodesDisplayed(bool pOnlyDisplayed)
        {
            List<ScheduleTreeNodeEmployee> liste = new List<ScheduleTreeNodeEmployee>();
            foreach (ScheduleTreeNodeDate nodeDate in getSubnodes())
            {
                foreach (ScheduleTreeNodeAgency nodeAgency in nodeDate.getSubnodes())
                {
                    foreach (ScheduleTreeNodeDepartment nodeDepartment in nodeAgency.getSubnodes())
                    {
                        foreach (ScheduleTreeNodeEmployee subnode in nodeDepartment.getSubnodes())
                        {
                            if (!pOnlyDisplayed || subnode.Displayed)
                            {
                                liste.Add(subnode);
                            }
                        }
                    }
                }
            }
            return liste;
        }

        /// <summary>
        /// Sammelt nur von Knoten die schon existieren die jeweils angezeigten offenen Aufgaben. Ansonsten bleibt die Liste leer.
        /// Wurde so gelassen, da es ansonsten zu starken Performanceproblemen kommt.
        /// </summary>
        public List<BOAufgabeInFiliale> getOffeneAufgabenFromExistingSubnodes()
        {
            List<BOAufgabeInFiliale> liste = new List<BOAufgabeInFiliale>();
            // Iterates the dictionary directly rather than getSubnodes, so the result is not
            // sorted by day, and the Displayed flags are not consulted here. Days never passed to
            // getOrCreate contribute nothing.
            foreach (ScheduleTreeNodeDate nodeDate in Subnodes.Values)
            {
                foreach (ScheduleTreeNodeAgency nodeAgency in nodeDate.getSubnodes())
                {
                    // Each agency's open tasks are appended as they are, so a task reachable from
                    // two agency nodes would appear twice.
                    liste.AddRange(nodeAgency.AufgabenOffen);
                }
            }
            return liste;
        }

        /// <summary>
        /// Sammelt nur von Knoten die schon existieren die jeweils offenen Zeitvergleiche. Ansonsten bleibt die Liste leer.
        /// Wurde so gelassen, da es ansonsten zu starken Performanceproblemen kommt.
        /// </summary>
        public List<SollIstZeitvergleichElement> getOffeneZeitvergleicheFromExistingSubnodes()
        {
            // Produces a new list on each call, taken from the day nodes that exist at that moment
            // and in dictionary order.
            return Subnodes.Values.SelectMany(x => x.ZeitvergleicheOffen).ToList();
        }

        /// <summary>
        /// Sammelt nur von Knoten die schon existieren die jeweils offenen unvollständigen Zeitstempel. Ansonsten bleibt die Liste leer.
        /// Wurde so gelassen, da es ansonsten zu starken Performanceproblemem kommt.
        /// </summary>
        public List<BOZeitstempel> getOffeneUnvollstaendigeZeitstempelFromExistingSubnodes()
        {
            // Same pattern as the time comparisons above: a fresh list built only from the day
            // nodes already created.
            return Subnodes.Values.SelectMany(x => x.ZeitstempelOffenUnvollstaendige).ToList();
        }

        /// <summary>
        /// Pausenprüfung, bei denen die Anwesenheit ("einteilung MIUMA") mit einer tatsächlich erscheinenden Anwesenheit nicht übereinstimmt.
        /// </summary>
        public List<PausenpruefungKorrektur> getPausenpruefungKorrekturAnwesenheitOffenFromExistingSubnodes()
        {
            // Also gathered only from the day nodes already created; a day not yet requested adds
            // no corrections.
            return Subnodes.Values.SelectMany(x => x.PausenpruefungKorrekturAnwesenheitOffen).ToList();
        }
    }
}
