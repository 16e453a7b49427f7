/*
 * Status values for a data form, grouped by activity: loading, saving, view loading, error
 * checking, resetting, copying, importing and generic actions. Each group has outcome values such
 * as success, failure or cancel. IStatusReporting passes these values with a status text.
 */
namespace Personaleinsatzplaner.Forms
{
    public enum datenFormStatus
    {
        /// <summary>
        /// Zero means no activity and is also the default.
        /// </summary>
        KeineAktivitaet = 0,

        DatenLaden = 1,
        DatenLadenErfolgreich = 2,
        DatenLadenFehlgeschlagen = 3,
        DatenLadenAbgebrochen = 4,
        DatenSpeichern = 5,
        DatenSpeichernErfolgreich = 6,
        DatenSpeichernFehlgeschlagen = 7,
        DatenSpeichernAbgebrochen = 8,
        /// <summary>
        /// The numbers do not follow member order. This one is 24 and DatenKopierenAbgebrochen is
        /// 26, so numeric ranges cannot tell which group a status belongs to.
        /// </summary>
        DatenSpeichernAbgelehnt = 24,
        DatenSpeichernNichtNoetig = 25,

        AnsichtLaden = 9,
        AnsichtLadenErfolgreich = 10,
        AnsichtLadenFehlgeschlagen = 11,
        AnsichtLadenAbgebrochen = 12,

        AufFehlerUeberpruefen = 13,
        AufFehlerUeberpruefenErfolgreich = 14,
        AufFehlerUeberpruefenFehlgeschlagen = 15,
        AufFehlerUeberpruefenAbgebrochen = 16,

        DatenZuruecksetzen = 17,
        DatenZuruecksetzenEfolgreich = 18,
        DatenZuruecksetzenFehlgeschlagen = 19,
        DatenZuruecksetzenAbgebrochen = 20,
        DatenZuruecksetzenAbgelehnt = 27,

        DatenKopieren = 21,
        DatenKopierenEfolgreich = 22,
        DatenKopierenFehlgeschlagen = 23,
        DatenKopierenAbgebrochen = 26,

        DatenWurdenGeaendert = 28,

        DatenImportieren = 29,
        DatenImportierenErfolgreich = 30,

        AktionAbgebrochen = 31,
        AktionErfolgreich = 32,
        AktionFehlgeschlagen = 33
    }

}
