/*
 * A read-only short code, Kuerzel, with no setter in the contract.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IHelperfeldKuerzel
    {
        string Kuerzel { get; }
    }
}
