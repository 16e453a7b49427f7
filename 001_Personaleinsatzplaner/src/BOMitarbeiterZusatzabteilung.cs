/*
 * Assigns an employee a percentage share of work in a department other than the home department on
 * BOMitarbeiter. The static helpers read the lists loaded in Program.Stamm.
 * getMitarbeiterAbteilungAnteil derives one department's fraction, and the home department
 * receives whatever the extra assignments leave. getMitarbeiterAbteilungenMitAnteil collects all
 * fractions and requires them to total one, and getMitarbeiterFilialenMitAnteil sums those
 * fractions per Filiale. getOverview fills in unsaved rows for home departments, and validation
 * rejects the home department, inactive employees and duplicate pairs.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Tools;
using Tools.Database;

namespace Personaleinsatzplaner
{
    [BeiProgrammstartLaden]
    [DefaultProperty(nameof(Mitarbeiter))]
    public class BOMitarbeiterZusatzabteilung : datenbankKlasse, IDatenfeldAbteilung, IDatenfeldMitarbeiter
    {
        public BOAbteilung Abteilung { get; set; }

        [Description("Wertebereich: [0...100].\n" +
                     "Muss größer als 0 sein, um bei Tagesplanung aufzuscheinen.")]
        [DisplayName("Anteil in %")]
        [Range(0, 100, ErrorMessage = "Muss zwischen 0% (inkl) und 100% (inkl) liegen")]
        public int AnteilProzent { get; set; }
        public override string GruppenName => "Mitarbeiter-Abteilungs-Springer";

        public BOMitarbeiter Mitarbeiter { get; set; }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.MitarbeiterZusatzabteilungen;
        }

        [Browsable(false)]
        public BOMitarbeiterZusatzabteilung Self => this;

        public override string TabellenName
        {
            get { return "tbl_stamm_mitarbeiter_abteilung"; }
        }

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string meldung = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            // Mitarbeiter must be set here; a null employee throws on this line.
            if (Abteilung == Mitarbeiter.Abteilung)
            {
                meldung += "Mitarbeiter kann nicht seine Stammabteilung als Zusatzabteilung haben\n";
            }
            if (Mitarbeiter.Aktiv == false)
            {
                meldung += "Nur einem aktiven Mitarbeiter kann eine Zusatzabteilung zugeordnet werden\n";
            }
            // Wenn GUI zur Zeit das letzte Wort hat:
            if (pChecksWithDbGetsAllowed)
            {
                // The match skips this record's own ID, so editing an existing row does not report
                // itself as its own duplicate.
                BOMitarbeiterZusatzabteilung doppelteZuordnung
                    = datenZentrum.MitarbeiterZusatzabteilungen.Values.FirstOrDefault(x => x.Abteilung == this.Abteilung
                                                                                           && x.Mitarbeiter == this.Mitarbeiter
                                                                                           && x.ID != ID);
                if (doppelteZuordnung != null)
                {
                    meldung += "Es gibt für diesen Mitarbeiter in dieser Abteilung schon einen Eintrag. " +
                        "Brechen Sie die Neuanlage ab und editieren Sie: " + doppelteZuordnung.ToStringUserReadable() + ".\n";
                }
            }
            return meldung;
        }

        /// <summary>
        /// Returns every assignment, filtered to rows whose department, its Filiale and employee
        /// are all active when nurAktive is set. For each active employee with no row for the home
        /// department, it then adds an unsaved row for that home department. That row's percent is
        /// 100 minus the employee's listed shares, so shares of 30 and 20 elsewhere give 50.
        /// </summary>
        public static List<BOMitarbeiterZusatzabteilung> getOverview(bool nurAktive)
        {
            List<BOMitarbeiterZusatzabteilung> ausgabe;
            if (nurAktive)
            {
                ausgabe = Program.Stamm.MitarbeiterZusatzabteilungen.Values
                    .Where(x => x.Abteilung.Filiale.Aktiv && x.Abteilung.Aktiv && x.Mitarbeiter.Aktiv)
                    .ToList();
            }
            else
            {
                ausgabe = Program.Stamm.MitarbeiterZusatzabteilungen.Values.ToList();
            }
            // Rows added here belong only to the employee being processed, so they do not change
            // the sums computed for later employees.
            foreach (BOMitarbeiter m in Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && !ausgabe.Exists(y => y.Abteilung == x.Abteilung && y.Mitarbeiter == x)))
            {
                ausgabe.Add(new BOMitarbeiterZusatzabteilung()
                {
                    Mitarbeiter = m,
                    Abteilung = m.Abteilung,
                    AnteilProzent = 100 - ausgabe.Where(x => x.Mitarbeiter == m).Sum(x => x.AnteilProzent),
                    DatenbankStatus = Tools.Database.BOStatus.notSaved
                });
            }
            return ausgabe;
        }

        public static List<BOMitarbeiterZusatzabteilung> getOverviewAktive()
        {
            return getOverview(true);
        }

        /// <summary>
        /// liefert den Anteil des Mitarbeiters in Abteilung.
        /// </summary>
        public static decimal getMitarbeiterAbteilungAnteil(BOMitarbeiter m, BOAbteilung a)
        {
            // Scans every assignment of m: a row for department a returns its share at once, and
            // other shares are summed. If a is the home department it gets one minus that sum, so
            // shares of 25% and 40% leave 0.35; any other department gets zero.
            decimal anteilSumme=default(decimal);
            foreach (BOMitarbeiterZusatzabteilung za in Program.Stamm.MitarbeiterZusatzabteilungen.Values)
            {
                if (za.Mitarbeiter != m) { continue; }
                if (za.Abteilung == a)
                {
                    // The integer percent becomes a fraction, so 40 yields 0.4.
                    return (Convert.ToDecimal(za.AnteilProzent) / 100);
                }
                else
                {
                    anteilSumme = anteilSumme + (Convert.ToDecimal(za.AnteilProzent) / 100);
                }
            }
            if (m.Abteilung == a)
            {
                return decimal.One-anteilSumme;
            }
            else
            {
                return decimal.Zero;
            }
        }

        /// <summary>
        /// liefert für den Mitarbeiter eine Abteilungsauflistung inkl Anteilen. Summe der Anteile muss immer 1 ergeben
        /// </summary>
        public static Dictionary<BOAbteilung, decimal> getMitarbeiterAbteilungenMitAnteil(BOMitarbeiter m)
        {
            Dictionary<BOAbteilung, decimal> ausgabe = new Dictionary<BOAbteilung, decimal>();
            // Dictionary.Add throws on a duplicate key, so an extra row naming the home department
            // again would throw in the loop below.
            ausgabe.Add(m.Abteilung, getMitarbeiterAbteilungAnteil(m, m.Abteilung));
            foreach (BOMitarbeiterZusatzabteilung za in Program.Stamm.MitarbeiterZusatzabteilungen.get(new FilterByEmployee<BOMitarbeiterZusatzabteilung>(m)).Values)
            {
                ausgabe.Add(za.Abteilung, getMitarbeiterAbteilungAnteil(m, za.Abteilung));
            }
            // The home share is one minus the other shares, so a negative home share still passes
            // this check: extra shares of 70% and 50% give -0.2 at home and a total of exactly
            // one.
            if (ausgabe.Values.Sum() != decimal.One)
            {
                throw new InvalidOperationException("summe sollte 1 ergeben");
            }
            return ausgabe;
        }

        public static Dictionary<BOFiliale,decimal> getMitarbeiterFilialenMitAnteil(BOMitarbeiter m)
        {
            Dictionary<BOFiliale, decimal> ausgabe = new Dictionary<BOFiliale, decimal>();
            Dictionary<BOAbteilung, decimal> abteilungenMitAnteil = BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungenMitAnteil(m);
            // Groups the department fractions by Filiale and sums each group: home 0.5 plus an
            // extra 0.2 in the same Filiale, and 0.3 in another, give 0.7 and 0.3.
            foreach (var filiale in abteilungenMitAnteil.GroupBy(x => x.Key.Filiale))
            {
                ausgabe.Add(filiale.Key,filiale.Sum(x=>x.Value));
            }
            return ausgabe;
        }

        public static IEnumerable<BOAbteilung> getMitarbeiterAbteilungen(BOMitarbeiter m)
        {
            // Home department first, then every extra department of m, regardless of percent or
            // active state.
            return new List<BOAbteilung>() { m.Abteilung }.Concat(Program.Stamm.MitarbeiterZusatzabteilungen.Values.Where(x => x.Mitarbeiter == m).Select(x => x.Abteilung)).ToList();
        }

        public override string ToString()
        {
            return $"{Mitarbeiter} -> {Abteilung}";
        }

        public override string ToStringUserReadable()
        {
            return $"{Mitarbeiter} arbeitet zu {AnteilProzent}% in {Abteilung}";
        }

        /// <summary>
        /// Liefert alle Mitarbeiter die für abteilung gereiht sind zurück.
        /// </summary>
        /// <param name="SpringerAnteilProzentGroesserGleich">untergrenze ab in die Springer gehören</param>
        internal static IEnumerable<BOMitarbeiter> getAbteilungsMitarbeiterInklSpringer(BOAbteilung abteilung, bool nurAktiveMitarbeiter, int SpringerAnteilProzentGroesserGleich)
        {
            // Lists employees whose home is the department, optionally only active ones, and then
            // those assigned to it with at least the given percent. Distinct removes repeats; with
            // a threshold of 1, a 0% assignment is left out.
            return
                Program.Stamm.Mitarbeiter.Values.Where(x => x.Abteilung == abteilung && (x.Aktiv || !nurAktiveMitarbeiter))
                .Concat(Program.Stamm.MitarbeiterZusatzabteilungen.Values.Where(x => x.Abteilung == abteilung && x.AnteilProzent >= SpringerAnteilProzentGroesserGleich && (x.Mitarbeiter.Aktiv || !nurAktiveMitarbeiter))
                .Select(x => x.Mitarbeiter))
            .Distinct().ToList();
        }
    }
}
