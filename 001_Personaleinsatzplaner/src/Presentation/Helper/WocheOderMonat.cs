using Tools.DatesAndTimes;

namespace Personaleinsatzplaner.Presentation.Helper
{
    public enum WocheOderMonat
    {
        Woche,
        Monat
    }

}
