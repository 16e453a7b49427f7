/*
 * Choice of none, branch, department or employee. Keine is zero, the default.
 */
namespace Personaleinsatzplaner.Enumeration
{
    public enum BoolFilialeAbteilungMitarbeiter
    {
        Keine,
        Filiale,
        Abteilung,
        Mitarbeiter
    }
}
