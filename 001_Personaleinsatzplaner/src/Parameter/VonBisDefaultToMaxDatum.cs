using System;
using System.ComponentModel;

using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    /// <summary>
    /// Datumsintervall im Format von-bis, jeweils inklusive
    /// </summary>
    public class VonBisDefaultToMaxDatum : IParameterValidierung, IEquatable<VonBis>, IComparable<VonBis>
    {
        /// <summary>
        /// Both fields only ever hold a date without time, because the setters strip it.
        /// </summary>
        private DateTime startdatum;
        private DateTime stopdatum;

        /// <summary>
        /// Ab welchem Datum (einschließlich)
        /// </summary>
        [TypeConverter(typeof(DateConverterDefaultToMax))]
        [Category("Wann")]
        public DateTime Startdatum
        {
            get { return startdatum; }
            // Dropping the time makes Equals, CompareTo and GetHashCode work on whole days.
            set { startdatum = value.Date; }
        }

        /// <summary>
        /// Bis zu welchem Datum (einschließlich)
        /// </summary>
        [TypeConverter(typeof(DateConverterDefaultToMax))]
        [Category("Wann")]
        public DateTime Stopdatum
        {
            get { return stopdatum; }
            set { stopdatum = value.Date; }
        }

        /// <summary>Gibt einen String im Format 19.06.2019-08.08.2019 zurück</summary>
        public override string ToString() => $"{Startdatum:d}-{Stopdatum:d}";

        /// <summary>Prüft auf Plausibilität der Parameter</summary>
        /// <returns>Leerstring bei Erfolg, ansonsten Fehlermeldung</returns>
        public string isValid()
        {
            // prüfen, ob Startdatum kleiner als Stopdatum ist
            if (Startdatum > Stopdatum) return "Startdatum muss kleiner gleich Stopdatum sein";

            // Start equal to stop passes, so a one-day range is valid.
            return string.Empty;
        }

        /// <summary>Gibt true zurück, wenn das Objekt other die gleichen Parameter hat</summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(VonBis other) =>
            other != null && Startdatum == other.Startdatum && Stopdatum == other.Stopdatum;

        /// <summary>Prüft auf Gleichheit</summary>
        /// <param name="obj"></param>
        /// <returns>true oder false</returns>
        public override bool Equals(object obj) => obj is VonBisDefaultToMaxDatum v
            ? Startdatum == v.Startdatum && Stopdatum == v.Stopdatum
            : Equals(obj as VonBis);

        /// <summary>Hash-Code je VonBis Intervall</summary>
        /// <returns>Hash</returns>
        public override int GetHashCode() => int.Parse(Startdatum.ToString("MMdd") + Stopdatum.ToString("yyMMdd"));

        /// <summary>Berechnet die Sortierung</summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(VonBis other) =>
            Startdatum != other.Startdatum ?
            Startdatum.CompareTo(other.Startdatum) :
            Stopdatum.CompareTo(other.Stopdatum);

        /// <summary>
        /// prüft, ob ein datum innerhalb dieses Intervalls liegt.<br />
        /// Dabei wird das Jahr des Datum der beiden Parameter außer acht gelassen
        /// </summary>
        /// <param name="_checkDatum"></param>
        /// <returns>true, wenn innerhalb, sonst false</returns>
        public bool IsDatumWithinIgnoreYears(DateTime _checkDatum)
            => new VonBis { Startdatum = Startdatum, Stopdatum = Stopdatum }.IsDatumWithinIgnoreYears(_checkDatum);
    }
}
