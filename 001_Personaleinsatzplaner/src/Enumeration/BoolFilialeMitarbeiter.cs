/*
 * Choice of none, branch or employee. Keine is zero, the default.
 */
namespace Personaleinsatzplaner.Enumeration
{
    public enum BoolFilialeMitarbeiter
    {
        Keine,
        Filiale,
        Mitarbeiter
    }
}
