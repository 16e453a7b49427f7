/*
 * Returns an objection text when planning a day would create a run of consecutive working days
 * longer than the employee's maximum. Otherwise it returns null. Only days within the maximum
 * before and after the checked date are looked at.
 */
using Personaleinsatzplaner;
using Personaleinsatzplaner.BusinessModell.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class FreierTagNachArbeitstagSerie
    {
        public static string Einspruch(BOMitarbeiter ma, DateTime pruefdatum, IEnumerable<BOEinteilungMitarbeiterStunde> eL)
        {
            var start = pruefdatum.AddDays(ma.TageHintereinanderMax * -1);
            var stop = pruefdatum.AddDays(ma.TageHintereinanderMax);
            // The HashSet removes duplicate dates, which would otherwise split a run, because the
            // adjacency test expects each day to follow the previous one by exactly one day.
            var dL = eL.Where(x => x.Status.Leistungszeit && x.Datum.IsBetweenII(start, stop)).Select(x => x.Datum).ToHashSet();
            // The checked date is added as if planned, so Single always finds exactly one group
            // containing it.
            dL.Add(pruefdatum);
            var dG = dL.OrderBy(x => x).GroupAdjacentBy((x, y) => x.AddDays(1) == y).Single(x => x.Contains(pruefdatum));

            // With a maximum of 5, four worked days before and one after give a run of 6 and
            // therefore an objection.
            if (dG.Count() > ma.TageHintereinanderMax)
            {
                return $"Nicht einplanen, da sonst {dG.Count()} Tage in folge gearbeitet wird " +
                    $"zwischen {dG.Min():d} und {dG.Max():d}. Das Maximum sind {ma.TageHintereinanderMax} Tage.";
            }
            return null;
        }
    }
}
