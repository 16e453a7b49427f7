/*
 * Selection values are distinct powers of two starting at 2, and KeineAuswahl is zero.
 */
namespace Personaleinsatzplaner.Enumeration
{
    public enum BoolTagFilialeAbteilungMitarbeiter
    {
        KeineAuswahl = 0,
        Datum = 2,
        Filiale = 4,
        Abteilung = 8,
        Mitarbeiter = 16

    }
}
