/*
 * Handler signature for month-planning selection changes with their filter arguments.
 */
using Personaleinsatzplaner.ControllsUser;

namespace Personaleinsatzplaner.ControllsUser
{
    public delegate void MonatsplanungAuswahlGeaendertEvent(object sender, EventArtsMonatsplanungAuswahlFilter e);
}
