/*
 * Maps each employee to a sequence of dates through a getter-only dictionary property.
 */
using System;
using System.Collections.Generic;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldMitarbeitersDatums
    {
        Dictionary<BOMitarbeiter, IEnumerable<DateTime>> MitarbeitersDatums { get; }
    }
}
