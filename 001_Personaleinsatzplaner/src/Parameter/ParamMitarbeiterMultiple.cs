/*
 * Holds employees picked through the department-based selection editor. isValid accepts any
 * selection, including none, and only turns a null list into an empty one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Tools;
using Personaleinsatzplaner.Presentation.Dialoge;

namespace Personaleinsatzplaner.Parameter
{
    public class ParamMitarbeiterMultiple : IParameterValidierung
    {
        [TypeConverter(typeof(MitarbeiterListConverter))]
        [Editor(typeof(MitarbeiterNachAbtAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Wer")]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }

        public string isValid()
        {
            if (this.Mitarbeiter == null)
                this.Mitarbeiter = new List<BOMitarbeiter>();
            return string.Empty; 
        }
    }
}
