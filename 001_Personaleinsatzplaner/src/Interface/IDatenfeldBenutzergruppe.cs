/*
 * Contract that exposes a user group, typed BOBenutzertyp, as BenutzerGruppe.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldBenutzerGruppe
    {
        BOBenutzertyp BenutzerGruppe { get; set; }
    }
}
