/*
 * Computes one employee's vacation balance in hours as of a cutoff date (Stichtag). It starts from
 * the balance stored at the employee's last transfer (PlusMinusKorrDatum) and uses the hour and
 * day assignments handed in by the caller. The constructor only validates and stores its inputs;
 * every figure is worked out when first read. The accrual and the four usage sums are cached in
 * nullable fields, and the normal-hours entry is cached once it is found. NeuerStand combines the
 * stored balance, the accrual since the transfer and the usage since the transfer. The overhang
 * and start-of-year figures reuse the same sums together with entitlement shares measured against
 * UrlaubsanspruchBis.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsStundenRechnung
    {
        /// <summary>
        /// Nullable so that a computed zero can be told apart from a value that has not been
        /// computed yet; the other nullable decimals below follow the same pattern.
        /// </summary>
        private decimal? anspruecheNeuZugeschrieben;
        private BONormalstunden normalstundenEintrag;
        /// <summary>
        /// These four sequences are summed exactly as given, with no date filtering here; the
        /// caller decides which assignments each window contains.
        /// </summary>
        private IEnumerable<BOEinteilungMitarbeiterStunde> stundenEinteilungenSeitJahresanfang;
        private IEnumerable<BOEinteilungMitarbeiterStunde> stundenEinteilungenSeitUebertrag;
        private IEnumerable<BOEinteilungMitarbeiterTag> tagEinteilungenSeitJahresanfang;
        private IEnumerable<BOEinteilungMitarbeiterTag> tagEinteilungenSeitUebertrag;
        private decimal? verbrauchtSeitJahresanfangStundenweise;
        private decimal? verbrauchtSeitJahresanfangTagweise;
        private decimal? verbrauchtSeitUebertragStundenweise;
        private decimal? verbrauchtSeitUebertragTagweise;

        public UrlaubsStundenRechnung(BOMitarbeiter pMitarbeiter,
                                    DateTime pStichtag,
                                    IEnumerable<BOEinteilungMitarbeiterStunde> pStundenEinteilungenSeitUebertrag,
                                    IEnumerable<BOEinteilungMitarbeiterTag> pTagEinteilungenSeitUebertrag,
                                    IEnumerable<BOEinteilungMitarbeiterStunde> pStundenEinteilungenSeitJahresanfang,
                                    IEnumerable<BOEinteilungMitarbeiterTag> pTagEinteilungenSeitJahresanfang)
        {
            // A cutoff equal to the transfer date passes this check; AnspruecheNeuZugeschrieben
            // then yields 0 instead of asking for an empty accrual range.
            if (pStichtag < pMitarbeiter.PlusMinusKorrDatum)
            { throw new InvalidOperationException(string.Format("Stichtag {0:d} liegt vor Stundenübertrag von {1} ({2:d})", pStichtag, pMitarbeiter.ToStringUserReadable(), pMitarbeiter.PlusMinusKorrDatum)); }
            // Both checks throw before any field is set, so a rejected instance never holds
            // partial state.
            if (pMitarbeiter.UrlaubsanspruchBis < pMitarbeiter.PlusMinusKorrDatum)
            { throw new InvalidOperationException(string.Format("Stammdaten von {0} sind fehlerhaft. UrlaubsanspruchBis ({1:d}) liegt vor letztem Stundenübertrag ({2:d})", pMitarbeiter.ToStringUserReadable(), pMitarbeiter.UrlaubsanspruchBis, pMitarbeiter.PlusMinusKorrDatum)); }
            this.Mitarbeiter = pMitarbeiter;
            this.Stichtag = pStichtag;
            this.stundenEinteilungenSeitUebertrag = pStundenEinteilungenSeitUebertrag;
            this.tagEinteilungenSeitUebertrag = pTagEinteilungenSeitUebertrag;
            this.stundenEinteilungenSeitJahresanfang = pStundenEinteilungenSeitJahresanfang;
            this.tagEinteilungenSeitJahresanfang = pTagEinteilungenSeitJahresanfang;
        }

        /// <summary>
        /// Accrual is requested from the day after the transfer through the Stichtag. When the
        /// Stichtag equals the transfer date, 0 is stored instead of calling the accrual function.
        /// </summary>
        public decimal AnspruecheNeuZugeschrieben
        {
            get
            {
                if (!this.anspruecheNeuZugeschrieben.HasValue)
                {
                    if (this.IsStichtagNachUebertrag)
                    { this.anspruecheNeuZugeschrieben = UrlaubsanspruchStunden.getUrlaubAnspruchNeuEntstehung(this.Mitarbeiter.PlusMinusKorrDatum.AddDays(1), this.Stichtag, this.Mitarbeiter, true); }
                    else
                    { this.anspruecheNeuZugeschrieben = 0M; }
                }
                return this.anspruecheNeuZugeschrieben.Value;

            }
        }

        public bool IsStichtagNachUebertrag
        { get { return this.Stichtag > this.Mitarbeiter.PlusMinusKorrDatum; } }

        public BOMitarbeiter Mitarbeiter { get; private set; }

        /// <summary>
        /// Example: a stored balance of 40, an accrual of 8 and usage of 12 hours give 40 + 8 − 12
        /// = 36.
        /// </summary>
        public decimal NeuerStand
        {
            get { return this.StandZuletzt + this.AnspruecheNeuZugeschrieben - this.VerbrauchtSeitUebertragGesamt; }
        }

        /// <summary>
        /// Not cached, so every read calls getUrlaubAnspruchAliquot for 1 January through the
        /// Stichtag again. It adds this year's usage back onto the overhang and subtracts the
        /// year-to-date aliquot entitlement. Example: an overhang of 10, usage of 16 and an
        /// entitlement of 20 give 6.
        /// </summary>
        public decimal UeberhangPerJahresanfangVorbehaltlichManuelleKorrekturen
        {
            get
            {
                var jahresAnspruch = UrlaubsanspruchStunden.getUrlaubAnspruchAliquot(this.JahresErster, this.Stichtag, this.Mitarbeiter);
                return this.NeuerStandUeberhang + this.VerbrauchtSeitJahresanfangGesamt - jahresAnspruch;
            }
        }

         /// <summary>
         /// GetValueOrDefault turns a failed conversion into 0, so a result of zero may mean that
         /// no normal hours are set; ToString checks HatNormalstundenBzwArbeitszeitHinterlegt
         /// before printing this value.
         /// </summary>
         public decimal NeuerStandTage
        {
            get { return this.NormalstundenEintrag.ConvertStundenToArbeitsTage(this.NeuerStand).GetValueOrDefault(); }
        }

        /// <summary>
        /// Starts from the stored balance minus the usage since the transfer, without the accrual
        /// that NeuerStand adds. It then shifts that value by the aliquot entitlement lying between
        /// the Stichtag and UrlaubsanspruchBis.
        /// </summary>
        public decimal NeuerStandUeberhang
        {
            get
            {
                decimal undVeraendert = this.StandZuletzt - this.VerbrauchtSeitUebertragGesamt;

                // If the Stichtag is before the entitlement end, the share from the day after the
                // Stichtag to UrlaubsanspruchBis is subtracted. If it is after, the share from the
                // day after UrlaubsanspruchBis to the Stichtag is added. On the end date itself
                // neither branch runs.
                if (this.Stichtag < this.Mitarbeiter.UrlaubsanspruchBis)
                {
                    decimal aliquotAnspruchRestL = UrlaubsanspruchStunden.getUrlaubAnspruchAliquot(this.Stichtag.AddDays(1), this.Mitarbeiter.UrlaubsanspruchBis, this.Mitarbeiter);
                    undVeraendert -= aliquotAnspruchRestL;
                }
                else if (this.Stichtag > this.Mitarbeiter.UrlaubsanspruchBis)
                {
                    decimal aliquotAnspruchRestL = UrlaubsanspruchStunden.getUrlaubAnspruchAliquot(this.Mitarbeiter.UrlaubsanspruchBis.AddDays(1), this.Stichtag, this.Mitarbeiter);
                    undVeraendert += aliquotAnspruchRestL;
                }

                return undVeraendert;
            }
        }

        public decimal NeuerStandUeberhangTage
        {
            get { return this.NormalstundenEintrag.ConvertStundenToArbeitsTage(this.NeuerStandUeberhang).GetValueOrDefault(); }
        }

        /// <summary>
        /// Looked up for the Stichtag on the first read. A null result is not cached, so the lookup
        /// repeats on later reads.
        /// </summary>
        public BONormalstunden NormalstundenEintrag
        {
            get
            {
                if (this.normalstundenEintrag == null)
                { this.normalstundenEintrag = BONormalstunden.getAusMitarbeiterFuerDatum(this.Mitarbeiter, this.Stichtag); }
                return this.normalstundenEintrag;
            }
        }

        /// <summary>
        /// Read from the employee on every access rather than stored by the constructor.
        /// </summary>
        public decimal StandZuletzt
        {
            get { return this.Mitarbeiter.PlusMinusUrlaubKorrektur; }
        }

        public DateTime Stichtag { get; private set; }

        /// <summary>
        /// JahresErster and JahresLetzter follow the Stichtag's calendar year regardless of
        /// UrlaubsanspruchBis.
        /// </summary>
        public DateTime JahresErster
        {
            get { return new DateTime(this.Stichtag.Year, 1, 1); }
        }

        public DateTime JahresLetzter
        {
            get { return new DateTime(this.Stichtag.Year, 12, 31); }
        }

        /// <summary>
        /// Full calendar-year aliquot entitlement; no other member of this class reads it.
        /// </summary>
        public decimal GesamtJahrAnspruchAliquot
        {
            get
            {
                return UrlaubsanspruchStunden.getUrlaubAnspruchAliquot(this.JahresErster, this.JahresLetzter, this.Mitarbeiter);
            }
        }

        /// <summary>
        /// Sum on an empty sequence gives 0, so an employee without assignments shows no usage.
        /// </summary>
        public decimal VerbrauchtSeitJahresanfangGesamt
        {
            get { return this.VerbrauchtSeitJahresanfangTagweise + this.VerbrauchtSeitJahresanfangStundenweise; }
        }

        /// <summary>
        /// The source sequence is enumerated only on the first read; later reads return the cached
        /// sum even if a lazily evaluated source would now yield something else.
        /// </summary>
        public decimal VerbrauchtSeitJahresanfangStundenweise
        {
            get
            {
                if (!this.verbrauchtSeitJahresanfangStundenweise.HasValue)
                { this.verbrauchtSeitJahresanfangStundenweise = this.stundenEinteilungenSeitJahresanfang.Sum(x => x.StundenAngerechnet); }
                return this.verbrauchtSeitJahresanfangStundenweise.Value;
            }
        }

        public decimal VerbrauchtSeitJahresanfangTagweise
        {
            get
            {
                if (!this.verbrauchtSeitJahresanfangTagweise.HasValue)
                { this.verbrauchtSeitJahresanfangTagweise = this.tagEinteilungenSeitJahresanfang.Sum(x => x.StundenAngerechnet); }
                return this.verbrauchtSeitJahresanfangTagweise.Value;
            }
        }

        public decimal VerbrauchtSeitUebertragGesamt
        {
            get { return this.VerbrauchtSeitUebertragTagweise + this.VerbrauchtSeitUebertragStundenweise; }
        }

        public decimal VerbrauchtSeitUebertragStundenweise
        {
            get
            {
                if (!this.verbrauchtSeitUebertragStundenweise.HasValue)
                { this.verbrauchtSeitUebertragStundenweise = this.stundenEinteilungenSeitUebertrag.Sum(x => x.StundenAngerechnet); }
                return this.verbrauchtSeitUebertragStundenweise.Value;
            }
        }

        public decimal VerbrauchtSeitUebertragTagweise
        {
            get
            {
                if (!this.verbrauchtSeitUebertragTagweise.HasValue)
                { this.verbrauchtSeitUebertragTagweise = this.tagEinteilungenSeitUebertrag.Sum(x => x.StundenAngerechnet); }
                return this.verbrauchtSeitUebertragTagweise.Value;
            }
        }
    }
}
