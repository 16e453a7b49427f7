/*
 * Runs plausibility checks over planning data and returns each finding as an Inplausibilitaet with
 * a group name, a critical flag, a numeric value and an Autokorrektur callback that opens a form
 * at the affected range. GetSuperLangeWochenenden loads super-weekend day entries once and hands
 * each employee's two periods to a helper that counts Sundays and checks block lengths.
 * GetSaldenHoch turns time and vacation balances into weeks, while the two weekly-hours checks
 * group hour entries by employee and week and compare the sums with limits of the employment type.
 * FilterMitarbeiterBeiBerechtigung narrows a parameter's employee list to those the current user
 * may edit. All of them read shared state from Program.Stamm, Program.ConfigServer or
 * Program.BenutzerAktuell.
 */
using Personaleinsatzplaner.Berechnungen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tools.Time;
using Personaleinsatzplaner.Parameter;
using System.Runtime.Remoting.Activation;
using System.Transactions;
using System.Security;
using Microsoft.VisualBasic.Devices;
using System.Deployment.Application;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Returns an empty list when no employee has a positive SuperLangeWochenendeStartMonat, so
        /// the database query below runs only when needed.
        /// </summary>
        static IEnumerable<Inplausibilitaet> GetSuperLangeWochenenden(List<BOMitarbeiter> list)
        {
            var ausgabe = new List<Inplausibilitaet>();
            
            // A start month of 0 or less means the employee takes no part in super long weekends.
            var mitarbeiterRelevant = list.Where(x => x.SuperLangeWochenendeStartMonat > 0).ToList();
            if (mitarbeiterRelevant.Count() > 0 )
            {
                // The query window spans three calendar years: if the current year is Y, it runs
                // from 1 January of Y-1 to 31 December of Y+1, so both periods checked below
                // should fall inside it.
                var von = new DateTime(DateTime.Now.Year - 1, 1, 1);
                var bis = von.AddYears(3).AddDays(-1);
                var stati = new List<BOEinteilungStatus>() { Program.ConfigServer.StatusSuperWochenende };                
                // Only day entries with the super-weekend status are loaded, then grouped by
                // employee; indexing the lookup with an employee who has no entries yields an
                // empty sequence rather than failing.
                var aLMaUndStatusGefiltert = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterTag>(von, bis, mitarbeiterRelevant, stati), true, false).Values.ToLookup(x => x.Mitarbeiter);

                //Für jeden Mitarbeiter Super-Wochenendtage prüfen
                foreach (var m in mitarbeiterRelevant)
                {
                    // Only the first two periods returned here are checked, so GetZeitraeume must
                    // return at least two, or the index below throws.
                    var zeitraeume = Berechnungen.SuperLangeWochenende.GetZeitraeume(m);
                    // Each period needs at least five super-weekend Sundays before no count
                    // warning is raised.
                    var min = 5;                    

                    GetSuperLangeWochenendenAddWarningIfNeeded(ausgabe, aLMaUndStatusGefiltert[m], m, zeitraeume[0].Startdatum, zeitraeume[0].Stopdatum, min);
                    GetSuperLangeWochenendenAddWarningIfNeeded(ausgabe, aLMaUndStatusGefiltert[m], m, zeitraeume[1].Startdatum, zeitraeume[1].Stopdatum, min);
                }
            }

            return ausgabe;
        }

        /// <summary>
        /// Adds up to two kinds of critical warnings for one period: too few super-weekend Sundays,
        /// and super blocks around each such Sunday that are shorter than three super days.
        /// </summary>
        private static void GetSuperLangeWochenendenAddWarningIfNeeded(List<Inplausibilitaet> ausgabe, IEnumerable<BOEinteilungMitarbeiterTag> aLMaUndStatusGefiltert, BOMitarbeiter m, DateTime von, DateTime bis, int minimum)
        {
            // A super weekend is counted by its Sunday, so one entry per Sunday inside the period
            // stands for one weekend.
            var superAmSonntag = aLMaUndStatusGefiltert.Where(x => x.Datum.IsBetweenII(von, bis) && x.Datum.DayOfWeek == DayOfWeek.Sunday).ToList();
            var vorhandene = superAmSonntag.Count;
            var durchgehendBeschaeftigt = m.isNslAktivImZeitraumDurchgehend(von, bis);
            // Employees who were active for only part of the period still get the warning, with a
            // note that it may be acceptable. Example: minimum 5, three Sundays found, so Wert is
            // 2.
            if ((durchgehendBeschaeftigt || m.isNslAktivImZeitraumIrgendwann(von, bis)) && minimum > vorhandene)
            {
                // The warning is dated at the period's end and its Autokorrektur opens the
                // day-planning form for the whole period.
                ausgabe.Add(new Inplausibilitaet()
                {
                    Abteilung = m.Abteilung,
                    Datum = bis,
                    Detail = $"{minimum - vorhandene} super lange Wochenenden fehlen im Zeitraum {von:dd.MM.yy} bis {bis:dd.MM.yy}. {(!durchgehendBeschaeftigt ? "Vielleicht ok, da Mitarbeiter im Zeitraum nicht durchgehend beschäftigt ist." : string.Empty)}",
                    Gruppe = "Super lange Wochenenden",
                    Kritisch = true,
                    Mitarbeiter = m,
                    Tipp = "Planen Sie in der Monatsplanung bis zum Ende des nächsten Durchrechnungszeitraumes alle super langen Wochenenden voraus",
                    Wert = minimum - vorhandene,
                    Autokorrektur = () => { Forms.Tageseinteilungen.OpenFormAndNavigateTo(von, bis, m); }
                });
            }

            // This set holds super days from the whole three-year query window, not just this
            // period, so blocks that reach past the period end still count.
            var superTage = aLMaUndStatusGefiltert.Select(x => x.Datum).ToHashSet();
            // Holidays come from the employee's region and can join super days into one block.
            var feierTage = BOFeiertag.getFeiertage(m.Region, Program.Stamm);            

            foreach (var superAmSonnta in superAmSonntag)
            {
                // For each super Sunday, the days from the Wednesday before to the Wednesday after
                // are split into runs: neighbouring days stay together only while both are super
                // days or holidays, so every ordinary day breaks a run.
                var bt = Tools.Time.Day.getDatesBetweenDates(superAmSonnta.Datum.AddDays(-4), superAmSonnta.Datum.AddDays(3)).Select(x => new { Datum = x, Feiertag = feierTage.Contains(x), SuperStatus = superTage.Contains(x) }).GroupAdjacentBy((x, z) => (x.SuperStatus || x.Feiertag) && (z.SuperStatus || z.Feiertag));
                
                // Three super days match the shortest allowed form: Saturday, Sunday and either
                // Friday or Monday. Example: Friday holiday, Saturday and Sunday super gives a run
                // with two super days, so Wert is 1.
                var minSuperTage = 3;
                // Every group with at least one but fewer than three super days produces a warning.
                // Groups made of ordinary days in the window are skipped, since those have zero
                // super days. Holidays lengthen a block but do not count toward the minimum.
                foreach (var z in bt.Select(x => new { Supertage = x.Count(z => z.SuperStatus), Basis = x }).Where(x => x.Supertage > 0 && x.Supertage < minSuperTage).ToList())
                {
                    // The warning is dated at the Sunday, and Autokorrektur opens the day-planning
                    // form over the short run's first to last day.
                    ausgabe.Add(new Inplausibilitaet()
                    {
                        Abteilung = superAmSonnta.Mitarbeiter.Abteilung,
                        Datum = superAmSonnta.Datum,
                        Detail = $"Zwischen {z.Basis.First().Datum:d} und {z.Basis.Last().Datum:d} sind nur {z.Supertage} statt {minSuperTage} Superwochenendtage",
                        Gruppe = "Super lange Wochenenden",
                        Kritisch = true,
                        Mitarbeiter = superAmSonnta.Mitarbeiter,
                        Tipp = "Minimum Dauer: Samstag + Sonntag + Freitag oder Montag. Darf von Feiertagen unterbrochen werden. Feiertage verlängern superlanges Wochenende.",
                        Wert = minSuperTage - z.Supertage,
                        Autokorrektur = () => { Forms.Tageseinteilungen.OpenFormAndNavigateTo(z.Basis.First().Datum, z.Basis.Last().Datum, superAmSonnta.Mitarbeiter); }
                    });
                }
            }


        }

        /// <summary>
        /// Changes param.Mitarbeiter in place; users with the month-transfer right keep the full
        /// list and see no message.
        /// </summary>
        private static void FilterMitarbeiterBeiBerechtigung(ParameterDatenbankFehlerSuchen param)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen))
            {
                // The allowed set is built from the rights below and may contain duplicates; an
                // empty set removes every employee.
                var erlaubteMitarbeiter = new List<BOMitarbeiter>();
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungEigenAendern))
                {
                    erlaubteMitarbeiter.Add(Program.BenutzerAktuell.Mitarbeiter);
                }
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungEigeneMitarbeiterAendern))
                {
                    // Subordinates are added only with the own-employees right, and the
                    // branch-wide right is checked only inside that branch, so it has no effect
                    // without it.
                    erlaubteMitarbeiter.AddRange(BOMitarbeiter.GetUnterstellte(Program.BenutzerAktuell.Mitarbeiter, Program.Stamm.Mitarbeiter.Values.ToList()));
                    if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungAlleMitarbeiterAendern))
                    {
                        // Branch-wide means every employee whose ParentFiliale matches the current
                        // user's own employee record.
                        erlaubteMitarbeiter.AddRange(Program.Stamm.Mitarbeiter.Values.Where(x => x.ParentFiliale == Program.BenutzerAktuell.Mitarbeiter.ParentFiliale));
                    }
                }

                // Only the removed employees are counted for the message; the list itself is
                // narrowed by the intersection below.
                var filteredMitarbeiter = param.Mitarbeiter.Except(erlaubteMitarbeiter).ToList();
                if (filteredMitarbeiter.Count() > 0)
                {
                    MessageBox.Show($"Es wurden {filteredMitarbeiter.Count()} Mitarbeiter übersprungen für die Ihnen Berechtigungen fehlen.", "Mitarbeiter übersprungen");
                }
                // Intersect keeps the order of param.Mitarbeiter and drops duplicates.
                param.Mitarbeiter = param.Mitarbeiter.Intersect(erlaubteMitarbeiter.Distinct()).ToList();
            }
        }
        
        /// <summary>
        /// Warns for each active employee whose time balance plus vacation overhang, in weeks,
        /// reaches warnenAbWochenInkl. The two lookups are handed unchanged to the balance
        /// calculation, so callers can reuse data they already loaded.
        /// </summary>
        public static List<Inplausibilitaet> GetSaldenHoch(List<BOMitarbeiter> pMitarbeiter, DateTime pStichtag, int warnenAbWochenInkl, /* Cache parameter */ ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLMitarbeiterCacheZeitraumUngefiltert, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aLMitarbeiterCacheZeitraumUngefiltert)
        {
            var result = new List<Inplausibilitaet>();
            
            // Employees whose balance correction date lies after the key date are left out.
            var mitarbeiterMitTatigkeit = pMitarbeiter.Where(x => x.Aktiv && x.PlusMinusKorrDatum <= pStichtag).ToList();
                        
            // Only one calculator is created, chosen by whether vacation is kept in hours or days;
            // the same config switch picks it again in the loop, so the other one is never read.
            UrlaubsStundenRechner urlaubsRechnerMitarbeiterAktuelleUeberhangStundenStandGenommen = null;
            UrlaubsTageRechner urlaubsRechnerMitarbeiterAktuelleUeberhangTageStandGenommen = null;            
            if (Program.ConfigServer.UrlaubInStunden)
            {
                urlaubsRechnerMitarbeiterAktuelleUeberhangStundenStandGenommen = new UrlaubsStundenRechner(Program.Stamm, pStichtag, mitarbeiterMitTatigkeit);
            }
            else
            {
                urlaubsRechnerMitarbeiterAktuelleUeberhangTageStandGenommen = new UrlaubsTageRechner(Program.Stamm, pStichtag, mitarbeiterMitTatigkeit);
            }

            foreach (var m in mitarbeiterMitTatigkeit)
            {
                var ns = m.GetNormalStundenEintragFuerTag(pStichtag);
                // Employees without normal hours or working time on the key date are skipped,
                // since hours cannot be turned into working days for them.
                if (ns.HatNormalstundenBzwArbeitszeitHinterlegt)
                {
                    var plusMinusStunden = m.GetPlusMinusStundenSimple(pStichtag, eLMitarbeiterCacheZeitraumUngefiltert, aLMitarbeiterCacheZeitraumUngefiltert);
                    // The hour balance is turned into working days with that day's normal-hours
                    // entry, so the result depends on the employee's hours per day.
                    var plusMinusStundenInTage = ns.ConvertStundenToArbeitsTage(plusMinusStunden).Value;

                    decimal uInTage;
                    if (Program.ConfigServer.UrlaubInStunden)
                    {                                             
                        // Vacation kept in hours is converted to days with the same entry, so both
                        // parts share one unit.
                        var uInStunden = urlaubsRechnerMitarbeiterAktuelleUeberhangStundenStandGenommen[m, pStichtag].NeuerStandUeberhang;
                        uInTage = ns.ConvertStundenToArbeitsTage(uInStunden).Value;
                    }
                    else
                    {                        
                        uInTage = urlaubsRechnerMitarbeiterAktuelleUeberhangTageStandGenommen[m, pStichtag].NeuerStandUeberhang;
                    }


                    // Example: 20 days of time balance plus 5 days of vacation overhang at 5
                    // working days per week gives 5 weeks.
                    var inWochen = (plusMinusStundenInTage + uInTage) / ns.ArbeitsTageProWoche;

                    // The threshold is inclusive, and Wert is the week count rounded to two
                    // digits.
                    if (inWochen >= warnenAbWochenInkl)
                    {
                        result.Add(new Inplausibilitaet()
                        {
                            Mitarbeiter = m,
                            Abteilung = m.Abteilung,
                            Gruppe = "Hohe Salden",
                            Tipp = "Zeitausgleich und Urlaub für diese Mitarbeiter vorausplanen. Wenn Abbau nicht möglich Stundenausmaß (zumindest temporär) erhöhen. Wenn Stundenerhöhung auch nicht möglich ist, neuen Mitarbeiter suchen.",
                            Wert = inWochen.RoundTo2Digits(),
                            Detail = $"~ {inWochen:0.#} Wochen Zeitsaldo. {plusMinusStundenInTage:0} Arbeitstage Überhang und {uInTage:0} Tage Urlaubsüberhang",
                            Kritisch = false,
                            Datum = pStichtag,
                            Autokorrektur = () => { Forms.Einsatzplanung.OpenFormAndNavigateToStundenblatt(m, pStichtag, pStichtag.AddMonths(3)); }
                        });
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Reports each employee week whose working-time hours go past the employment type's
        /// surcharge threshold, but only when a late entry in that week carries an overtime type
        /// with a higher factor past the limit.
        /// </summary>
        public static List<Inplausibilitaet> GetWochenstundenZuschlagspflichtig(List<BOEinteilungMitarbeiterStunde> eL)
        {
            var result = new List<Inplausibilitaet>();
            //auf Leistungszeiten filtern, dann nach Mitarbeiter gruppieren, weiters nach Woche gruppieren
            foreach (var ma in eL.Where(x => x.Status.Leistungszeit).ToList().GroupBy(x => x.Mitarbeiter))
            {
                // Weeks are keyed by GetWeek and handled in ascending order, so warnings for one
                // employee come out in week order.
                foreach (var woche in ma.GroupBy(x => x.Datum.GetWeek()).OrderBy(x => x.Key))
                {                    
                    // Despite its name, this variable holds the week's total hours, not a maximum.
                    var maxStundenWoche = woche.Sum(x => x.StundenDauer);
                    
                    //prüfen wenn WochenzuschlagAbStunden angegeben ist, ob diese überschritten wurde
                    if (ma.Key.Beschaeftigungstyp.WochenzuschlagAbStunden > 0)
                    {
                        // Example: threshold 40 and 44 hours give 4; a week at or under the
                        // threshold gives zero or less.
                        var stundenMitZuschlag = maxStundenWoche - ma.Key.Beschaeftigungstyp.WochenzuschlagAbStunden;

                        var sumLetzteEinteilungenDauer = 0m;
                        // Walks the week backwards from the latest entry and keeps entries while
                        // the running total before them stays below the surcharged hours. The entry
                        // that reaches the total is still taken. Example: limit 40, 44 hours worked,
                        // so 4 hours carry a surcharge. With latest entries of 3 h and 2 h, both
                        // entries are checked. Only an entry whose overtime type raises its factor
                        // past the day or week limit counts as a surcharge.
                        var hatStundenMitZuschlag = woche.OrderByDescending(x => x.Datum).ThenByDescending(x => x.Startzeit).TakeWhile(x => {
                            var bisherDauer = sumLetzteEinteilungenDauer;
                            sumLetzteEinteilungenDauer += x.StundenDauer;
                            return bisherDauer < stundenMitZuschlag;
                        }).Any(x => x.UeberstundenTyp.FaktorAbTagWochenGrenze > x.UeberstundenTyp.Faktor);

                        // With zero or fewer hours over the threshold the walk above keeps no
                        // entry, so hatStundenMitZuschlag is already false; both tests are needed
                        // only as a guard.
                        if (stundenMitZuschlag > 0 & hatStundenMitZuschlag)
                        {                            
                            result.Add(new Inplausibilitaet()
                            {
                                Abteilung = ma.Key.Abteilung,
                                Mitarbeiter = ma.Key,
                                Gruppe = "Zuschlagspflichtige Wochenstunden",
                                Wert = stundenMitZuschlag,
                                Kritisch = false,
                                Detail = $"{stundenMitZuschlag} zuschlagspflichtige Stunden zwischen {woche.Key.StartOfWeek:ddd dd.MM.yy} und {woche.Key.StopOfWeek:ddd dd.MM.yy} ({maxStundenWoche}/{ma.Key.Beschaeftigungstyp.WochenzuschlagAbStunden})",
                                Tipp = "Zuschlagszeiten vermeiden",
                                Datum = woche.OrderBy(x => x.Datum).Last().Datum,
                                Autokorrektur = () => { Forms.Einsatzplanung.OpenFormAndNavigateToStundenblatt(ma.Key, woche.Key.StartOfWeek, woche.Key.StopOfWeek); }
                            });
                        }
                    }
                    
                }
            }
            return result;
        }        

        /// <summary>
        /// Reports each employee week whose working-time hours go past the employment type's
        /// maximum; unlike the surcharge check, each such week is critical.
        /// </summary>
        public static List<Inplausibilitaet> GetWochenstundenUnerlaubt(List<BOEinteilungMitarbeiterStunde> eL)
        {
            var result = new List<Inplausibilitaet>();
            //auf Leistungszeiten filtern, dann nach Mitarbeiter gruppieren, weiters nach Woche gruppieren
            foreach (var ma in eL.Where(x => x.Status.Leistungszeit).ToList().GroupBy(x => x.Mitarbeiter))
            {
                foreach (var woche in ma.GroupBy(x => x.Datum.GetWeek()).OrderBy(x => x.Key))
                {
                    var maxStundenWoche = woche.Sum(x => x.StundenDauer);
                    // A maximum of 0 or less means no weekly limit is set, so the week is not
                    // checked.
                    if (ma.Key.Beschaeftigungstyp.MaxStundenProWoche > 0)
                    {
                        //prüfen wenn MaxStundenProWoche angegeben ist, ob diese überschritten wurde                        
                        var stundenUeberMax = maxStundenWoche - ma.Key.Beschaeftigungstyp.MaxStundenProWoche;
                        // Example: maximum 48 and 50 hours in the week give Wert 2; exactly 48
                        // hours raise no warning.
                        if (stundenUeberMax > 0)
                        {
                            result.Add(new Inplausibilitaet()
                            {
                                Abteilung = ma.Key.Abteilung,
                                Mitarbeiter = ma.Key,
                                Gruppe = "Unerlaubte Wochenstunden",
                                Wert = stundenUeberMax,
                                Kritisch = true,
                                Detail = $"{stundenUeberMax} Stunden mehr als erlaubt zwischen {woche.Key.StartOfWeek:ddd dd.MM.yy} und {woche.Key.StopOfWeek:ddd dd.MM.yy} ({maxStundenWoche}/{ma.Key.Beschaeftigungstyp.MaxStundenProWoche}))",
                                Tipp = "Rechtliche Maximalgrenzen einhalten",
                                Datum = woche.OrderBy(x => x.Datum).Last().Datum,
                                Autokorrektur = () => { Forms.Einsatzplanung.OpenFormAndNavigateToStundenblatt(ma.Key, woche.Key.StartOfWeek, woche.Key.StopOfWeek); }
                            });
                        }
                    }

                }
            }
            return result;
        }        

    }
}
