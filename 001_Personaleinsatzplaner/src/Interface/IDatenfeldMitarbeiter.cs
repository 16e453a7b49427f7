/*
 * Contract for objects that hold a settable employee reference, BOMitarbeiter.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldMitarbeiter
    {
        BOMitarbeiter Mitarbeiter { get; set; }
    }
}
