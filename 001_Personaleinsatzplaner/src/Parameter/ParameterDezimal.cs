/*
 * Two plain holders: one for a decimal, one for an integer.
 */
namespace Personaleinsatzplaner.Parameter
{
    public class ParameterDezimal
    {
        public decimal Dezimalzahl { get; set; }
    }

    public class ParameterZahl
    {
        public int Zahl { get; set; }
    }
}
