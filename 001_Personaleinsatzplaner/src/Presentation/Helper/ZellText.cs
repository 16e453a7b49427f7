/*
 * Choices for which text a cell displays.
 */
namespace Personaleinsatzplaner.Presentation.Helper
{
    public enum ZellText
    {
        StundenAngerechnet,
        UngefaehreTageszeit,
        StartStopJeTag,
        StartStopJeEinteilung
    }
}
