using System;

namespace Tools.Time
{
    /// <summary>Zeitraum mit Anfang und (offenem) Ende.</summary>
    public interface ITimePeriod
    {
        DateTime StartDate { get; }
        DateTime? StopDate { get; }
    }

    /// <summary>Monate des Jahres; der Wert ist die Monatsnummer (DateTime.Month).</summary>
    public enum Months { Januar = 1, Februar, März, April, Mai, Juni, Juli, August, September, Oktober, November, Dezember }
}
