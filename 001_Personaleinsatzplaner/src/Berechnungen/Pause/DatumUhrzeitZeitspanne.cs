/*
 * Holds a start and stop moment; GetDuration returns Stop minus Start, which is negative if Stop
 * precedes Start.
 */
using System;

namespace Personaleinsatzplaner.Berechnungen.Pause
{
    public class DatumUhrzeitZeitspanne
    {
        public DateTime Start { get; set; }
        public DateTime Stop { get; set; }

        public TimeSpan GetDuration()
        {
            return this.Stop - this.Start;
        }
    }
}
