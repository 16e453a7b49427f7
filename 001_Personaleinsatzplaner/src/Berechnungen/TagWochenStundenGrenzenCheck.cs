/*
 * Checks one employee's booked hours for a date, and for the week around it, against the daily and
 * weekly limits of the employee's Beschaeftigungstyp. All checks run once, from the constructor.
 * Each exceeded limit leaves a message ending in a newline in its own property. A property stays
 * null when its limit is zero, and therefore switched off, or when the limit is not exceeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class TagWochenStundenGrenzenCheck
    {
        public string TagSollUeberschrittenError { get; set; }
        public string TagMaxUeberschrittenError { get; set; }
        public string WocheSollUeberschrittenError { get; set; }
        public string WocheMaxUeberschrittenError { get; set; }
        public string WocheObergrenzeNormalstundenDurchschnittUeberschrittenWarnung { get; set; }
        public BOMitarbeiter Mitarbeiter { get; }
        public DateTime Datum { get; }
        public IEnumerable<BOEinteilungMitarbeiterStunde> WochenStunden { get; }

        /// <summary>
        /// Filled on first read with the week entries whose Datum equals the checked date, then
        /// reused.
        /// </summary>
        List<BOEinteilungMitarbeiterStunde > tagStunden { get; set; }
        public IEnumerable<BOEinteilungMitarbeiterStunde> TagStunden
        {
            get
            {
                if (tagStunden == null) tagStunden = WochenStunden.Where(x => x.Datum == Datum).ToList();
                return tagStunden;
            }
        }

        /// <summary>
        /// Sum of StundenDauer over entries whose Status counts as Leistungszeit; it is computed
        /// once and shared by the weekly checks and their messages.
        /// </summary>
        decimal? wochenStundenLeistungszeitDauer;

        public decimal WochenStundenLeistungszeitDauer
        {
            get
            {
                if (!wochenStundenLeistungszeitDauer.HasValue) wochenStundenLeistungszeitDauer = WochenStunden.Where(x => x.Status.Leistungszeit).Sum(x => x.StundenDauer);
                return wochenStundenLeistungszeitDauer.Value;
            }
        }

        public TagWochenStundenGrenzenCheck(BOMitarbeiter _mitarbeiter, DateTime _datum, IEnumerable<BOEinteilungMitarbeiterStunde> wochenStunden)
        {
            Mitarbeiter = _mitarbeiter;
            Datum = _datum;
            WochenStunden = wochenStunden;
            Init();
        }

        void Init()
        {
            BOBeschaeftigungstyp t = Mitarbeiter.Beschaeftigungstyp;
            // The day block is skipped when both daily limits are zero.
            if (t.MaxStundenProTag > 0 || t.TagzuschlagAbStunden  > 0)
            {
                // Example: MaxStundenProTag 10 and Leistungszeit entries of 6 and 5 hours on the
                // day give 11 > 10, which sets the error.
                if (t.MaxStundenProTag > 0 && TagStunden.Where(x => x.Status.Leistungszeit).Sum(x => x.StundenDauer) > t.MaxStundenProTag)
                {
                    TagMaxUeberschrittenError = string.Format("Mitarbeiter darf nicht mehr als {0} Stunden/Tag arbeiten\n", t.MaxStundenProTag);
                }
                // Counts only hours whose UeberstundenTyp has a FaktorAbTagWochenGrenze greater
                // than its Faktor; all other hours are left out of the comparison with
                // TagzuschlagAbStunden.
                if (t.TagzuschlagAbStunden > decimal.Zero && TagStunden.Where(x => x.UeberstundenTyp.FaktorAbTagWochenGrenze > x.UeberstundenTyp.Faktor).Sum(x => x.StundenDauer) > t.TagzuschlagAbStunden)
                {
                    TagSollUeberschrittenError = string.Format("Mitarbeiter soll nicht mehr als {0} Stunden/Tag arbeiten um Zuschläge zu vermeiden.\n", t.TagzuschlagAbStunden);
                }
            }
            if (t.WochenzuschlagAbStunden > 0 || t.MaxStundenProWoche > 0 || t.DZZuschlagAbStundenAvgProWoche >0)
            {
                // Example: MaxStundenProWoche 40 and a weekly Leistungszeit total of 42 set the
                // error, and the message shows 42 as the current value.
                if (t.MaxStundenProWoche > 0 && this.WochenStundenLeistungszeitDauer > t.MaxStundenProWoche)
                {
                    WocheMaxUeberschrittenError = string.Format("Mitarbeiter darf nicht mehr als {0} Stunden/Woche arbeiten (aktuell: {1})\n", t.MaxStundenProWoche, WochenStundenLeistungszeitDauer);
                }
                // Same surcharge filter as the day check, applied to all hours of the week.
                if (t.WochenzuschlagAbStunden > decimal.Zero && WochenStunden.Where(x=>x.UeberstundenTyp.FaktorAbTagWochenGrenze > x.UeberstundenTyp.Faktor).Sum(x => x.StundenDauer) > t.WochenzuschlagAbStunden)
                {
                    WocheSollUeberschrittenError = string.Format("Mitarbeiter soll nicht mehr als {0} Stunden/Woche arbeiten um Zuschläge zu vermeiden (aktuell: {1}).\n", t.WochenzuschlagAbStunden, WochenStundenLeistungszeitDauer);
                }
                // Compared against the same weekly Leistungszeit total as the maximum, but stored
                // as a warning rather than an error.
                if (t.DZZuschlagAbStundenAvgProWoche > decimal.Zero && this.WochenStundenLeistungszeitDauer > t. DZZuschlagAbStundenAvgProWoche)
                {
                    WocheObergrenzeNormalstundenDurchschnittUeberschrittenWarnung = string.Format("Mitarbeiter darf im Schnitt nicht mehr als {0} Stunden/Woche arbeiten - {1} Stunden sollte Ausnahme bleiben\n", t.DZZuschlagAbStundenAvgProWoche, this.WochenStundenLeistungszeitDauer);
                }
            }




        }



    }
}
