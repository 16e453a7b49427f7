/*
 * Holds a text that the property grid shows masked.
 */
using System.ComponentModel;

namespace Personaleinsatzplaner.Parameter
{
    public class pPWText
    {
        [PasswordPropertyText(true)]        
        public string Text { get; set; }        
    }
}
