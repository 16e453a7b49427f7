/*
 * AT is 0 and DE is 1, while NotDefined is explicitly 3.
 */
namespace Personaleinsatzplaner.Enumeration
{
    public enum CountryCodes
    {
        AT,
        DE,
        NotDefined = 3
    }
}
