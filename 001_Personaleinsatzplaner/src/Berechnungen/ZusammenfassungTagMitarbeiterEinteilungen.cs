/*
 * Builds a one-line text for one employee's assignments on a day. It gives the employee's name
 * and, if there are hour entries or a day entry, a bracketed part with the span from the earliest
 * start to the latest stop, optionally a status shortcut, and the day status name after a
 * semicolon.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    class ZusammenfassungTagMitarbeiterEinteilungen
    {
        public BOMitarbeiter Mitarbeiter { get; set; }
        public DateTime Date { get; set; }
        public IEnumerable<BOEinteilungMitarbeiterStunde> eL { get; set; }
        public BOEinteilungMitarbeiterTag a { get; set; }

        internal string ToStringKurzzusammenfassungOhneDatum()
        {
            var ret = this.Mitarbeiter.Bezeichnung;
            if(this.eL.Count() > 0 || this.a != null)
            {
                ret += " [Verplant: ";
            }
            if (this.eL.Count() > 0)
            {
                ret += this.eL.Min(x => x.Startzeit).ToTimeStringRoundedHHmm() + "-" + this.eL.Max(x => x.Stopzeit).ToTimeStringRoundedHHmm();
                // Select keeps one element per entry, so the shortcut is appended only when there
                // is exactly one hour entry.
                if(this.eL.Select(x => x.Status).Count() == 1)
                {
                    ret += " (" + this.eL.First().Status.TastenKuerzel + ")";
                }
            }
            if(this.a != null)
            {
                if (this.eL.Count() > 0)
                {
                    // The semicolon separates the time span from the day status only when both are
                    // present.
                    ret += "; ";
                }
                ret += this.a.Status.Bezeichnung;
            }
            if (this.eL.Count() > 0 || this.a != null)
            {
                ret += "]";
            }
            return ret;
        }
    }
}
