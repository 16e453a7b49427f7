/*
 * Parameters for repeating a work arrangement week at a fixed interval. The Monday that starts the
 * original week is fixed by the constructor. The user sets the first repeat week and the last date
 * up to which entries are created. Intervall is not stored; it is recalculated on each read from
 * the distance between the original week and the first repeat week. isValid checks the inputs in a
 * fixed order and returns only the first failure.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Tools;
using Tools.Time;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class ParamArbeitsvereinbarungIntervallWiederholung : IParameterValidierung
    {
        private DateTime datumBisMax;
        private DateTime datumErsteWiederholung;
        /// <summary>
        /// Upper bound for the interval in isValid and in its error message.
        /// </summary>
        public const int MaxIntervall = 12;

        public ParamArbeitsvereinbarungIntervallWiederholung(DateTime pStartVonOriginalWoche)
        {
            // Only a Monday is accepted, so startVonOriginalWoche always starts a week.
            if (pStartVonOriginalWoche.DayOfWeek != DayOfWeek.Monday)
            {
                throw new ArgumentException("pStartVonOriginalWoche muss Montag sein");
            }
            startVonOriginalWoche = pStartVonOriginalWoche;
        }

        [DisplayName("Anlegen bis")]
        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime DatumBisMax
        {
            get { return datumBisMax; }
            set { datumBisMax = value.Date; }
        }

        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Erste Wiederholung")]
        [Description("Muss ein Montag sein")]
        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime DatumErsteWiederholung
        {
            get { return datumErsteWiederholung; }
            // Any chosen date is snapped to the StartOfWeek of the week it falls in, so the user
            // may pick any day of the intended week.
            set { datumErsteWiederholung = DateTimeExtensions.GetWeek(value.Date).StartOfWeek; }
        }

        [Category("Wann")]
        public int Intervall
        {
            // The value is recomputed from DatumErsteWiederholung on every read; RefreshProperties
            // on that property makes the grid show the new value.
            get { return GetIntervall(); }
        }

        [Browsable(false)]
        public DateTime startVonOriginalWoche { get; }

        public int GetIntervall()
        {
            // If the first repeat is not after the original week, the interval is 0, which then
            // fails the 2 to MaxIntervall check in isValid.
            if (DatumErsteWiederholung > startVonOriginalWoche)
            {
                Week originalWoche = DateTimeExtensions.GetWeek(startVonOriginalWoche);
                Week ersteWiederholungWoche = DateTimeExtensions.GetWeek(DatumErsteWiederholung);
                // Takes the weeks between the two week starts, removes any entry equal to the
                // original week, and counts what is left.
                return Week.GetWeeksBetween(originalWoche.StartOfWeek, ersteWiederholungWoche.StartOfWeek)
                    .Except(new Week[] { originalWoche, originalWoche })
                    .Count();
            }
            return 0;
        }

        public string isValid()
        {
            // The earliest allowed date is the start of the week two weeks after the original
            // week.
            DateTime fruehestesDatum = DateTimeExtensions.GetWeek(startVonOriginalWoche).AddWeeks(2).StartOfWeek;
            // This is checked first, so a reversed pair is reported before either date is
            // range-checked.
            if (DatumErsteWiederholung > DatumBisMax)
            {
                return "'Anlegen bis' muss >= 'Erste Wiederholung' sein.";
            }
            if (!BetweenExtensions.IsBetweenII(DatumBisMax, fruehestesDatum, statischeVariablen.SUPPORTED_DATETIME_MAX))
            {
                return string.Format("'Anlegen bis' muss zwischen {0:d} und {1:d} (derzeit maximaler Wert) liegen", fruehestesDatum, statischeVariablen.SUPPORTED_DATETIME_MAX);
            }
            if (!BetweenExtensions.IsBetweenII(DatumErsteWiederholung, fruehestesDatum, statischeVariablen.SUPPORTED_DATETIME_MAX))
            {
                return string.Format("'Erste Wiederholung' muss zwischen {0:d} und {1:d} (derzeit maximaler Wert) liegen", fruehestesDatum, statischeVariablen.SUPPORTED_DATETIME_MAX);
            }
            // An interval below 2 is rejected, and so is one above MaxIntervall, which is 12.
            if (!BetweenExtensions.IsBetweenII(GetIntervall(), 2, MaxIntervall))
            {
                return string.Format("Intervall muss zwischen 2 und {0} liegen.", MaxIntervall);
            }
            return string.Empty;
        }
    }
}
