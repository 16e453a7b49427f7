/*
 * Contract for objects that hold a settable department reference, BOAbteilung.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldAbteilung
    {
        BOAbteilung Abteilung { get; set; }
    }
}
