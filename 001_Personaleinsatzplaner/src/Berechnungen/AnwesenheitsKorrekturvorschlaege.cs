/*
 * Builds correction suggestions for one employee from the cells selected in a time grid. The
 * constructor reads the time range of each contiguous cell group in a single selected row. It
 * collects the presence records, timestamp spans and planned assignments that fall into that
 * range. The two Get methods then choose or filter among these arrays. The arrays stay null when
 * the selection spans more than one row or no group has a positive duration.
 */
using Personaleinsatzplaner;
using Personaleinsatzplaner.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Berechnungen
{
    class AnwesenheitsKorrekturvorschlaege
    {
        public AnwesenheitsKorrekturvorschlaege(ScheduleTreeNodeEmployee mn, Tools.DataGridViewSelectedCellGrouper ag)
        {
            // Only a selection confined to exactly one row is evaluated; otherwise every property
            // stays null.
            if (ag.Zeilen.Count == 1)
            {

                foreach (Tools.DataGridViewSelectedCellGrouper.AuswahlZeile row in ag.Zeilen.Values)
                {
                    foreach (DataGridViewCell[] selektierteZellen in row.ZellenGroupiert)
                    {
                        // The group's range runs from the first cell's column start to the last
                        // cell's column stop; with several groups, the last group with a positive
                        // span overwrites the earlier results.
                        var selektierteStartzeit = ((DataGridViewColumnZeitspalte)selektierteZellen.First().OwningColumn).Startzeit;
                        var selektierteStopzeit = ((DataGridViewColumnZeitspalte)selektierteZellen.Last().OwningColumn).Stopzeit;
                        if (selektierteStopzeit > selektierteStartzeit)
                        {
                            this.MarkierteSpalten = new StundeStartStop(selektierteStartzeit, selektierteStopzeit);
                            // The overlap test is strict, so a record ending exactly at the
                            // selection start is excluded.
                            this.MarkierteAnwesenheiten = mn.ZeitaufzeichnungLvlDate_SortedByTime.Where(x => x.Startzeit < selektierteStopzeit && x.Stopzeit > selektierteStartzeit)
                                    .OrderBy(x => x.Startzeit)
                                    .Select(x => new StundeStartStop(x.Startzeit, x.Stopzeit)).ToArray();
                            // An adjacent pair stays in one group while the earlier stamp is a
                            // Komme and the next is a Komme or Gehe.
                            var zsl = mn.ZeitstempelLvlDate.Where(x => x.Uhrzeit.IsBetweenII(selektierteStartzeit, selektierteStopzeit))
                                    .OrderBy(x => x.Uhrzeit).GroupAdjacentBy((x, y) => x.Komme && (y.Komme || y.Gehe));
                            // A span needs at least two stamps, and a span whose Dauer is below
                            // 0.01 after rounding is discarded.
                            this.MarkierteStempelSpannen = zsl
                                    .Where(x => x.Count() > 1)
                                    .Select(x => new StundeStartStop(x.First().UhrzeitGerundet, x.Last().UhrzeitGerundet))
                                    .Where(x => x.Dauer >= 00.01m)
                                    .ToArray();
                            this.MarkierteEinteilungen = mn.EinteilungMitarbeiterStundeLvlDate_SortedByTime.Where(x => x.Startzeit < selektierteStopzeit && x.Stopzeit > selektierteStartzeit)
                                    .OrderBy(x => x.Startzeit)
                                    .Select(x => new StundeStartStop(x.Startzeit, x.Stopzeit)).ToArray();
                        }
                    }
                }
            }

        }
        public StundeStartStop[] MarkierteAnwesenheiten { get; }
        public StundeStartStop[] MarkierteEinteilungen { get; }
        public StundeStartStop MarkierteSpalten { get; }
        public StundeStartStop[] MarkierteStempelSpannen { get; }
        /// <summary>
        /// Falls back in order: presence, then stamp span, then assignment, then the selected
        /// column range, taking the next source whenever the earlier one gives null.
        /// </summary>
        public StundeStartStop GetZeitstempelBearbeitenVorschlag()
        {
            return 
                this.MarkierteAnwesenheiten?.FirstOrDefault() ??
                this.MarkierteStempelSpannen?.FirstOrDefault() ??
                this.MarkierteEinteilungen?.FirstOrDefault() ??
                this.MarkierteSpalten;
        }

        /// <summary>
        /// Stamp spans and assignments are kept only if no presence record fully covers them; for
        /// example, with presence 8–12, an assignment 9–11 is dropped and 11–13 is kept.
        /// </summary>
        public List<StundeStartStop> GetZeitstempelIntelligenteVorschlaege()
        {
            List<StundeStartStop> result = new List<StundeStartStop>();
            if (this.MarkierteStempelSpannen?.Any() == true) result.AddRange(this.MarkierteStempelSpannen);
            if (this.MarkierteEinteilungen?.Any() == true) result.AddRange(this.MarkierteEinteilungen);
            return result.Where(x => this.MarkierteAnwesenheiten == null || !this.MarkierteAnwesenheiten.Any(z => z.Startzeit <= x.Startzeit && z.Stopzeit >= x.Stopzeit)).ToList();
        }

    }
}
