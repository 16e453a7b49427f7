/*
 * Holds the vacation balance of one employee at one cut-off date. It derives its figures from the
 * employee record, the UrlaubsanspruchTage helpers and four assignment lists fixed at
 * construction: day and hour assignments since the last transfer, and since January 1 of the
 * Stichtag's year. The constructor only validates and stores. New entitlement, consumption and the
 * normal-hours entry are computed on first read and cached in nullable fields, while NeuerStand
 * and both overhang properties are recomputed from these on every read.
 */
using System;
using System.Collections.Generic;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsTageRechnung
    {
        public UrlaubsTageRechnung(BOMitarbeiter pMitarbeiter, DateTime pStichtag, 
            IEnumerable<BOEinteilungMitarbeiterTag> pTagEinteilungenSeitUebertrag,
            IEnumerable<BOEinteilungMitarbeiterTag> pTagEinteilungenSeitJahresanfang,
            IEnumerable<BOEinteilungMitarbeiterStunde> pStundenEinteilungenSeitUebertrag,
            IEnumerable<BOEinteilungMitarbeiterStunde> pStundenEinteilungenSeitJahresanfang)
        {
            // These are the same checks UrlaubsTageRechner makes on minima, here applied to this
            // one employee, so every instance has a Stichtag on or after its transfer date.
            if (pStichtag < pMitarbeiter.PlusMinusKorrDatum)
            {
                throw new InvalidOperationException(String.Format("Stichtag {0:d} liegt vor Stundenübertrag von {1} ({2:d})", pStichtag, pMitarbeiter.ToStringUserReadable(), pMitarbeiter.PlusMinusKorrDatum));
            }
            if (pMitarbeiter.UrlaubsanspruchBis < pMitarbeiter.PlusMinusKorrDatum)
            {
                throw new InvalidOperationException(String.Format("Stammdaten von {0} sind fehlerhaft. UrlaubsanspruchBis ({1:d}) liegt vor letztem Stundenübertrag ({2:d})", pMitarbeiter.ToStringUserReadable(), pMitarbeiter.UrlaubsanspruchBis, pMitarbeiter.PlusMinusKorrDatum));
            }
            this.Mitarbeiter = pMitarbeiter;
            this.Stichtag = pStichtag;

            this.tagEinteilungenSeitUebertrag = pTagEinteilungenSeitUebertrag;
            this.tagEinteilungenSeitJahresanfang = pTagEinteilungenSeitJahresanfang;
            this.stundenEinteilungenSeitUebertrag = pStundenEinteilungenSeitUebertrag;
            this.stundenEinteilungenSeitJahresanfang = pStundenEinteilungenSeitJahresanfang;
        }
        
        public decimal AnspruecheNeuZugeschrieben
        {
            get {
                if(this.anspruecheNeuZugeschrieben == null)
                {
                    if (this.IsStichtagNachUebertrag)
                    {
                        // New entitlement is counted from the day after the transfer up to the
                        // Stichtag.
                        this.anspruecheNeuZugeschrieben = UrlaubsanspruchTage.getUrlaubAnspruchTageNeuEntstehung(Mitarbeiter.PlusMinusKorrDatum.AddDays(1), Stichtag, Mitarbeiter, true);
                    } else
                    {
                        // The Stichtag equals the transfer date, so nothing has accrued since the
                        // transferred balance.
                        this.anspruecheNeuZugeschrieben = 0;
                    }
                }
                return anspruecheNeuZugeschrieben.Value;
            } 
        }

        public Boolean IsStichtagNachUebertrag
        {
            get
            {
                return Stichtag > Mitarbeiter.PlusMinusKorrDatum;
            }
        }
        public BOMitarbeiter Mitarbeiter { get; private set; }
        public Decimal NeuerStand
        {
            get
            {
                // Transferred balance plus entitlement accrued since, minus vacation used since.
                // For example, 5 + 10 - 3 gives 12 days.
                return this.StandZuletzt + this.AnspruecheNeuZugeschrieben - this.VerbrauchtSeitUebertrag;
            }
        }

        public decimal UeberhangPerJahresanfangVorbehaltlichManuelleKorrekturen
        {
            get
            {
                // Not cached: the aliquot entitlement from January 1 to the Stichtag is
                // recalculated on every read.
                var jahresAnspruch = UrlaubsanspruchTage.getUrlaubAnspruchTageAliquot(this.JahresErster, this.Stichtag, this.Mitarbeiter);
                // Adds back this year's consumption and removes this year's entitlement. For
                // example, an overhang of 2 with 6 days used and 8 days accrued this year gives 0.
                return this.NeuerStandUeberhang + this.VerbrauchtSeitJahresanfangTagweise - jahresAnspruch;
            }
        }

        public Decimal NeuerStandUeberhang
        {
            get
            {
                // Unlike NeuerStand, no accrued entitlement is added here. The balance is instead
                // shifted by the aliquot entitlement between the Stichtag and UrlaubsanspruchBis.
                var ret = this.StandZuletzt - this.VerbrauchtSeitUebertrag;
                if (this.Stichtag < this.Mitarbeiter.UrlaubsanspruchBis)
                {
                    // Before the period end, the entitlement still to accrue is removed. For
                    // example, a balance of 5 with 3 days used and 4 days still to accrue gives
                    // -2.
                    var abzug = UrlaubsanspruchTage.getUrlaubAnspruchTageAliquot(this.Stichtag.AddDays(1), this.Mitarbeiter.UrlaubsanspruchBis, this.Mitarbeiter);
                    ret = ret - abzug;
                } else if (this.Stichtag > this.Mitarbeiter.UrlaubsanspruchBis)
                {
                    // After the period end, the entitlement from the day after UrlaubsanspruchBis
                    // to the Stichtag is added. On the end date itself no adjustment is made.
                    var plus = UrlaubsanspruchTage.getUrlaubAnspruchTageAliquot(this.Mitarbeiter.UrlaubsanspruchBis.AddDays(1), this.Stichtag, this.Mitarbeiter);
                    ret = ret + plus;
                }
                return ret;
            }
        }

        public BONormalstunden NormalstundenEintrag { 
            get
            {
                if(this.normalstundenEintrag == null)
                {
                    // A null result is not cached, so the lookup is repeated on the next read.
                    this.normalstundenEintrag = BONormalstunden.getAusMitarbeiterFuerDatum(Mitarbeiter, Stichtag);
                }
                return normalstundenEintrag;
            }
        }
        public Decimal StandZuletzt
        {
            get
            {
                // Read from the employee record on every access, so changes to the record show up
                // in all derived values.
                return this.Mitarbeiter.PlusMinusUrlaubKorrekturTage;
            }
        }
        public DateTime Stichtag { get; private set; }
        public DateTime JahresErster
        {
            get
            {
                return new DateTime(this.Stichtag.Year, 1, 1);
            }
        }

        public DateTime JahresLetzter
        {
            get
            {
                return new DateTime(this.Stichtag.Year, 12, 31);
            }
        }

        public decimal GesamtJahrAnspruchAliquot
        {
            get
            {
                return UrlaubsanspruchTage.getUrlaubAnspruchTageAliquot(this.JahresErster, this.JahresLetzter, this.Mitarbeiter);
            }
        }

        public Decimal VerbrauchtSeitJahresanfangTagweise
        {
            get
            {
                if (this.verbrauchtSeitJahresanfangTagweise == null)
                {
                    // The stored sequences are enumerated only here, on first read, and the sum is
                    // cached.
                    this.verbrauchtSeitJahresanfangTagweise = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(this.tagEinteilungenSeitJahresanfang, this.stundenEinteilungenSeitJahresanfang);
                }
                return this.verbrauchtSeitJahresanfangTagweise.Value;
            }
        }
        public Decimal VerbrauchtSeitUebertrag
        {
            get
            {
                if (this.verbrauchtSeitUebertragTagweise == null)
                {
                    // This sum is cached too; NeuerStand and NeuerStandUeberhang both read it.
                    this.verbrauchtSeitUebertragTagweise = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(this.tagEinteilungenSeitUebertrag, this.stundenEinteilungenSeitUebertrag);
                }
                return this.verbrauchtSeitUebertragTagweise.Value;
            }
        }
        /// <summary>
        /// Null means not yet computed; after the first read it holds the value.
        /// </summary>
        private decimal? anspruecheNeuZugeschrieben = null;
        private BONormalstunden normalstundenEintrag = null;

        private IEnumerable<BOEinteilungMitarbeiterTag> tagEinteilungenSeitJahresanfang;
        private IEnumerable<BOEinteilungMitarbeiterTag> tagEinteilungenSeitUebertrag;
        private IEnumerable<BOEinteilungMitarbeiterStunde> stundenEinteilungenSeitJahresanfang;
        private IEnumerable<BOEinteilungMitarbeiterStunde> stundenEinteilungenSeitUebertrag;
        private Decimal? verbrauchtSeitJahresanfangTagweise = null;
        private Decimal? verbrauchtSeitUebertragTagweise = null;
    }
}
