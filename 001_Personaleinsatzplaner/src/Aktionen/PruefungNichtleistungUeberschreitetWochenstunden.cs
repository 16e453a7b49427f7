using System;
using System.Collections.Generic;
using System.Linq;

using Tools;
using Tools.Time;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// Compares a week's contracted hours with the hours credited for non-work statuses such as
    /// leave. It sets a flag and a user warning when the credit is too high.
    /// </summary>
    public class PruefungNichtleistungUeberschreitetWochenstunden
    {
        public decimal Normalstunden { get; set; }
        public decimal AngerechneteNichtleistungsStunden { get; set; }
        public decimal MaxRundungsfehlerZuIgnorieren { get; set; }
        public bool NichtleistungUeberschreitetWochenstunden { get; set; }
        public string BenutzerWarnung { get; set; }

        public PruefungNichtleistungUeberschreitetWochenstunden(BOMitarbeiter m, Week w,
            IEnumerable<BOEinteilungMitarbeiterStunde> EinteilungStunden, IEnumerable<BOEinteilungMitarbeiterTag> EinteilungTage)
        {
            Normalstunden = m.GetNormalStundenFuerZeitraum(w.StartOfWeek, w.StopOfWeek, false);
            // Only non-work entries of this employee inside the week count, and only those with a
            // positive credit. Zero and negative credits never lower the total.
            List<BOEinteilungMitarbeiterStunde> listStunden = EinteilungStunden.Where(x => x.Mitarbeiter == m && x.Datum.IsBetweenII(w.StartOfWeek, w.StopOfWeek)
                && x.Status.NichtLeistungszeit && x.StundenAngerechnet > 0M).ToList();
            List<BOEinteilungMitarbeiterTag> listTage = EinteilungTage.Where(x => x.Mitarbeiter == m && x.Datum.IsBetweenII(w.StartOfWeek, w.StopOfWeek)
                && x.Status.NichtLeistungszeit && x.StundenAngerechnet > 0M).ToList();
            decimal nichtleistungStunden = listStunden.Sum(x => x.StundenAngerechnet);
            decimal nichtleistungTage = listTage.Sum(x => x.StundenAngerechnet);
            // Hourly and daily entries are added together. With no matching entries the total is
            // 0, so no warning is raised unless Normalstunden is negative.
            AngerechneteNichtleistungsStunden = nichtleistungStunden + nichtleistungTage;
            // helfen, wenn 8 bei 7,6 Urlaub angerechnet wird & keine anderweitige Einteilung, weil die würde das 0,4 Minus rauswerfen
            // Allows what each daily entry is credited above that day's normal hours. For
            // example, five days of 8 h against 7.6 normal hours give 2.0.
            MaxRundungsfehlerZuIgnorieren = listTage.Sum(x => Math.Max(0M, x.StundenAngerechnet - x.Mitarbeiter.GetNormalStundenFuerTag(x.Datum)));
            // Strict comparison, so a credit exactly equal to normal hours plus tolerance is not
            // flagged. For example, with 38 normal hours and 2.0 tolerance, 40 passes and
            // 40.01 is flagged.
            NichtleistungUeberschreitetWochenstunden = (Normalstunden + MaxRundungsfehlerZuIgnorieren) < AngerechneteNichtleistungsStunden;
            // The text is built even when no warning applies. Callers should read it only when the
            // flag is set.
            BenutzerWarnung = string.Format("Mitarbeiter bekommt in Woche {0} {1} Stunden für Nichtleistung angerechnet, bei {2} Normalstunden. Kann das stimmen?", w.ToString(), AngerechneteNichtleistungsStunden, Normalstunden);
        }
    }
}
