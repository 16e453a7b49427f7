/*
 * Finds every record with a given Aktiv flag and Kuerzel, comparing the shortcut without regard to
 * case. It derives from SFilter and only filters rows already in memory; it builds no SQL.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;

namespace Personaleinsatzplaner
{
    /// it searches for t.Aktiv == active and t.Kuerzel equal to shortcut, ignoring case
    public class SFilterByActiveShortcut<T> : SFilter<T>
            where T : datenbankKlasse, IDatenfeldAktiv, IHelperfeldKuerzel, new()
    {
        private bool active;
        private string shortcut;
        public SFilterByActiveShortcut(bool pAktive, string pShortcut)
        {
            active = pAktive;
            shortcut = pShortcut;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            Dictionary<int, T> ret = new Dictionary<int, T>();
            foreach (T t in pToBeFiltered)
            {
                // Both sides are uppercased before comparing, so "ab" matches "AB". Every match is
                // collected, and a null Kuerzel or shortcut throws.
                if (t.Aktiv == active && t.Kuerzel.ToUpper() == shortcut.ToUpper())
                {
                    ret.Add(t.ID, t);
                   
                }
            }
            return ret;
        }

    }
}
