/*
 * Contract for objects that have a read-write active flag.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldAktiv
    {
        bool Aktiv { get; set; }
    }
}
