/*
 * Computes one employee's carry-over of hour and vacation balances for the period from the day
 * after the last transfer date up to a chosen stop date. The constructor reads the starting
 * balances and work agreements from the employee, takes the shift lists and overtime rows from the
 * caller, and fixes the base figures. Every correction and every new balance is then derived on
 * each property access, so sums such as StundenNeu pull in the manual correction entry as it
 * stands at that moment. The Program.ConfigServer.UrlaubInStunden setting decides whether vacation
 * is kept in hours or in days, and the getters for the other unit throw. Two static helpers turn a
 * list of such rows into the summary text for hour and vacation corrections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Presentation.Forms;
using Tools.Enums;
using Tools.Time;
using Cliver;

namespace Personaleinsatzplaner.Berechnungen
{
    public class StundenuebertragZeile
    {
        /// <summary>
        /// Set once in the constructor, whose preconditions are checked against this employee's
        /// last transfer date.
        /// </summary>
        public BOMitarbeiter Mitarbeiter { get; private set; }
        /// <summary>
        /// The employee's vacation entitlement end date as it was at construction.
        /// </summary>
        public DateTime LetztesUrlBisDatum { get; private set; }
        /// <summary>
        /// Next vacation entitlement end date: moved forward only when the old one lies before
        /// stop, and never later than the exit date.
        /// </summary>
        public DateTime NeuesUrlBisDatum { get; private set; }
        /// <summary>
        /// Fixed monthly hours. Non-zero only in Arbeitsvereinbarung mode when one unbroken run of
        /// equal fixed hours covers the whole period.
        /// </summary>
        public decimal NormalstundenMonatlich { get; set; }
        /// <summary>
        /// Monthly ceiling for variable hours. Stays 0 unless the constructor finds one equal
        /// positive ceiling in a period within a single month.
        /// </summary>
        public decimal MonatStundenVariabelMax { get; set; }
        /// <summary>
        /// Monthly caps for flat-rated surplus and deficit hours. They are non-zero only when the
        /// same agreement applies on the first and last day of the period.
        /// </summary>
        public decimal PauschaleMehrstundenMonatlich { get; set; }
        public decimal PauschaleMinderstundenMonatlich { get; set; }
        /// <summary>
        /// Looked up again on every access, keyed by stop and this employee, so entries added or
        /// edited after construction flow into all correction sums. It is null when no entry
        /// exists, which the callers turn into 0.
        /// </summary>
        public BOUebertragKorrektur UebertragKorrekturEintrag
        {
            get
            {
                // The correction entry for the stop date, from the cache once loaded: a reload
                // from the database would overwrite values edited but not yet saved.
                return Program.Stamm.UebertragKorrekturen.get(
                    new FilterByDateEmployee<BOUebertragKorrektur>(stop, Mitarbeiter), 
                    true, 
                    false).Values.FirstOrDefault();
            }
        }
        /// <summary>
        /// Date part of the employee's last transfer date; start is the day after it.
        /// </summary>
        public DateTime LetzterUebertrag { get; private set; }
        /// <summary>
        /// Hour balance carried over from the last transfer; the starting point of StundenNeu.
        /// </summary>
        public decimal StundenZuletzt { get; set; }
        /// <summary>
        /// Inclusive period bounds: start is the day after the last transfer and stop is the
        /// requested transfer date.
        /// </summary>
        internal DateTime start;
        internal DateTime stop;
        private decimal urlaubStundenZuletzt;
        /// <summary>
        /// Only readable in hours mode. The setter does no check, but the constructor assigns the
        /// field only in that mode, so in days mode the field stays 0 and the getter throws.
        /// </summary>
        public decimal UrlaubStundenZuletzt { 
            get {
                if(!Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                }
                return urlaubStundenZuletzt; 
            }
            set {
                urlaubStundenZuletzt = value;
            }
        }
        private decimal urlaubTageZuletzt;
        /// <summary>
        /// Mirror of UrlaubStundenZuletzt for days mode; the getter throws in hours mode.
        /// </summary>
        public decimal UrlaubTageZuletzt
        {
            get
            {
                if(Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
                }
                return urlaubTageZuletzt;
            }
            set
            {
                urlaubTageZuletzt = value;
            }
        }
        /// <summary>
        /// Null when the agreement for stop differs from the agreement for the day after the last
        /// transfer. Both week conversions then return null.
        /// </summary>
        public decimal? Wochenstunden { get; private set; }
        /// <summary>
        /// Agreements overlapping start..stop. They decide whether fixed monthly hours, a variable
        /// ceiling or ordinary target hours apply.
        /// </summary>
        public BONormalstunden[] ArbeitsvereinbarungenImZeitraum { get; set; }
        /// <summary>
        /// Target hours for the period. Non-zero only in Arbeitsvereinbarung mode when no agreement
        /// in the period has fixed monthly hours or a variable ceiling, so it never stacks with
        /// those two models.
        /// </summary>
        public decimal Normalstunden { get; private set; }
        /// <summary>
        /// Sum of credited hours over both shift lists as passed in.
        /// </summary>
        public decimal Angerechnet { get; private set; }
        /// <summary>
        /// Held by reference from the constructor argument, so the caller's later changes to the
        /// list show up in the surcharge list and the cost centre split.
        /// </summary>
        public List<BOEinteilungMitarbeiterStunde> stundenEinteilungen;
        public List<BOEinteilungMitarbeiterTag> tagesEinteilungen;
        public List<UeberstundenErmittlung.BerechnungsZeile> Ueberstunden { get; set; }
        /// <summary>
        /// Builds a new list on each access, keeping only overtime rows whose rounded surcharge is
        /// above zero.
        /// </summary>
        public List<UeberstundenErmittlung.BerechnungsZeile> UeberstundenMitZuschlag
        {
            get
            {
                return Ueberstunden.Where(x => x.UeberstundenZuschlagGerundet > 0).ToList();
            }
        }
        /// <summary>
        /// Vacation hours taken in the period. Assigned only in hours mode, and the getter throws
        /// in days mode.
        /// </summary>
        private decimal urlaubVerbraucht;
        public decimal UrlaubVerbraucht 
        {
            get
            {
                if(!Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                }
                return urlaubVerbraucht; 
            }
            private set
            {
                urlaubVerbraucht = value;
            }
        }
        /// <summary>
        /// Vacation days taken in the period. Assigned only in days mode, and the getter throws in
        /// hours mode.
        /// </summary>
        private decimal urlaubTageVerbraucht;
        public decimal UrlaubTageVerbraucht
        {
            get
            {
                if(Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
                }
                return urlaubTageVerbraucht;
            }
            private set
            {
                urlaubTageVerbraucht = value;
            }
        }
        /// <summary>
        /// Vacation hours newly earned after the old entitlement end. It is 0 when that end already
        /// reaches stop.
        /// </summary>
        private decimal korrekturUrlaubNeuanspruch;
        public decimal KorrekturUrlaubNeuanspruch {
            get {
                if(!Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                }
                return korrekturUrlaubNeuanspruch; 
            }
            set {
                korrekturUrlaubNeuanspruch = value;
            }
        }
        /// <summary>
        /// Vacation days newly earned after the old entitlement end. It is 0 when that end already
        /// reaches stop.
        /// </summary>
        private decimal korrekturUrlaubNeuanspruchTage;
        public decimal KorrekturUrlaubNeuanspruchTage
        {
            get
            {
                if(Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
                }
                return korrekturUrlaubNeuanspruchTage;
            }
            set
            {
                korrekturUrlaubNeuanspruchTage = value;
            }
        }
        /// <summary>
        /// Unlike the guarded properties, this and the other manual correction getters read the
        /// entry in either mode and give 0 when there is none.
        /// </summary>
        public decimal KorrekturUrlaubManuell { get {
                var ukEintrag = UebertragKorrekturEintrag;
                if (ukEintrag == null)
                    return 0;
                else
                    return ukEintrag.KorrekturUrlaubStunden;
            } }

        public decimal KorrekturUrlaubManuellTage {
            get {
                var ukEintrag = UebertragKorrekturEintrag;
                if (ukEintrag == null)
                    return 0;
                else
                    return ukEintrag.KorrekturUrlaubTage;
            } 
        }
        /// <summary>
        /// Throws in days mode, because KorrekturUrlaubNeuanspruch is guarded.
        /// </summary>
        public decimal KorrekturUrlaubSumme { get {
                return KorrekturUrlaubManuell + KorrekturUrlaubNeuanspruch; } }
        public decimal KorrekturUrlaubTageSumme
        {
            get
            {
                return KorrekturUrlaubManuellTage + KorrekturUrlaubNeuanspruchTage;
            }
        }
        public decimal KorrekturStundenManuell { get {
                var ukEintrag = UebertragKorrekturEintrag;
                if (ukEintrag == null)
                    return 0;
                else
                    return ukEintrag.KorrekturStunden;
            } }
        /// <summary>
        /// Branches on the mode first, so it only touches getters that are valid for the active
        /// unit.
        /// </summary>
        public bool KorrekturUrlaubVorhanden { 
            get {
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    return KorrekturUrlaubManuell != 0 || KorrekturUrlaubNeuanspruch != 0;
                }
                else
                {
                    return KorrekturUrlaubManuellTage != 0 || KorrekturUrlaubNeuanspruchTage != 0;
                }
            }
        }
        /// <summary>
        /// Every hour correction applied on top of the raw balance. In Kontoausgleich mode this
        /// includes the balancing term, which cancels the others.
        /// </summary>
        public decimal KorrekturStundenSumme { get {
                return KorrekturStundenManuell
                                + KorrekturStundenNormalstundenMonatsweise
                                + KorrekturStundenUeberstundenzuschlaege
                                + KorrekturKontoausgleich
                                + KorrekturVariableMonatstundenBisMax
                                + KorrekturPauschalierung; } }
        /// <summary>
        /// True when any single correction is non-zero, even if they add up to zero.
        /// </summary>
        public bool KorrekturStundenVorhanden { get {
                return KorrekturStundenManuell != 0
                                || KorrekturStundenNormalstundenMonatsweise != 0
                                || KorrekturStundenUeberstundenzuschlaege != 0
                                || KorrekturKontoausgleich != 0
                                || KorrekturVariableMonatstundenBisMax != 0
                                || KorrekturPauschalierung != 0; } }
        /// <summary>
        /// Applies only when the period starts on the first of a month and stop is the last day of
        /// a month (stop plus one day falls in another month). Otherwise it is 0, so partial months
        /// get no fixed-hours deduction.
        /// </summary>
        public decimal KorrekturStundenNormalstundenMonatsweise { get {
                if (NormalstundenMonatlich > 0)
                {
                    if (start.Day == 1 && stop.AddDays(1).Month != stop.Month)
                    {
                        // Counts the calendar months from start to stop inclusive. For example,
                        // start in March and stop at the end of May of the same year gives 1 + 0 +
                        // 5 - 3 = 3.
                        var anzahlMonate = 1 +
                                12 * (stop.Year - start.Year) + stop.Month - start.Month;
                        // Fixed monthly hours and target hours exclude each other: the constructor
                        // sets Normalstunden to 0 whenever an agreement in the period has fixed
                        // hours.
                        if (Normalstunden > 0) { throw new InvalidOperationException("Normalstunden sollten hier eigentlich 0 sein."); }
                        // With Normalstunden at 0 this is a plain deduction. For example, 160
                        // fixed hours over 3 months gives -480.
                        return Normalstunden - NormalstundenMonatlich * anzahlMonate;
                    }
                }
                return 0;
            } }
        /// <summary>
        /// Set in the constructor to the sum of the surcharge hours on the hour-based shifts.
        /// </summary>
        public decimal KorrekturStundenUeberstundenzuschlaege { get; private set; }
        /// <summary>
        /// Net worked hours here leave out the manual correction. The flat rate absorbs surplus or
        /// deficit up to its cap per month and applies only when
        /// Tools.Time.Month.IsExactlyOneWholeMonth accepts start and stop.
        /// </summary>
        public decimal KorrekturPauschalierung { get
            {
                decimal gearbeiteteStunden = Angerechnet - Normalstunden
                            + KorrekturStundenNormalstundenMonatsweise
                            + KorrekturStundenUeberstundenzuschlaege;
                if (gearbeiteteStunden == 0)
                {
                    return 0;
                } else if(Tools.Time.Month.IsExactlyOneWholeMonth(start, stop))
                {
                    if(gearbeiteteStunden > 0 && PauschaleMehrstundenMonatlich > 0)
                    {
                        var anzahlMonate = 1 +
                                12 * (stop.Year - start.Year) + stop.Month - start.Month;
                        var kuerzungMinMonate = PauschaleMehrstundenMonatlich * anzahlMonate;
                        // Removes the surplus up to the cap. With a cap of 10 and one month, a
                        // surplus of 25 gives -10 and a surplus of 6 gives -6.
                        return Math.Min(kuerzungMinMonate, gearbeiteteStunden) * -1;
                    } else if(gearbeiteteStunden < 0 && PauschaleMinderstundenMonatlich > 0)
                    {
                        var anzahlMonate = 1 +
                                12 * (stop.Year - start.Year) + stop.Month - start.Month;
                        var resultMaxMonate = PauschaleMinderstundenMonatlich * anzahlMonate;
                        // Makes up the deficit up to the cap, so the result is positive. With a
                        // cap of 5, a deficit of -8 gives +5 and a deficit of -3 gives +3.
                        return Math.Min(resultMaxMonate, gearbeiteteStunden * -1);
                    } else {
                        return 0;
                    }
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Hour-based shifts that carry a surcharge, i.e. the shifts behind
        /// KorrekturStundenUeberstundenzuschlaege.
        /// </summary>
        public List<BOEinteilungMitarbeiterStunde> KorrekturStundenUeberstundenzuschlaegeEinteilungen
        {
            get
            {
                return stundenEinteilungen.Where(x => x.ZuschlagTagWoche > 0)
                    .ToList();
            }
        }
        /// <summary>
        /// Final new balance. It adds to the raw balance the three corrections that depend on that
        /// balance or on the worked hours.
        /// </summary>
        public decimal StundenNeu { get {
                return StundenNeuOhneKorrekturStundenPauschalierungOhneKontoausgleich
                                + KorrekturKontoausgleich
                                + KorrekturVariableMonatstundenBisMax
                                + KorrekturPauschalierung; } }
        /// <summary>
        /// Raw new balance before balancing, the variable ceiling and the flat rates.
        /// KorrekturKontoausgleich negates it, so it must not itself include those terms.
        /// </summary>
        public decimal StundenNeuOhneKorrekturStundenPauschalierungOhneKontoausgleich { get {
                return StundenZuletzt + Angerechnet - Normalstunden
                                            + KorrekturStundenManuell
                                            + KorrekturStundenNormalstundenMonatsweise
                                            + KorrekturStundenUeberstundenzuschlaege; } }
        /// <summary>
        /// In Kontoausgleich mode this is the exact negative of the raw balance, so StundenNeu
        /// comes out at 0. Ceiling and flat rates are 0 there, because the constructor sets them
        /// only in Arbeitsvereinbarung mode.
        /// </summary>
        public decimal KorrekturKontoausgleich { get {
                if(Mitarbeiter.Beschaeftigungstyp.AbrechnungsModus == AbrechnungsModus.Kontoausgleich)
                {
                    return StundenNeuOhneKorrekturStundenPauschalierungOhneKontoausgleich * -1;
                }
                return 0;
            } }
        /// <summary>
        /// Pays out the current month up to the ceiling and uses the rest of the ceiling to draw
        /// down a positive old balance. For example, with a ceiling of 80, a base of 60 and an old
        /// balance of 30: 60 + min(30, 20) = 80, so the result is -80 and StundenNeu = 30 + 60 - 80
        /// = 10.
        /// </summary>
        public decimal KorrekturVariableMonatstundenBisMax { get {
                if(MonatStundenVariabelMax > 0)
                {
                    // The variable model requires that no other target model is active. The
                    // constructor ensures this for Normalstunden, while the fixed-hours and
                    // flat-rate checks catch agreements that mix models.
                    if(Normalstunden != 0
                        || KorrekturStundenNormalstundenMonatsweise != 0
                        || PauschaleMehrstundenMonatlich != 0
                        || PauschaleMinderstundenMonatlich != 0)
                    {
                        throw new InvalidOperationException("Normalstunden, monatliche Fixstunden und Pauschalierungen sollten hier eigentlich 0 sein.");
                    }
                    var result = (KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMax + KorrekturVariableMonatstundenBisMax_Helper_Saldenabbau) * -1;
                    return result;
                } else
                {
                    return 0;
                }
            } 
        }
        /// <summary>
        /// Credited hours plus surcharges, which is what the ceiling is measured against.
        /// </summary>
        public decimal KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBasis { get {
                return Angerechnet
                        + KorrekturStundenUeberstundenzuschlaege;
            } }
        /// <summary>
        /// True only above the ceiling; a base exactly equal to it counts as not exceeded.
        /// </summary>
        public bool KorrekturVariableMonatstundenBisMax_Helper_MaxUeberschritten { get {
                return KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBasis > MonatStundenVariabelMax;
            } }
        /// <summary>
        /// The base capped at the ceiling. For example, a base of 95 with a ceiling of 80 gives 80,
        /// leaving 15 hours on the balance.
        /// </summary>
        public decimal KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMax { get {
                if(!KorrekturVariableMonatstundenBisMax_Helper_MaxUeberschritten)
                {
                    return KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBasis;
                }
                return MonatStundenVariabelMax;
            } }
        /// <summary>
        /// Draws down the old balance only when it is positive and the month stayed below the
        /// ceiling. The draw is limited by the room left under the ceiling.
        /// </summary>
        public decimal KorrekturVariableMonatstundenBisMax_Helper_Saldenabbau { get {
                if (StundenZuletzt > 0 
                    && !KorrekturVariableMonatstundenBisMax_Helper_MaxUeberschritten)
                {
                    var maximalVerfuegbar = MonatStundenVariabelMax 
                        - KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBasis;
                    var tatsaechlichVerfuegbar = Math.Min(StundenZuletzt, maximalVerfuegbar);
                    return tatsaechlichVerfuegbar;
                }
                return 0;
            } }
        /// <summary>
        /// Splits the capped current-month hours by branch cost centre, walking the days in order
        /// with hour shifts before day shifts on each day. Earlier shifts therefore use up the
        /// ceiling first. For example, with a ceiling of 80, 50 hours at X and then 40 at Y give
        /// X=50 and Y=30.
        /// </summary>
        public Dictionary<string, decimal> KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMaxNachKostenstelle()
        {
            var ausgabe = new Dictionary<string, decimal>();

            for (var d = start; d <= stop; d = d.AddDays(1))
            {
                foreach (var einteilung in stundenEinteilungen
                                        .Where(x => x.Datum == d)
                                        .OrderBy(x => x.Datum)
                                        .ToList())
                {
                    // Hour shifts contribute surcharges as well, matching the base, which adds
                    // surcharges only from hour shifts.
                    KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMaxNachKostenstelle_AddHelper(
                        ausgabe,
                        einteilung.Abteilung.Filiale.LohnbueroKostenstelle ?? "Keine Kostenstelle bei Filiale hinterlegt",
                        einteilung.StundenAngerechnet + einteilung.ZuschlagTagWoche);
                }
                foreach (var einteilung in tagesEinteilungen
                                        .Where(x => x.Datum == d)
                                        .OrderBy(x => x.Datum)
                                        .ToList())
                {
                    KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMaxNachKostenstelle_AddHelper(
                        ausgabe,
                        einteilung.Abteilung.Filiale.LohnbueroKostenstelle ?? "Keine Kostenstelle bei Filiale hinterlegt",
                        einteilung.StundenAngerechnet);
                }
            }

            // The split must add up to the capped total. Shifts dated outside start..stop count in
            // Angerechnet but are never visited here, so they would trip this check.
            if(ausgabe.Values.Sum() != KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMax)
            {
                throw new InvalidOperationException($"Fehler bei der Berechnung der KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMaxNachKostenstelle bei {Mitarbeiter}. Summe passt nicht zusammen.");
            }
            return ausgabe;
        }
        /// <summary>
        /// Adds as much as still fits under the ceiling across all cost centres. The key is created
        /// with 0 first so that the += below has an entry to update.
        /// </summary>
        private void KorrekturVariableMonatstundenBisMax_Helper_AktuellerMonatBisMaxNachKostenstelle_AddHelper(Dictionary<string, decimal> ausgabe, string kostenstelle, decimal toAddVerfuegbar)
        {
            if(!ausgabe.ContainsKey(kostenstelle))
            {
                ausgabe.Add(kostenstelle, 0);
            }
            var aktuelleSummeAllerKostenstellen = ausgabe.Values.Sum();
            var verbleibend = MonatStundenVariabelMax - aktuelleSummeAllerKostenstellen;
            var tatsaechlichVerfuegbar = Math.Min(toAddVerfuegbar, verbleibend);
            ausgabe[kostenstelle] += tatsaechlichVerfuegbar;
        }
        /// <summary>
        /// Old balance minus hours taken plus manual and new-entitlement corrections. For example,
        /// 40 - 16 + 8 = 32. Throws in days mode through the guarded getters.
        /// </summary>
        public decimal UrlaubStundenNeu
        {
            get
            {
                return UrlaubStundenZuletzt - UrlaubVerbraucht + KorrekturUrlaubSumme;
            }
        }
        public decimal UrlaubTageNeu
        {
            get
            {
                return UrlaubTageZuletzt - UrlaubTageVerbraucht + KorrekturUrlaubTageSumme;
            }
        }
        /// <summary>
        /// Converted with the agreement valid on stop. It is null when the agreement changed during
        /// the period, because no single weekly figure applies then.
        /// </summary>
        public decimal? UrlaubStundenNeuInWochen { get {
                if (!Wochenstunden.HasValue)
                {
                    return null;
                }
                var normalstundenAktuell = BONormalstunden.getAusMitarbeiterFuerDatum(Mitarbeiter,
                        stop);
                return normalstundenAktuell.ConvertStundenToWochen(UrlaubStundenNeu, 1);
            }
        }
        /// <summary>
        /// Days divided by working days per week, rounded to one decimal with midpoints away from
        /// zero. For example, 13 days at 4 days a week gives 3.25, which becomes 3.3. It is 0 when
        /// the agreement has no hours or working time stored.
        /// </summary>
        public decimal? UrlaubTageNeuInWochen
        {
            get
            {
                if (!Wochenstunden.HasValue)
                {
                    return null;
                }
                var normalstundenAktuell = BONormalstunden.getAusMitarbeiterFuerDatum(Mitarbeiter,
                        stop);
                if (normalstundenAktuell.HatNormalstundenBzwArbeitszeitHinterlegt)
                {
                    return Math.Round(UrlaubTageNeu / normalstundenAktuell.ArbeitsTageProWoche, 1, MidpointRounding.AwayFromZero);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The order of steps matters: start must be set before the agreements for the period are
        /// queried, and the shift lists must be stored before Angerechnet and the surcharges are
        /// summed.
        /// </summary>
        public StundenuebertragZeile(BOMitarbeiter pMitarbeiter, DateTime pStop,
                        List<BOEinteilungMitarbeiterStunde> pStundenEinteilungen,
                        List<BOEinteilungMitarbeiterTag> pTagesEinteilungen,
                        List<UeberstundenErmittlung.BerechnungsZeile> pUeberstunden
                        )
        {
            // A stop on or before the last transfer date would reopen a closed period, so it is
            // rejected.
            if (pStop <= pMitarbeiter.PlusMinusKorrDatum)
            {
                throw new ArgumentOutOfRangeException($"{pMitarbeiter} wurde bereits per {pMitarbeiter.PlusMinusKorrDatum:d} übertragen. Übertragsdatum {pStop:d} liegt im bereits abgeschlossenen Bereich");
            }
            Mitarbeiter = pMitarbeiter;
            LetzterUebertrag = pMitarbeiter.PlusMinusKorrDatum.Date;
            LetztesUrlBisDatum = pMitarbeiter.UrlaubsanspruchBis;
            StundenZuletzt = pMitarbeiter.PlusMinusStundenKorrektur;
            // Both conditions must hold; otherwise fixed monthly hours are 0 and the period falls
            // back to target hours or another model.
            NormalstundenMonatlich = (pMitarbeiter.Beschaeftigungstyp.AbrechnungsModus == AbrechnungsModus.Arbeitsvereinbarung
                    && IsDurchgehendGleicheFixeNormalstunden(pMitarbeiter, pStop))
                ? pMitarbeiter.GetNormalStundenEintragFuerTag(pStop).MonatsStundenFix
                : 0;
            // The period begins the day after the last transfer, so that day is never counted
            // twice.
            start = LetzterUebertrag.AddDays(1);
            stop = pStop;
            ArbeitsvereinbarungenImZeitraum = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum_OriginalOnly(
            pMitarbeiter,
            start,
            pStop);
            // A ceiling is accepted only if at least one agreement has a positive value, all
            // agreements in the period share the same value (a mix with 0 also fails) and start
            // and stop lie in the same month. Otherwise an error is shown, construction carries
            // on, and the ceiling stays 0.
            if(ArbeitsvereinbarungenImZeitraum.Any(x => x.VariabelBisMaxMonatStunden != 0))
            {
                if(ArbeitsvereinbarungenImZeitraum.Count() > 0
                    && ArbeitsvereinbarungenImZeitraum.Any(x => x.VariabelBisMaxMonatStunden > 0)
                    && ArbeitsvereinbarungenImZeitraum.GroupBy(x => x.VariabelBisMaxMonatStunden).Count() == 1
                    && start.GetMonth() == pStop.GetMonth())
                {
                    // Outside Arbeitsvereinbarung mode the ceiling stays 0 even when the
                    // agreements define one.
                    MonatStundenVariabelMax = (pMitarbeiter.Beschaeftigungstyp.AbrechnungsModus == AbrechnungsModus.Arbeitsvereinbarung)
                        ? ArbeitsvereinbarungenImZeitraum.First().VariabelBisMaxMonatStunden
                        : 0;
                }
                else
                {
                    Message.Error($"Voraussetzung für Abrechnung mit variablen Stunden bis zu einer Maximalgrenze bei {pMitarbeiter} nicht erfüllt. Bitte überprüfen Sie die Arbeitsvereinbarungen im Zeitraum.");
                }
            }
            // nur im Stundenkonto-Modus wird ein Nicht-null-Wert ausgewertet
            PauschaleMehrstundenMonatlich = (pMitarbeiter.Beschaeftigungstyp.AbrechnungsModus == AbrechnungsModus.Arbeitsvereinbarung
                    && pMitarbeiter.GetNormalStundenEintragFuerTag(pStop) == pMitarbeiter.GetNormalStundenEintragFuerTag(pMitarbeiter.PlusMinusKorrDatum.AddDays(1)))
                ? pMitarbeiter.GetNormalStundenEintragFuerTag(pStop).PauschalierteMehrUeberstunden
                : 0;
            // Like the surplus cap above, the deficit cap needs the entry for stop to equal the
            // entry for the first day of the period. If the agreement changed within the period,
            // no flat rate applies.
            PauschaleMinderstundenMonatlich = (pMitarbeiter.Beschaeftigungstyp.AbrechnungsModus == AbrechnungsModus.Arbeitsvereinbarung
                    && pMitarbeiter.GetNormalStundenEintragFuerTag(pStop) == pMitarbeiter.GetNormalStundenEintragFuerTag(pMitarbeiter.PlusMinusKorrDatum.AddDays(1)))
                ? pMitarbeiter.GetNormalStundenEintragFuerTag(pStop).PauschalierteMinderstunden
                : 0;
            // The lists are stored as given. Angerechnet below sums them without any date filter.
            this.stundenEinteilungen = pStundenEinteilungen;
            this.tagesEinteilungen = pTagesEinteilungen;
            Angerechnet = this.stundenEinteilungen.Sum(x => x.StundenAngerechnet) + this.tagesEinteilungen.Sum(x => x.StundenAngerechnet); // Stunden, die am Tag gearbeitet wurden; Achtung: wird nur für Stundenkonto-Mitarbeiter/Stundenberechnung verwendet

            // Only the fields for the active unit are filled. The other unit's fields stay 0 and
            // their getters throw.
            if (Program.ConfigServer.UrlaubInStunden)
            {
                UrlaubStundenZuletzt = pMitarbeiter.PlusMinusUrlaubKorrektur;
                // New entitlement accrues from the day after the old entitlement end up to stop,
                // and only when that end lies before stop.
                KorrekturUrlaubNeuanspruch = pMitarbeiter.UrlaubsanspruchBis >= pStop
                        ? 0
                        : UrlaubsanspruchStunden.getUrlaubAnspruchNeuEntstehung(pMitarbeiter.UrlaubsanspruchBis.AddDays(1), pStop, pMitarbeiter, true);
                UrlaubVerbraucht = UrlaubsanspruchStunden.getUrlaubStundenVerbraucht(tagesEinteilungen, stundenEinteilungen);//Urlaub-Stunden, die während dem Zeitraum genommen wurden
            }
            else
            {
                // Days-mode counterpart of the new entitlement, using the same date window.
                KorrekturUrlaubNeuanspruchTage = pMitarbeiter.UrlaubsanspruchBis >= pStop
                        ? 0
                        : UrlaubsanspruchTage.getUrlaubAnspruchTageNeuEntstehung(pMitarbeiter.UrlaubsanspruchBis.AddDays(1), pStop, pMitarbeiter, true);
                UrlaubTageZuletzt = pMitarbeiter.PlusMinusUrlaubKorrekturTage;
                UrlaubTageVerbraucht = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(tagesEinteilungen, stundenEinteilungen);//Urlaub-Tage, die während dem Zeitraum genommen wurden
            }
            
            // Target hours come from the employee's per-period calculation only when neither fixed
            // monthly hours nor a variable ceiling appear in any agreement of the period.
            Normalstunden = (Mitarbeiter.Beschaeftigungstyp.AbrechnungsModus == AbrechnungsModus.Arbeitsvereinbarung
                            && ArbeitsvereinbarungenImZeitraum.All(x => x.MonatsStundenFix == 0)
                            && ArbeitsvereinbarungenImZeitraum.All(x => x.VariabelBisMaxMonatStunden == 0))
                        ? Mitarbeiter.GetNormalStundenFuerZeitraum(start, stop, false)
                        : 0; //Achtung: wird nur für Stundenkonto-Mitarbeiter/Stundenberechnung verwendet
            // The entitlement end moves forward only when it lies before stop; otherwise the old
            // date is kept.
            NeuesUrlBisDatum = LetztesUrlBisDatum < stop 
                        ? UrlaubsanspurchAendern.GetNextUrlStop(LetztesUrlBisDatum) 
                        : LetztesUrlBisDatum;
            // An exit date before the new entitlement end caps it, so entitlement is not carried
            // past the exit.
            if (Mitarbeiter.Austrittsdatum != null && (Mitarbeiter.Austrittsdatum < NeuesUrlBisDatum))
            {
                NeuesUrlBisDatum = (DateTime)Mitarbeiter.Austrittsdatum;
            }
            var normalstundenAktuell = BONormalstunden.getAusMitarbeiterFuerDatum(Mitarbeiter,
                    stop);
            var normalstundenUehNeu = BONormalstunden.getAusMitarbeiterFuerDatum(Mitarbeiter,
                    Mitarbeiter.PlusMinusKorrDatum.AddDays(1));
            // A weekly figure is kept only when the agreement on stop equals the one on the first
            // day of the period.
            Wochenstunden = normalstundenAktuell != normalstundenUehNeu
                    ? null
                    : (decimal?)normalstundenAktuell.WochenStundenKontrollzahl;
            KorrekturStundenUeberstundenzuschlaege = stundenEinteilungen.Sum(x => x.ZuschlagTagWoche);
            Ueberstunden = pUeberstunden;
            // Unlike ArbeitsvereinbarungenImZeitraum, this range starts at the last transfer date
            // itself.
            var alleMoeglichenNormalstundenEintraege = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(pMitarbeiter, pMitarbeiter.PlusMinusKorrDatum, stop);
            // The warning is evaluated only when
            // Plausibilitaetspruefung.isArbeitsvereinbarungenMitIntervallInVerwendung returns
            // false. It flags any of three unit-specific values that differ between the entries.
            if(!Plausibilitaetspruefung.isArbeitsvereinbarungenMitIntervallInVerwendung(pMitarbeiter))
            {
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    WarneWegenWechselndenNormalstunden = alleMoeglichenNormalstundenEintraege.Select(x => x.WochenStundenKontrollzahl).Distinct().Count() > 1
                    || alleMoeglichenNormalstundenEintraege.Select(x => x.UrlaubJaehrlichStundenInTagen).Distinct().Count() > 1
                    || alleMoeglichenNormalstundenEintraege.Select(x => x.UrlaubJaehrlichStunden).Distinct().Count() > 1;
                }
                else
                {
                    WarneWegenWechselndenNormalstunden = alleMoeglichenNormalstundenEintraege.Select(x => x.TageMitNormalStunden).Distinct().Count() > 1
                        || alleMoeglichenNormalstundenEintraege.Select(x => x.ArbeitsTageProWoche).Distinct().Count() > 1
                        || alleMoeglichenNormalstundenEintraege.Select(x => x.UrlaubJaehrlichTage).Distinct().Count() > 1;
                }
            }

            // Checks the year after the old entitlement end. Unless each value has exactly one
            // distinct figure, the flag is set, and this also happens when no entries exist at all
            // (a count of 0).
            if(LetztesUrlBisDatum < stop)
            {
                var normalstundenAltJahr = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(Mitarbeiter, LetztesUrlBisDatum.AddDays(1), 
                                                                LetztesUrlBisDatum.AddYears(1));
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    if (normalstundenAltJahr.Select(x => x.UrlaubJaehrlichStundenInTagen).Distinct().Count() != 1
                        || normalstundenAltJahr.Select(x => x.UrlaubJaehrlichStunden).Distinct().Count() != 1)
                    {
                        WarneWegenUneinheitlicherUrlaubsjahrBerechnung = true;
                    }
                }
                else
                {
                    if (normalstundenAltJahr.Select(x => x.TageMitNormalStunden).Distinct().Count() != 1
                        || normalstundenAltJahr.Select(x => x.ArbeitsTageProWoche).Distinct().Count() != 1
                        || normalstundenAltJahr.Select(x => x.UrlaubJaehrlichTage).Distinct().Count() != 1)
                    {
                        WarneWegenUneinheitlicherUrlaubsjahrBerechnung = true;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps entries that overlap the period and have fixed hours, sorted by start. The lambda
        /// joins an entry to the current run when it starts the day after the previous one ends and
        /// has the same fixed value. Only a single run reaching from the period start to stop
        /// passes, so a gap, a change from 160 to 150, or no entries at all gives false.
        /// </summary>
        public static bool IsDurchgehendGleicheFixeNormalstunden(BOMitarbeiter pMitarbeiter, DateTime pStop)
        {
            var checkStartDate = pMitarbeiter.PlusMinusKorrDatum.AddDays(1);
            IEnumerable<IEnumerable<BONormalstunden>> groupedByFhconsecutivenums = pMitarbeiter.NormalStunden
                .Where(x => x.DatumStop >= checkStartDate
                    && x.DatumStart <= pStop
                    && x.MonatsStundenFix > 0)
                .OrderBy(x => x.DatumStart)
                .GroupAdjacentBy((x, y) => y.DatumStart == x.DatumStop.AddDays(1)
                    && x.MonatsStundenFix == y.MonatsStundenFix);
            return (groupedByFhconsecutivenums.Count() == 1
                && groupedByFhconsecutivenums.First().First().DatumStart <= checkStartDate
                && groupedByFhconsecutivenums.Last().Last().DatumStop >= pStop);
        }
        /// <summary>
        /// Same run check as IsDurchgehendGleicheFixeNormalstunden, applied to the variable monthly
        /// ceiling.
        /// </summary>
        public static bool IsDurchgehendGleicheVariablenMonatstunden(BOMitarbeiter pMitarbeiter, DateTime pStop)
        {
            var checkStartDate = pMitarbeiter.PlusMinusKorrDatum.AddDays(1);
            IEnumerable<IEnumerable<BONormalstunden>> groupedByFhconsecutivenums = pMitarbeiter.NormalStunden
                .Where(x => x.DatumStop >= checkStartDate
                    && x.DatumStart <= pStop
                    && x.VariabelBisMaxMonatStunden > 0)
                .OrderBy(x => x.DatumStart)
                .GroupAdjacentBy((x, y) => y.DatumStart == x.DatumStop.AddDays(1)
                    && x.VariabelBisMaxMonatStunden == y.VariabelBisMaxMonatStunden);
            return (groupedByFhconsecutivenums.Count() == 1
                && groupedByFhconsecutivenums.First().First().DatumStart <= checkStartDate
                && groupedByFhconsecutivenums.Last().Last().DatumStop >= pStop);
        }
        /// <summary>
        /// Set in the constructor when agreements since the last transfer differ in weekly or
        /// vacation figures.
        /// </summary>
        public bool WarneWegenWechselndenNormalstunden { get; set; }
        /// <summary>
        /// Set in the constructor when the agreements of the vacation year after the old
        /// entitlement end are not uniform.
        /// </summary>
        public bool WarneWegenUneinheitlicherUrlaubsjahrBerechnung { get; set; }


        /// <summary>
        /// Sums each correction over all rows and adds one line per non-zero sum. The format
        /// sections give a sign for positive and negative values and "0" for zero, so 12.5 prints
        /// as "+12.5" and -3 as "-3".
        /// </summary>
        public static string[] StundenKorrekturenToString(List<Berechnungen.StundenuebertragZeile> mL, bool UeberstundenAufschluesseln)
        {
            // The per-overtime breakdown relies on Single() below, so it is only allowed for
            // exactly one row.
            if (mL.Count != 1 & UeberstundenAufschluesseln)
            {
                throw new ArgumentException("Aufschlüsseln von Überstundenzuschlägen nur für einzelnen Mitarbeiter möglich");
            }

            List<string> output = new List<string>();
            if (mL.Sum(x => x.KorrekturStundenManuell) != 0)
            {
                output.Add(string.Format("{0:+#.##;-#.##;0}", mL.Sum(x => x.KorrekturStundenManuell)));
            }
            // The surcharge line depends on the overtime duration, not the surcharge, so it is
            // shown when overtime exists even if the summed surcharge is 0.
            if (mL.Sum(x => x.UeberstundenMitZuschlag.Sum(y => y.DauerUeberstunden)) != 0)
            {
                output.Add(string.Format("{0:+0.##;-0.##;0} Überstundenzuschlag (für {1:0.##} Überstd.)", 
                    mL.Sum(x => x.KorrekturStundenUeberstundenzuschlaege),
                    mL.Sum(x => x.UeberstundenMitZuschlag.Sum(y => y.DauerUeberstunden))));
                    // Lists each surcharged overtime with its date, time span and type, indented
                    // under the surcharge line.
                    if(UeberstundenAufschluesseln)
                    {
                        foreach (var ueberstde in mL.Single().UeberstundenMitZuschlag)
                        {
                            output.Add(string.Format("  {0:0.00} am {1:ddd dd.MM} {2}-{3} {4}",
                                ueberstde.UeberstundenZuschlagGerundet, 
                                ueberstde.Einteilung.Datum,
                                ueberstde.Einteilung.Startzeit.ToTimeStringRoundedHHmm(), 
                                ueberstde.Einteilung.Stopzeit.ToTimeStringRoundedHHmm(),
                                ueberstde.UeberstundenTyp.ToFriendlyString(ShowUeberstundePraefix: true)));
                        }
                    }
            }
            if (mL.Sum(x => x.KorrekturStundenNormalstundenMonatsweise) != 0)
            {
                output.Add(string.Format("{0:+0.##;-0.##;0} Fixstunden monatlich", mL.Sum(x => x.KorrekturStundenNormalstundenMonatsweise)));
            }
            if (mL.Sum(x => x.KorrekturVariableMonatstundenBisMax) != 0)
            {
                output.Add(string.Format("{0:+0.##;-0.##;0} Variabel bis Maximum/Monat", mL.Sum(x => x.KorrekturVariableMonatstundenBisMax)));
            }
            if (mL.Sum(x => x.KorrekturKontoausgleich) != 0)
            {
                output.Add(string.Format("{0:+0.##;-0.##;0} Kontoausgleich (auf 0)", mL.Sum(x => x.KorrekturKontoausgleich)));
            }
            if (mL.Sum(x => x.KorrekturPauschalierung) != 0)
            {
                output.Add(string.Format("{0:+0.##;-0.##;0} Pauschalierte Mehr-/Minderstunden", mL.Sum(x => x.KorrekturPauschalierung)));
            }
            // A total line is added only when at least two lines are present; a single line
            // already is the total.
            if (output.Count >= 2)
            {
                output.Add(string.Format("= {0:+0.##;-0.##;0}", mL.Sum(x => x.KorrekturStundenSumme)));
            }
            return output.ToArray();
        }
        /// <summary>
        /// Builds one space-joined line for the active vacation unit, with a total only when both
        /// manual and new-entitlement parts are non-zero.
        /// </summary>
        internal static string UrlaubKorrekturenToString(List<Berechnungen.StundenuebertragZeile> mL)
        {
            List<string> output = new List<string>();

            if (Program.ConfigServer.UrlaubInStunden)
            {
                if (mL.Sum(x => x.KorrekturUrlaubManuell) != 0)
                {
                    output.Add(string.Format("{0:+#.##;-#.##;0}", mL.Sum(x => x.KorrekturUrlaubManuell)));
                }
                if (mL.Sum(x => x.KorrekturUrlaubNeuanspruch) != 0)
                {
                    output.Add(string.Format("{0:+#.##;-#.##;0} Neuansprüche", mL.Sum(x => x.KorrekturUrlaubNeuanspruch)));
                }
                if (output.Count >= 2)
                {
                    output.Add(string.Format("= {0:#.##} Stunden", mL.Sum(x => x.KorrekturUrlaubSumme)));
                }
            }
            else
            {
                if (mL.Sum(x => x.KorrekturUrlaubManuellTage) != 0)
                {
                    output.Add(string.Format("{0:+#.##;-#.##;0}", mL.Sum(x => x.KorrekturUrlaubManuellTage)));
                }
                if (mL.Sum(x => x.KorrekturUrlaubNeuanspruchTage) != 0)
                {
                    output.Add(string.Format("{0:+#.##;-#.##;0} Neuansprüche", mL.Sum(x => x.KorrekturUrlaubNeuanspruchTage)));
                }
                if (output.Count >= 2)
                {
                    output.Add(string.Format("= {0:#.##} Tage", mL.Sum(x => x.KorrekturUrlaubTageSumme)));
                }
            }
            return string.Join(" ", output.ToArray());
        }
    }
}
