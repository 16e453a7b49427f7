/*
 * Converts between an object's seven weekday flags and a list of DayOfWeek values, and orders such
 * objects by their flags. Reading returns the days Monday first. Writing clears every flag before
 * setting the given days, so the result matches the input exactly.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.BusinessModell.Interfaces
{
    public class IMultipleWeekdaysHelper<T> where T : IMultipleWeekdays
    {
        /// <summary>
        /// The list follows Monday-to-Sunday order, not the DayOfWeek enum order, which starts with
        /// Sunday.
        /// </summary>
        public static List<DayOfWeek> GetSelected(T obj)
        {
            var res = new List<DayOfWeek>();
            if (obj.Montags) res.Add(DayOfWeek.Monday);
            if (obj.Dienstags) res.Add(DayOfWeek.Tuesday);
            if (obj.Mittwochs) res.Add(DayOfWeek.Wednesday);
            if (obj.Donnerstags) res.Add(DayOfWeek.Thursday);
            if (obj.Freitags) res.Add(DayOfWeek.Friday);
            if (obj.Samstags) res.Add(DayOfWeek.Saturday);
            if (obj.Sonntags) res.Add(DayOfWeek.Sunday);

            return res;
        }

        /// <summary>
        /// An empty sequence clears all days, and a duplicate day simply sets the same flag again.
        /// </summary>
        public static void SetSelected(T obj, IEnumerable<DayOfWeek> dows)
        {
            SetAllFalse(obj);
            SetSelectedTrue(obj, dows);
        }

        static void SetAllFalse(T obj)
        {
            obj.Montags = false;
            obj.Dienstags = false;
            obj.Mittwochs = false;
            obj.Donnerstags = false;
            obj.Freitags = false;
            obj.Samstags = false;
            obj.Sonntags = false;
        }

        static void SetSelectedTrue(T obj, IEnumerable<DayOfWeek> dows)
        {
            foreach (DayOfWeek dow in dows)
            {
                if (dow == DayOfWeek.Monday) obj.Montags = true;
                if (dow == DayOfWeek.Tuesday) obj.Dienstags = true;
                if (dow == DayOfWeek.Wednesday) obj.Mittwochs = true;
                if (dow == DayOfWeek.Thursday) obj.Donnerstags = true;
                if (dow == DayOfWeek.Friday) obj.Freitags = true;
                if (dow == DayOfWeek.Saturday) obj.Samstags = true;
                if (dow == DayOfWeek.Sunday) obj.Sonntags = true;
            }
        }

        /// <summary>
        /// Objects with Monday set come first, and ties are broken by Tuesday, then Wednesday, and
        /// so on; {Mo} sorts before {Di, Mi}. Equal objects keep their input order because LINQ
        /// ordering is stable.
        /// </summary>
        public static IEnumerable<T> SortByWochentag(IEnumerable<T> objs)
        {
            return objs.OrderByDescending(x => x.Montags)
                .ThenByDescending(x => x.Dienstags)
                .ThenByDescending(x => x.Mittwochs)
                .ThenByDescending(x => x.Donnerstags)
                .ThenByDescending(x => x.Freitags)
                .ThenByDescending(x => x.Samstags)
                .ThenByDescending(x => x.Sonntags);
        }
    }
}
