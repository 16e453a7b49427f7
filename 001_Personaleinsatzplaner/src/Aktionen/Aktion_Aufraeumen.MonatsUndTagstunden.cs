/*
 * Builds lists of Inplausibilitaet entries that flag hour-limit breaches: yearly and monthly
 * maxima over whole years, monthly maxima after each employee's PlusMinusKorrDatum, and daily
 * hours that exceed a limit or fall into surcharged time. Each method loads or receives shift
 * records (BOEinteilungMitarbeiterStunde), and in some cases day/week records
 * (BOEinteilungMitarbeiterTag). It groups them by employee and by year, month or day, computes
 * hours and adds one entry per breach. Every entry carries an Autokorrektur delegate that opens
 * the plan or timesheet form on the affected employee and period. The methods keep no state
 * between calls and read data through Program.Stamm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using Tools.Time;
using static System.Windows.Forms.LinkLabel;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// jahre must hold at least one value, because Min and Max throw on an empty array. Each
        /// listed year is checked separately, and the result is an empty list when nothing is
        /// exceeded.
        /// </summary>
        public static List<Inplausibilitaet> GetMonatsJahresStundenUnerlaubt(List<BOMitarbeiter> mL, int[] jahre)
        {
            // The window runs from January 1 of the earliest year to December 31 of the latest
            // one. For example, {2022, 2024} also spans 2023, but the loop below only evaluates
            // the years that are listed.
            DateTime startAusw = new DateTime(jahre.Min(), 1, 1);
            DateTime stopAusw = new DateTime(jahre.Max(), 12, 31);

            List<Inplausibilitaet> list = new List<Inplausibilitaet>();

            //alle überprüfen die die max Stunde pro Monat oder Jahr haben oder bei denen variable Stunden und tw maxstunden im AB bestehen
            IEnumerable<BOMitarbeiter> mlGefiltert = mL.Where(x => x.Beschaeftigungstyp.MaxStundenProJahr > 0 || x.Beschaeftigungstyp.MaxStundenProMonat > 0 || BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(x, startAusw, stopAusw).Any(z => z.VariabelBisMaxMonatStunden > 0));

            // mlGefiltert is a deferred Where query, so its filter, including the
            // GetNormalstundenEintraegeFuerZeitraum call, runs again every time it is enumerated
            // here, in the Contains checks and in the per-year loop.
            IEnumerable<BOEinteilungMitarbeiterStunde> stundenAlle = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(mlGefiltert, true, true);
            IEnumerable<BOEinteilungMitarbeiterTag> tagWocheAlle = Program.Stamm.EinteilungMitarbeiterTag.SelectE(mlGefiltert, true, true);

            // Keeps only records whose Mitarbeiter is among the filtered employees, compared with
            // the default equality of BOMitarbeiter.
            IEnumerable<BOEinteilungMitarbeiterStunde> stundenFiltered = stundenAlle.Where(x => mlGefiltert.Contains(x.Mitarbeiter));
            IEnumerable<BOEinteilungMitarbeiterTag> tagWocheFiltered = tagWocheAlle.Where(x => mlGefiltert.Contains(x.Mitarbeiter));

            // The records are split by calendar year so that each pass of the year loop sees only
            // its own records.
            ILookup<int, BOEinteilungMitarbeiterStunde> stundenYear = stundenFiltered.ToLookup(x => x.Datum.Year);
            ILookup<int, BOEinteilungMitarbeiterTag> tagWocheYear = tagWocheFiltered.ToLookup(x => x.Datum.Year);

            foreach (int jahr in jahre)
            {
                // Indexing an ILookup with a missing key returns an empty sequence, so a year
                // without records yields empty inputs rather than an exception.
                IEnumerable<BOEinteilungMitarbeiterStunde> stundenOneYear = stundenYear[jahr];
                IEnumerable<BOEinteilungMitarbeiterTag> tagWocheOneYear = tagWocheYear[jahr];

                // A second lookup, keyed by employee within the year. An employee with no records
                // gets empty sequences passed to the check below.
                ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> mitarbeiterZuStundenJahr =
                stundenOneYear.ToLookup(x => x.Mitarbeiter);

                ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> mitarbeiterZuTagWocheJahr =
                tagWocheOneYear.ToLookup(x => x.Mitarbeiter);

                //maximale Stunden pro Jahr und Monat prüfen
                foreach (BOMitarbeiter m in mlGefiltert)
                {
                    // For one employee and one year, the check object supplies the yearly
                    // overshoot, the monthly overshoots keyed by month number and the MaxLautAV
                    // monthly overshoots, together with their error texts.
                    GeringfuegigStundengrenzenCheckAlleMonate stundengrenzenCheck =
                         new GeringfuegigStundengrenzenCheckAlleMonate(
                             m,
                             jahr,
                             mitarbeiterZuStundenJahr[m],
                             mitarbeiterZuTagWocheJahr[m]);

                    // Only a positive overshoot produces an entry, and that entry is dated
                    // December 31 of the year being checked.
                    if (stundengrenzenCheck.StundenImJahrUeberschreitung > 0) //Stunden im Jahr überschritten
                    {
                        list.Add(new Inplausibilitaet()
                        {
                            Abteilung = m.Abteilung,
                            Mitarbeiter = m,
                            Gruppe = "Unerlaubte Monats-/Jahresstunden",
                            Wert = stundengrenzenCheck.StundenImJahrUeberschreitung,
                            Kritisch = true,
                            Detail = stundengrenzenCheck.StundenImJahrUeberschreitungError,
                            Tipp = "Abgabenrechtliche Maximalgrenzen einhalten!",
                            Datum = new DateTime(jahr, 12, 31),
                            Autokorrektur = () =>
                            {
                                // The foreach variables m and jahr are fresh in each iteration, so
                                // every delegate keeps its own employee and year when it is
                                // invoked later.
                                Einsatzplanung.OpenFormAndNavigateToStundenblatt(m, new DateTime(jahr, 01, 01), new DateTime(jahr, 12, 31));
                            }
                        });
                    }

                    // Each key is a month number used to build the date, and each value is the
                    // overshoot for that month. Such a breach is marked critical and dated on the
                    // last day of the month.
                    foreach (var vkp in stundengrenzenCheck.StundenImMonatUeberschreitung)
                    {
                        //Stunden im Monat überschritten
                        list.Add(new Inplausibilitaet()
                        {
                            Abteilung = m.Abteilung,
                            Mitarbeiter = m,
                            Gruppe = "Unerlaubte Monats-/Jahresstunden",
                            Wert = vkp.Value,
                            Kritisch = true,
                            Detail = stundengrenzenCheck.StundenImMonatUeberschreitungError(vkp.Key),
                            Tipp = "Abgabenrechtliche Maximalgrenzen einhalten!",
                            Datum = new DateTime(jahr, vkp.Key, 1).GetMonth().StopOfMonth,
                            Autokorrektur = () =>
                            {
                                // Opens the timesheet for the first through the last day of the
                                // month that was exceeded.
                                Einsatzplanung.OpenFormAndNavigateToStundenblatt(m, new DateTime(jahr, vkp.Key, 1).GetMonth().StartOfMonth, new DateTime(jahr, vkp.Key, 1).GetMonth().StopOfMonth);
                            }
                        });
                    }

                    // Same shape as the monthly check above, but these overshoots are marked
                    // non-critical and get their own tip text.
                    foreach (var vkp in stundengrenzenCheck.StundenImMonatMaxLautAVUeberschreitung)
                    {
                        //Stunden im Monat überschritten
                        list.Add(new Inplausibilitaet()
                        {
                            Abteilung = m.Abteilung,
                            Mitarbeiter = m,
                            Gruppe = "Unerlaubte Monats-/Jahresstunden",
                            Wert = vkp.Value,
                            Kritisch = false,
                            Detail = stundengrenzenCheck.StundenImMonatMaxLautAVUeberschreitungError(vkp.Key),
                            Tipp = "Achtung, die Grenze für maximal ausbezahlte Stunden pro Monat wurde überschritten!",
                            Datum = new DateTime(jahr, vkp.Key, 1).GetMonth().StopOfMonth,
                            Autokorrektur = () =>
                            {
                                // Navigates to the same month range as the critical monthly entry.
                                Einsatzplanung.OpenFormAndNavigateToStundenblatt(m, new DateTime(jahr, vkp.Key, 1).GetMonth().StartOfMonth, new DateTime(jahr, vkp.Key, 1).GetMonth().StopOfMonth);
                            }
                        });
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Checks monthly maxima only for hours after each employee's PlusMinusKorrDatum, up to the
        /// supported maximum date. mL must not be empty, because Min with a selector throws on an
        /// empty list.
        /// </summary>
        public static List<Inplausibilitaet> GetMonatsStundenUnerlaubtImNichtAbgeschlossenenBereich(List<BOMitarbeiter> mL)
        {
            // The query starts one day after the earliest PlusMinusKorrDatum of all employees. For
            // example, cutoffs of March 31 and June 30 load from April 1 for everyone; the
            // per-employee cutoff is applied later.
            DateTime ersterlaubterEinteilungsTag = mL.Min(x => x.PlusMinusKorrDatum).AddDays(1);
            // Using the supported maximum as the end date makes the query include every future
            // record.
            DateTime letzterlaubterEinteilungsTag = statischeVariablen.SUPPORTED_DATETIME_MAX;

            List<Inplausibilitaet> list = new List<Inplausibilitaet>();
            // Only employees with a positive monthly maximum are loaded. The loop below repeats
            // the same condition, so it removes nothing more.
            IEnumerable<BOMitarbeiter> mlGefiltert = mL.Where(x => x.Beschaeftigungstyp.MaxStundenProMonat > 0);

            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> mitarbeiterZuStunden =
                Program.Stamm.EinteilungMitarbeiterStunde.SelectE(
                    ersterlaubterEinteilungsTag,
                    letzterlaubterEinteilungsTag,
                    mlGefiltert, true, true)
                .ToLookup(x => x.Mitarbeiter);

            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> mitarbeiterZuTagWoche =
                Program.Stamm.EinteilungMitarbeiterTag.SelectE(
                    ersterlaubterEinteilungsTag,
                    letzterlaubterEinteilungsTag,
                    mlGefiltert, true, true)
                .ToLookup(x => x.Mitarbeiter);

            //alle überprüfen die die max Stunde pro Monat haben
            foreach (BOMitarbeiter m in mlGefiltert
                .Where(x => x.Beschaeftigungstyp.MaxStundenProMonat > 0))
            {
                // The strict comparison excludes records dated on the cutoff day itself.
                // x.Mitarbeiter equals m here because the lookup is keyed by it.
                List<BOEinteilungMitarbeiterStunde> stunden = mitarbeiterZuStunden[m].Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).ToList();
                List<BOEinteilungMitarbeiterTag> tagWoche = mitarbeiterZuTagWoche[m].Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).ToList();

                // Months are gathered from both record kinds, so a month that has only day/week
                // records is still checked. Duplicate days and months are removed, and the list is
                // sorted ascending.
                List<Month> monateMitStunden = stunden.Select(x => x.Datum).Concat(tagWoche.Select(x => x.Datum)).Distinct().Select(x => x.GetMonth()).Distinct().OrderBy(x => x).ToList();
                //maximale Stunden pro Monat prüfen
                foreach (Month monat in monateMitStunden)
                {
                    // Monthly hours include the surcharge from the day/week records. For example,
                    // 48 hours against a maximum of 40 gives an overshoot of 8.
                    decimal stundenImMonat = GeringfuegigStundengrenzenCheck.GetStundenImMonatInklZuschlagTagWoche(stunden, tagWoche, monat);
                    decimal ueberschreitung = stundenImMonat - m.Beschaeftigungstyp.MaxStundenProMonat;

                    // Here a breach is non-critical, unlike the yearly-range check, which marks
                    // monthly overshoots as critical.
                    if (ueberschreitung > 0) //Stunden im Monat überschritten
                    {
                        list.Add(new Inplausibilitaet()
                        {
                            Abteilung = m.Abteilung,
                            Mitarbeiter = m,
                            Gruppe = "Unerlaubte Monats-/Jahresstunden",
                            Wert = ueberschreitung,
                            Kritisch = false,
                            Detail = GeringfuegigStundengrenzenCheck.GetStundenImMonatUeberschreitungError(monat.MonthOfYear, monat.Year, stundenImMonat, m, ueberschreitung),
                            Tipp = "Achtung, die Grenze für maximal Stunden pro Monat wurde überschritten!",
                            Datum = monat.StopOfMonth,
                            Autokorrektur = () =>
                            {
                                // monat is a fresh foreach variable, so each delegate opens its
                                // own month.
                                Einsatzplanung.OpenFormAndNavigateToStundenblatt(m, monat.StartOfMonth, monat.StopOfMonth);
                            }
                        });
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Only records whose status counts as Leistungszeit are considered. They are grouped by
        /// employee and then by date in ascending order, so entries come out per employee in day
        /// order.
        /// </summary>
        public static List<Inplausibilitaet> GetTagstundenZuschlagspflichtig(List<BOEinteilungMitarbeiterStunde> eL)
        {
            List<Inplausibilitaet> list = new List<Inplausibilitaet>();
            foreach (var grp in eL.Where(x => x.Status.Leistungszeit).ToList().GroupBy(x => x.Mitarbeiter))
            {
                foreach (var tag in grp.GroupBy(x => x.Datum).OrderBy(x => x.Key))
                {
                    // Total hours for the day, across all of the day's entries and departments.
                    decimal stundenDesTages = tag.Sum(x => x.StundenDauer);

                    // A threshold of zero or less turns the surcharge check off for that
                    // employment type.
                    if (grp.Key.Beschaeftigungstyp.TagzuschlagAbStunden > 0)
                    {
                        decimal stundenMitZuschlag = stundenDesTages - grp.Key.Beschaeftigungstyp.TagzuschlagAbStunden;
                        // Reset for each day, because the TakeWhile predicate below adds each
                        // entry's duration to this variable as it runs.
                        decimal sumLetzteEinteilungenDauer = 0;
                        // Walks the day's entries from the latest start time backwards and keeps
                        // them while the total before them stays below the surcharged hours.
                        // Example: 10 h worked, threshold 8, so stundenMitZuschlag = 2; entries of
                        // 1 h and 1.5 h from the end follow totals 0 and 1, so both entries are
                        // checked.
                        bool verwendeteUeberstundenartenVorhanden = tag
                            .OrderByDescending(x => x.Startzeit)
                            .TakeWhile(x =>
                            {
                                // The total before the current entry decides whether it is kept,
                                // so the entry that crosses the surcharged amount is still
                                // included. Any stops at its first match, so the total stops
                                // growing there.
                                var bisherDauer = sumLetzteEinteilungenDauer;
                                sumLetzteEinteilungenDauer += x.StundenDauer;
                                return bisherDauer < stundenMitZuschlag;
                            })
                            .Any(x => x.UeberstundenTyp.FaktorAbTagWochenGrenze > x.UeberstundenTyp.Faktor);

                        // When stundenMitZuschlag is zero or negative, the TakeWhile already
                        // yields nothing, so no entry is added.
                        if (stundenMitZuschlag > 0 && verwendeteUeberstundenartenVorhanden)
                        {
                            // The department is taken from the day's latest-starting entry.
                            // GroupBy groups are never empty, so LastOrDefault returns an entry
                            // here.
                            list.Add(new Inplausibilitaet()
                            {
                                Abteilung = tag.OrderBy(x => x.Startzeit).LastOrDefault().Abteilung,
                                Mitarbeiter = grp.Key,
                                Gruppe = "Zuschlagspflichtige Tagstunden",
                                Wert = stundenMitZuschlag,
                                Kritisch = false,
                                Detail = $"{stundenMitZuschlag} zuschlagspflichtige Stunden ({stundenDesTages}/{grp.Key.Beschaeftigungstyp.TagzuschlagAbStunden})",
                                Tipp = "Zuschlagszeiten vermeiden",
                                Datum = tag.Key,
                                Autokorrektur = () =>
                                {
                                    // Opens the plan for that day in the department of the
                                    // latest-starting entry.
                                    Einsatzplanung.OpenFormAndNavigateToPlan(tag.Key, tag.OrderBy(x => x.Startzeit).LastOrDefault().Abteilung);
                                }
                            });
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Delegates the per-day limit check to the employment type. A null result means the day is
        /// within the limits.
        /// </summary>
        public static List<Inplausibilitaet> GetTagstundenUnerlaubt(List<BOEinteilungMitarbeiterStunde> eL)
        {
            List<Inplausibilitaet> list = new List<Inplausibilitaet>();
            //Tagstunden überschritten
            foreach (var grp in eL.Where(x => x.Status.Leistungszeit).ToList().GroupBy(x => x.Mitarbeiter))
            {
                foreach (var tag in grp.GroupBy(x => x.Datum).OrderBy(x => x.Key))
                {
                    // The day's records are passed as a group, and the returned pairs map an
                    // overshoot value to its description.
                    IDictionary<decimal, string> ueberschrTagstunden = grp.Key.Beschaeftigungstyp.MaxStundenProTagUeberschritten(tag, true);

                    // A non-null result is expected to hold at least one pair, because First
                    // throws on an empty dictionary. Only the first pair is reported.
                    if (ueberschrTagstunden != null)
                    {
                        list.Add(new Inplausibilitaet()
                        {
                            Abteilung = tag.OrderBy(x => x.Startzeit).LastOrDefault().Abteilung,
                            Mitarbeiter = grp.Key,
                            Gruppe = "Unerlaubte Tagstunden",
                            Wert = ueberschrTagstunden.First().Key,
                            Kritisch = true,
                            Detail = ueberschrTagstunden.First().Value,
                            Tipp = "Rechtliche Maximalgrenzen einhalten. (Darf in manchen Fällen überschritten werden, Stichwort Reisezeiten)",
                            Datum = tag.Key,
                            Autokorrektur = () =>
                            {
                                // Like the surcharge check, it navigates to the day in the
                                // department of the latest-starting entry.
                                Einsatzplanung.OpenFormAndNavigateToPlan(tag.Key, tag.OrderBy(x => x.Startzeit).LastOrDefault().Abteilung);
                            }
                        });
                    }
                }
            }

            return list;
        }
    }
}
