/*
 * Seven independent weekday flags, so any combination of days can be chosen, from none to all.
 */
namespace Personaleinsatzplaner.Interface
{
    public interface IMultipleWeekdays
    {
        bool Montags { get; set; }
        bool Dienstags { get; set; }
        bool Mittwochs { get; set; }
        bool Donnerstags { get; set; }
        bool Freitags { get; set; }
        bool Samstags { get; set; }
        bool Sonntags { get; set; }
    }
}
