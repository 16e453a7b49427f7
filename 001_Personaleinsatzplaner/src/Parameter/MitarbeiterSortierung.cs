/*
 * Employee sort keys: Id as the default, Bezeichnung, first name and last name.
 */
namespace Personaleinsatzplaner.Parameter
{
    public enum MitarbeiterSortierung
    {
        Id,
        Bezeichnung,
        Vorname,
        Nachname
    }

}
