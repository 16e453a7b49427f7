/*
 * Records which employee, as a BOMitarbeiter, last edited the object.
 */
using Tools.Database;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldZuletztBearbeitetVon
    {
        BOMitarbeiter ZuletztBearbeitetVon { get; set; }
    }
}
