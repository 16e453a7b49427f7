/*
 * Two parameter holders: one wraps a single BOEinteilungStatus through IDatenfeldStatus, the other
 * a list of statuses chosen in a selection editor and shown through a list converter.
 */
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Presentation.Dialoge;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace Personaleinsatzplaner.Parameter
{
    public class ParameterStatus : IDatenfeldStatus
    {
        #region IDatenfeldStatus Member

        public BOEinteilungStatus Status { get; set; }
                
        #endregion
    }

    public class ParameterStatusse
    {
        [TypeConverter(typeof(StatusListConverter))]
        [Editor(typeof(StatusAuswahlEditor), typeof(UITypeEditor))]
        [Category("Was")]
        public List<BOEinteilungStatus> Statusse { get; set; }
        
    }
}
