/*
 * Models a stored opening-hours rule that says on which weekdays, within which day-of-year range,
 * within which validity period and for which holiday state its opening times apply, and resolves
 * which rule governs a given date. The nested OeffnungszeitGrouper classes build a lookup tree
 * from a list of rules: OGMain groups by validity period, OGGueltigVonBis by day-of-year range,
 * OGDatumStartStop by holiday flag and OGNurFeiertag by weekday. A date is resolved top-down
 * through that tree to a rule list, wrapped in OGTagProxy, and OGTag then loads and analyses the
 * matching BOOeffnungszeit entries. The grouping calls .Value on the stop dates, so it depends on
 * isEigenschaftenKomplett having enforced that each start/stop pair is set together or not at all.
 * Beispiel replays the same lookup for the coming year to show where an edited rule would first
 * apply.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Parameter;
using Tools;
using Tools.CollectionsT;
using Tools.Database;
using Tools.Lists;

namespace Personaleinsatzplaner
{  
    /// <summary>Öffnungzeitregeln definieren an welchen Wochentagen eine Filiale wann (start - stop) geöffnet ist</summary>
    [TypeConverter(typeof(DatenbankKlassenConverter<BOOeffnungszeitRegel>))]
    [Category("Wann")]
    [BeiProgrammstartLaden]
    public class BOOeffnungszeitRegel : datenbankKlasse_Stammdaten1, Interface.IDatenfeldBezeichnung, Interface.IStammdatenEintragPflicht
      , Interface.IMultipleWeekdays
    {
        [System.ComponentModel.Browsable(false)]
        public bool ShowDefault
        {
            get
            {
                // True when there is no end of validity or the end is today or later; with
                // GueltigBis set to yesterday the result is false.
                return GueltigBis.HasValue ? GueltigBis.HasValue && GueltigBis.Value >= DateTime.Now.Date : true;
            }
        }

        [Category("Eigenschaften"), Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)")]
        [System.ComponentModel.DataAnnotations.StringLength(50, ErrorMessage = "Max. 50 Zeichen.")]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// Shows and edits DatumStart as day and month only; the year is irrelevant because lookups
        /// go through IsDatumWithinIgnoreYear, and isEigenschaftenKomplett moves the stored year to
        /// 2024.
        /// </summary>
        [Category("Wann"), DisplayName("Tag-Start"), Description("Datum im Format: dd.MM.\nStandard: 01.01\nzB 24.12 oder 31.12")]
        public string DatumStartString
        {
            get
            {
                return Tools.Time.TimeOfYear.DatumToDayMonth(DatumStart);
            }
            set
            {
                // Text without a year is parsed through TimeOfYear into a nullable date, so
                // clearing the text can leave DatumStart without a value.
                DatumStart = Tools.Time.TimeOfYear.StringDatumOhneJahrToSchaltjahrDatum_Nullable(value);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public DateTime? DatumStart { get; set; }

        [Category("Wann"), DisplayName("Tag-Stop"), Description("Datum im Format: dd.MM.\nStandard:24.12\nzB 24.12 oder 31.12")]
        public string DatumStopString
        {
            get
            {
                return Tools.Time.TimeOfYear.DatumToDayMonth(DatumStop);
            }
            set
            {
                // Parsed the same way as DatumStartString; Tag-Start and Tag-Stop must both be set
                // or both be empty, as isEigenschaftenKomplett checks.
                DatumStop = Tools.Time.TimeOfYear.StringDatumOhneJahrToSchaltjahrDatum_Nullable(value);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public DateTime? DatumStop { get; set; }

        /// <summary>
        /// Gültig ab and Gültig bis form one validity period; OGMain groups rules by this pair and
        /// uses null as the key when GueltigAb is empty.
        /// </summary>
        [Category("Wann"), DisplayName("Gültig ab"), TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
        public DateTime? GueltigAb { get; set; }

        [Category("Wann"), DisplayName("Gültig bis"), TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
        public DateTime? GueltigBis { get; set; }

        [Category("Wann-Wochentag"), TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DisplayName("1 Montag")]
        public bool Montags { get; set; }

        [Category("Wann-Wochentag"), TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DisplayName("2 Dienstag")]
        public bool Dienstags { get; set; }

        [Category("Wann-Wochentag"), TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DisplayName("3 Mittwoch")]
        public bool Mittwochs { get; set; }

        [Category("Wann-Wochentag"), TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DisplayName("4 Donnerstag")]
        public bool Donnerstags { get; set; }

        [Category("Wann-Wochentag"), TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DisplayName("5 Freitag")]
        public bool Freitags { get; set; }

        [Category("Wann-Wochentag"), TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DisplayName("6 Samstag")]
        public bool Samstags { get; set; }

        [Category("Wann-Wochentag"), TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DisplayName("7 Sonntag")]
        public bool Sonntags { get; set; }

        /// <summary>
        /// Reads and writes the seven weekday flags as a DayOfWeek list through
        /// IMultipleWeekdaysHelper; OGNurFeiertag groups on this list and validation requires it to
        /// be non-empty.
        /// </summary>
        [Browsable(false)]
        public List<DayOfWeek> WochentagDows { get => Personaleinsatzplaner.BusinessModell.Interfaces.IMultipleWeekdaysHelper<BOOeffnungszeitRegel>.GetSelected(this); set => Personaleinsatzplaner.BusinessModell.Interfaces.IMultipleWeekdaysHelper<BOOeffnungszeitRegel>.SetSelected(this, value); }

        /// <summary>
        /// Three states: true for holidays, false for non-holidays, null when the holiday state
        /// does not matter; OGDatumStartStop groups rules by this value.
        /// </summary>
        [Category("Wann"), DisplayName("Feiertag"), TypeConverter(typeof(Tools.UITypeEditors.BooleanNullableConverterDE))]
        public bool? Feiertag { get; set; }

        [Category("Wo"), TypeConverter(typeof(DatenbankKlassenConverterNullable<BOOeffnungszeitRegelSammlung>))]
        public BOOeffnungszeitRegelSammlung Sammlung { get; set; }
        
        [Browsable(false)]
        public BOOeffnungszeitRegel Self
        {
            get { return this; }
        }
        public override string TabellenName
        {
            get { return "tbl_oeffnungszeiten_regel"; }
        }

        /// <summary>
        /// Returns the DatenZentrum collection that holds all rules of this type.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.OeffnungszeitRegeln;
        }

        public override string GruppenName
        {
            get { return "Öffnungszeit-Regel"; }
        }
        public BOOeffnungszeitRegel() { }

        #region event
        /// <summary>
        /// Bezeichnung values given to the default rules created in GUIErstelleStandardwerte.
        /// </summary>
        public static string StandardNameMoBisFreitagRegel = "Standard";
        public static string StandardNameSaRegel = "Samstag";
        public static string StandardNameWeihnachtenRegel = "Weihnachten";
        public static string StandardNameSilvesterRegel = "Silvester";

        #endregion

        #region GrouperTMPMitOZ
        public class OeffnungszeitGrouper
        {
        /// <summary>
        /// Holds the rules that matched one date; normally exactly one rule should match.
        /// </summary>
        public class OGTagProxy
        {
            public OGTagProxy(List<BOOeffnungszeitRegel> regeln, DatenZentrum dz)
            {
                Regeln = regeln;
                Datasource = dz;
            }
            public List<BOOeffnungszeitRegel> Regeln { get; }
            public DatenZentrum Datasource { get; }
            public OGTag SingleOrEmpty()
            {
                // Wraps the rule only when exactly one matched; with zero or several matches the
                // resulting OGTag has a null Regel.
                return new OGTag(Regeln.Count == 1 ? Regeln.First() : null, Datasource);
            }

            public string GetBeschreibung()
            {
                if (Regeln.Count > 0)
                {
                    // Lists the names of all matched rules and appends a warning when more than
                    // one matched, so overlapping rules become visible to the user.
                    return $"Öffnungszeiten: {string.Join(", ", Regeln.Select(x => x.Bezeichnung).ToArray())}" +
                    (Regeln.Count > 1 ? "! Achtung, hier sollte nur 1 Regel zutreffen !" : string.Empty);
                }
                else
                {
                    return "Öffnungszeiten: Keine Regel gefunden";
                }
            }
        }
        /// <summary>
        /// Describes one day's opening hours under a single rule; the derived values are computed
        /// on first access and cached, so later changes to the data source are not reflected.
        /// </summary>
        public class OGTag
        {
            public OGTag(BOOeffnungszeitRegel regel, DatenZentrum dz)
            {
                Regel = regel;
                Datasource = dz;
            }
            public BOOeffnungszeitRegel Regel { get; private set; }
            public DatenZentrum Datasource { get; }

            #region durchgehendGeoeffnet und zusammenhängende Zeitabschnitte
            private decimal? duration = null;
            public decimal Duration
            {
                get
                {
                    // Sums the durations of all opening times of the rule once and stores the
                    // result in the field.
                    return duration ?? (duration = Oeffnungszeiten.Sum(x => x.Duration)).Value;
                }
            }
            public StundeStartStop MittagspauseSingleOrEmpty
            {   
                get
                {
                    // A single break exists only with exactly two uninterrupted stretches; for
                    // 8–12 and 13–18 the result runs from 12 to 13, while one stretch or three or
                    // more yield null.
                    if (OeffnungszeitenZusammenhaengend.Count() == 2)
                    {
                        return new StundeStartStop(OeffnungszeitenZusammenhaengend.First().Last().Stopzeit, OeffnungszeitenZusammenhaengend.Skip(1).First().First().Startzeit);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            #endregion

            private BOOeffnungszeit[] oeffnungszeiten;
            public BOOeffnungszeit[] Oeffnungszeiten
            {
                get
                {
                    // Selects the data source's opening times that belong to Regel and sorts them
                    // by start time; the grouping below and the first/last lookups depend on this
                    // order.
                    return oeffnungszeiten ?? (oeffnungszeiten = Datasource.Oeffnungszeiten.Values.Where(x=>x.OeffnungszeitRegel == Regel).OrderBy(x => x.Startzeit).ToArray());
                }
            }
            private IEnumerable<IEnumerable<BOOeffnungszeit>> oeffnungszeitenZusammenhaengend = null;
            public IEnumerable<IEnumerable<BOOeffnungszeit>> OeffnungszeitenZusammenhaengend
            {
                get
                {
                    if (oeffnungszeitenZusammenhaengend == null)
                        oeffnungszeitenZusammenhaengend = Oeffnungszeiten.GroupAdjacentBy((x, y) => x.Stopzeit == y.Startzeit);

                    return oeffnungszeitenZusammenhaengend;
                }
            }
            public bool DurchgehendGeoeffnet
            {
                // Exactly one stretch means no break; a closed day has zero stretches and is
                // therefore not continuously open.
                get { return OeffnungszeitenZusammenhaengend.Count() == 1; }
            }
            public bool IrgendwannGeoeffnet
            {
                get { return Oeffnungszeiten.Length > 0; }
            }
            public bool GanzerTagGeschlossen
            {
                get { return Oeffnungszeiten.Length == 0; }
            }
            public decimal? StartMorgens
            {
                // Null when the rule has no opening times, i.e. the day is closed.
                get { return Oeffnungszeiten.FirstOrDefault()?.Startzeit; }
            }
            public decimal? StopAbends
            {
                get { return Oeffnungszeiten.LastOrDefault()?.Stopzeit; }
            }
            public decimal StartErsteMittagspauseOderMittag
            {
                get
                {
                    //ohne Pause?
                    if (OeffnungszeitenZusammenhaengend.Count() < 2)
                        return 12;

                    var erstezusammenhAbschnitt = OeffnungszeitenZusammenhaengend.First();

                    return erstezusammenhAbschnitt.Last().Stopzeit;
                }
            }

            public decimal StopErsteMittagspauseOderMittag
            {
                get
                {
                    //ohne Pause?
                    if (OeffnungszeitenZusammenhaengend.Count() < 2)
                        return 12;

                    var zweitezusammenhAbschnitt = OeffnungszeitenZusammenhaengend.Skip(1).First();

                    return zweitezusammenhAbschnitt.First().Startzeit;
                }
            }
            public bool IsOpenAfter(decimal Uhrzeit)
            {
                // True if any opening time ends after the given hour, even if that hour falls into
                // a break.
                return Oeffnungszeiten.Any(x => x.Stopzeit > Uhrzeit);
            }
            public bool IsOpenAt(decimal _uhrzeit)
            {
                // Checks each opening time with IsBetweenIE against its start and stop.
                return Oeffnungszeiten.Any(x => _uhrzeit.IsBetweenIE(x.Startzeit, x.Stopzeit));
            }
            public bool IsOpenBetweenAtLeastPartially(decimal _start, decimal _stop)
            {
                // Strict overlap test: for 12 to 13 against an opening time of 8–12, 12 < 12
                // fails, so ranges that only touch do not count.
                return Oeffnungszeiten.Any(x => _start < x.Stopzeit && _stop > x.Startzeit);
            }
            public bool IsOpenBetween(decimal _start, decimal _stop)
            {
                // The whole range must lie within one uninterrupted stretch; with 8–12 and 13–18,
                // asking for 11–14 is false, while for adjacent 8–12 and 12–14 asking for 9–13 is
                // true.
                return OeffnungszeitenZusammenhaengend.Any(x => x.First().Startzeit <= _start && x.Last().Stopzeit >= _stop);
            }
        }
        /// <summary>
        /// Entry point of the lookup tree for one set of rules and one region; the region is only
        /// needed for holiday checks.
        /// </summary>
        public class OGMain
        {
            /// <summary>
            /// Uses the branch's rule collection and region; the second constructor then collects
            /// all rules of that collection from the data source.
            /// </summary>
            public OGMain(BOFiliale f, DatenZentrum dz) : this(f.OeffnungszeitenRegelSet, f.Region, dz) { }
            public OGMain(BOOeffnungszeitRegelSammlung l, BORegion r, DatenZentrum dz) : this(dz.OeffnungszeitRegeln.Values.Where(x => x.Sammlung == l).ToList(), r, dz) { }
            public OGMain(List<BOOeffnungszeitRegel> l, BORegion r, DatenZentrum dz)
            {
                Regeln = l;
                Region = r;
                Datasource = dz;
                // Groups rules by validity period, with null for rules without GueltigAb;
                // GueltigBis.Value throws unless both dates are set together, which
                // isEigenschaftenKomplett enforces.
                GueltigVonBis = new NullableReverseSortedDictionary<VonBis, OGGueltigVonBis>(Regeln.GroupBy(x => x.GueltigAb.HasValue ? new VonBis() { Startdatum = x.GueltigAb.Value, Stopdatum = x.GueltigBis.Value } : null).Select(x => new KeyValuePair<VonBis, OGGueltigVonBis>(x.Key, new OGGueltigVonBis(x))));
            }
            public BORegion Region { get; private set; }
            public DatenZentrum Datasource { get; }
            public List<BOOeffnungszeitRegel> Regeln { get; private set; }

            /// <summary> null wenn nebensächlich - sonst bool </summary>
            private bool? feiertagePruefen = null;
            private HashSet<DateTime> feiertage = null;
            /// <summary>
            /// Returns null when no rule cares about holidays, so that lookups use the group whose
            /// Feiertag is null; otherwise says whether the date is one of the region's holidays.
            /// </summary>
            public bool? IsFeiertag(DateTime d, DatenZentrum dz)
            {

                // Holidays depend on the region, so an OGMain built without a region cannot answer
                // this.
                if (Region == null) throw new InvalidOperationException("Keine Region ausgewählt - Methode sollte nur für konkrete Filialen aufgerufen werden.");

                //Feiertagsrelevanz bestimmen
                if (feiertagePruefen == null)
                    feiertagePruefen = Regeln.Any(x => x.Feiertag != null);
                if (feiertagePruefen == false)
                    return null;

                if (feiertage == null)
                    feiertage = BOFeiertag.getFeiertage(Region, dz);

                return feiertage.Contains(d);
            }

            public NullableReverseSortedDictionary<VonBis, OGGueltigVonBis> GueltigVonBis;
            /// <summary>
            /// Walks the validity groups in the dictionary's order and returns the first whose key
            /// is null or whose period contains the date per IsBetweenII; null when none matches.
            /// </summary>
            public OGGueltigVonBis GetGueltig(DateTime _datum)
            {
                foreach (var entry in GueltigVonBis)
                {
                    if (entry.Key == null || _datum.IsBetweenII(entry.Key.Startdatum, entry.Key.Stopdatum))
                        return entry.Value;
                }
                return null;
            }

            /// <summary>
            /// Resolves a date through validity period, day-of-year range, holiday flag and
            /// weekday; if any step finds nothing, the result is an empty list instead of null.
            /// </summary>
            private List<BOOeffnungszeitRegel> Get(DateTime _datum)
            {
                var t1 = GetGueltig(_datum);
                var t2 = t1?.GetJahresZeit(_datum);
                var t = t2?.NurFeiertagGruppen[IsFeiertag(_datum, Datasource)];
                var tT = t?.WochentagDows[_datum.DayOfWeek];

                return tT ?? new List<BOOeffnungszeitRegel>();
            }

            /// <summary>
            /// Orders first by region ID and then by the rule IDs joined as sorted text, compared
            /// as strings, so "3,12" sorts before "3,5"; equal regions with the same rule set
            /// compare as 0.
            /// </summary>
            public int CompareTo(OGMain other)
            {
                if (Region != other.Region)
                    return Region.ID.CompareTo(other.Region.ID);

                string myR = string.Join(",", Regeln.OrderBy(x=>x.ID).Select(x => x.ID.ToString()).ToArray());
                string otR = string.Join(",", other.Regeln.OrderBy(x => x.ID).Select(x => x.ID.ToString()).ToArray());

                if (myR != otR)
                    return myR.CompareTo(otR);

                return 0;
            }
            public OGTagProxy this[DateTime _datum]
            {
                get
                {
                    return new OGTagProxy(Get(_datum), Datasource);
                }
            }
            public Dictionary<DayOfWeek,OGTagProxy> this[Tools.Time.Week _woche]
            {
                get
                {
                    // Builds one proxy per day of the given week, keyed by weekday.
                    return _woche.GetDaysOfWeek().ToDictionary(x => x.DayOfWeek,y=> new OGTagProxy(Get(y),Datasource));
                }
            }

            public OGTag[] this[DayOfWeek _wochentag]
            {
                get
                {
                    // Returns one OGTag per rule that includes the weekday, ignoring validity
                    // period, date range and holiday flag.
                    return Regeln
                        .Where(z => z.WochentagDows.Contains(_wochentag))
                        .Select(x => new OGTagProxy(new List<BOOeffnungszeitRegel>() { x }, Datasource).SingleOrEmpty()).ToArray();
                }
            }
        }
        public class OGGueltigVonBis
        {
            public OGGueltigVonBis(IEnumerable<BOOeffnungszeitRegel> l)
            {
                // Groups rules by day-of-year range with null for rules without DatumStart;
                // DatumStop.Value relies on the same both-or-neither rule as the validity period.
                DatumStartStop = new NullableReverseSortedDictionary<VonBis, OGDatumStartStop>(l.GroupBy(x => x.DatumStart.HasValue ? new VonBis() { Startdatum = x.DatumStart.Value, Stopdatum = x.DatumStop.Value } : null).Select(x => new KeyValuePair<VonBis, OGDatumStartStop>(x.Key, new OGDatumStartStop(x))));
            }
            public NullableReverseSortedDictionary<VonBis, OGDatumStartStop> DatumStartStop;

            /// <summary>
            /// Returns the first range, in the dictionary's order, that is null or contains the
            /// date regardless of year; null when none matches.
            /// </summary>
            public OGDatumStartStop GetJahresZeit(DateTime _datum)
            {
                foreach (var entry in DatumStartStop)
                {
                    if (entry.Key == null || Tools.Time.TimeOfYear.IsDatumWithinIgnoreYear( _datum,entry.Key.Startdatum, entry.Key.Stopdatum))
                        return entry.Value;
                }

                return null;
            }
        }
        public class OGDatumStartStop
        {
            public OGDatumStartStop(IEnumerable<BOOeffnungszeitRegel> l)
            {
                // Groups the rules of one date range by their Feiertag value, so up to three
                // groups exist: true, false and null.
                NurFeiertagGruppen = new NullableReverseSortedDictionary<bool?, OGNurFeiertag>(l.GroupBy(x => x.Feiertag).Select(x => new KeyValuePair<bool?, OGNurFeiertag>(x.Key, new OGNurFeiertag(x))));
            }
            public NullableReverseSortedDictionary<bool?, OGNurFeiertag> NurFeiertagGruppen;
        }
        public class OGNurFeiertag
        {
            public OGNurFeiertag(IEnumerable<BOOeffnungszeitRegel> l)
            {
                // Flattens each rule into one pair per selected weekday, so a Monday-to-Friday
                // rule ends up in five weekday lists.
                var l2 = l.SelectMany(x => x.WochentagDows.Select(y => new { Wochentag = y, Tagesprofil = x }));

                // Each weekday key maps to every rule selecting that day; more than one rule in a
                // list means the rules overlap on that day.
                WochentagDows = new NullableReverseSortedDictionary<DayOfWeek, List<BOOeffnungszeitRegel>>(l2.GroupBy(x => x.Wochentag).Select(x => new KeyValuePair<DayOfWeek, List<BOOeffnungszeitRegel>>(x.Key, x.Select(y => y.Tagesprofil).ToList())));
            }
            public NullableReverseSortedDictionary<DayOfWeek, List<BOOeffnungszeitRegel>> WochentagDows;
        }
        }
        #endregion

        public string ToDupFinderDataString()
        {
            // Joins every field that decides when the rule applies, leaving out Bezeichnung and
            // Sammlung, so two rules with equal strings apply on the same days.
            return $"{GueltigAb}-{GueltigBis};{DatumStartString}-{DatumStopString};{Feiertag};{Montags};{Dienstags};{Mittwochs};{Donnerstags};{Freitags};{Samstags};{Sonntags}";
        }
        public string Beispiel
        {
            get
            {
                // Takes all stored rules of the same collection and replaces the stored copy of
                // this rule, found by ID, with the current instance so unsaved edits take part.
                var liste = Program.Stamm.OeffnungszeitRegeln.Values.Where(x => x.Sammlung == Sammlung).ToList();

                var altSelf = liste.FirstOrDefault(x => x.ID == ID);
                if (altSelf != null)
                    liste.Remove(altSelf);
                liste.Add(this);

                // Only active branches that use this rule's collection are tried, each with its
                // own region for the holiday check.
                foreach (var f in Program.Stamm.Filialen.Values.Where(x => x.Aktiv && x.Aktiv && x.OeffnungszeitenRegelSet == Sammlung))
                {
                    var ofM = new OeffnungszeitGrouper.OGMain(liste, f.Region, Program.Stamm);

                    // Scans day by day from today for one year and stops at the first date that
                    // resolves to a list containing this rule.
                    for (var d = DateTime.Now.Date; d < DateTime.Now.AddYears(1); d = d.AddDays(1.0))
                    {
                        // Repeats OGMain's lookup step by step, but asks BOFeiertag for the
                        // holiday state directly instead of OGMain.IsFeiertag.
                        var ofT = ofM.GetGueltig(d)?.GetJahresZeit(d)?.NurFeiertagGruppen[BOFeiertag.IsFeiertag(d, f.Region)]?.WochentagDows[d.DayOfWeek];

                        if (ofT != null && ofT.Contains(this))
                        {
                            // Returns the branch and date and, if other rules matched the same
                            // day, names them as an overlap warning.
                            return $"{f} am {d:d}" + (ofT.Count > 1 ? $"! Achtung: Überschneidung mit {string.Join(", ", ofT.Where(x => x != this).Select(x => x.Bezeichnung).ToArray())}" : string.Empty);
                        }
                    }

                }

                // Empty when no branch of the collection reaches this rule within the year.
                return string.Empty;
            }
        }

        #region Neue Datenbanken
        /// <summary>
        /// Creates six default rules in the first rule collection: weekdays, Saturday, Sunday,
        /// 24.12 and 31.12 for Monday to Saturday, and a holiday rule for every weekday.
        /// </summary>
        public void GUIErstelleStandardwerte(Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, Parameter.SMTPMailZugangsdaten mailInfo)
        {
            datenZentrum.OeffnungszeitRegeln.AddRangeInklInDBNeuAnlegen(new List<BOOeffnungszeitRegel>()
            {
                new BOOeffnungszeitRegel()
                {
                    // All defaults except the holiday rule set Feiertag to false, so IsFeiertag
                    // must distinguish holidays and routes them to the rule with Feiertag true.
                    Sammlung = datenZentrum.OeffnungszeitRegelSammlungen.ErstesElement,
                    Bezeichnung = BOOeffnungszeitRegel.StandardNameMoBisFreitagRegel,
                    Montags = true,
                    Dienstags = true,
                    Mittwochs = true,
                    Donnerstags = true,
                    Freitags = true,
                    Feiertag = false,

                    DatumStart = null,
                    DatumStop = null,
                    GueltigAb = null,
                    GueltigBis = null,
                },
                new BOOeffnungszeitRegel()
                {
                    Sammlung = datenZentrum.OeffnungszeitRegelSammlungen.ErstesElement,
                    Bezeichnung = BOOeffnungszeitRegel.StandardNameSaRegel,
                    Samstags = true,
                    Feiertag = false,

                    DatumStart = null,
                    DatumStop = null,
                    GueltigAb = null,
                    GueltigBis = null,
                },
                new BOOeffnungszeitRegel()
                {
                    Sammlung = datenZentrum.OeffnungszeitRegelSammlungen.ErstesElement,
                    Bezeichnung = "Sonntag",
                    Sonntags = true,
                    Feiertag = false,

                    DatumStart = null,
                    DatumStop = null,
                    GueltigAb = null,
                    GueltigBis = null,
                },
                new BOOeffnungszeitRegel()
                {
                    Sammlung = datenZentrum.OeffnungszeitRegelSammlungen.ErstesElement,
                    Bezeichnung = BOOeffnungszeitRegel.StandardNameWeihnachtenRegel,
                    Montags = true,
                    Dienstags = true,
                    Mittwochs = true,
                    Donnerstags = true,
                    Freitags = true,
                    Samstags = true,
                    Feiertag = false,

                    DatumStartString = "24.12",
                    DatumStopString = "24.12",
                    GueltigAb = null,
                    GueltigBis = null,
                },
                new BOOeffnungszeitRegel()
                {
                    Sammlung = datenZentrum.OeffnungszeitRegelSammlungen.ErstesElement,
                    Bezeichnung = BOOeffnungszeitRegel.StandardNameSilvesterRegel,
                    Montags = true,
                    Dienstags = true,
                    Mittwochs = true,
                    Donnerstags = true,
                    Freitags = true,
                    Samstags = true,
                    Feiertag = false,

                    DatumStartString = "31.12",
                    DatumStopString = "31.12",
                    GueltigAb = null,
                    GueltigBis = null,
                },
                new BOOeffnungszeitRegel()
                {
                    Sammlung = datenZentrum.OeffnungszeitRegelSammlungen.ErstesElement,
                    Bezeichnung = "Feiertag",
                    Montags = true,
                    Dienstags = true,
                    Mittwochs = true,
                    Donnerstags = true,
                    Freitags = true,
                    Samstags = true,
                    Sonntags = true,
                    Feiertag = true,

                    DatumStart = null,
                    DatumStop = null,
                    GueltigAb = null,
                    GueltigBis = null,
                },
            });
        }
        #endregion

        #region GUI-Overrides
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                // Extends the inherited menu only for users allowed to change master data.
                var menu = base.GUIKontextmenueBeiAuswahl;

                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    // Clones the template opening time and ties it to this rule, so the merged
                    // "create new" entries produce opening times that belong to this rule.
                    BOOeffnungszeit bo = (BOOeffnungszeit)Program.Stamm.Oeffnungszeiten.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                    bo.OeffnungszeitRegel = this;

                    ToolStripManager.Merge(bo.GUIKontextmenueOhneAuswahl, menu);
                }

                return menu;
            }
        }
        #endregion
        #region Nicht offen

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string ret;

            // Validation first normalizes the values: the validity dates lose their time of day so
            // date-range checks compare whole days.
            if (GueltigAb != null)
                GueltigAb = GueltigAb.Value.Date;
            if (GueltigBis != null)
                GueltigBis = GueltigBis.Value.Date;

            // Day-of-year values are moved to 2024, a leap year, so 29 February stays
            // representable and start and stop compare by month and day alone.
            if (DatumStart != null && DatumStart.Value.Year != 2024)
                DatumStart = new DateTime(2024, DatumStart.Value.Month, DatumStart.Value.Day);
            if (DatumStop != null && DatumStop.Value.Year != 2024)
                DatumStop = new DateTime(2024, DatumStop.Value.Month, DatumStop.Value.Day);

            ret = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            if (DatumStart.HasValue != DatumStop.HasValue)
            {
                ret += "Wenn 'Tag-Start' oder 'Tag-Stop' ausgefüllt ist, muss auch das andere ausgefüllt werden.\n";
            }
            else
            {
                if (DatumStart.HasValue && DatumStop.HasValue)
                {
                    // Because both dates are in 2024, a range crossing the year end such as 24.12
                    // to 06.01 is rejected here.
                    if (DatumStart.Value > DatumStop.Value)
                        ret += "Startdatum darf nicht größer als Stopdatum sein\n";
                }
            }

            // GueltigAb and GueltigBis must be set together; the grouping in OGMain would
            // otherwise fail on GueltigBis.Value.
            if (GueltigAb.HasValue != GueltigBis.HasValue)
            {
                ret += "Wenn 'Gültig ab' oder 'Gültig bis' ausgefüllt ist, muss auch das andere ausgefüllt werden.\n";
            }
            else
            {
                if (GueltigAb.HasValue && GueltigBis.HasValue)
                {
                    if (GueltigAb.Value > GueltigBis.Value)
                        ret += "GültigAb darf nicht größer als GültigBis sein\n";
                }
            }

            // A rule without weekdays would never appear in any OGNurFeiertag weekday list.
            if (WochentagDows.Count == 0)
                ret += "Es muss zumindest ein Wochentag ausgewählt werden. \n";

            return ret;
        }

        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            // Defaults are only filled in for entries not yet saved.
            if (DatenbankStatus != BOStatus.notSaved) return;

            base.StandardWerteVorausfuellen(datenZentrum);

            // Presets the whole year as day range and the supported date limits as validity
            // period; isEigenschaftenKomplett later moves the day range to 2024.
            DatumStart = new DateTime(2001, 1, 1);
            DatumStop = new DateTime(2001, 12, 31);
            GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN;
            GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX;
        }
        #endregion

        #region wird von der Übergeordneten Struktur sowiein der UMsatzplanung verwendet
        public static class MigrationsHelper
        {
            /// <summary>
            /// A plain data holder that links region, branch, department, weekday, opening-time
            /// texts and a staffing profile in one row.
            /// </summary>
            public class AbtProfilGrouper
            {
                //Öffnungszeiten und zugehörige Abteilungsprofile  
                public Personaleinsatzplaner.BORegion Region { get; set; }
                public Personaleinsatzplaner.BOFiliale Filiale { get; set; }
                public bool? AbteilungMitUmsatz { get; set; }
                public Personaleinsatzplaner.BOAbteilungstyp Abteilungstyp { get; set; }
                public Personaleinsatzplaner.BOAbteilung Abteilung { get; set; }
                public DayOfWeek Wochentag { get; set; }
                public string AbteilungWochenOeffnungszeiten { get; set; }
                public string WochentagOeffnungszeiten { get; set; }
                public Personaleinsatzplaner.Besetzungsprofil Besetzungsprofil { get; set; }
            }
        }
        #endregion
        
        
    }
}
