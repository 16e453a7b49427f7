/*
 * Holds a full week of OeffnungszeitenTag objects, each created with this week as its parent. The
 * days are exposed as named properties, ordered by DisplayName for property editors, and as a
 * dictionary keyed by DayOfWeek. Validation runs day by day. The text form groups days whose hours
 * print identically, so equal weekdays collapse to an entry like "Mo-Fr: …; ".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Text;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class OeffnungszeitenWoche : Tools.IParameterValidierung
    {

        public OeffnungszeitenWoche()
        {
            Montag = new OeffnungszeitenTag(this, DayOfWeek.Monday);
            Dienstag = new OeffnungszeitenTag(this, DayOfWeek.Tuesday);
            Mittwoch = new OeffnungszeitenTag(this, DayOfWeek.Wednesday);
            Donnerstag = new OeffnungszeitenTag(this, DayOfWeek.Thursday);
            Freitag = new OeffnungszeitenTag(this, DayOfWeek.Friday);
            Samstag = new OeffnungszeitenTag(this, DayOfWeek.Saturday);
            Sonntag = new OeffnungszeitenTag(this, DayOfWeek.Sunday);

            // Liste holds the same instances as the day properties. Reassigning a day property
            // later does not update the dictionary, which the indexers, isValid and the summary
            // read.
            Liste = new Dictionary<DayOfWeek, OeffnungszeitenTag>();
            Liste.Add(DayOfWeek.Monday, Montag);
            Liste.Add(DayOfWeek.Tuesday, Dienstag);
            Liste.Add(DayOfWeek.Wednesday, Mittwoch);
            Liste.Add(DayOfWeek.Thursday, Donnerstag);
            Liste.Add(DayOfWeek.Friday, Freitag);
            Liste.Add(DayOfWeek.Saturday, Samstag);
            Liste.Add(DayOfWeek.Sunday, Sonntag);
        }

        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("2. Dienstag")]
        public OeffnungszeitenTag Dienstag { get; set; }

        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("4. Donnerstag")]
        public OeffnungszeitenTag Donnerstag { get; set; }

        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("5. Freitag")]
        public OeffnungszeitenTag Freitag { get; set; }

        [BrowsableAttribute(false)]
        public Dictionary<DayOfWeek, OeffnungszeitenTag> Liste { get; private set; }

        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("3. Mittwoch")]
        public OeffnungszeitenTag Mittwoch { get; set; }

        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("1. Montag")]
        public OeffnungszeitenTag Montag { get; set; }

        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("6. Samstag")]
        public OeffnungszeitenTag Samstag { get; set; }

        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("7. Sonntag")]
        public OeffnungszeitenTag Sonntag { get; set; }

        private OeffnungszeitenTag this[DayOfWeek _wochentag]
        {
            get
            {
                return Liste[_wochentag];
            }
        }

        private OeffnungszeitenTag this[DateTime _date]
        {
            get
            {
                return Liste[_date.DayOfWeek];
            }
        }

        public string GetOeffnungszeitenKomprimiertString()
        {
            StringBuilder b = new StringBuilder();
            // Only open days are kept, and days are grouped by their ToString text. Each group
            // appends its day list, the hours of its first member and "; ". Example: five weekdays
            // with the same hours plus a Saturday with shorter hours give two entries.
            foreach (var j in Liste.Values.Where(x=>x.IrgendwannGeoeffnet)
                .GroupBy(x => x.ToString()))
            {
              b.Append(string.Format("{0}: {1}; ", GroupWochentageToString(j.Select(x=>x.Wochentag).Distinct()), j.First()));
            }
            return b.ToString();

        }

        /// <summary>
        /// Joins the first two letters of each German day name. Only the three exact sequences
        /// below become ranges. Any other set, or the same days in another order, stays a comma
        /// list, e.g. "Mo, Mi, Fr".
        /// </summary>
        public static string GroupWochentageToString(IEnumerable<DayOfWeek> tageSortedDistinct)
        {
            string str = string.Join(", ", tageSortedDistinct
                .Select(x => x.convertDayOfWeekToGerman()).Select(x => x.Substring(0, 2)).ToArray());
            if (str == "Mo, Di, Mi, Do, Fr, Sa") str = "Mo-Sa";
            else if (str == "Mo, Di, Mi, Do, Fr") str = "Mo-Fr";
            else if (str == "Mo, Di, Mi, Do") str = "Mo-Do";
            return str;
        }

        public string isValid()
        {
            string str = string.Empty;
            // Enum order starts at Sunday, so Sunday's messages come first; closed days are
            // checked too.
            foreach (DayOfWeek p in Enum.GetValues(typeof(DayOfWeek)))
            {
                str += this[p].isValid();
            }
            return str;
        }

        public override string ToString()
        {
            return GetOeffnungszeitenKomprimiertString();
        }
    }
}
