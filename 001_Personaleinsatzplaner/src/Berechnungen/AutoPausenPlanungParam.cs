/*
 * Holds the settings for automatic weekday break planning: a break window in decimal hours, the
 * break length, and whether to skip cases where the assigned statuses differ. The attributes tell
 * a property grid how to label, convert and edit each value. isValid gathers every rule violation
 * into one newline-separated string, which is empty when all checks pass. CompareTo orders
 * instances by window start and then break length, while Equals and GetHashCode use start, stop
 * and break length but not the skip flag.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Forms;


namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Klasse die das Parameter-Verhalten einer AutomatischesPausenplanung - <c>Personaleinsatzplanung.Berechnungen.BerechneVorschlaegeAutomatikPausenplanung</c> - kapselt
    /// </summary>
    public class AutoPausenPlanungParam : Tools.IParameterValidierung, IComparable<AutoPausenPlanungParam>
    {


        /// <summary>
        /// Ab wann an normalen Tagen (Montag-Freitag) Pausen vergeben werden dürfen
        /// </summary>
        [DisplayName("Pausenzeitraum Start")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public decimal StartWochentagNormal { get; set; }

        /// <summary>
        /// Bis wann an normalen Tagen (Montag-Freitag) Pausen vergeben werden dürfen
        /// </summary>
        [DisplayName("Pausenzeitraum Stop")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public decimal StopWochentagNormal { get; set; }


        /// <summary>
        /// Länge von Pausen
        /// </summary>
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public decimal Pausendauer { get; set; }



        /// <summary>
        /// Soll übersprungen werden wenn Statusse uneinheitlich?
        /// </summary>
        [DisplayName("Nur wenn Statusse einheitlich")]
        [System.ComponentModel.Description("Wenn verschiedene Statusse eingeteilt sind, ist es warscheinlich, dass einer davon ohne Pause sein soll. Damit die Pause nicht falsch eingetragen wird, können solche Fälle übersprungen werden - die Pause muss dann manuell eingetragen werden.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool UeberspringeWennStatusseUneinheitlich { get; set; } = true;




        /// <summary>
        /// Überprüft die Gültigkeit der Eingabenparameter
        /// </summary>
        public string isValid()
        {
            // Messages are appended rather than returned early, so a caller receives every problem
            // at once and can test for an empty string to mean valid.
            var fehler = string.Empty;

            if (!StartWochentagNormal.IsBetweenII(0, 24))
            {
                fehler += "Der normale Pausenzeitraum muss zwischen 00:00 und 24:00 starten.\n";
            }

            if (!StopWochentagNormal.IsBetweenII(0, 24))
            {
                fehler += "Der normale Pausenzeitraum muss zwischen 00:00 und 24:00 enden.\n";
            }

            if (!Pausendauer.IsBetweenEE(0, 24))
            {
                fehler += "Die Pause muss zwischen 0 und 24 Stunden dauern (exkl.)\n";
            }

            // The break must fit inside the window. For example, start 12, stop 13 and break 0.5
            // passes because 0.5 ≤ 1. With start 13 and stop 12, the window is −1, so any break
            // length not below −1 fails here and the next check also fires, giving two messages.
            if (Pausendauer > StopWochentagNormal - StartWochentagNormal)
            {
                fehler += "Die Pause ist zu lange und geht sich nicht innerhalb des Pausenzeitraumes aus.\n";
            }

            // A start equal to the stop is rejected, so the window must be strictly positive.
            if (StartWochentagNormal >= StopWochentagNormal)
            {
                fehler += "Der normale Pausenzeitraum muss länger als 0 Minuten sein\n";
            }


            return fehler;
        }






        /// <summary>
        /// Vergleicht zwei Instanzen, sortiert nach StartZeit (am frühesten werden zuerst behandelt)
        /// </summary>
        /// <param name="other"></param>
        public int CompareTo(AutoPausenPlanungParam other)
        {
            // A null argument sorts before any instance.
            if (other == null)
            {
                return 1;
            }

            var result = StartWochentagNormal.CompareTo(other.StartWochentagNormal);

            if (result != 0)
            {
                return result;
            }

            // The stop time is not compared, so two instances that differ only in stop return 0
            // here even though Equals treats them as different.
            return Pausendauer.CompareTo(other.Pausendauer);
        }




        public override bool Equals(object obj)
        {
            // The `as` cast yields null for other types, so any non-parameter object is unequal.
            var parameter = obj as AutoPausenPlanungParam;
            return parameter != null && (StartWochentagNormal== parameter.StartWochentagNormal && StopWochentagNormal==parameter.StopWochentagNormal && Pausendauer== parameter.Pausendauer);
        }


        public override int GetHashCode()
        {
            // The multiply-and-add steps may overflow int; unchecked lets them wrap instead of
            // throwing. Hashing the same three fields as Equals keeps equal instances on equal
            // hashes.
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + StartWochentagNormal.GetHashCode();
                hash = hash * 23 + StopWochentagNormal.GetHashCode();
                hash = hash * 23 + Pausendauer.GetHashCode();
                return hash;
            }
        }

        public override string ToString()
        {
            // Produces the break length, then "von", then the window as start-stop, each formatted
            // by the same time helper.
            return Pausendauer.ToTimeStringRoundedHmm() + " von " + StartWochentagNormal.ToTimeStringRoundedHmm() + "-" + StopWochentagNormal.ToTimeStringRoundedHmm();
        }
    }
}
