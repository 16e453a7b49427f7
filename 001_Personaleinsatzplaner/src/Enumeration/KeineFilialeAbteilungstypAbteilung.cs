/*
 * The same levels preceded by Keine at zero, so each value is shifted by one.
 */
namespace Personaleinsatzplaner.Enumeration
{
    public enum KeineFilialeAbteilungstypAbteilung
    {
        Keine,
        Filiale,
        Abteilungstyp,
        Abteilung
    }
}
