/*
 * Settable IPauseneinstellungen whose plain auto-properties let a caller supply any break
 * thresholds and durations, for example to build a PauseneinstellungHelper.
 */
namespace Personaleinsatzplaner.Berechnungen.Pause
{
    using Personaleinsatzplaner.BusinessModell.Interfaces;

    public class PauseneinstellungenTest : IPauseneinstellungen
    {
        public decimal LangePauseAbStd { get; set; }
        public decimal DauerLangePause { get; set; }

        public decimal DauerKurzePause { get; set; }
        public decimal KurzePauseAbStd { get; set; }

        /// <summary>
        /// There is no spacing flag for the very long break; PauseneinstellungHelper always treats
        /// it as required.
        /// </summary>
        public decimal SehrLangePauseAbStd { get; set; }
        public decimal DauerSehrLangePause { get; set; }

        public bool LangePauseAbstandVerpflichtend { get; set; }
        public bool KurzePauseAbstandVerpflichtend { get; set; }

        public bool NichtleistungAlsPauseZaehlen { get; set; }
    }
}
