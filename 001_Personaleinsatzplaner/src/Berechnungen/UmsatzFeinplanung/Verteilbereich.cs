/*
 * Choice of distribution range. NichtFestgelegt is the zero default and is distinct from Keiner.
 */
namespace Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung
{
    public enum Verteilbereich {
        NichtFestgelegt,
        Keiner,
        Objekte,
        ObjekteRechts,
        Woche,
        WocheRest,
        Monat,
        MonatRest,
        GesamterZeitraum,
        RestZeitraum
    };
}
