/*
 * Lets the user pick a period and employees and has ZuschlagTagWoche recompute the day and week
 * surcharges. If nothing differs, it only reports that. Otherwise it shows the report first and
 * saves only after the user confirms.
 */
using System;
using Message = Cliver.Message;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Rechnet die Tages- und Wochen-Überstundenzuschläge (ZuschlagTagWoche) im gewählten Zeitraum
    /// neu, zeigt die Änderungen und speichert sie nach Rückfrage. Abgeschlossene Zeiträume bleiben
    /// unverändert.
    /// </summary>
    public static class ZuschlaegeHelfer
    {
        /// <summary>
        /// Static, so the last choice stays in place between calls. The defaults, one month back up
        /// to today, are fixed when the class is first used.
        /// </summary>
        private static readonly VonBisMitarbeiters parameter = new VonBisMitarbeiters
        {
            Startdatum = DateTime.Now.Date.AddMonths(-1),
            Stopdatum = DateTime.Now.Date,
            WennKeineMitarbeiterAusgewaehltAlleAuswaehlen = true,
        };

        public static void GuiRun()
        {
            if (AktionParameters.ShowDialog(parameter, "Zuschläge [Beta]", "Zeitraum und Mitarbeiter wählen (keine Auswahl = alle). Zuschläge für Überschreitung der Tages-/Wochengrenzen werden neu berechnet.") == null)
            {
                return;
            }

            // Hands over the week that contains the start date, not the date itself.
            var zuschlaege = new ZuschlagTagWoche(parameter.Startdatum.GetWeek(), parameter.Stopdatum, parameter.Mitarbeiter, true, true);
            int anzahl = zuschlaege.GetAlleOffenenAenderungen().Count;
            if (anzahl == 0)
            {
                Message.Inform("Alle Zuschläge sind bereits richtig berechnet.");
                return;
            }

            TextMultiline.Show(zuschlaege.GetBericht(), "Zuschläge [Beta]", $"{anzahl} geänderte Einteilungen");
            // Declining leaves the computed changes unsaved.
            if (Message.YesNo($"Zuschläge von {anzahl} Einteilungen speichern?"))
            {
                zuschlaege.Speichern();
            }
        }
    }
}
