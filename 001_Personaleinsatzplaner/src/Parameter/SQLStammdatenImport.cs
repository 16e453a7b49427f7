/*
 * Holds three free-text blocks for branches, departments and employees, each edited with a
 * multiline string editor. It has no validation, so any text, null included, is passed on.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace Personaleinsatzplaner.Parameter
{
    public class SQLStammdatenImport 
    {
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string Filialen { get; set; }

        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string Abteilungen { get; set; }

        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string Mitarbeiter { get; set; }
    }
}
