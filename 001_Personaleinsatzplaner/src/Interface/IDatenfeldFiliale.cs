/*
 * Contract for objects that hold a settable branch reference, BOFiliale.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldFiliale
    {
        BOFiliale Filiale { get; set; }
    }
}
