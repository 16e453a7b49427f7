/*
 * Checks whether one employee's sorted work blocks satisfy break rules for a date. Blocks that
 * touch or overlap are merged into shifts, the gaps between shifts count as break time, and that
 * total is compared with the break required for the summed work time. When a mandatory distance is
 * configured, the latest break start for each long shift is also recorded. Subclasses turn
 * attendance records or assignments into ParamHour lists before the base constructor runs the
 * analysis, then create correction suggestions if anything is missing.
 */
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using System;
using System.Collections.Generic;
using System.Linq;
using Personaleinsatzplaner.Berechnungen.Pause;
using Personaleinsatzplaner.BusinessModell.Interfaces;

namespace Personaleinsatzplaner.Berechnungen
{
	public abstract class Pausenpruefung
	{
		public const int MinSchichtAbstandStunden = 0;

		public PausenpruefungKorrektur KorrekturVorschlaege;

		public List<ParamHour> ArbeitszeitSortiert { get; internal set; }
		public IEnumerable<ParamHour>[] ArbeitszeitGruppiert { get; private set; }

		public decimal GesamteArbeitszeit { get; private set; }
		public decimal GesamtePausenzeit { get; private set; }
		public decimal ErforderlichePausenzeit { get; private set; }
		public decimal FehlendePausenzeit { get; private set; }
		public Dictionary<DateTime, List<ParamHour>> BenoetigterPausenstartUm { get; private set; }

		public PauseneinstellungHelper Help { get; private set; }
		public DateTime Datum { get; }

		public Pausenpruefung(List<ParamHour> timeListSortiertMax3FolgeTage, IPauseneinstellungen b, DateTime datum)
		{
			Help = new PauseneinstellungHelper(b);
			Datum = datum;
			ArbeitszeitSortiert = timeListSortiertMax3FolgeTage;
			analyse();
		}

		private void analyse()
		{
			// A new group starts only when the next start is more than 0 hours after the previous
			// stop. So 8:00–12:00 and 12:00–16:00 form one shift, while a start at 12:30 opens a
			// second one. This relies on the input being sorted by time.
			ArbeitszeitGruppiert = ArbeitszeitSortiert.GroupAdjacentBy((x, y) => (y.HourStartDate - x.HourStopDate).TotalHours <= MinSchichtAbstandStunden).ToArray();

			GesamtePausenzeit = GetPausenzeit(ArbeitszeitGruppiert);
			GesamteArbeitszeit = ArbeitszeitGruppiert.Sum(x => x.Sum(y => y.Duration));
			ErforderlichePausenzeit = Help.GetErforderlichePausenzeitDauer(GesamteArbeitszeit);
			// This is clamped at zero, so surplus break time never turns negative.
			FehlendePausenzeit = GesamtePausenzeit < ErforderlichePausenzeit ? ErforderlichePausenzeit - GesamtePausenzeit : 0;

			if (Help.AbstandVerpflichtend)
			{
				// This stays null unless AbstandVerpflichtend is set, and GetReport checks for
				// that. Only shifts longer than the mandatory limit get an entry. The key is the
				// shift start plus the smallest AbStunden of all limits, so a start of 8:00 with a
				// smallest limit of 6 gives 14:00.
				BenoetigterPausenstartUm = ArbeitszeitGruppiert
					.Where(x => x.Sum(y => y.Duration) > Help.PausenGrenzeVerpflichtend.AbStunden)
					.ToDictionary(
						x =>
						{
							var start = x.First().HourStartDate;
							return start.Add(TimeSpan.FromHours((double)Help.PausenGrenzen.Min(a => a.AbStunden)));
						}, y => y.ToList()
					);
			}
		}

		private static decimal GetPausenzeit(IEnumerable<ParamHour>[] ArbeitszeitGruppiert)
		{
			// Because of Skip(1), index y points at the preceding group in the full array. Each
			// term is therefore the gap between a shift's start and the previous shift's stop;
			// groups [8–12] and [12:30–16] give 0.5.
			return ArbeitszeitGruppiert.Skip(1)
				.Select((x, y) => (decimal)(x.First().HourStartDate - ArbeitszeitGruppiert[y].Last().HourStopDate).TotalHours).Sum();
		}

		/// <summary>
		/// Pairs groups the same way as GetPausenzeit but returns each gap as an interval. The
		/// sequence is evaluated lazily.
		/// </summary>
		public static IEnumerable<DatumUhrzeitZeitspanne> GetPausenzeiten(IEnumerable<ParamHour>[] ArbeitszeitGruppiert)
		{
			return ArbeitszeitGruppiert.Skip(1)
				.Select(
					(x, y) => new DatumUhrzeitZeitspanne
					{
						Start = ArbeitszeitGruppiert[y].Last().HourStopDate,
						Stop = x.First().HourStartDate
					});
		}

		public string GetReport()
		{
			string erg = "--Pausenanalyse--\n";

			if (BenoetigterPausenstartUm != null)
			{
				foreach (var t in BenoetigterPausenstartUm.Keys)
				{
					erg += "Um spätestens " + t.ToTimeStringRoundedHmm() + " sollte Pause geplant werden\n";
				}
			}

			if (FehlendePausenzeit > 0)
			{
				erg += FehlendePausenzeit.ToTimeStringRoundedHmm() + " zu kurze Pause. " +
				       GesamtePausenzeit.ToTimeStringRoundedHmm() + "/" + ErforderlichePausenzeit.ToTimeStringRoundedHmm() + "\n";
			}

			return erg;
		}
	}

	public class PausenpruefungAnwesenheiten : Pausenpruefung
	{
		public PausenpruefungAnwesenheiten(List<BOZeitaufzeichnung> pEinteilungenSortedByTime, IPauseneinstellungen b, DateTime datum)
			: base(FilterRelevant(pEinteilungenSortedByTime, b, datum), b, datum)
		{
			// Corrections are only built when break time is missing or a latest break start was
			// recorded.
			if (FehlendePausenzeit > 0 || BenoetigterPausenstartUm != null && BenoetigterPausenstartUm.Count > 0)
			{
				KorrekturVorschlaege = new PausenpruefungKorrekturAnwesenheiten(this, b);
			}
		}

		/// <summary>
		/// It is static because it runs as an argument to the base constructor. Shift groups whose
		/// first or last record falls on the date are kept whole, so a shift crossing midnight is
		/// not cut.
		/// </summary>
		private static List<ParamHour> FilterRelevant(List<BOZeitaufzeichnung> pEinteilungenSortedByTime, IPauseneinstellungen b, DateTime datum)
		{
			return pEinteilungenSortedByTime
				.GroupAdjacentBy((x, y) => (y.StartzeitDatum - x.StopzeitDatum).TotalHours <= Pausenpruefung.MinSchichtAbstandStunden)
				.Where(x => x.Last().Datum == datum || x.First().Datum == datum)
				.SelectMany(x => x)
				.Select(x => new ParamHour(x.Datum, x.Mitarbeiter, x.Startzeit, x.Stopzeit) { Agency = x.Filiale }).ToList();
		}
	}

	public class PausenpruefungEinteilungen : Pausenpruefung
	{
		public PausenpruefungEinteilungen(List<BOEinteilungMitarbeiterStunde> pEinteilungenSortedByTime, IPauseneinstellungen b, DateTime datum)
			: base(FilterRelevant(pEinteilungenSortedByTime, b, datum), b, datum)
		{
			if (FehlendePausenzeit > 0 || BenoetigterPausenstartUm != null && BenoetigterPausenstartUm.Count > 0)
			{
				KorrekturVorschlaege = new PausenpruefungKorrekturEinteilungen(this, b);
			}
		}

		private static List<ParamHour> FilterRelevant(List<BOEinteilungMitarbeiterStunde> pEinteilungenSortedByTime, IPauseneinstellungen b, DateTime datum)
		{
			// With NichtleistungAlsPauseZaehlen, only performance time stays as work, so
			// non-performance stretches become gaps and count as break. Otherwise, credited hours
			// also count as work.
			return (b.NichtleistungAlsPauseZaehlen
					? pEinteilungenSortedByTime.Where(x => x.Status.Leistungszeit).ToList()
					: pEinteilungenSortedByTime.Where(x => x.Status.Leistungszeit || x.Status.StundenWerdenAngerechnet).ToList())
				.GroupAdjacentBy(
					(x, y) => (y.StartzeitDatum - x.StopzeitDatum).TotalHours <= Pausenpruefung.MinSchichtAbstandStunden)
				.Where(x => x.Last().Datum == datum || x.First().Datum == datum)
				.SelectMany(x => x)
				.Select(x => new ParamHour(x.Datum, x.Mitarbeiter, x.Startzeit, x.Stopzeit)
				{
					Status = x.Status,
					Department = x.Abteilung,
					Agency = x.Abteilung.Filiale
				}).ToList();
		}
	}
}
