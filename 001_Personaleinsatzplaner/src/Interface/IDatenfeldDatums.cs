/*
 * Exposes a set of dates. Being a HashSet, it holds each DateTime only once.
 */
using System;
using System.Collections.Generic;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldDatums
    {
        HashSet<DateTime> Dates { get; }
    }
}
