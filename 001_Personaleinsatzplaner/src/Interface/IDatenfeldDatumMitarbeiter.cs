/*
 * Combines the date and employee contracts with IBOAlsZeileInDataGridView and
 * IBOHilfszeilenabhaengigkeiten, and adds a user-readable string.
 */
using Tools.Database;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldDatumMitarbeiter : IDatenfeldDatum, IDatenfeldMitarbeiter, IBOAlsZeileInDataGridView, IBOHilfszeilenabhaengigkeiten
    {
        string ToStringUserReadable();
    }
}
