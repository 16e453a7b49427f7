/*
 * A read-only sequence of employees for objects tied to several of them.
 */
using System.Collections.Generic;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldMitarbeiters
    {
        IEnumerable<BOMitarbeiter> Mitarbeiters { get; }
    }
}
