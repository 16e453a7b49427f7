/*
 * A single method that returns a duration in hours as a decimal.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IStundendauer
    {
        decimal GetStundenDauer();
    }
}
