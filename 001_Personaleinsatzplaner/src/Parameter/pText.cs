/*
 * Holds a text edited in a property grid with the multiline string editor.
 */
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace Personaleinsatzplaner.Parameter
{
    public class pText
    {
        [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]        
        public string Text { get; set; }
    }
}
