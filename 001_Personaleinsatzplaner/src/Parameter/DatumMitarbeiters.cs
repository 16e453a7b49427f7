/*
 * Holds one date and a list of employees for editing in a property grid, grouped under "Wer" and
 * "Wann". isValid never reports an error, but it replaces a null list with an empty one, so
 * callers can iterate Mitarbeiter after validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Personaleinsatzplaner.Presentation.Dialoge;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class DatumMitarbeiters : IParameterValidierung
    {
        private DateTime datum;

        [TypeConverter(typeof(MitarbeiterListConverter))]
        [Editor(typeof(MitarbeiterNachAbtAuswahlEditor), typeof(UITypeEditor))]
        [Category("Wer")]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Datum
        {
            get { return datum; }
            // Any time of day is dropped, so a value at 14:30 is stored as midnight of the same
            // day.
            set { datum = value.Date; }
        }

        public string isValid()
        {
            if (Mitarbeiter == null)
            {
                Mitarbeiter = new List<BOMitarbeiter>();
            }
            return string.Empty;
        }
    }
}
