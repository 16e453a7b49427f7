/*
 * Adds to pText a yes/no flag for sending to private mail; the default false means company mail.
 */
using System.ComponentModel;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class pTextMailPrivat : pText
    {
        [DisplayName("An private Mail")]
        [Description("Standard: Nein = Firmen-Mail")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool AnPrivateMail { get; set; }
    }
}
