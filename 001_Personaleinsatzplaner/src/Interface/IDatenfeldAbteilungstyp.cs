/*
 * Contract for objects that hold a settable department type, AbteilungsTyp.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldAbteilungstyp
    {
        BOAbteilungstyp AbteilungsTyp { get; set; }
    }
}
