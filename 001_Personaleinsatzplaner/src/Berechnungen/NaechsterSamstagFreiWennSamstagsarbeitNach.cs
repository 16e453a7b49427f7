/*
 * Objects to a Saturday assignment when the rule for a free following Saturday is broken, using
 * NaechsterSaFreiWennSaNach as a stop-time threshold. The check is skipped when the threshold is
 * unset or 24 or more. Otherwise it looks first at the day one week before the checked date and
 * then at the checked date together with the day one week after.
 */
using Personaleinsatzplaner;
using Personaleinsatzplaner.BusinessModell.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class NaechsterSamstagFreiWennSamstagsarbeitNach
    {
        public static string Einspruch(BOMitarbeiter ma, DateTime pruefdatum, IEnumerable<BOEinteilungMitarbeiterStunde> eLMitarbeiterVorgefiltert_DatumUngefiltert)
        {
            if(ma.NaechsterSaFreiWennSaNach != null)
            {
                if (ma.NaechsterSaFreiWennSaNach.Value < 24)
                {
                    // Grouping by date lets each of the up to three days be looked up without
                    // rescanning the list.
                    var relEin = eLMitarbeiterVorgefiltert_DatumUngefiltert.ToLookup(x => x.Datum);

                    var prevSaturday = pruefdatum.AddDays(-7);
                    // Among the entries ending after the threshold with Leistungszeit, the one
                    // starting last is chosen, and its stop time goes into the message. With a
                    // threshold of 14, work until 16 on the previous Saturday causes an objection.
                    var einteilungVorSa = relEin[prevSaturday]
                        .OrderBy(x => x.Startzeit)
                        .LastOrDefault(x => x.Stopzeit > ma.NaechsterSaFreiWennSaNach.Value && x.Status.Leistungszeit);
                    if (einteilungVorSa != null)
                    {
                        return "Nicht einplanen, da am Samstag davor bis " + einteilungVorSa.Stopzeit.ToTimeStringRoundedHHmm() + " Leistungszeit erbracht wurde.";
                    }
                    else if (relEin[pruefdatum]
                        .OrderBy(x => x.Startzeit)
                        .LastOrDefault(x => x.Stopzeit > ma.NaechsterSaFreiWennSaNach.Value && x.Status.Leistungszeit) != null)
                    {
                        var nextSaturday = pruefdatum.AddDays(7);
                        var einteilungNstSa = relEin[nextSaturday]
                            .OrderBy(x => x.Startzeit)
                            .LastOrDefault(x => x.Stopzeit > ma.NaechsterSaFreiWennSaNach.Value && x.Status.Leistungszeit);
                        if (einteilungNstSa != null)
                        {
                            return "Nicht einplanen nach " + ma.NaechsterSaFreiWennSaNach.Value.ToTimeStringRoundedHHmm() + ", da am Samstag danach bis " + einteilungNstSa.Stopzeit.ToTimeStringRoundedHHmm() + " Leistungszeit erbracht wird.";
                        }

                    }
                }
            }

            return null;
        }
    }
}
