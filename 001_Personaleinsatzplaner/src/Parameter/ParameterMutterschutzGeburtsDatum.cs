/*
 * Maternity leave parameters computed around a predicted birth date. Only the birth date and the
 * two day counts before and after birth are stored. The start, the end, the day before and the day
 * after the leave are all derived from them. Setting the start asks the user whether to move the
 * birth date or to change the count of days before birth. RefreshProperties makes the grid reload
 * every derived date after any change. isValid checks only that the birth date lies in the
 * supported range.
 */
using System;
using System.ComponentModel;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class ParameterMutterschutzGeburtsDatum : IParameterValidierung
    {
        /// <summary>
        /// The default birth date is the first day of the month six months after the current month,
        /// so any day in March gives 1 September.
        /// </summary>
        private DateTime datumGeburt = DateTimeExtensions.GetMonth(DateTime.Now.Date).AddMonths(6).StartOfMonth;

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Extra")]
        [DisplayName("Austritt nach Mutterschutz erfassen")]
        [Description("Im Anschluss den Austritt-Assistent ausführen. Anders als bei vollständiger Beendigung eines Dienstverhältnisses, kann es nötig sein Ansprüche stehen zu lassen für die Fortsetzung des Dienstverhältnisses.")]
        public bool AustrittNachMutterschutz { get; set; }

        [TypeConverter(typeof(DateConverter))]
        [DisplayName("3. Beginn Mutterschutz (inkl.)")]
        [Category("Wann")]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime DatumBeginn
        {
            get
            {
                // The start is the birth date minus the days before birth: with 10 days before, it
                // is 10 days before birth.
                return DatumGeburt.Date.AddDays(MutterschutzTageVorGeburt * -1);
            }
            set
            {
                // Setting the current start again changes nothing and shows no dialog.
                if (value.Date != DatumBeginn)
                {
                    // Option 0 keeps the day count and moves the birth date so that the derived
                    // start lands on the chosen date.
                    DateTime neuesGeburtsdatum = value.Date.AddDays(MutterschutzTageVorGeburt);
                    // Option 1 keeps the birth date and uses the gap instead: a new start 30 days
                    // before birth gives 30. A start after the birth date gives a negative count.
                    int neueTageVorGeburt = (DatumGeburt.Date - value.Date).Days;
                    // Returns the index of the chosen option. Any value other than 0 or 1 leaves
                    // both the birth date and the day count unchanged.
                    int auswahl = Cliver.Message.Ask("", 0, new string[]
                    {
                        string.Format("Geburtsdatum verschieben von {0:d} auf {1:d}", DatumGeburt, neuesGeburtsdatum),
                        string.Format("Mutterschutz Tage vor Geburt ändern von {0} auf {1}?", MutterschutzTageVorGeburt, neueTageVorGeburt)
                    });
                    if (auswahl == 0)
                    {
                        DatumGeburt = neuesGeburtsdatum;
                    }
                    else if (auswahl == 1)
                    {
                        MutterschutzTageVorGeburt = neueTageVorGeburt;
                    }
                }
            }
        }

        [TypeConverter(typeof(DateConverter))]
        [ReadOnly(true)]
        [DisplayName("4. Ende Mutterschutz (inkl.)")]
        [Category("Wann")]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime DatumEnde
        {
            // The last day of leave, counted inclusively: birth date plus the days after birth.
            get { return DatumGeburt.AddDays(MutterschutzTageNachGeburt); }
        }

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        [DisplayName("1. Geburtstag (Prognose)")]
        [Description("Der Tag der Geburt zählt zusätzlich zu den Mutterschutz Tagen vor und nach der Geburt")]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime DatumGeburt
        {
            get
            {
                return datumGeburt;
            }
            set
            {
                // Values outside the supported range are ignored without an error, and the
                // previous birth date stays.
                if (BetweenExtensions.IsBetweenII(value, statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                {
                    datumGeburt = value.Date;
                }
            }
        }

        [TypeConverter(typeof(DateConverter))]
        [ReadOnly(true)]
        [DisplayName("5. Tag nach Mutterschutz")]
        [Description("zB Beginn Karenz, Elternteilzeit oder Geringfügig")]
        [Category("Wann")]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime DatumNachMutterschutz
        {
            // One day after DatumEnde: with 10 days after birth, this is 11 days after birth.
            get { return DatumGeburt.AddDays(MutterschutzTageNachGeburt + 1); }
        }

        [TypeConverter(typeof(DateConverter))]
        [ReadOnly(true)]
        [DisplayName("2. Tag vor Mutterschutz")]
        [Description("zB letzter voll vom Arbeitgeber bezahlter Tag (Arbeit, Urlaub, Zeitausgleich, Krank...)")]
        [Category("Wann")]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime DatumVorMutterschutz
        {
            // One day before DatumBeginn: with 10 days before birth, this is 11 days before birth.
            get { return DatumGeburt.AddDays(MutterschutzTageVorGeburt * -1 - 1); }
        }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Plausibilitätsprüfung")]
        [DisplayName("Frühzeitige Freistellung")]
        [Description("Wenn es zB aus gesundheitlichen Gründen zur frühzeitlichen Freistellungen kommt")]
        public bool FruehzeitigeDienstfreistellung { get; set; }

        [Category("Wie")]
        [DisplayName("2. Mutterschutz Tage nach Geburt (exkl)")]
        [Description("Zeitpunkt bis zu dem keine Arbeitsleistung mehr zu erbringen ist und Arbeitnehmerin Wochengeld bzw. Mutterschaftsgeld bezieht.")]
        [RefreshProperties(RefreshProperties.All)]
        public int MutterschutzTageNachGeburt { get; set; }

        /// <summary>
        /// No range check is made here; a negative count moves the derived start to after the birth
        /// date.
        /// </summary>
        [Category("Wie")]
        [DisplayName("1. Mutterschutz Tage vor Geburt (exkl)")]
        [Description("Zeitpunkt ab dem keine Arbeitsleistung mehr zu erbringen ist und Arbeitnehmerin Wochengeld bzw. Mutterschaftsgeld bezieht.")]
        [RefreshProperties(RefreshProperties.All)]
        public int MutterschutzTageVorGeburt { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Plausibilitätsprüfung")]
        [DisplayName("Verlängerte Freistellung")]
        [Description("Wenn es zB aus gesundheitlichen Gründen (zB Kaiserschnitt) oder Mehrlingsgeburt zur längeren Freistellungen kommt")]
        public bool VerlaengerteDienstfreistellung { get; set; }

        public string isValid()
        {
            // The setter already rejects out-of-range values, so in practice these checks apply to
            // the initial default birth date.
            if (DatumGeburt < statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                return string.Format("Datum ({0:d}) ist zu klein (muss >= {1:d} sein)\n", DatumGeburt, statischeVariablen.SUPPORTED_DATETIME_MIN);
            }
            if (DatumGeburt > statischeVariablen.SUPPORTED_DATETIME_MAX)
            {
                return string.Format("Datum ({0:d}) ist zu groß (muss <= {1:d} sein)\n", DatumGeburt, statischeVariablen.SUPPORTED_DATETIME_MAX);
            }
            return string.Empty;
        }
    }
}
