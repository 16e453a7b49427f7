/*
 * Holds a nullable DateTime, DatumGesehenMitarbeiter, which may stay empty.
 */
using System;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldDatumZuerstVonMitarbeiterGesehen
    {
        DateTime? DatumGesehenMitarbeiter { get; set; }
    }
}
