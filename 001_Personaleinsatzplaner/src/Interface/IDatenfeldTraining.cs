/*
 * Contract for objects that hold a settable training reference, BOTraining.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldTraining
    {
        BOTraining Training { get; set; }
    }
}
