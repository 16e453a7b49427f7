/*
 * Plain data holder for one staffing row of a department, used by a PBP report. It carries names,
 * period, weekly hours, actual versus target performance, cost and plan figures, and has no logic.
 */
using System;

namespace Personaleinsatzplaner.Berechnungen
{
    public class AbteilungsBesetzungFuerPBPElement
    {
        /// <summary>
        /// Fil and Abt hold the objects while Filiale and Abteilung hold text; nothing here keeps
        /// them in step.
        /// </summary>
        public BOFiliale Fil { get; set; }
        public BOAbteilung Abt { get; set; }
        public string Filiale { get; set; }
        public string Abteilung { get; set; }
        public string Mitarbeiter { get; set; }
        public string Rolle { get; set; }
        public string Zeitraum { get; set; }
        public DateTime StartDate { get; set; }
        public decimal WochenstundenAvg { get; set; }
        public decimal StundenleistungIst { get; set; }
        public decimal StundenleistungSoll { get; set; }
        public decimal Stundenkosten { get; set; }
        public string AbteilungsFarbmarkierung { get; set; }
        public string FilialFarbmarkierung { get; set; }
        public decimal StundenPlan { get; set; }
        public decimal UmsatzPlan { get; set; }
    }
}
