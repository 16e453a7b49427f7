/*
 * Data file format choice. Xml is the zero default.
 */
namespace Personaleinsatzplaner.Enumeration
{
    public enum DataFileFormat
    {
        Xml,
        Csv
    }
}
