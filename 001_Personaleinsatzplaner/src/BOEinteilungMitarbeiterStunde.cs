/*
 * Represents one hourly staff allocation as a database record: an employee in a department on a
 * date, from a decimal start hour to a stop hour, with a status. It derives hour values,
 * vacation-day use, costs and revenue from that record. The constructor works out the surcharge
 * type and the confirmed flag from master data. erzeugeEinteilungenNachUeberstundentyp splits a
 * span at surcharge boundaries into several records and merges neighbours that get the same type,
 * and GetTagesProfil turns lists of records into sums per time interval. The context-menu handlers
 * never change fields directly; they build ModifyAllocation actions from date, employee, times and
 * status and run them against Program.Stamm.
 */
using Cliver;
using Newtonsoft.Json;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Presentation;
using View = Personaleinsatzplaner.Presentation.View;
using Personaleinsatzplaner.Presentation.Helper;
using Personaleinsatzplaner.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Times are decimal hours of the day, so 8.5 means 08:30, as StartzeitDatum shows by adding
    /// them as hours to the date. CompareTo sorts by date, then start, then stop, then employee.
    /// </summary>
    [DefaultProperty("Startzeit")]
    [TypeDescriptionProvider(typeof(MyTypeDescriptionProvider))]
    public class BOEinteilungMitarbeiterStunde : datenbankKlasse, IComparable<BOEinteilungMitarbeiterStunde>, IDatenfeldDatum, IDatenfeldAbteilung, IDatenfeldMitarbeiter, IDatenfeldBestaetigt, IDatenfeldStatus, IDatenfelderUrlaubsEinteilung, IDatenfeldDatumZuletztBearbeitet, IDatenfeldDatumZuerstVonMitarbeiterGesehen, IDatenfeldZuletztBearbeitetVon, IStundendauer, IGetAbteilung, IDatenfeldDatumMitarbeiter
    {
        /// <summary>
        /// Raw foreign-key column for ZuletztBearbeitetVon, marked as used only by the
        /// entity-framework mapping. Reading and writing work only while Program.StammIsNull is
        /// true; otherwise both throw.
        /// </summary>
        [Column("ZuletztBearbeitetVon")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? ZuletztBearbeitetVonId
        {
            get
            {
                // Negated here so the getter throws under exactly the same condition as the
                // setter.
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return zuletztBearbeitetVonId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    this.zuletztBearbeitetVonId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }
        /// <summary>
        /// Backing field, read and written only through the guarded property above.
        /// </summary>
        private int? zuletztBearbeitetVonId;
        /// <summary>
        /// Same guard as ZuletztBearbeitetVonId, for the raw column behind UeberstundenTyp.
        /// </summary>
        [Column("UeberstundenTyp")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? UeberstundenTypId
        {
            get
            {
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return ueberstundenTypId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    this.ueberstundenTypId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }
        private int? ueberstundenTypId;
        /// <summary>
        /// Same guard pattern, for the raw column behind Mitarbeiter.
        /// </summary>
        [Column("Mitarbeiter")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? MitarbeiterId
        {
            get
            {
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return mitarbeiterId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    this.mitarbeiterId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }
        private int? mitarbeiterId;
        /// <summary>
        /// Same guard pattern, for the raw column behind Abteilung.
        /// </summary>
        [Column("Abteilung")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? AbteilungId
        {
            get
            {
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return abteilungId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    this.abteilungId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }
        private int? abteilungId;
        /// <summary>
        /// Same guard pattern, for the raw column behind Status.
        /// </summary>
        [Column("Status")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? StatusId
        {
            get
            {
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return statusId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    this.statusId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }
        private int? statusId;
        /// <summary>
        /// Leaves every property at its default. The full constructor chains here before it fills
        /// in the values.
        /// </summary>
        public BOEinteilungMitarbeiterStunde() : base()
        {
        }

        /// <summary>
        /// Builds a complete record. The surcharge type comes from BOUeberstundentyp.Get, using the
        /// date, the status, the employee's employment type and region, the department type and
        /// branch, and the rounded times. Mitarbeiter and _abteilung must not be null, because both
        /// are dereferenced.
        /// </summary>
        public BOEinteilungMitarbeiterStunde(DateTime _datum, decimal _startzeit, decimal _stopzeit,
            BOMitarbeiter _mitarbeiter, BOAbteilung _abteilung, BOEinteilungStatus _status, DatenZentrum datenzentrum) : this()
        {
            // Equal times are rejected as well, so 9 to 9 throws, just like 10 to 9.
            if (_startzeit >= _stopzeit)
            {
                throw new ArgumentException("Die Stopzeit muss größer als die Startzeit sein");
            }
            Datum = _datum;
            Startzeit = _startzeit.RoundTo2Digits();
            Stopzeit = _stopzeit.RoundTo2Digits();
            Mitarbeiter = _mitarbeiter;
            Abteilung = _abteilung;
            Status = _status;
            // Uses the Startzeit and Stopzeit properties, so the lookup sees the values after
            // rounding to two digits, not the raw arguments.
            UeberstundenTyp = BOUeberstundentyp.Get(datenzentrum, Datum, Status, Mitarbeiter.Beschaeftigungstyp,
                _abteilung.AbteilungsTyp, Mitarbeiter.Region, _abteilung.Filiale, Startzeit, Stopzeit);

            // Preferences are looked up 0.01 hours inside each end. For 8 to 12 the lookups happen
            // at 8.01 and 11.99, never at the boundary values themselves.
            Praeferenz praeferenzStart = Mitarbeiter.GetKommeGerneGradAusWochentag(Datum.DayOfWeek, Startzeit + 0.01M);
            Praeferenz praeferenzStop = Mitarbeiter.GetKommeGerneGradAusWochentag(Datum.DayOfWeek, Stopzeit - 0.01M);

            // Only the two end samples are checked. A disliked slot that lies only in the middle
            // of the span does not count here.
            var praeferenzUngerne = new Praeferenz[] { praeferenzStart, praeferenzStop}.Any(x => x == Praeferenz.Ungerne);

            // && binds tighter than ||. The test is therefore (config flag on, and factor above 1,
            // and not a main status) or the status needs confirmation or an end is disliked.
            // Example: a main status with factor 1.5 and no other trigger comes out confirmed.
            if (Program.ConfigServer.WarnungBeiEinteilungNichtHauptstatusZuZuschlagszeit && UeberstundenTyp.Faktor > 1 && !Status.Hauptstatus || Status.BenoetigtBestaetigung || praeferenzUngerne)
            {
                Bestaetigt = false;
            }
            else
            {
                Bestaetigt = true;
            }
        }
        public BOAbteilung Abteilung { get; set; }
        [Category("Eigenschaften")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("Bestätigt")]
        public bool Bestaetigt { get; set; }

        [ReadOnly(true)]
        [Category("Wann")]
        public DateTime Datum { get; set; }
        /// <summary>
        /// Constant group label, returned through the override.
        /// </summary>
        public override string GruppenName
        {
            get
            {
                return "Einteilungen";
            }
        }

        /// <summary>
        /// Each read builds new menu items and appends them to the menu returned by the base
        /// property: a "move to" submenu, the status submenu, and a checkable "confirmed" item that
        /// reflects the current flag.
        /// </summary>
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                var toret = base.GUIKontextmenueBeiAuswahl;
                var verschiebenTSMI = new ToolStripMenuItem("Verschieben nach...");
                verschiebenTSMI.DropDownItems.AddRange(GetVerschiebenNachToolstrip().ToArray());
                toret.Items.Add(verschiebenTSMI);
                AppendStatusAendernToolstrip(toret.Items);
                var m = new ToolStripMenuItem("Bestätigt");
                m.Checked = Bestaetigt;
                // The click goes through GUISwitchBestaetigtStatus, which asks for the inverse of
                // the current flag.
                m.Click += GUISwitchBestaetigtStatus;
                toret.Items.Add(m);
                return toret;
            }
        }
        public BOMitarbeiter Mitarbeiter { get; set; }

        /// <summary>
        /// Container in the given data center that holds every record of this type.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.EinteilungMitarbeiterStunde;
        }
        [Browsable(false)]
        public BOEinteilungMitarbeiterStunde Self => this;

        /// <summary>
        /// Edited as a time of day through the decimal-time converter and editor. Repaint makes
        /// dependent grid values such as Dauer redraw after a change.
        /// </summary>
        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [Category("Wann")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Startzeit")]
        public decimal Startzeit { get; set; }

        /// <summary>
        /// Midnight of Datum plus Stopzeit hours. For example, 17.75 gives 17:45, and 24 gives
        /// midnight of the next day.
        /// </summary>
        [Browsable(false)]
        public DateTime StopzeitDatum => Datum.Date.Add(TimeSpan.FromHours((double)Stopzeit));
        [Browsable(false)]
        public DateTime StartzeitDatum => Datum.Date.Add(TimeSpan.FromHours((double)Startzeit));

        /// <summary>
        /// Required for validation. Several getters below dereference Status without a null check.
        /// </summary>
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOEinteilungStatus Status { get; set; }

        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [Category("Wann")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Stopzeit")]
        public decimal Stopzeit { get; set; }

        /// <summary>
        /// Counts StundenWert only when the status says hours are credited. A null status or a
        /// non-crediting status gives 0.
        /// </summary>
        [Category("Stunden-Wert-Berechnung")]
        [DisplayName("Stunden angerechnet")]
        [Description("Dauer * Faktor laut Zuschlagstyp.\nACHTUNG: OHNE Überstundenzuschlag. Dieser wird erst beim Stundenübertrag berechnet und auch danach hier nicht mitgezählt.")]
        public decimal StundenAngerechnet
        {
            get
            {

                if (Status != null && Status.StundenWerdenAngerechnet)
                {
                    return StundenWert;
                }
                else
                {
                    return 0m;
                }
            }
        }

        /// <summary>
        /// Not mapped to a column; it is derived from the two times. Reading 8.5 to 12.25 gives
        /// 3.75.
        /// </summary>
        [Category("Stunden-Wert-Berechnung")]
        [DisplayName("Dauer")]
        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [NotMapped]
        public decimal StundenDauer
        {
            get
            { return Stopzeit - Startzeit; }
            // Setting the duration keeps Startzeit and moves Stopzeit.
            set
            {
                // Zero and negative durations throw.
                if (value > 0)
                {
                    decimal potNeueStopzeit = Startzeit + value;
                    // The day limit is 24. Start 20 with value 4 is allowed (stop 24); start 20
                    // with value 5 would give 25 and throws.
                    if (potNeueStopzeit <= 24)
                    {
                        Stopzeit = potNeueStopzeit.RoundTo2Digits();
                        return;
                    }
                    else
                    {
                        throw new ArgumentException("Einteilung muss am selben Tag enden.");
                    }
                }
                else
                {
                    throw new ArgumentException("Dauer muss > 0 sein");
                }
            }
        }

        /// <summary>
        /// Method form of StundenDauer, used where a method is needed.
        /// </summary>
        public decimal GetStundenDauer()
        {
            return StundenDauer;
        }

        /// <summary>
        /// Duration times the surcharge factor, rounded to two digits. For example, 4 hours with
        /// factor 1.5 gives 6.00. Without a surcharge type the value is 0.
        /// </summary>
        [Category("Wann")]
        [Browsable(false)]
        public decimal StundenWert
        {
            get
            {
                if (UeberstundenTyp != null)
                {
                    return (StundenDauer * UeberstundenTyp.Faktor).RoundTo2Digits();
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// StundenWert priced at the hourly wage from the employee's normal-hours entry for Datum.
        /// </summary>
        [Browsable(false)]
        public decimal StundenWertKosten => StundenWert * GetNormalstundeneintrag().Stundenlohn;
        /// <summary>
        /// The overtime surcharge hours, priced at the same hourly wage.
        /// </summary>
        [Browsable(false)]
        public decimal ZuschlagTagWocheKosten => ZuschlagTagWoche * GetNormalstundeneintrag().Stundenlohn;
        /// <summary>
        /// Scales the cost by the server benchmark presence factor. Decimal division by a factor of
        /// 0 throws DivideByZeroException.
        /// </summary>
        [Browsable(false)]
        public decimal StundenWertZuVollKosten => StundenWertKosten / Program.ConfigServer.BenchmarkAnwensenheitsFaktor;
        /// <summary>
        /// Not stored. The getter passes an empty list, so in whole-day mode this record alone
        /// always reads as 1, which is why the value is for the single view only and is not summed.
        /// </summary>
        [NotMapped]
        [Category("Urlaub")]
        [DisplayName("Urlaubs-Tage")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public decimal? UrlaubsTage_EinzelAnsichtOnly_NichtKummulieren
        {
            get
            {
                if (Status.ReduziertUrlaubsanspruch)
                {
                    return GetUrlaubsTageVerbraucht(new List<BOEinteilungMitarbeiterStunde>());
                }
                else
                {
                    return 0;
                }
            }
            // Accepts a fraction of a day strictly between 0 and 1 and turns it into a duration.
            // For example, 0.5 on an 8-hour day sets StundenDauer to 4, so Stopzeit becomes
            // Startzeit + 4.
            set
            {
                if (Status.ReduziertUrlaubsanspruch)
                {
                    if (value >= 1)
                    {
                        throw new ArgumentException("Wert für stundenweisen Urlaub muss < 1 Tagessatz sein");
                    }
                    if (value <= 0)
                    {
                        throw new ArgumentException("Wert für stundenweisen Urlaub muss > 0 sein");
                    }
                    if (Program.ConfigServer.UrlaubKonsumImmerGanzerTag)
                    {
                        throw new ArgumentException("UrlaubKonsumImmerGanzerTag ist aktiviert. Tragen Sie manuell ein, wie viele Stunden vergütet werden sollen. Es wird immer ganzer Tag Urlaub abgezogen.");
                    }
                    // A null value makes the lifted comparisons above false, so null gets past
                    // them and is rejected only here.
                    if (!value.HasValue)
                    {
                        throw new ArgumentException("Wert für stundenweisen Urlaub darf nicht null sein");
                    }
                    else
                    {
                        var ns = GetNormalstundeneintrag();
                        decimal potStunden = BOTagessatz.GetStundenDauerTageseinteilung(ns,
                            this.Status,
                            this.Datum,
                            Program.Stamm.Tagessaetze.Values).StundenDauer;
                        // If the day has no standard duration, nothing changes and no error is
                        // raised.
                        if (potStunden != 0)
                        {
                            StundenDauer = value.Value * potStunden;
                        }
                    }
                }
                else
                {
                    throw new ArgumentException("Der ausgewählte Status '" + Status.Bezeichnung + "' reduziert den Urlaubsanspruch nicht.");
                }
            }
        }
        /// <summary>
        /// Convenience overload that takes the normal-hours entry, the day rates and the whole-day
        /// setting from Program.Stamm and Program.ConfigServer.
        /// </summary>
        public decimal GetUrlaubsTageVerbraucht(IEnumerable<BOEinteilungMitarbeiterStunde> alleEinteilungenMitarbeiterTag)
        {
            return GetUrlaubsTageVerbraucht(GetNormalstundeneintrag(), Program.Stamm.Tagessaetze.Values, Program.ConfigServer.UrlaubKonsumImmerGanzerTag, alleEinteilungenMitarbeiterTag);
        }

        /// <summary>
        /// Non-vacation statuses use 0 days. Whole-day mode gives 0 or 1. Otherwise the result is
        /// the share of a standard day, computed from StundenWert.
        /// </summary>
        public decimal GetUrlaubsTageVerbraucht(BONormalstunden ns, IEnumerable<BOTagessatz> tagesSatze, bool UrlaubKonsumImmerGanzerTag, IEnumerable<BOEinteilungMitarbeiterStunde> alleEinteilungenMitarbeiterTag)
        {
            if (!Status.ReduziertUrlaubsanspruch)
            {
                return 0;
            }
            else
            {
                if (UrlaubKonsumImmerGanzerTag)
                {
                    /* Wenn es einen früheren Urlaubsantrag mit der selben Startzeit gibt, so soll
                     * der Antrag mit der späteren StopZeit einen Urlaubstag errechnen.
                     * Wenn ein Urlaubsantrag von einer früheren Zeit beginnt, soll kein Urlaubstag errechnet werden.*/

                    var urlaubantraegeDesSelbenTages = alleEinteilungenMitarbeiterTag.Where(x => x.Status.ReduziertUrlaubsanspruch && x.Datum == Datum && x.Mitarbeiter == Mitarbeiter).OrderBy(x => x.Startzeit).ToList();
                    // Example: vacation from 8 to 12 and from 13 to 17 on the same day. The 8 to
                    // 12 record gives 1 and the 13 to 17 record gives 0. An empty list, as passed
                    // by the single-view getter, gives 1.
                    if (urlaubantraegeDesSelbenTages.Any() && urlaubantraegeDesSelbenTages.First().Startzeit < Startzeit)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    // Uses StundenWert, so a surcharge factor also scales the days. For example, 4
                    // credited hours on an 8-hour day gives 0.50.
                    decimal potStunden = BOTagessatz.GetStundenDauerTageseinteilung(ns, 
                        this.Status,
                        this.Datum,
                        tagesSatze).StundenDauer;
                    if (potStunden != 0)
                    {
                        return (StundenWert / potStunden).RoundTo2Digits();
                    }
                    else
                    {
                        // A day with zero standard hours cannot be divided by, so it throws.
                        throw new InvalidOperationException("Stundenweise Urlaubs-Einteilungen an Tagen ohne Normalstunden sind nicht erlaubt. Bitte wenden Sie Sich an den Support. " + this.ToStringUserReadable());
                    }
                }
            }
        }
        /// <summary>
        /// Database table that stores these records.
        /// </summary>
        public override string TabellenName
        {
            get
            {
                return "tbl_einteilung_mitarbeiter_stunde";
            }
        }
        [ReadOnly(true)]
        [DisplayName("Zuschlagstyp")]
        [Category("Stunden-Wert-Berechnung")]
        [Description("Bewertung aufgrund von Wochentag, Uhrzeit, Status, Beschäftigungstyp ...")]
        public BOUeberstundentyp UeberstundenTyp { get; set; }
        /// <summary>
        /// Grouping key made of the type ID and whether an overtime surcharge exists. For example,
        /// type 7 with a surcharge gives "7_True", so the same type with and without a surcharge
        /// falls into separate groups.
        /// </summary>
        [Browsable(false)]
        public string UeberstundenTypInklTagWocheDZZuschlagID => $"{UeberstundenTyp.ID}_{ZuschlagTagWoche > 0}";
        /// <summary>
        /// Display label. With an overtime surcharge it shows FaktorAbTagWochenGrenze minus 1 as a
        /// percentage, so 1.25 shows as 25 percent. Otherwise it shows the type's own surcharge if
        /// the factor is above 1, and the plain name if not.
        /// </summary>
        [Browsable(false)]
        public string UeberstundenTypInklTagWocheDZZuschlagBezeichnung
        {
            get
            {
                if (ZuschlagTagWoche > 0)
                {
                    return $"{UeberstundenTyp.Bezeichnung} Ü {(UeberstundenTyp.FaktorAbTagWochenGrenze - 1):P0}";
                }
                else
                {
                    if (UeberstundenTyp.Faktor > 1)
                    {
                        return $"{UeberstundenTyp.Bezeichnung} {(UeberstundenTyp.Faktor - 1):P0}";
                    }
                    else
                    {
                        return UeberstundenTyp.Bezeichnung;
                    }
                }
            }
        }

        /// <summary>
        /// Only main statuses produce revenue: duration times the minimum hourly performance from
        /// the normal-hours entry.
        /// </summary>
        [Category("Umsatzprognose")]
        [DisplayName("Umsatz bei Soll-Leistung")]
        public decimal UmsatzFuerPraemie
        {
            get
            {
                if (Status.Hauptstatus)
                {
                    return StundenDauer * GetNormalstundeneintrag().PraemieStundenleistungMinExkl;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Same rule as above, but using the employee's actual hourly performance.
        /// </summary>
        [Category("Umsatzprognose")]
        [DisplayName("Umsatz möglich")]
        public decimal UmsatzNachIstLeistung
        {
            get
            {
                decimal toret = 0;
                if (Status.Hauptstatus)
                {
                    toret = StundenDauer * Convert.ToDecimal(Mitarbeiter.IstStundenleistung);
                }
                return toret;
            }
        }
        /// <summary>
        /// Filled in from outside during the hour transfer. SplitWithoutSave resets it to 0 on both
        /// parts.
        /// </summary>
        [ReadOnly(true)]
        [DisplayName("Überstundenzuschlag")]
        [Category("Stunden-Wert-Berechnung-ÜZ")]
        [Description("Zuschlag aufgrund von Überschreitung von bestimmten Grenzen im Zeitraum eines Tages, einer Woche oder eines Durchrechnungs-Zeitraumes.\nWird erst bei Stundenübertrag errechnet.")]
        public decimal ZuschlagTagWoche { get; set; }
        [ReadOnly(true)]
        [DisplayName("Überstunde Tag")]
        [Category("Stunden-Wert-Berechnung-ÜZ")]
        [Description("Zuschlag aufgrund von Überschreitung von bestimmten Tages-Stunden-Grenzen.\nWird erst bei Stundenübertrag errechnet.")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool UeberstundeTag { get; set; }
        [ReadOnly(true)]
        [DisplayName("Überstunde Woche")]
        [Category("Stunden-Wert-Berechnung-ÜZ")]
        [Description("Zuschlag aufgrund von Überschreitung von bestimmten Wochen-Stunden-Grenzen.\nWird erst bei Stundenübertrag errechnet.")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool UeberstundeWoche { get; set; }
        [ReadOnly(true)]
        [DisplayName("Überstunde DZ")]
        [Category("Stunden-Wert-Berechnung-ÜZ")]
        [Description("Zuschlag aufgrund von Überschreitung von bestimmten Durchrechnungs-Zeitraum-Stunden-Grenzen.\nWird erst bei Stundenübertrag errechnet.")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool UeberstundeDZ { get; set; }
        [ReadOnly(true)]
        [Category("Verlauf")]
        [DisplayName("Letzte Bearbeitung")]
        public DateTime DatumZuletztBearbeitet { get; set; }
        [ReadOnly(true)]
        [Category("Verlauf")]
        [DisplayName("Mitarbeiter gesehen")]
        [Description("Mitarbeiter hat über die Ellemex2go App Einteilung als 'gesehen' markiert")]
        [Ellemex2Go()]
        public DateTime? DatumGesehenMitarbeiter { get; set; }
        [ReadOnly(true)]
        [Category("Verlauf")]
        [DisplayName("Letzter Bearbeiter")]
        public BOMitarbeiter ZuletztBearbeitetVon { get; set; }

        /// <summary>
        /// Splits the span at the boundary hours returned by GetSchnittstundenByDateTime and builds
        /// one record per piece. Consecutive pieces with the same surcharge type are merged.
        /// Example: 16 to 22 with a boundary at 20 gives 16–20 and 20–22; if both get the same
        /// type, the result is one record from 16 to 22. Returns an empty list when start is not
        /// before stop.
        /// </summary>
        public static List<BOEinteilungMitarbeiterStunde> erzeugeEinteilungenNachUeberstundentyp(BOMitarbeiter _mitarbeiter, BOAbteilung _abteilung, DateTime _datum,
            decimal _startzeit, decimal _stopzeit, BOEinteilungStatus _status, bool forceBestaetigtTrue, DatenZentrum datenzentrum)
        {
            var toret = new List<BOEinteilungMitarbeiterStunde>();
            if (!_status.Stundenweise)
            {
                throw new Exception("Programmfehler: Ueberstundentyp kann nur für Stundeneinteilungen ermittelt werden");
            }
            if (_startzeit >= _stopzeit)
            {
                return toret;
            }
            decimal starterfaktor = _startzeit;
            List<decimal> schnittstundeninZuschlagsgrenzendefinition = BOUeberstundentyp.GetSchnittstundenByDateTime(_datum, _startzeit, _stopzeit, datenzentrum.Ueberstundentypen.Values);
            // Appending the stop makes the last piece reach the end. Each value becomes the stop
            // of a piece that starts at the previous value, so a repeated or descending value
            // makes the constructor throw.
            schnittstundeninZuschlagsgrenzendefinition.Add(_stopzeit);
            foreach (decimal tryStundeStop in schnittstundeninZuschlagsgrenzendefinition)
            {
                if (tryStundeStop > _stopzeit || tryStundeStop < _startzeit)
                {
                    throw new Exception("Fehler beim Ermitteln der Schnittstellen für Zuschlagsberechnung");
                }
                var tmp = new BOEinteilungMitarbeiterStunde(_datum, starterfaktor, tryStundeStop, _mitarbeiter, _abteilung, _status, datenzentrum);
                var lastAdded = toret.LastOrDefault();
                // When merged, the earlier record keeps its own Bestaetigt value, which was
                // computed for its first piece only.
                if (lastAdded != null && lastAdded.UeberstundenTyp == tmp.UeberstundenTyp)
                {
                    lastAdded.Stopzeit = tryStundeStop;
                }
                else
                {
                    // The forced confirmation applies only to records that are added. Extended
                    // records keep the flag they had when added.
                    if (forceBestaetigtTrue)
                    {
                        tmp.Bestaetigt = true;
                    }
                    toret.Add(tmp);
                }
                // The next piece starts where this one stopped, so the pieces leave no gaps.
                starterfaktor = tryStundeStop;
            }
            return toret;

        }

        /// <summary>
        /// Builds one profile per department allocation, giving the hours of that allocation's
        /// department, and sums the values that share an interval key. A department with no hours
        /// yields an empty lookup group, which still produces zero-valued intervals. The result is
        /// null rather than an empty dictionary when nothing was built.
        /// </summary>
        public static Dictionary<decimal, decimal> GetTagesProfil(
            List<BOEinteilungAbteilung> pEinteilungAbts,
            List<BOEinteilungMitarbeiterStunde> pHauptstatusstunden,
            decimal pStartzeit,
            decimal pStopzeit,
            decimal pAbstandStunden,
            bool pForceDB,
            bool pSollLeistungStattIstLeistung)
        {
            var toret = new Dictionary<decimal, decimal>();

            var tmp7 = pHauptstatusstunden.ToLookup(x => x.Abteilung);
            foreach (var ea in pEinteilungAbts)
            {
                // The hours are filtered by department only. The allocation's date serves the
                // inner call solely to pick the normal-hours entry.
                var gtp = GetTagesProfil(ea.Datum, tmp7[ea.Abteilung].ToList(), pStartzeit, pStopzeit, pAbstandStunden, pSollLeistungStattIstLeistung);
                if (gtp != null)
                {
                    foreach (var item in gtp)
                    {
                        if (!toret.ContainsKey(item.Key))
                        {
                            toret.Add(item.Key, item.Value);
                        }
                        else
                        {
                            toret[item.Key] += item.Value;
                        }
                    }
                }
            }
            return toret.Count > 0 ? toret : null;
        }

        /// <summary>
        /// Steps from pStartzeit in increments of pAbstandStunden. Each key is an interval start,
        /// and its value is the sum, over all overlapping allocations, of overlap length times
        /// performance. A step of zero or less never ends the loop. When pStartzeit is not below
        /// pStopzeit, the result is null.
        /// </summary>
        public static Dictionary<decimal, decimal> GetTagesProfil(
            DateTime date,
            List<BOEinteilungMitarbeiterStunde> pHauptstatusstunden,
            decimal pStartzeit,
            decimal pStopzeit,
            decimal pAbstandStunden,
            bool pSollLeistungStattIstLeistung)
        {
            var toret = new Dictionary<decimal, decimal>();
            for (decimal t = pStartzeit; t < pStopzeit; t += pAbstandStunden)
            {
                decimal tStop = t + pAbstandStunden;
                // Catches allocations that start inside, end inside, or cover either end of the
                // interval. An allocation that only touches a boundary, such as stop equal to t,
                // is left out.
                var spannableAlloc = pHauptstatusstunden.Where(
                    x => (x.Startzeit >= t && x.Startzeit < tStop)
                    || (x.Stopzeit > t && x.Stopzeit <= tStop)
                    || (t >= x.Startzeit && t < x.Stopzeit)
                    || (tStop > x.Startzeit && tStop <= x.Stopzeit));

                decimal summeIntervallStunden = 0;

                foreach (var alloc in spannableAlloc)
                {
                    // Clips the allocation to the interval. Example: interval 8 to 9 and
                    // allocation 8.5 to 12 give 0.5 hours, which at a performance of 100 adds 50.
                    decimal start = (alloc.Startzeit > t ? alloc.Startzeit : t);
                    decimal ende = (alloc.Stopzeit < tStop ? alloc.Stopzeit : tStop);
                    decimal lenInInterval = ende - start;
                    if (pSollLeistungStattIstLeistung)
                    {
                        // The target mode uses the minimum performance from the normal-hours entry
                        // for the given date. The other mode uses the employee's actual
                        // performance.
                        summeIntervallStunden += (lenInInterval * alloc.Mitarbeiter.GetNormalStundenEintragFuerTag(date).PraemieStundenleistungMinExkl);
                    }
                    else
                    {
                        summeIntervallStunden += (lenInInterval * alloc.Mitarbeiter.IstStundenleistung);
                    }
                }
                // The last interval can run past pStopzeit. From 8 to 10 in steps of 0.75 the keys
                // are 8, 8.75 and 9.5, and the last interval covers 9.5 to 10.25.
                toret.Add(t, summeIntervallStunden);
            }

            return toret.Count > 0 ? toret : null;
        }
        /// <summary>
        /// Each tie moves to the next key. When date and both times are equal, the employee's own
        /// ordering decides.
        /// </summary>
        public int CompareTo(BOEinteilungMitarbeiterStunde other)
        {
            if (Datum != other.Datum)
            {
                return Datum.CompareTo(other.Datum);
            }
            if (Startzeit != other.Startzeit)
            {
                return Startzeit.CompareTo(other.Startzeit);
            }
            if (Stopzeit != other.Stopzeit)
            {
                return Stopzeit.CompareTo(other.Stopzeit);
            }
            return Mitarbeiter.CompareTo(other.Mitarbeiter);
        }
        /// <summary>
        /// Active departments grouped by branch and ordered by branch. Other departments of the
        /// current branch appear as top-level items with the branch prefix. Another branch with
        /// several departments gets a submenu in its color; with exactly one it gets a single item;
        /// with none it is skipped. Each item's Tag holds the target department for
        /// GUIVerschiebenNach_Click.
        /// </summary>
        public IEnumerable<ToolStripMenuItem> GetVerschiebenNachToolstrip()
        {
            List<ToolStripMenuItem> toret = new List<ToolStripMenuItem>();

            var tmp = Program.Stamm.Abteilungen.get(new FilterByActive<BOAbteilung>(true)).Values.GroupBy(abteilung => abteilung.Filiale).Select(g => g).OrderBy(x => x.Key);
            foreach (var kvItemFilialen in tmp)
            {
                if (kvItemFilialen.Key == Abteilung.Filiale)
                {
                    //aktuelle Filiale
                    foreach (var abteilung in kvItemFilialen.Where(x => x != Abteilung))
                    {
                        var click = new ToolStripMenuItem(abteilung.BezeichnungMitFilialeVorangestellt, Resources.Team);
                        click.Tag = abteilung;
                        click.Click += GUIVerschiebenNach_Click;
                        toret.Add(click);
                    }
                }
                else
                {
                    var validAbteilungNotThis = kvItemFilialen.Where(x => x != Abteilung).ToList();
                    if (validAbteilungNotThis.Count > 1)
                    {
                        ToolStripMenuItem filToAdd = new ToolStripMenuItem(kvItemFilialen.Key.Bezeichnung, View.CreateFilialImage(kvItemFilialen.Key.Farbe));
                        toret.Add(filToAdd);
                        foreach (var abteilung in validAbteilungNotThis)
                        {
                            var click = new ToolStripMenuItem(abteilung.Bezeichnung, Resources.Team, GUIVerschiebenNach_Click);
                            click.Tag = abteilung;
                            filToAdd.DropDownItems.Add(click);
                        }
                        continue;
                    }
                    if (validAbteilungNotThis.Count == 1)
                    {
                        var abtSingle = validAbteilungNotThis.Single();
                        toret.Add(new ToolStripMenuItem(abtSingle.BezeichnungFilialeAbteilungGekuerztWennGleich, View.CreateFilialImage(kvItemFilialen.Key.Farbe), GUIVerschiebenNach_Click) { Tag = abtSingle });
                        continue;
                    }
                }
            }
            return toret;
        }

        /// <summary>
        /// Lists active hourly statuses except the current one, grouped by status group. Statuses
        /// in the current group go straight into "Status ändern". Other groups get their own
        /// submenu only when more than one group exists. A null group is labelled as statuses
        /// without a group.
        /// </summary>
        public void AppendStatusAendernToolstrip(ToolStripItemCollection parentCollectionToAddto)
        {
            var verschiebenTSMI = new ToolStripMenuItem("Status ändern");
            parentCollectionToAddto.Add(verschiebenTSMI);

            var tmp = Program.Stamm.Statusse.Values.Where(x => x.Aktiv && x.Stundenweise && x != Status)
                .GroupBy(status => status.Gruppe)
                .Select(g => g).OrderBy(x => x.Key).ToList();

            foreach (var kvItemFilialen in tmp)
            {
                if (kvItemFilialen.Key == Status.Gruppe)
                {
                    //bei auswahl keine Untermenütiefe nötig, ähnliche Status unter welchem sich auch aktuelle Status befindet
                    foreach (var status in kvItemFilialen.OrderBy(x => x.Bezeichnung))
                    {
                        var statusTSMI = new ToolStripMenuItem(status.Bezeichnung, status.GetColorIcon(), GUIStatusAendernNach_Click);
                        statusTSMI.Tag = status;
                        verschiebenTSMI.DropDownItems.Add(statusTSMI);
                    }
                }
                else
                {
                    ToolStripMenuItem parentForStatusTsmi;
                    // tmp counts groups, including the current status's group, and not single
                    // statuses.
                    if (tmp.Count > 1)
                    {
                        ToolStripMenuItem filToAdd = new ToolStripMenuItem(kvItemFilialen.Key?.Bezeichnung ?? "[Statusse ohne Gruppe]", Resources.statusGruppe);
                        verschiebenTSMI.DropDownItems.Add(filToAdd);
                        parentForStatusTsmi = filToAdd;
                    }
                    else
                    {
                        parentForStatusTsmi = verschiebenTSMI;
                    }
                    foreach (var status in kvItemFilialen.OrderBy(x => x.Bezeichnung))
                    {
                        var statusTSMI = new ToolStripMenuItem(status.Bezeichnung, status.GetColorIcon(), GUIStatusAendernNach_Click);
                        statusTSMI.Tag = status;
                        parentForStatusTsmi.DropDownItems.Add(statusTSMI);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the status of this record, and possibly of more records. If the employee has
        /// only one record that day, that record is changed directly. Otherwise the user picks one
        /// scope: this record alone; all records that day with the same status (offered when there
        /// is more than one); or all records that day (offered when other statuses exist).
        /// </summary>
        private void GUIStatusAendernNach_Click(object sender, EventArgs e)
        {
            var tsmi = (ToolStripMenuItem)sender;
            var targetStatus = tsmi.Tag as BOEinteilungStatus;

            var toModify = new List<List<BOEinteilungMitarbeiterStunde>>();
            var alleEinteilungenTag = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(Datum, Mitarbeiter, true, true).OrderBy(x => x.Startzeit).ToList();
            if (alleEinteilungenTag.Count == 1)
            {
                var m = new ModifyAllocation(new ModifyAllocation.ParamHour(this.Datum, this.Mitarbeiter, this.Startzeit, this.Stopzeit)
                {
                    Department = Abteilung,
                    Confirmed = Bestaetigt,
                    Status = targetStatus
                }, Program.Stamm);
                // Warnings are shown, deleting hours is not confirmed, and deleting a whole day is
                // confirmed.
                m.MsgToGiveWarnings = true;
                m.MsgToConfirmDeleteHour = false;
                m.MsgToConfirmDeleteDay = true;
                m.ausfuehren();
            }
            else
            {
                //Zeilen die geändert werden
                var allTouchedLines = new List<BOEinteilungMitarbeiterStunde>() { this };

                //Zeilen die zusätzlich noch geändert werden können
                var alleEinteilungsStatusTag = alleEinteilungenTag.Where(x => x.Status == this.Status).ToList();

                toModify.Add(allTouchedLines);
                if (alleEinteilungsStatusTag.Count > 1)
                {
                    toModify.Add(alleEinteilungsStatusTag);
                }
                if (alleEinteilungenTag.Count > alleEinteilungsStatusTag.Count)
                {
                    toModify.Add(alleEinteilungenTag);
                }
                // Each option lists its time ranges with the status. Touching records with the
                // same status are shown as one range. The returned index matches the order of
                // toModify, and -1 is treated as no choice.
                var ret = Cliver.Message.Ask("Folgendes auf Status " + targetStatus.Bezeichnung + " umwandeln", 0,
                    toModify.Select(x => string.Join(", ", x.GroupAdjacentBy((a, b) => a.Stopzeit == b.Startzeit && a.Status == b.Status).Select(z =>
                     z.First().Startzeit.ToTimeStringRoundedHHmm() + "-" + z.Last().Stopzeit.ToTimeStringRoundedHHmm() +
                     " (" + z.First().Status.Bezeichnung + ")"
                    ))).ToArray());
                if (ret != -1)
                {
                    // Each record keeps its times, department and confirmed flag. Only the status
                    // is replaced.
                    var m = new ModifyAllocation(toModify[ret].Select(x =>
                     new ModifyAllocation.ParamHour(x.Datum, x.Mitarbeiter, x.Startzeit, x.Stopzeit)
                     {
                         Department = x.Abteilung,
                         Confirmed = x.Bestaetigt,
                         Status = targetStatus
                     }).Cast<ModifyAllocation.Param>().ToList(), Program.Stamm);
                    m.MsgToGiveWarnings = true;
                    m.MsgToConfirmDeleteHour = false;
                    m.MsgToConfirmDeleteDay = true;
                    m.ausfuehren();
                }
            }
        }

        /// <summary>
        /// Aktion aus Toolstrip bei auswahl in GUI
        /// </summary>
        public override void GUIEditieren(object sender, EventArgs e)
        {

            // A non-empty string from the permission check means the user declined or was stopped,
            // so nothing is edited.
            string str = BerechtigungsCheck.ContinueAfterAskUser(true, new Berechnungen.BerechtigungsCheck(Mitarbeiter, Datum, Status, Abteilung.Filiale, true).PositivChecks, Program.BenutzerAktuell);
            if (!string.IsNullOrEmpty(str))
            {
                return;
            }

            // The dialog returns an edited copy. This instance keeps the old values, which
            // dbAllocChecker and the restore step below rely on.
            var ret = (BOEinteilungMitarbeiterStunde)PropGridDatenklasse.ShowDialog(PropGridDatenklasse.Rueckgabemodus.NichtSpeichernUndKopieAusgeben, this);
            if (ret != null)
            {
                // Users without the right to confirm cannot save a confirmed edit; the flag is
                // silently cleared.
                if (!Program.BenutzerAktuell.IsBerechtigtEinteilungBestaetigen(this, false) && ret.Bestaetigt)
                {
                    ret.Bestaetigt = false;
                }

                // Built from this entry's current times without status and with all messages off, so
                // running it deletes the stored entry; it runs before the real change, and any
                // error aborts.
                var dbAllocChecker = new ModifyAllocation(new ModifyAllocation.ParamHour(this.Datum, this.Mitarbeiter, this.Startzeit, this.Stopzeit), Program.Stamm)
                {
                    MsgToGiveWarnings = false,
                    MsgToConfirmDeleteHour = false,
                    MsgToConfirmDeleteDay = false
                };

                ModifyAllocation m = new ModifyAllocation(ret, Program.Stamm)
                {
                    MsgToGiveWarnings = true,
                    MsgToConfirmDeleteHour = true,
                    MsgToConfirmDeleteDay = true
                };

                // Parameters and permissions are checked before the old entry is removed, so a
                // rejected edit leaves the stored entry in place.
                if (m.CheckParametersOK() && m.isBenutzerBerechtigt())
                {
                    dbAllocChecker.ausfuehren();
                    if(dbAllocChecker.Fehler != null)
                    {
                        MessageBox.Show(dbAllocChecker.Fehler.Message);
                        return;
                    }

                    m.CacheAllocations();
                    m.ausfuehren();
                    // A run that stops before writing (error or cancelled) puts the old entry back.
                    if (m.Status != Aktion.aktionStatus.ausgefuehrt && DatenbankStatus == BOStatus.deleted)
                        Program.Stamm.EinteilungMitarbeiterStunde.AddInklInDBNeuAnlegen(this);
                }
                else if (m.Fehler != null)
                {
                    // Shown only when the failed check recorded an error.
                    MessageBox.Show(m.Fehler.Message);
                }
            }
        }

        /// <summary>
        /// Uses this record as the template for a new one. Returns true after a successful run, and
        /// null on cancel or on error.
        /// </summary>
        public override object GUINeuMitRueckgabewert(object sender, EventArgs e)
        {

            var ret = (BOEinteilungMitarbeiterStunde)PropGridDatenklasse.ShowDialog(PropGridDatenklasse.Rueckgabemodus.NichtSpeichernUndKopieAusgeben, this);
            if (ret != null)
            {
                ModifyAllocation m = new ModifyAllocation(ret, Program.Stamm)
                {
                    MsgToConfirmDeleteDay = true,
                    MsgToConfirmDeleteHour = true,
                    MsgToGiveWarnings = true
                };
                m.ausfuehren();
                if (m.Fehler != null)
                {
                    return null; //bei Fehler von aussen auf Neu-Button, sollte nicht aktualisiert/bearbeitet werden
                }
                return true;
            }
            return null;
        }

        /// <summary>
        /// Passes this record alone, with no day records, and asks for the inverse of the current
        /// flag.
        /// </summary>
        public void GUISwitchBestaetigtStatus(object sender, EventArgs e)
        {
            StapelBestaetigung.Bestaetigen(new List<BOEinteilungMitarbeiterStunde>() { this }, new List<BOEinteilungMitarbeiterTag>(), !Bestaetigt);
        }

        /// <summary>
        /// Each failed rule appends one line to the base result.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            var ret = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            if (Startzeit >= Stopzeit)
            {
                ret += "Startzeit muss vor Stopzeit liegen\n";
            }
            if (Status != null && !Status.Stundenweise)
            {
                ret += "Dieser Status steht für Stunden-Einteilungen nicht zur Verfügung\n";
            }

            return ret;

        }
        /// <summary>
        /// Employee, weekday with date, department with branch, times and status. It needs
        /// Mitarbeiter, Abteilung and Status to be non-null.
        /// </summary>
        public override string ToStringUserReadable()
        {
            return $"{Mitarbeiter.ToStringUserReadable()} am {Datum:dddd dd.MM.yy} in {Abteilung.BezeichnungMitFilialeVorangestellt} von {Startzeit.ToTimeStringRoundedHmm()} bis {Stopzeit.ToTimeStringRoundedHmm()}: {Status.Bezeichnung}";
        }
        /// <summary>
        /// Moves this record to the department stored in the menu item's Tag, keeping times, status
        /// and confirmation. Other records of the same employee, day, department and status can be
        /// moved along after a yes/no prompt.
        /// </summary>
        private void GUIVerschiebenNach_Click(object sender, EventArgs e)
        {
            var tmi = sender as ToolStripMenuItem;
            BOAbteilung ab;
            // An item without a department Tag does nothing.
            if (sender is ToolStripMenuItem && tmi.Tag is BOAbteilung)
            {
                ab = (BOAbteilung)tmi.Tag;
                var p = new List<ModifyAllocation.Param>()
                {
                    new ModifyAllocation.ParamHour(this.Datum, this.Mitarbeiter, this.Startzeit, this.Stopzeit)
                    {
                        Department = ab,
                        Confirmed = this.Bestaetigt,
                        Status = this.Status
                    }
                };

                //ergänzende, noch zusätzlich mögliche verschiebbare einteilungen ansprechen
                var inootherdepartment = Program.Stamm.EinteilungMitarbeiterStunde.Values.Where(
                    x => x.Mitarbeiter == this.Mitarbeiter && x.Datum == this.Datum && x.Abteilung == this.Abteilung && x.Status == this.Status && x != this && x.Abteilung != ab)
                    .ToList();
                if (inootherdepartment.Count > 0)
                {
                    if (Cliver.Message.YesNo("Sollen folgende ebenfalls verschoben werden?\n" + string.Join("\n", inootherdepartment.Select(x => x.ToStringUserReadable()))))
                    {
                        foreach (var nachhersatz in inootherdepartment)
                        {
                            p.Add(new ModifyAllocation.ParamHour(nachhersatz.Datum, nachhersatz.Mitarbeiter, nachhersatz.Startzeit, nachhersatz.Stopzeit)
                            {
                                Department = ab,
                                Confirmed = nachhersatz.Bestaetigt,
                                Status = nachhersatz.Status
                            });
                        }
                    }
                }
                var m = new ModifyAllocation(p, Program.Stamm);
                m.MsgToGiveWarnings = true;
                // Same message settings as the status change: warnings on, no prompt for deleting
                // hours, prompt for deleting a day.
                m.MsgToConfirmDeleteHour = false;
                m.MsgToConfirmDeleteDay = true;
                m.ausfuehren();
            }
        }

        /// <summary>
        /// Normal-hours entry for this employee on Datum; the cost, revenue and vacation values
        /// above all use it.
        /// </summary>
        public BONormalstunden GetNormalstundeneintrag()
        {
            return BONormalstunden.getAusMitarbeiterFuerDatum(Mitarbeiter, Datum);
        }

        /// <param name="Uhrzeit">
        /// uhrzeit muss zwischen stopzeit und startzeit der aktuellen einteilung liegen, aber ungleich von einstiegase sein
        /// </param>
        /// <returns>
        /// Neuer einstiegsatz um zeit, not saved
        /// </returns>
        public BOEinteilungMitarbeiterStunde SplitWithoutSave(decimal Uhrzeit)
        {
            // The split point is checked with IsBetweenEE against start and stop; failure throws.
            // Example: 8 to 16 split at 12 leaves this record as 8–12 and returns a clone for
            // 12–16. Both overtime surcharges are reset to 0.
            if (Uhrzeit.IsBetweenEE(this.Startzeit, this.Stopzeit))
            {
                BOEinteilungMitarbeiterStunde toret = (BOEinteilungMitarbeiterStunde)this.CloneAndPrepareForCreateNewTemplate();
                this.ZuschlagTagWoche = 0;
                toret.ZuschlagTagWoche = 0;
                toret.Startzeit = Uhrzeit; 
                this.Stopzeit = Uhrzeit;
                // A record that was never saved keeps notSaved. Only a stored record is marked as
                // changed.
                if (DatenbankStatus != BOStatus.notSaved)
                {
                    this.DatenbankStatus = BOStatus.geaendert;
                }
                return toret;
            }
            throw new InvalidOperationException("Ungültiger Teilungsversuch");
        }
    }
}
