/*
 * Configures the BOFiliale selection editor with a ControllStammdatenTree where only ShowFilialen
 * is set.
 */
namespace Personaleinsatzplaner.Presentation.Dialoge
{
    public class FilialeAuswahlEditor : ObjektAuswahlEditor<BOFiliale>
    {
        public override ControllStammdatenTree InitControl()
        {
            return new ControllStammdatenTree() { ShowFilialen = true };
        }
    }
}
