/*
 * Holds the task types, branches and statuses to include in a printed legend, each chosen in a
 * property grid through its own list converter and selection editor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Personaleinsatzplaner.Presentation.Dialoge;
using Tools;

namespace Personaleinsatzplaner.Parameter
{
    internal class LegendeDruck : IParameterValidierung
    {
        [TypeConverter(typeof(AufgabentypListConverter))]
        [Editor(typeof(AufgabentypAuswahlEditor), typeof(UITypeEditor))]
        [Category("Was")]
        public List<BOAufgabentyp> Aufgaben { get; set; }

        [TypeConverter(typeof(FilialListConverter))]
        [Editor(typeof(FilialeAuswahlEditor), typeof(UITypeEditor))]
        [Category("Was")]
        public List<BOFiliale> Filialen { get; set; }

        [TypeConverter(typeof(StatusListConverter))]
        [Editor(typeof(StatusAuswahlEditor), typeof(UITypeEditor))]
        [Category("Was")]
        public List<BOEinteilungStatus> Statusse { get; set; }

        /// <summary>
        /// Nothing is checked, so any of the three lists may still be null after validation.
        /// </summary>
        public string isValid()
        {
            return string.Empty;
        }
    }
}
