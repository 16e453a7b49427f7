/*
 * Builds a table that turns vacation entitlements kept in hours into proposed values in days. It
 * makes one MitarbeiterRow per selected employee, for the remaining-vacation correction, and one
 * ArbeitsvereinbarungRow for each of that employee's Normalstunden entries. Each row converts its
 * hours once, in its constructor through Init. When its own entry has no working time, it falls
 * back to the nearest earlier, then the nearest later, entry that has one. Each row collects
 * warnings in Achtung. UrlaubTageNeu can be overwritten per row, and groups that contain any
 * warning are sorted to the top.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UmstellungUrlaubsanspruchInTagenStattStunden
    {
        public static List<Row> GetUmrechnungstabelle(bool aufrundenSonstAwayFromCero, int dezimalstellen, BONormalstunden.BevorzugteBasisFuerUmrechnungStundenInTage umrechnungStundenInTageBasisPraeferenz)
        {
            // Runs once before any row is built; MitarbeiterRow.Init later queries Uebertrag again
            // per employee.
            Program.Stamm.Uebertrag.SelectE(true, true);

            var ret = new List<Row>();
            // An employee is included if active, if it has a nonzero remaining correction, or if
            // any of its Normalstunden entries has annual vacation hours. The sort here is
            // overridden by the final sort and only matters for ties there, since LINQ ordering is
            // stable.
            foreach (var m in Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv || x.PlusMinusUrlaubKorrektur != 0 || x.GetNormalStunden(Program.Stamm).Any(y => y.UrlaubJaehrlichStunden != 0)).OrderByDescending(x => x.Aktiv).ThenByDescending(x => x.PlusMinusKorrDatum).ThenBy(x => x.ParentFiliale).ThenBy(x => x.Bezeichnung))
            {
                ret.Add(new MitarbeiterRow(m, aufrundenSonstAwayFromCero, dezimalstellen, umrechnungStundenInTageBasisPraeferenz));
                // Every entry of the employee is added, newest start first, including entries
                // without vacation hours.
                foreach (var nsl in Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == m).OrderByDescending(x => x.DatumStart))
                {
                    ret.Add(new ArbeitsvereinbarungRow(nsl, aufrundenSonstAwayFromCero, dezimalstellen, umrechnungStundenInTageBasisPraeferenz));
                }
            }

            // Regroups by employee: groups with at least one warning come first, then active
            // employees, latest correction date, branch and name. Inside a group the employee row
            // comes first, then agreement rows by Datum descending.
            return ret.GroupBy(x => x.Mitarbeiter).OrderByDescending(x => x.Any(y => !String.IsNullOrEmpty(y.Achtung))).ThenByDescending(x => x.Key.Aktiv).ThenByDescending(x => x.Key.PlusMinusKorrDatum).ThenBy(x => x.Key.ParentFiliale).ThenBy(x => x.Key.Bezeichnung).SelectMany(x => x.OrderByDescending(y => y is MitarbeiterRow).ThenByDescending(y => y.Datum)).ToList();
        }

        /// <summary>
        /// Shared grid columns for both row kinds; Browsable(false) hides a property from the grid
        /// and DisplayName sets the caption. Subclasses must set Normalstundeneintrag before Init,
        /// because nearly every property here dereferences it.
        /// </summary>
        public abstract class Row
        {
            public Row(BOMitarbeiter mitarbeiter, bool aufrundenSonstAwayFromCero, int dezimalstellen, BONormalstunden.BevorzugteBasisFuerUmrechnungStundenInTage umrechnungStundenInTageBasisPraeferenz)
            {
                this.Mitarbeiter = mitarbeiter;
                this.RundungDezimalstellen = dezimalstellen;
                this.UmrechnungStundenInTageBasisPraeferenz = umrechnungStundenInTageBasisPraeferenz;
                this.AufrundenSonstAwayFromZero = aufrundenSonstAwayFromCero;
            }

            [Browsable(false)]
            public BONormalstunden.BevorzugteBasisFuerUmrechnungStundenInTage UmrechnungStundenInTageBasisPraeferenz { get; }

            [Browsable(false)]
            public int RundungDezimalstellen { get; set; }

            [Browsable(false)]
            public bool AufrundenSonstAwayFromZero { get; set; }

            /// <summary>
            /// Today's date, taken again on each read.
            /// </summary>
            [Browsable(false)]
            public DateTime Stichtag => DateTime.Now.Date;

            public abstract string Name { get; }

            [Browsable(false)]
            public BOMitarbeiter Mitarbeiter { get; internal set; }

            /// <summary>
            /// Null when the row's own entry has working time; otherwise the same employee's
            /// closest entry starting earlier that has working time, or null if none.
            /// </summary>
            [Browsable(false)]
            public BONormalstunden NormalstundeneintragErsatzDavor => this.Normalstundeneintrag.HatNormalstundenBzwArbeitszeitHinterlegt ? null : Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == Mitarbeiter && x.DatumStart < Normalstundeneintrag.DatumStart && x.HatNormalstundenBzwArbeitszeitHinterlegt).OrderByDescending(x => x.DatumStart).FirstOrDefault();
            /// <summary>
            /// Mirror of the earlier fallback: the closest later entry with working time.
            /// </summary>
            [Browsable(false)]
            public BONormalstunden NormalstundeneintragErsatzDanach => this.Normalstundeneintrag.HatNormalstundenBzwArbeitszeitHinterlegt ? null : Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == Mitarbeiter && x.DatumStart > Normalstundeneintrag.DatumStart && x.HatNormalstundenBzwArbeitszeitHinterlegt).OrderBy(x => x.DatumStart).FirstOrDefault();

            [Browsable(false)]
            public BONormalstunden Normalstundeneintrag { get; internal set; }

            /// <summary>
            /// Start and stop as two-digit day, month and year joined by a dash, or "-" when no
            /// entry is set.
            /// </summary>
            public string Arbeitsvereinbarung => Normalstundeneintrag == null ? "-" : $"{Normalstundeneintrag.DatumStart:dd.MM.yy}-{Normalstundeneintrag.DatumStop:dd.MM.yy}";

            [DisplayName("Std/ Woche")]
            public decimal Wochenstunden => Normalstundeneintrag.WochenStundenKontrollzahl;

            [DisplayName("Tage/ Woche")]
            public decimal TageProWoche => Normalstundeneintrag.ArbeitsTageProWoche;


            /// <summary>
            /// A missing average counts as 0 and is rounded to two digits.
            /// </summary>
            [DisplayName("Std/ Tag")]
            public decimal StundenProArbeitstag => Normalstundeneintrag.DurchschnittStundenJeArbeitstag.GetValueOrDefault().RoundTo2Digits();

            public abstract DateTime Datum { get; }

            [DisplayName("Url. Std (alt)")]
            public abstract decimal UrlaubStunden { get; }

            [DisplayName("Url. Tage (Vorschlag)")]
            public decimal UrlaubTageVorschlag => this.UrlaubTage;

            [DisplayName("Url. Tage Neu")]
            public decimal UrlaubTageNeu
            {
                // Until a value is set, this rounds the proposal again with the row's own digits
                // and mode. Example: UrlaubTage 24.37 with 0 digits gives 25 in ceiling mode and
                // 24 in away-from-zero mode.
                get => urlaubTageNeu.HasValue ? urlaubTageNeu.Value : this.RundeUrlaubstage(UrlaubTageVorschlag);
                set => urlaubTageNeu = value;
            }
            /// <summary>
            /// Null means no value has been entered, so the derived value is shown.
            /// </summary>
            decimal? urlaubTageNeu;

            [Browsable(false)]
            public abstract decimal UrlaubTage { get; set; }

            /// <summary>
            /// Converts the new days to weeks with two digits, trying the own entry, then the
            /// earlier and then the later fallback, each only if its weekly hours are nonzero.
            /// Gives 0 when the days are 0 or no basis exists.
            /// </summary>
            [DisplayName("Url. Wochen")]
            public decimal UrlaubWochen => UrlaubTageNeu == 0 ? 0
                                        : Normalstundeneintrag.HatNormalstundenBzwArbeitszeitHinterlegt ? Normalstundeneintrag.ConvertArbeitsTageToWochen(UrlaubTageNeu, 2)
                                        : (NormalstundeneintragErsatzDavor?.WochenStundenKontrollzahl ?? 0M) != 0 ? NormalstundeneintragErsatzDavor.ConvertArbeitsTageToWochen(UrlaubTageNeu, 2)
                                        : (NormalstundeneintragErsatzDanach?.WochenStundenKontrollzahl ?? 0M) != 0 ? NormalstundeneintragErsatzDanach.ConvertArbeitsTageToWochen(UrlaubTageNeu, 2)
                                        : 0M;

            public abstract string Achtung { get; protected set; }

            /// <summary>
            /// Null gives 0. In ceiling mode the value is scaled by 10^digits, ceiled and scaled
            /// back: 12.341 with 2 digits gives 1234.1, then 1235, then 12.35. Negative values move
            /// toward zero: -12.341 gives -12.34. The other mode rounds midpoints away from zero,
            /// so 12.345 gives 12.35.
            /// </summary>
            internal static decimal RundeUrlaubstage(bool aufrundenSonstAwayFromCero, decimal? tageUngerundet, int digits)
            {
                if (!tageUngerundet.HasValue)
                    return 0;

                if (aufrundenSonstAwayFromCero)
                {
                    int multiplikator = (int)Math.Pow(10, digits);
                    return Math.Ceiling(tageUngerundet.Value * multiplikator) / multiplikator;
                }
                else
                    return Math.Round(tageUngerundet.Value, digits, MidpointRounding.AwayFromZero);
            }
            /// <summary>
            /// Uses the row's digits; Init instead calls the static form with a fixed 2 digits.
            /// </summary>
            internal decimal RundeUrlaubstage(decimal? tageUngerundet) => RundeUrlaubstage(this.AufrundenSonstAwayFromZero, tageUngerundet, this.RundungDezimalstellen);
        }

        /// <summary>
        /// Shows the employee's remaining vacation hours (PlusMinusUrlaubKorrektur) as of
        /// PlusMinusKorrDatum.
        /// </summary>
        public class MitarbeiterRow : Row
        {
            /// <summary>
            /// Filled on first read, so the shown old hours stay fixed even if the employee's value
            /// changes later.
            /// </summary>
            private decimal? urlaubStundenVorUmstellung;

            public MitarbeiterRow(BOMitarbeiter mitarbeiter, bool aufrundenSonstAwayFromCero, int dezimalstellen, BONormalstunden.BevorzugteBasisFuerUmrechnungStundenInTage umrechnungStundenInTageBasisPraeferenz) : base(mitarbeiter, aufrundenSonstAwayFromCero, dezimalstellen, umrechnungStundenInTageBasisPraeferenz)
            {
                // The entry valid on the correction date; it must be set before Init, which reads
                // it directly and through the fallback properties.
                Normalstundeneintrag = mitarbeiter.GetNormalStundenEintragFuerTag(mitarbeiter.PlusMinusKorrDatum);
                Init();
            }

            void Init()
            {
                // A zero remainder skips conversion entirely, leaving UrlaubTage at 0 and adding
                // no conversion warning.
                if (Mitarbeiter.PlusMinusUrlaubKorrektur != 0)
                {
                    if (Normalstundeneintrag.HatNormalstundenBzwArbeitszeitHinterlegt)
                    {
                        // Hours become days through the entry with the chosen basis, rounded to 2
                        // digits in the row's mode, not to RundungDezimalstellen.
                        this.UrlaubTage = RundeUrlaubstage(AufrundenSonstAwayFromZero, Normalstundeneintrag.ConvertStundenToArbeitsTage(Mitarbeiter.PlusMinusUrlaubKorrektur, UmrechnungStundenInTageBasisPraeferenz), 2);
                    }
                    else if (this.NormalstundeneintragErsatzDavor != null)
                    {
                        this.UrlaubTage = RundeUrlaubstage(AufrundenSonstAwayFromZero, NormalstundeneintragErsatzDavor.ConvertStundenToArbeitsTage(Mitarbeiter.PlusMinusUrlaubKorrektur, UmrechnungStundenInTageBasisPraeferenz), 2);
                        // Appending to a null string yields just the message; each message ends in
                        // a line break so several can pile up.
                        Achtung += $"Da keine Wochenstundenverteilung für Stichtag vorliegt, erfolgt Umrechnung anhand vorangegangener Arbeitsvereinbarung '{NormalstundeneintragErsatzDavor}'\n";
                    }
                    else if (this.NormalstundeneintragErsatzDanach != null)
                    {
                        this.UrlaubTage = RundeUrlaubstage(AufrundenSonstAwayFromZero, NormalstundeneintragErsatzDanach.ConvertStundenToArbeitsTage(Mitarbeiter.PlusMinusUrlaubKorrektur, UmrechnungStundenInTageBasisPraeferenz), 2);
                        Achtung += $"Da keine Wochenstundenverteilung für Stichtag vorliegt, erfolgt Umrechnung anhand nachfolgender Arbeitsvereinbarung '{NormalstundeneintragErsatzDanach}'\n";
                    }
                    else
                    {
                        Achtung += $"Da keine Wochenstundenverteilung für Stichtag vorliegt, kann keine Umrechnung erfolgen\n";
                    }

                    // An inactive employee that still has a remainder is flagged, whichever
                    // conversion branch ran.
                    if (!Mitarbeiter.Aktiv)
                        Achtung += "Achtung, Resturlaub obwohl deaktiviert\n";
                }

                if (Mitarbeiter.Aktiv)
                {
                    // Only active employees are checked: if the latest transfer by date recorded a
                    // different remainder than the current one, a warning is added.
                    var letzterUebertrag = Program.Stamm.Uebertrag.SelectE(Mitarbeiter, true, false).OrderBy(x => x.Datum).LastOrDefault();
                    if (letzterUebertrag != null)
                    {
                        if (letzterUebertrag.PlusMinusUrlaubKorrektur != Mitarbeiter.PlusMinusUrlaubKorrektur)
                            Achtung += $"Beim letzten Stundenübertrag ({letzterUebertrag.Datum:dd.MM.yyyy} {letzterUebertrag.Uhrzeit.ToTimeStringRoundedHHmm()}) war Resturlaubsanspruch noch {letzterUebertrag.PlusMinusUrlaubKorrektur} Stunden - es wurde scheinbar manuell etwas korrigiert.\n";
                    }
                }
            }

            public override DateTime Datum => Mitarbeiter.PlusMinusKorrDatum;

            public override decimal UrlaubStunden
            {
                get
                {
                    if (urlaubStundenVorUmstellung == null)
                        urlaubStundenVorUmstellung = Mitarbeiter.PlusMinusUrlaubKorrektur;

                    return urlaubStundenVorUmstellung.Value;
                }
            }

            /// <summary>
            /// Set by Init; stays 0 when no conversion happened.
            /// </summary>
            public override decimal UrlaubTage { get; set; }

            public override string Achtung { get; protected set; }

            public override string Name => Mitarbeiter.Bezeichnung;
        }

        /// <summary>
        /// Shows one Normalstunden entry's annual vacation hours (UrlaubJaehrlichStunden) as of its
        /// start date.
        /// </summary>
        public class ArbeitsvereinbarungRow : Row
        {
            private decimal? urlaubStundenVorUmstellung;

            public ArbeitsvereinbarungRow(BONormalstunden nsl, bool aufrundenSonstAwayFromCero, int dezimalstellen, BONormalstunden.BevorzugteBasisFuerUmrechnungStundenInTage umrechnungStundenInTageBasisPraeferenz) : base(nsl.Mitarbeiter, aufrundenSonstAwayFromCero, dezimalstellen, umrechnungStundenInTageBasisPraeferenz)
            {
                Normalstundeneintrag = nsl;
                Init();
            }

            void Init()
            {
                if (Normalstundeneintrag.UrlaubJaehrlichStunden != 0)
                {
                    if (Normalstundeneintrag.HatNormalstundenBzwArbeitszeitHinterlegt)
                    {
                        // With its own working time the entry's precomputed unrounded days are
                        // used, so the basis preference is not passed on this path.
                        this.UrlaubTage = RundeUrlaubstage(AufrundenSonstAwayFromZero, Normalstundeneintrag.UrlaubJaehrlichStundenInTagenUngerundet, 2);
                    }
                    else if (this.NormalstundeneintragErsatzDavor != null)
                    {
                        this.UrlaubTage = RundeUrlaubstage(AufrundenSonstAwayFromZero, NormalstundeneintragErsatzDavor.ConvertStundenToArbeitsTage(Normalstundeneintrag.UrlaubJaehrlichStunden, UmrechnungStundenInTageBasisPraeferenz), 2);
                        Achtung += $"Da keine Wochenstundenverteilung für Stichtag vorliegt, erfolgt Umrechnung anhand vorangegangener Arbeitsvereinbarung '{NormalstundeneintragErsatzDavor}'\n";
                    }
                    else if (this.NormalstundeneintragErsatzDanach != null)
                    {
                        this.UrlaubTage = RundeUrlaubstage(AufrundenSonstAwayFromZero, NormalstundeneintragErsatzDanach.ConvertStundenToArbeitsTage(Normalstundeneintrag.UrlaubJaehrlichStunden, UmrechnungStundenInTageBasisPraeferenz), 2);
                        Achtung += $"Da keine Wochenstundenverteilung für Stichtag vorliegt, erfolgt Umrechnung anhand nachfolgender Arbeitsvereinbarung '{NormalstundeneintragErsatzDanach}'\n";
                    }
                    else
                    {
                        Achtung += $"Da keine Wochenstundenverteilung für Stichtag vorliegt, kann keine Umrechnung erfolgen\n";
                    }
                }

                // Plausibility checks run only for entries whose stop date is today or later.
                // UrlaubWochen reads UrlaubTage, so these checks must come after the conversion
                // above.
                if (Normalstundeneintrag.DatumStop >= Stichtag)
                {
                    if (Mitarbeiter.Region.IsAT && UrlaubWochen != 5 && UrlaubWochen != 6)
                        Achtung += "Seltsame Wochenanzahl (normal 5 oder 6 in Österreich)\n";

                    // Tests the 2-digit UrlaubTage, not UrlaubTageNeu: 24.5 warns, 25 does not.
                    if (UrlaubTage % 1 != 0)
                        Achtung += "Seltsame Tagesanzahl (keine ganze gerade Zahl)\n";
                }
            }

            public override DateTime Datum => Normalstundeneintrag.DatumStart;

            public override decimal UrlaubStunden
            {
                get
                {
                    if (urlaubStundenVorUmstellung == null)
                        urlaubStundenVorUmstellung = Normalstundeneintrag.UrlaubJaehrlichStunden;

                    return urlaubStundenVorUmstellung.Value;
                }
            }

            public override decimal UrlaubTage { get; set; }

            public override string Achtung { get; protected set; }

            /// <summary>
            /// The prefix indents agreement rows beneath their employee row in the grid.
            /// </summary>
            public override string Name => "  AV: " + Mitarbeiter.Bezeichnung;

        }
    }
}
