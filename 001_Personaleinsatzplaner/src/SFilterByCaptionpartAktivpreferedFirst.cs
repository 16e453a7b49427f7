/*
 * Finds the single record whose Bezeichnung contains a search text, ignoring case. Active records
 * are preferred, and ties are broken alphabetically. It works only on rows in memory, returning
 * zero or one entry.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    /// it searches for t.Bezeichnung.Contains(caption) A active caption will be preferd
    public class SFilterByCaptionpartAktivpreferedFirst<T> : SFilter<T>
            where T : datenbankKlasse, IDatenfeldBezeichnung, IDatenfeldAktiv, new()
    {
        //pruft ob der substring im Bezeichnung vorkommt 
        private string caption;
        public SFilterByCaptionpartAktivpreferedFirst(string pCaption)
        {
            caption = pCaption;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            Dictionary<int, T> ret = new Dictionary<int, T>();
            // Sorting by Aktiv descending puts true before false, then sorts by Bezeichnung. With
            // caption "nord", the candidates inactive "Nord", active "Nordwest" and active
            // "Nordost" sort as Nordost, Nordwest, Nord, so Nordost is returned.
            foreach (T t in pToBeFiltered.OrderByDescending(x => x.Aktiv).ThenBy(x => x.Bezeichnung))
            {
                // Uppercasing both sides makes the substring test ignore case; a null Bezeichnung
                // throws.
                if (t.Bezeichnung.ToUpper().Contains(caption.ToUpper()))
                {
                    ret.Add(t.ID, t);
                    break;
                }
            }
            return ret;
        }

    }
}
