/*
 * Exposes the implementing object as a datenbankKlasse through SelfAsDK.
 */
using Tools;

namespace Personaleinsatzplaner.Interface
{
    public interface ISelfAsDK
    {
        datenbankKlasse SelfAsDK { get; }
    }
}
