/*
 * A date-based vacation contract: credited hours, vacation days used as computed from the day's
 * given hourly assignments, and a normal-hours entry.
 */
using System.Collections.Generic;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfelderUrlaubsEinteilung :IDatenfeldDatum
    {
        decimal StundenAngerechnet { get; }

        decimal GetUrlaubsTageVerbraucht(IEnumerable<BOEinteilungMitarbeiterStunde> alleEinteilungenMitarbeiterTag);

        BONormalstunden GetNormalstundeneintrag();
    }

}
