/*
 * Renders how credited hours add up as a formula joined by plus signs: the day entry's credited
 * hours first, then one term per hour entry whose status counts. With a factor of 1.5, a day of 8
 * and a 2-hour entry credited with 3 give "8+2*1.5" in short form and "8+3(2*1.5)" otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    internal class StundenAngerechnetRechenweg
    {
        internal static String GetStundenVerrechnetBerechnung(List<BOEinteilungMitarbeiterStunde> eLSortedByTime, BOEinteilungMitarbeiterTag a, bool _kurzform)
        {
            var eL = new List<String>();
            if (a != null)
                eL.Add($"{a.StundenAngerechnet.ToString("#0.##")}");
            foreach (var x in eLSortedByTime.Where(x => x.Status.StundenWerdenAngerechnet))
            {
                if (_kurzform)
                {
                    string t = $"{x.StundenDauer.ToString("#0.##")}";
                    if (x.UeberstundenTyp.Faktor != 1m)
                        t += $"*{x.UeberstundenTyp.Faktor:#0.##}";
                    eL.Add(t);
                }
                else
                {
                    string t = $"{x.StundenAngerechnet.ToString("#0.##")}";
                    if (x.UeberstundenTyp.Faktor != 1m)
                        t += $"({x.StundenDauer:#0.##}*{x.UeberstundenTyp.Faktor:##0.##})";
                    eL.Add(t);
                }
            }
            // With no day entry and no counted hour entries, the result is an empty string.
            return String.Join("+", eL.ToArray());
        }
    }
}
