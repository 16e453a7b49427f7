/*
 * Callback signatures for a chosen assignment template and a chosen status.
 */
namespace Personaleinsatzplaner
{
    public delegate void vorlageAusgewaehltEventHandler(BOEinteilngsVorlage _vorlageErgebnis);
    public delegate void statusAusgewaehltEventHandler(object sender, EventArtsStatusauswahl e);
}
