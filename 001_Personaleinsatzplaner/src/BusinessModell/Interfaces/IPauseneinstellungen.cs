/*
 * Break settings: a threshold (…AbStd) and a duration (Dauer…) as decimals for short, long and
 * very long breaks, plus three flags.
 */
namespace Personaleinsatzplaner.BusinessModell.Interfaces
{
    public interface IPauseneinstellungen
    {
        decimal LangePauseAbStd { get; set; }
        decimal DauerLangePause { get; set; }
        decimal DauerKurzePause { get; set; }
        decimal KurzePauseAbStd { get; set; }
        decimal SehrLangePauseAbStd { get; set; }
        decimal DauerSehrLangePause { get; set; }
        bool LangePauseAbstandVerpflichtend { get; set; }
        bool KurzePauseAbstandVerpflichtend { get; set; }
        bool NichtleistungAlsPauseZaehlen { get; set; }

    }
}
