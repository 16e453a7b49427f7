/*
 * Handler signature for selection changes that carry an EventArtsAuswahlFilter.
 */
using Personaleinsatzplaner.ControllsUser;

namespace Personaleinsatzplaner.ControllsUser
{
    public delegate void AuswahlGeaendertEvent(object sender, EventArtsAuswahlFilter e);
}
