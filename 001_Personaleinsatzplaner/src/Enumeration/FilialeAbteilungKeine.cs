/*
 * Branch, department or none. Here Keine comes last rather than at zero.
 */
namespace Personaleinsatzplaner.Enumeration
{
    public enum FilialeAbteilungKeine
    {
        Filiale,
        Abteilung,
        Keine
    }
}
