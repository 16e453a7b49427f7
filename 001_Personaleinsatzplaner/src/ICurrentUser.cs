/*
 * Gives read and write access to a current user record, BOBenutzer.
 */
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    public interface ICurrentUser
    {
        BOBenutzer CurrentUser { get; set; }
    }
}
