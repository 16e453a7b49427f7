/*
 * Contract for a non-nullable last-edited timestamp, DatumZuletztBearbeitet.
 */
using System;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldDatumZuletztBearbeitet
    {
        DateTime DatumZuletztBearbeitet { get; set; }
    }
}
