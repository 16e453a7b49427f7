/*
 * Models one weekday's opening hours as a morning half-day and an afternoon half-day, each an
 * OeffnungszeitenHalbtag created with this day as its owner. From the two halves it derives the
 * day's duration, first and last open hour, open/closed queries and a text form. Times are decimal
 * hours, as ParseFromString's use of TotalHours shows, so 8.5 stands for 8:30. ParseFromString
 * fills the halves from text. isValid first puts the halves in order and then lets each half check
 * itself. ToString writes the text form that OeffnungszeitenWoche groups days by.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    [TypeConverter(typeof(TagesOeffnungszeitProxyTagConverter))]
    public class OeffnungszeitenTag : Tools.IParameterValidierung
    {
        public OeffnungszeitenTag(OeffnungszeitenWoche parent, DayOfWeek wochentag)
        {
            this.Wochentag = wochentag;
            this.Parent = parent;
            AM = new OeffnungszeitenHalbtag(true, this);
            PM = new OeffnungszeitenHalbtag(false, this);
        }
        /// <summary>
        /// Built on the first call and then reused, so it keeps the AM and PM objects that were set
        /// at that moment even if the properties are reassigned later.
        /// </summary>
        List<OeffnungszeitenHalbtag> halbtags;
        public List<OeffnungszeitenHalbtag> GetHalbtagsEnumerator()
        {
            if (halbtags == null)
                halbtags = new List<OeffnungszeitenHalbtag> { AM, PM };
            return halbtags;
        }
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("1. Vormittag")]
        public OeffnungszeitenHalbtag AM { get; set; }
        [BrowsableAttribute(false)]
        public string DayOfWeekName
        {
            get { return CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(Wochentag); }
        }
        [BrowsableAttribute(false)]
        public decimal Duration { get { return AM.Duration + PM.Duration; } }
        /// <summary>
        /// True when the morning ends exactly where the afternoon starts, e.g. 8–12 and 12–18;
        /// ToString then prints one range from AM.Start to PM.Stop.
        /// </summary>
        [BrowsableAttribute(false)]
        public bool DurchgehendGeoeffnet { get { return AM.Stop == PM.Start; } }
        /// <summary>
        /// A day whose morning start equals its afternoon stop counts as closed: ToString returns
        /// an empty string for it and the weekly summary skips it.
        /// </summary>
        [BrowsableAttribute(false)]
        public bool IrgendwannGeoeffnet { get { return AM.Start != PM.Stop; } }
        [Browsable(false)]
        public OeffnungszeitenWoche Parent { get; private set; }
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("2. Nachmittag")]
        public OeffnungszeitenHalbtag PM { get; set; }
        [BrowsableAttribute(false)]
        public DayOfWeek Wochentag { get; private set; }


        /// <summary>
        /// Uses the morning start if the morning has any duration, otherwise the afternoon start; a
        /// closed day gives 24, so it sorts after every real opening hour.
        /// </summary>
        [BrowsableAttribute(false)]
        public decimal StartMorgens
        {
            get
            {
                if (AM.Duration > 0) return AM.Start;
                else if (PM.Duration > 0) return PM.Start;
                return 24m;
            }
        }

        /// <summary>
        /// The reverse of StartMorgens: the afternoon stop if the afternoon is open, otherwise the
        /// morning stop, and a closed day gives 0.
        /// </summary>
        [BrowsableAttribute(false)]
        public decimal StopAbends
        {
            get
            {
                if (PM.Duration > 0) return PM.Stop;
                else if (AM.Duration > 0) return AM.Stop;
                return decimal.Zero;
            }

        }

        public override bool Equals(object obj)
        {
            OeffnungszeitenTag x = obj as OeffnungszeitenTag;
            return (Wochentag == x.Wochentag &&
                PM.Equals(x.PM) &&
                AM.Equals(x.AM));
        }

        public override int GetHashCode()
        {
            return PM.GetHashCode() - AM.GetHashCode();
        }

        /// <summary>
        /// True when any half with a duration ends later than the given hour, whether that hour
        /// falls inside the half or before it.
        /// </summary>
        public bool IsOpenAfter(decimal Uhrzeit)
        {
            return (PM.Duration > 0 && PM.Stop > Uhrzeit) || (AM.Duration > 0 && AM.Stop > Uhrzeit);
        }

        public bool IsOpenAt(decimal _uhrzeit)
        {
            return _uhrzeit.IsBetweenIE(AM.Start, AM.Stop) || _uhrzeit.IsBetweenIE(PM.Start, PM.Stop); 
        }

        /// <summary>
        /// Interval overlap test against each half: the range must start before the half ends and
        /// end after it starts, so 12–13 against a morning ending at 12 does not match that half.
        /// </summary>
        public bool IsOpenBetweenAtLeastPartially(decimal _start, decimal _stop)
        {
            return (_start < AM.Stop && _stop > AM.Start) ||
                (_start < PM.Stop && _stop > PM.Start);
        }

        /// <summary>
        /// Puts the halves in order before validating. An afternoon that starts before the morning
        /// ends is collapsed to zero length at the morning's stop. A morning with stop 0 while the
        /// afternoon starts later is collapsed onto the afternoon's start.
        /// </summary>
        public string isValid()
        {
            string str = string.Empty;
            if (PM.Start < AM.Stop) {
                PM.Start = AM.Stop;
                PM.Stop = AM.Stop;
            }
            if (AM.Stop == decimal.Zero && PM.Start > decimal.Zero)
            {
                AM.Start = PM.Start;
                AM.Stop = PM.Start;
            }

            // The messages of both halves are concatenated, morning first.
            str += AM.isValid();
            str += PM.isValid();
            return str;
        }

        /// <summary>
        /// Accepts one range or two comma-separated parts, one per half; any other number of comma
        /// parts leaves the day unchanged.
        /// </summary>
        public void ParseFromString(string s)
        {
            string[] arr = s.Split(Convert.ToChar(","));
            if (arr.Length == 1)
            {
                string[] arr2 = s.Split(Convert.ToChar("-"));
                if (arr2.Length == 2)
                {
                    decimal Start = Tools.Time.Hour.convertStringToTime(arr2[0].Trim(), true).TotalHours.RoundTo2Digits();
                    decimal Stop = Tools.Time.Hour.convertStringToTime(arr2[1].Trim(), true).TotalHours.RoundTo2Digits();
                    // A reversed range such as 18-8, or text without exactly one dash, is ignored.
                    if (Start <= Stop)
                    {
                        AM.Start = Start;
                        PM.Stop = Stop;

                        // A range that spans noon is split there: 8–18 becomes AM 8–12 and PM
                        // 12–18. Otherwise the whole range goes to the morning and the afternoon
                        // collapses to a point at the stop, so 13–18 gives AM 13–18 and PM 18–18.
                        if (AM.Start <= 12 && PM.Stop >= 12)
                        {
                            AM.Stop = 12;
                            PM.Start = 12;
                        }
                        else
                        {
                            AM.Stop = PM.Stop;
                            PM.Start = PM.Stop;
                        }
                    }
                }
            }
            else if (arr.Length == 2)
            {
                AM.ParseFromString(arr[0].Trim());
                PM.ParseFromString(arr[1].Trim());
            }
        }

        public override string ToString()
        {
            if (IrgendwannGeoeffnet)
            {
                if (DurchgehendGeoeffnet) return AM.Start.ToTimeStringRoundedHHmm() + "-" + PM.Stop.ToTimeStringRoundedHHmm();
                else
                {
                    // Split days print both halves, joined by a comma, so the result can be read
                    // back by the two-part branch of ParseFromString.
                    if (AM.Duration > decimal.Zero && PM.Duration > decimal.Zero) return string.Format("{0}, {1}", AM, PM);
                    else if (AM.Duration > decimal.Zero) return string.Format("{0}", AM);
                    else if (PM.Duration > decimal.Zero) return string.Format("{0}", PM);
                }
            }
            return string.Empty;
        }
    }
}
