/*
 * Two parameter holders for a property grid: one wraps a single BOAbteilung through
 * IDatenfeldAbteilung, the other a list of departments picked with a selection editor and
 * displayed through a list converter.
 */
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Presentation.Dialoge;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Tools;
using TC = Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class ParameterAbteilung : IDatenfeldAbteilung
    {
        #region IDatenfeldAbteilung Member

        public BOAbteilung Abteilung { get; set; }

        #endregion
    }

    public class ParameterAbteilungen
    {
        [Editor(typeof(AbteilungsAuswahlEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(AbteilungsListConverter))]
        public List<BOAbteilung> Abteilungen { get; set; }
    }
}
