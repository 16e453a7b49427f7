/*
 * Contract for objects that have a read-write text designation, Bezeichnung.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldBezeichnung
    {
        string Bezeichnung { get; set; }
    }
}
