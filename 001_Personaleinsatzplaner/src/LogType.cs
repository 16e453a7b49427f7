/*
 * Log entry kinds from Error to Debug. Error is zero, the default.
 */
namespace Personaleinsatzplaner
{
    public enum LogType
    {
        Error,
        Warning,
        Report,
        Hint,
        Status,
        Debug
    }
}
