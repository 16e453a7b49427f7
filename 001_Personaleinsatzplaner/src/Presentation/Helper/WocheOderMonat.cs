
/*
 * Two-way period choice between week and month. Woche is the zero default.
 */
namespace Personaleinsatzplaner.Presentation.Helper
{
    public enum WocheOderMonat
    {
        Woche,
        Monat
    }

}
