/*
 * One time mark; flagged marks get an extra shorter warning-coloured stroke.
 */
namespace Personaleinsatzplaner
{
    public class Punkt
    {
        public decimal Uhrzeit { get; set; }
        public bool ImportiertOderNachgetragen { get; set; }
    }
}
