/*
 * Level choice of branch, department type or department. Filiale is the default.
 */
namespace Personaleinsatzplaner.Enumeration
{
    public enum FilialeAbteilungstypAbteilung
    {
        Filiale,
        Abteilungstyp,
        Abteilung
    }
}
