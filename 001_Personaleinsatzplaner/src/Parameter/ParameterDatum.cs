/*
 * Date parameters for property grid dialogs. ParameterDatum keeps only the date part and checks
 * the supported range. ParameterDatumGroesserAls adds a lower bound, and
 * VonBisNeueArbeitsvereinbarung requires the start not to precede the entry date before running
 * its base checks.
 */
using System;
using System.ComponentModel;
using TC = Tools.UITypeEditors;
using Tools;
using PT = Personaleinsatzplaner.Parameter;

namespace Personaleinsatzplaner.Parameter
{
    public class ParameterDatum : IParameterValidierung
    {
        #region IParameterValidierung Member        

        private DateTime datum;

        [TypeConverter(typeof(TC.DateConverter))]
        [Category("Wann")]
        public DateTime Datum
        {
            get
            {
                return this.datum;
            }
            set
            {
                // Strips the time, so a value of 14:30 on a day is stored as midnight of that day.
                this.datum = value.Date;
            }
        }

        public virtual string isValid()
        {            
            if (Datum < statischeVariablen.SUPPORTED_DATETIME_MIN)
                return string.Format("Datum ({0:d}) ist zu klein (muss >= {1:d} sein)\n", Datum, statischeVariablen.SUPPORTED_DATETIME_MIN);

            if (Datum > statischeVariablen.SUPPORTED_DATETIME_MAX)
                return string.Format("Datum ({0:d}) ist zu groß (muss <= {1:d} sein)\n", Datum, statischeVariablen.SUPPORTED_DATETIME_MAX);

            
            return string.Empty;
        }

        #endregion
    }

    public class ParameterDatumGroesserAls : PT.ParameterDatum
    {
        [Browsable(false)]
        public DateTime Min { get; set; } = statischeVariablen.SUPPORTED_DATETIME_MIN;

        /// <summary>
        /// The Min check runs first, so a date below both Min and the supported minimum reports
        /// only the Min message.
        /// </summary>
        public override string isValid()
        {
            if (Datum < Min)
                return string.Format("Datum ({0:d}) ist zu klein (muss >= {1:d} sein)\n", Datum, Min);

            return base.isValid();
        }
    }

    public class VonBisNeueArbeitsvereinbarung : VonBisDefaultToMaxDatum, IParameterValidierung
    {
        [Browsable(false)]
        public DateTime Eintrittsdatum { get; set; }

        #region IParameterValidierung Member

        /// <summary>
        /// Because the class lists IParameterValidierung again, calls through the interface reach
        /// this method even though it hides rather than overrides the base one.
        /// </summary>
        public new string isValid()
        {
            if (Startdatum < Eintrittsdatum)
                return string.Format("Startdatum muss gößer gleich Eintrittsdatum ({0:d}) sein.", Eintrittsdatum);
            return base.isValid();
        }

        #endregion
    }
}
