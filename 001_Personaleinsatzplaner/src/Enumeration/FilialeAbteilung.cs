/*
 * Two-way choice between branch and department. Filiale is the zero default.
 */
namespace Personaleinsatzplaner.Enumeration
{
    public enum FilialeAbteilung
    {
        Filiale,
        Abteilung
    }
}
