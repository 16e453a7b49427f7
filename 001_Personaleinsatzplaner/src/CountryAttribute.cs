using Personaleinsatzplaner.Enumeration;
using System;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Attribute, dass ein Land vorgibt. z.B. Für Heirat_Europa
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CountryAttribute : Attribute
    {
        /// <summary>
        /// Binds a property to one country code, for example a marriage setting that applies to
        /// Europe.
        /// </summary>
        public CountryAttribute(CountryCodes _country)
        {
            Country = _country;
        }
        public CountryCodes Country { get; private set; }
    }
}
