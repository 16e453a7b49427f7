/*
 * Stores the social security number as a long, so leading zeros cannot be kept.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldSozialversicherungsnummer
    {
        // Sozialversicherung (vordmals Pensionsversicherungsnummer)
        long Sozialversicherungsnummer { get; set; }
    }
}
