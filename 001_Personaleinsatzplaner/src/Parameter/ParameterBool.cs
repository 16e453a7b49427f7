/*
 * Wraps a single yes/no value so it can be edited in a property grid with the German boolean
 * converter.
 */
using System.ComponentModel;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class ParameterBool
    {
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("Ja/Nein")]
        public bool JaOderNein { get; set; }
    }
}
