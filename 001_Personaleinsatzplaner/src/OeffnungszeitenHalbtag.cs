/*
 * Holds one half of a day's opening hours, either morning or afternoon, as decimal hours from
 * Start to Stop. It is edited through the property grid and belongs to a parent
 * OeffnungszeitenTag. It can check its own range and parse a text such as a single time or a
 * "from-to" pair.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;
using Cliver;
using Newtonsoft.Json;
using Tools.Time;
using Personaleinsatzplaner.Berechnungen;
using Tools;
using System.ComponentModel.DataAnnotations;

namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(TagesOeffnungszeitProxyHalbtagConverter))]
    public class OeffnungszeitenHalbtag : Tools.IParameterValidierung
    {
        /// <summary>
        /// Parent is used by isValid for the day name in its messages, so it must be set before an
        /// invalid value is checked.
        /// </summary>
        public OeffnungszeitenHalbtag(bool vormittag, OeffnungszeitenTag parent)
        {
            Vormittag = vormittag;

            Parent = parent;
        }

        /// <summary>
        /// Length in decimal hours; for example, 8.5 to 12 gives 3.5.
        /// </summary>
        [Browsable(false)]
        public decimal Duration
        {
            get
            {
                return Stop - Start;
            }
        }

        [Browsable(false)]
        public OeffnungszeitenTag Parent { get; set; }

        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public decimal Start { get; set; }

        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public decimal Stop { get; set; }

        [Browsable(false)]
        public bool Vormittag { get; set; }

        /// <summary>
        /// Only Start and Stop are compared, so a morning and an afternoon with the same times
        /// count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            OeffnungszeitenHalbtag obj2 = obj as OeffnungszeitenHalbtag;
            return obj2 != null && Start == obj2.Start && Stop == obj2.Stop;
        }

        public override int GetHashCode()
        {
            // Equal Start and Stop values give equal hashes, which keeps this consistent with
            // Equals.
            return Stop.GetHashCode() - Start.GetHashCode();
        }

        /// <summary>
        /// Returns an empty string when valid. Only the first failing rule is reported: Start in
        /// [0, 24), then Stop in [0, 24], then Stop not before Start.
        /// </summary>
        public string isValid()
        {
            string s = String.Empty;

            if (!Start.IsBetweenIE(0, 24))
                s += Parent.DayOfWeekName + " " + (Vormittag ? "Vormittag" : "Nachmittag") + " Start muss zwischen 0 (inkl) und 24 (exkl) liegen\n";
            else if (!Stop.IsBetweenII(0, 24))
                s += Parent.DayOfWeekName + " " + (Vormittag ? "Vormittag" : "Nachmittag") + " Stop muss zwischen 0 (inkl) und 24 (inkl) liegen\n";
            else if (Start > Stop)
                s += Parent.DayOfWeekName + " " + (Vormittag ? "Vormittag" : "Nachmittag") + " Stop (derzeit " + Stop.ToTimeStringRoundedHHmm() + ") muss >= Start (derzeit " + Start.ToTimeStringRoundedHHmm() + ") sein \n";

            return s;
        }

        public override string ToString()
        {
            return Start.ToTimeStringRoundedHHmm() + "-" + Stop.ToTimeStringRoundedHHmm();
        }

        /// <summary>
        /// Any input that fits no rule leaves Start and Stop unchanged, including more than one
        /// dash or a pair given in reverse order.
        /// </summary>
        internal void ParseFromString(string s)
        {
            string[] split = s.Split(Convert.ToChar("-"));
            if (split.Length == 1)
            {
                var value1 = Tools.Time.Hour.convertStringToTime(split[0].Trim()).TotalHours.RoundTo2Digits();

                // A single morning time up to 12 opens the half-day until noon; for example, a
                // text parsed as 8 hours gives 8 to 12.
                if (Vormittag && value1 <= 12)
                {
                    Start = value1;
                    Stop = 12;
                    return;
                }
                else if (!Vormittag && value1 >= 12)
                {
                    Start = 12;
                    Stop = value1;
                    return;
                }
            }
            else if (split.Length == 2)
            {
                var value1 = Tools.Time.Hour.convertStringToTime(split[0].Trim()).TotalHours.RoundTo2Digits();
                var value2 = Tools.Time.Hour.convertStringToTime(split[1].Trim()).TotalHours.RoundTo2Digits();

                // A pair is applied only when its first value does not exceed its second.
                if (value1 <= value2)
                {
                    Start = value1;
                    Stop = value2;
                }
            }
        }
    }
}
