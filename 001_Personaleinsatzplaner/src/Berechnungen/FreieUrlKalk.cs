/*
 * For every active department whose branch is also active, and for every day in a range, works out
 * how many staff hours are left over once the department's planned hour budget is covered.
 * GetBetween loads shift entries, day entries and department plans for the whole range in one pass
 * each and groups them by date. It then builds one object per department and day, handing the
 * constructor only that day's slices. The constructor stores the surplus or shortfall in Ergebnis
 * and writes each step of the arithmetic into Erleuterung. GetColorUrlaubKapazitaet maps such a
 * figure onto a colour for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ToolSammlung;
using Tools.Colors;

namespace Personaleinsatzplaner.Berechnungen
{
    public class FreieUrlKalk
    {
        /// <summary>
        /// Passes freiFuerUrlaub to the fader with the range 0 to reserve and the default good and
        /// bad colours, so the colour depends on where the value sits inside that range.
        /// </summary>
        public static System.Drawing.Color GetColorUrlaubKapazitaet(decimal reserve, decimal freiFuerUrlaub)
        {
            return Fader.Fade2Colors(freiFuerUrlaub, 0m, reserve
                , statischeVariablen.DefaultGoodColor, statischeVariablen.DefaultBadColor);
        }

        public static List<FreieUrlKalk> GetBetween(DateTime pStart, DateTime pStop)
        {
            var result = new List<FreieUrlKalk>();

            // The data below is fetched once for the whole range rather than per day. The lookups
            // return an empty sequence for dates that have no entries, so days without data still
            // produce an object.
            var allZA = BOMitarbeiterZusatzabteilung.getOverviewAktive();

            var alleSchichtenAlle = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(pStart, pStop),true,true).Values.ToLookup(x => x.Datum);

            var alleAbwesenheitenAlle = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDate<BOEinteilungMitarbeiterTag>(pStart, pStop), true, true).Values.ToLookup(x => x.Datum);

            var alleAbteilungszuweisungen = Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDate<BOEinteilungAbteilung>(pStart, pStop), true, true).Values.ToLookup(x => x.Datum);

            foreach (var currentAbteilung in Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv && x.Filiale.Aktiv))
            {
                var maAnteiligInAbteilung = allZA.Where(x => x.Abteilung == currentAbteilung).ToList();

                // Both ends of the range are included. If pStart is later than pStop, no days are
                // added for any department.
                for (DateTime currentDay = pStart; currentDay <= pStop; currentDay = currentDay.AddDays(1))
                {
                    result.Add(
                        new FreieUrlKalk(
                            currentAbteilung
                            , currentDay
                            , maAnteiligInAbteilung
                            , alleSchichtenAlle[currentDay]
                            , alleAbwesenheitenAlle[currentDay]
                            , alleAbteilungszuweisungen[currentDay].FirstOrDefault(x => x.Abteilung == currentAbteilung)));
                }
            }
            return result;
        }

        public StringBuilder Erleuterung { get; set; }
        public decimal Ergebnis { get; set; }
        public decimal StundenBudget { get; set; }
        public DateTime Datum { get; set; }
        public BOAbteilung Abteilung { get; set; }
        public List<BOMitarbeiter> MaGanzerTagWeg { get; set; }

        public FreieUrlKalk(BOAbteilung pAbteilung, DateTime pDatum, List<BOMitarbeiterZusatzabteilung> maAnteiligInAbteilung, IEnumerable<BOEinteilungMitarbeiterStunde> pEinteilungenTag, IEnumerable<BOEinteilungMitarbeiterTag> pAbwesenheitenTag, BOEinteilungAbteilung abteilungsPlan)
        {
            Erleuterung = new StringBuilder();

            // Collects members whose home department is this one and who have a day entry marked
            // as non-working time. Distinct keeps each person once even if they have several such
            // entries.
            MaGanzerTagWeg = pAbwesenheitenTag.Where(x => x.Mitarbeiter.Abteilung == pAbteilung && x.Status.NichtLeistungszeit).Select(x => x.Mitarbeiter).Distinct().ToList();
            Abteilung = pAbteilung;
            Datum = pDatum;


            // Without a plan or with a budget of 0, the whole calculation is skipped. Ergebnis
            // then stays 0 and Erleuterung stays empty.
            StundenBudget = abteilungsPlan?.Planstunden ?? 0;
            if (StundenBudget > 0)
            {
                decimal freieStundenMaGesamt = 0m;

                // Sums each member's unplanned hours, weighted by their percentage share in this
                // department.
                foreach (BOMitarbeiterZusatzabteilung maInAb in maAnteiligInAbteilung)
                {
                    // Liegt im Zeitraum ?
                    if (!maInAb.Mitarbeiter.isNslAktiv(pDatum))
                        continue;

                    //100%
                    decimal erlaubteStunden = maInAb.Mitarbeiter.GetNormalStundenFuerTag(pDatum);

                    //Abwesenheiten / Anwesenheiten
                    decimal istStunden = pEinteilungenTag.Where(x => x.Mitarbeiter == maInAb.Mitarbeiter).Sum(x => x.StundenAngerechnet)
                                       + pAbwesenheitenTag.Where(x => x.Mitarbeiter == maInAb.Mitarbeiter).Sum(x => erlaubteStunden);

                    // Reststunden
                    decimal freieStundenMa = erlaubteStunden - istStunden;

                    // Every day entry of the member counts as a full normal day, whatever its
                    // status or department. For example, 8 normal hours with 3 shift hours and a
                    // 50% share gives (8 - 3) * 0.5 = 2.5. A day entry alongside those shifts
                    // gives 8 - 11 < 0, which adds nothing.
                    if (freieStundenMa > 0)
                    {
                        // Anteilig
                        decimal freieStundenMaAnteilig = freieStundenMa * ((decimal)maInAb.AnteilProzent / 100);
                        freieStundenMaGesamt += freieStundenMaAnteilig;
                        Erleuterung.AppendFormat("{0}: ({1} Normalstunden - {2} Verplant) * {3:0%} Anteil an Abteilung = {4} Freie Kapazität", maInAb.Mitarbeiter.Bezeichnung, erlaubteStunden, istStunden, (decimal)maInAb.AnteilProzent / 100, freieStundenMaAnteilig).AppendLine();
                    }
                    else
                        Erleuterung.AppendFormat("{0}: ({1} Normalstunden - {2} Verplant) < 0 = 0 Freie Kapazität", maInAb.Mitarbeiter.Bezeichnung, erlaubteStunden, istStunden).AppendLine();
                }

                // Hours already placed as working time are counted two ways. Day entries are
                // matched by the member's home department. Shifts are matched by the department
                // they are booked to.
                var verplanteLeistungsStunden = pAbwesenheitenTag.Where(x => x.Status.Leistungszeit && x.Mitarbeiter.Abteilung == pAbteilung);
                var verplanteSchichten = pEinteilungenTag.Where(x => x.Status.Leistungszeit && x.Abteilung == pAbteilung);
                var istStundenAbt = verplanteLeistungsStunden.Sum(x => x.StundenAngerechnet) + verplanteSchichten.Sum(x => x.StundenAngerechnet);
                var benoetigteStundenFuerNochZuVerplanen = StundenBudget - istStundenAbt;


                // Over-planning is clamped to 0 still needed. For example, a budget of 40 with 46
                // planned hours gives 0 rather than -6.
                if (benoetigteStundenFuerNochZuVerplanen < 0)
                    benoetigteStundenFuerNochZuVerplanen = 0;

                var alleVerplantenMaetz = verplanteLeistungsStunden.Select(x => x.Mitarbeiter).Concat(verplanteSchichten.Select(x => x.Mitarbeiter));
                // A member appearing in both sources or several times is listed once, because
                // Distinct runs before the names are joined.
                if (alleVerplantenMaetz.Count() > 0)
                    Erleuterung.AppendFormat("Bereits verplant: {0}", string.Join(",", alleVerplantenMaetz.Distinct().Select(x => x.Bezeichnung).ToArray())).AppendLine();

                Erleuterung.AppendFormat("{0} Plan - {1} Bereits verplant = {2} Noch benötigt", StundenBudget, istStundenAbt, benoetigteStundenFuerNochZuVerplanen).AppendLine();

                // A negative value means the free capacity does not cover the remaining need. For
                // example, 10 free minus 16 needed gives -6, and Ergebnis keeps that negative
                // value.
                var ueberkapazitaet = freieStundenMaGesamt - benoetigteStundenFuerNochZuVerplanen;

                if (ueberkapazitaet >= 0)
                    Erleuterung.AppendFormat("{0} Freie Kapazität - {1} Noch benötigt = {2} Stunden frei für Nichtleistung", freieStundenMaGesamt, benoetigteStundenFuerNochZuVerplanen, ueberkapazitaet).AppendLine();
                else
                    Erleuterung.AppendFormat("{0} Freie Kapazität - {1} Noch benötigt = Keine Stunden frei für Nichtleistung ({2})", freieStundenMaGesamt, benoetigteStundenFuerNochZuVerplanen, ueberkapazitaet).AppendLine();


                Ergebnis = ueberkapazitaet;
            }
        }
    }
}
