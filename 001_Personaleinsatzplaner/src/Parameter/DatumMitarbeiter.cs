namespace Personaleinsatzplaner.Parameter
{
    using System;
    using System.ComponentModel;

    using Tools.UITypeEditors;

    /// <summary>
    /// Steuert bestimmte Abfragen nach Informationen aus dem Mitarbeiterstamm.
    /// </summary>
    public class DatumMitarbeiter : IEquatable<DatumMitarbeiter>
    {
        #region Felder

        private DateTime datum;

        #endregion Felder

        #region Eigenschaften

        /// <summary>
        /// Mitarbeiter
        /// </summary>
        public BOMitarbeiter Mitarbeiter { get; set; }

        /// <summary>
        /// Datum
        /// </summary>
        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Datum
        {
            get
            {
                return this.datum;
            }

            set
            {
                // Only the day is kept, so Equals and GetHashCode never see a time of day.
                this.datum = value.Date;
            }
        }

        #endregion Eigenschaften

        #region Methoden

        /// <summary>
        /// Wir überschreiben Gleichheit mit Inhalt (Betrachte obj0 = obj1 und ! ReferenceEquals(obj0, obj1)).
        /// </summary>
        /// <param name="obj">Vergleichs-Objekt</param>
        public override bool Equals(object obj)
        {
            // Objects of another type become null and compare unequal.
            return this.Equals(obj as DatumMitarbeiter);
        }

        /// <summary>
        /// Mit eigenem Typ können wir den Inhaltsvergleich schneller implementieren.
        /// </summary>
        /// <param name="other">Vergleichs-Objekt</param>
        public bool Equals(DatumMitarbeiter other)
        {
            if (other == null)
            {
                return false;
            }

            // Both must refer to the same Mitarbeiter via == and the same day.
            return this.Mitarbeiter == other.Mitarbeiter && this.datum == other.datum;
        }

        /// <summary>
        /// Wir überschreiben den Hash-Code passend zu Equals.
        /// </summary>
        public override int GetHashCode()
        {
            // Packs the ID above an eight-digit year-month-day number, so equal objects always
            // give equal hashes. Mitarbeiter must be set before hashing.
            return (this.Mitarbeiter.ID * 100000000 + this.datum.Year * 10000 + this.datum.Month * 100 + this.datum.Day).GetHashCode();
        }

        #endregion Methoden
    }
}
