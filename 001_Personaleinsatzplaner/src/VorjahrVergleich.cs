namespace Personaleinsatzplaner
{
    /// <summary>
    /// Decides how a day is paired with the day a year earlier when comparing figures.
    /// </summary>
    public enum VorjahrVergleich
    {
        /// <summary>
        /// Bildet immer den gleichen Wochentag im Vorjahr (1. DO 2021 gegen 1. DO 2022)
        /// </summary>
        Wochentag,
        /// <summary>
        /// Bildet immer den gleichen Monatstag im Vorjahr (1. JAN 2021 gegen 1. JAN 2022)
        /// </summary>
        Monatstag
    }


}
