using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools.Sql
{
    public static class Converter
    {
        /// <summary>Tage als SQL-Liste für "in (...)": '20240301','20240302'; eine leere Menge ergibt NULL (trifft nichts).</summary>
        public static string convertDateListToString(IEnumerable<DateTime> tage)
        {
            var liste = tage.Select(x => "'" + x.ToString("yyyyMMdd") + "'").ToList();
            return liste.Count == 0 ? "NULL" : string.Join(",", liste);
        }
    }
}
