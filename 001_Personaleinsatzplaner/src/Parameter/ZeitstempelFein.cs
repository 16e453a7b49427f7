/*
 * Inputs for a detailed time stamp entry: a mode, present or absent, and start and stop times as
 * decimal hours, edited with clock-style converters and editors. isValid rounds both times before
 * comparing them, so validation also changes the stored values.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Tools;
using TC = Tools.UITypeEditors;

using PT = Personaleinsatzplaner.Parameter;

namespace Personaleinsatzplaner.Parameter
{
    [DefaultProperty("Startzeit")]
    public class ZeitstempelFein : IParameterValidierung
    {
        [Category("Wie")]
        [DisplayName("Modus")]
        public ZeitstempelFeinModus Modus { get; set; }

        [Category("Wann")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Startzeit")]
        [TypeConverter(typeof(TC.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(TC.DezimalUhrzeitEditor), typeof(UITypeEditor))]
        public decimal Startzeit { get; set; }

        [Category("Wann")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Stopzeit")]
        [TypeConverter(typeof(TC.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(TC.DezimalUhrzeitEditor), typeof(UITypeEditor))]
        public decimal Stopzeit { get; set; }

        #region IParameterValidierung Member

        /// <summary>
        /// Rounds to two decimals away from zero, so 8.005 becomes 8.01. A start of 8.004 and a
        /// stop of 8.001 both become 8.00 and fail as not increasing.
        /// </summary>
        public string isValid()
        {
            this.Startzeit = Math.Round(this.Startzeit, 2, MidpointRounding.AwayFromZero);
            this.Stopzeit = Math.Round(this.Stopzeit, 2, MidpointRounding.AwayFromZero);

            if (Stopzeit <= Startzeit)
                return "Stopzeit muss größer als Startzeit sein";


            return string.Empty;
        }

        #endregion

        #region zusätzliche Typen

        /// <summary>
        /// Explicit values 0 and 1 keep the numbers fixed if members are reordered.
        /// </summary>
        public enum ZeitstempelFeinModus
        {
            Anwesend = 0,
            Abwesend = 1
        }

        #endregion
    }
}
