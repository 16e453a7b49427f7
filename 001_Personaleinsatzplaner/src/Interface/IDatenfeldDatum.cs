/*
 * Contract for objects that hold a single read-write DateTime, Datum.
 */
using System;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldDatum
    {
        DateTime Datum { get; set; }
    }
}
