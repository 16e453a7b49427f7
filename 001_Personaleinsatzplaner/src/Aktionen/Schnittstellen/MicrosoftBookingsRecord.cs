using System;

namespace Personaleinsatzplaner.Aktionen.Schnittstellen
{
    /// <summary>
    /// Eine Zeile des Microsoft-Bookings-Exports (TSV); TSVParser.ReadTsvFile füllt die Eigenschaften über die gleichnamigen Spalten.
    /// </summary>
    public class MicrosoftBookingsRecord
    {
        public DateTime DateTime { get; set; }
        public string Service { get; set; }
        public string CustomerName { get; set; }
        public string CustomerEmail { get; set; }
        public string Location { get; set; }
        public string StaffName { get; set; }
        public int DurationMins { get; set; }
        public int SignedUpAttendeesCount { get; set; }
    }
}
