/*
 * Configures the BOAbteilung selection editor with a ControllStammdatenTree that sets
 * ShowFilialen, ShowAbteilungen and ShowAbteilungstypen.
 */
namespace Personaleinsatzplaner.Presentation.Dialoge
{
    public class AbteilungsAuswahlEditor : ObjektAuswahlEditor<BOAbteilung>
    {
        public override ControllStammdatenTree InitControl()
        {
            return new ControllStammdatenTree() { ShowFilialen = true, ShowAbteilungen = true, ShowAbteilungstypen = true };
        }
    }
}
