/*
 * Holds a list of users chosen in a property grid. isValid never reports an error, but it replaces
 * a null list with an empty one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Personaleinsatzplaner.Presentation.Dialoge;
using Tools;

namespace Personaleinsatzplaner.Parameter
{
    public class ParamBenutzerMultiple : IParameterValidierung
    {
        [TypeConverter(typeof(BenutzerListConverter))]
        [Editor(typeof(BenutzerAuswahlEditor), typeof(UITypeEditor))]
        [Category("Wer")]
        public List<BOBenutzer> Benutzer { get; set; }

        /// <summary>
        /// Virtual, so derived parameters can override the check.
        /// </summary>
        public virtual string isValid()
        {
            if (Benutzer == null)
            {
                Benutzer = new List<BOBenutzer>();
            }
            return string.Empty;
        }
    }
}
