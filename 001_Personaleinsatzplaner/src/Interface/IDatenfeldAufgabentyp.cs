/*
 * Contract for objects that hold a settable task type, exposed as Aufgabe.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldAufgabentyp
    {
        BOAufgabentyp Aufgabe { get; set; }
    }
}
