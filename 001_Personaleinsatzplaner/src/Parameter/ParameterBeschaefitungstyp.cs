/*
 * Holds one employment type for selection in a property grid, without validation.
 */
using System.ComponentModel;

namespace Personaleinsatzplaner.Parameter
{
    public class ParameterBeschaefitungstyp
    {
        [DisplayName("Beschäftigungstyp")]
        public BOBeschaeftigungstyp Beschaefitungstyp { get; set; }
    }
}
