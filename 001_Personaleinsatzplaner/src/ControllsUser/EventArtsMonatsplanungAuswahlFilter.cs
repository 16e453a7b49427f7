/*
 * Builds the event arguments for a monthly planning selection. The constructor checks the date
 * range and the required inputs, then rounds start and stop through the view settings and lists
 * every day between them. Empty selections are then widened in a cascade from the data source:
 * with no branch, department or employee given, all active branches are used; with no department
 * or employee, the active departments of those branches are used; with no employee, the active
 * employees of those departments are used. All properties are set only here. isBerechtigtGui
 * passes the resolved sets and days on to EventArtsAuswahlFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Helper;

namespace Personaleinsatzplaner.ControllsUser
{
    public class EventArtsMonatsplanungAuswahlFilter : EventArgs
    {
        public EventArtsMonatsplanungAuswahlFilter(DateTime pStart, DateTime pStop, IEnumerable<BOFiliale> pFilialen, IEnumerable<BOAbteilung> pAbteilungen, IEnumerable<BOMitarbeiter> pMitarbeiter, KalenderEinstellungen pAnsichtModus, DatenZentrum pDatasource, HashSet<BOEinteilungStatus> statusFilter)
        {
            // Equal start and stop are accepted, so a single-day range is valid; only a reversed
            // range throws.
            if (pStart > pStop)
            {
                throw new ArgumentOutOfRangeException("Start kann nicht größer als Stop sein");
            }
            // statusFilter is not checked and is stored as given, so StatusFilter may be null.
            if (pFilialen == null || pAbteilungen == null || pMitarbeiter == null || pDatasource == null)
            {
                throw new ArgumentNullException("Parameter für Filter dürfen nicht null sein (ausser AnsichtModus wenn bereits vorher mal festgelegt)");
            }
            // Rounding comes before Datums is built, so the day list covers the rounded range
            // rather than the raw input.
            DatumStart = pAnsichtModus.GetStartAbgerundet(pStart);
            DatumStop = pAnsichtModus.GetStopAufgerundet(pStop);
            Filialen = pFilialen;
            Abteilungen = pAbteilungen;
            Mitarbeiter = pMitarbeiter;
            StatusFilter = statusFilter;
            Datasource = pDatasource;
            AnsichtModus = pAnsichtModus;
            // Starts empty; nothing in this constructor fills it.
            DatumMitarbeiter = Enumerable.Empty<DatumMitarbeiter>();
            Datums = Tools.Time.Day.getDatesBetweenDates(DatumStart, DatumStop);

            // Branches are resolved first because the department query filters by them, and the
            // employee query in turn filters by the departments.
            if (Filialen.Count() == 0 && Abteilungen.Count() == 0 && Mitarbeiter.Count() == 0)
            {
                Filialen = Datasource.Filialen.get(new FilterByActive<BOFiliale>(true)).Values;
            }
            // If employees are given but departments are not, Abteilungen stays empty.
            if (Abteilungen.Count() == 0 && Mitarbeiter.Count() == 0)
            {
                Abteilungen = Datasource.Abteilungen.get(new FilterByActiveAgencies<BOAbteilung>(true, Filialen)).Values;
            }
            if (Mitarbeiter.Count() == 0)
            {
                Mitarbeiter = Datasource.Mitarbeiter.get(new FilterByActiveDepartments<BOMitarbeiter>(true, Abteilungen)).Values;
            }
        }

        public IEnumerable<BOAbteilung> Abteilungen { get; private set; }
        public KalenderEinstellungen AnsichtModus { get; private set; }
        public DatenZentrum Datasource { get; private set; }
        public IEnumerable<DatumMitarbeiter> DatumMitarbeiter { get; private set; }
        public IEnumerable<DateTime> Datums { get; private set; }
        public DateTime DatumStart { get; private set; }
        public DateTime DatumStop { get; private set; }
        public IEnumerable<BOFiliale> Filialen { get; private set; }
        public IEnumerable<BOMitarbeiter> Mitarbeiter { get; private set; }
        public HashSet<BOEinteilungStatus> StatusFilter { get; private set; }

        public bool isBerechtigtGui()
        {
            return EventArtsAuswahlFilter.isBerechtigtGui(Filialen, Abteilungen, Mitarbeiter, Datums);
        }
    }
}
