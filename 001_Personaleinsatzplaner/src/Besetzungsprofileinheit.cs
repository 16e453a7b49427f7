/*
 * Models one time slice of a staffing profile: start and stop as decimal hours, a share of
 * revenue, and an optional minimum staffing level. Validation appends one newline-terminated
 * message per problem to the base result. When database checks are allowed, it also searches the
 * loaded Stamm for an overlapping slice of the same profile. The raw BesetzungsprofilId column has
 * the same guard as other mapped ids: it works only while Program.StammIsNull is true.
 */
using System;
using System.Data.OleDb;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Diese Klasse ist eine Besetzungsvorgabe eines Besetzungsprofils.
    /// Dh ein Besetzungsprofil besteht aus mehreren Besetzungsvorgaben (die eine eindeutige Affinität zu einem Besetzungsprofil haben).
    /// Die Besetzungsvorgabe definiert welche Anzahl Mitarbeiter zu einer bestimmten Uhrzeit benötigt werden.
    /// Dabei wird unterschieden, ob diese Anzahl "fix" vorgegeben werden soll, oder abhängig ist vom geplantem / realem Umsatz einer Abteilung.
    /// </summary>
    [TypeConverter(typeof(DatenbankKlassenConverter<Besetzungsprofileinheit>))]
    [Category("Wie")]
    [BeiProgrammstartLaden]
    public class Besetzungsprofileinheit : datenbankKlasse_Stammdaten1
    {
        private int? besetzungsprofilId;
        [Column("Besetzungsprofil")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? BesetzungsprofilId
        {
            get
            {
                // Both accessors throw while a Stamm is loaded. Client code must use the
                // Besetzungsprofil reference instead.
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return besetzungsprofilId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    besetzungsprofilId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }
        /// <summary>
        /// Needed by validation and by both string methods. The string methods dereference it
        /// without a null check.
        /// </summary>
        public Besetzungsprofil Besetzungsprofil { get; set; }
        /// <summary>
        /// Startzeit der Besetzungs-Reihe
        /// </summary>
        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public decimal Startzeit { get; set; }

        /// <summary>
        /// Stopzeit muss immer größer sein als Startzeit.
        /// </summary>
        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public decimal Stopzeit { get; set; }

        /// <summary>
        /// Dauer in Stunden.
        /// </summary>
        public decimal Dauer { get { return Stopzeit - Startzeit; } }

        /// <summary>
        /// relativer Anteil am Umsatz den diese Besetzunseinheit umfasst
        /// </summary>
        [Description("Wertebereich: [0,00000...1]")]
        public decimal Umsatzanteil { get; set; }

        /// <summary>
        /// statische Mindestbesetzung
        /// </summary>
        [Description("0 = inaktiv. Erhöht die statische Minimalbesetzung der Abteilung zu bestimmten Zeiten. Während Öffnungszeiten muss die Mindestbesetzung >= Minimalbesetzung der Abteilung sein oder wird irgnoriert. Außerhalb der Öffnungszeiten wird Mindestbesetzung ignoriert.")]
        [DisplayName("Mindestbesetzung")]
        public int Mindestbesetzung { get; set; }
        /// <summary>
        /// Rückgabe ob Eigenschaften plausibel
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string tempStr = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            // The overlap search reads Program.Stamm, not the passed datenZentrum, so it runs only
            // when the caller allows database-backed checks.
            if (pChecksWithDbGetsAllowed)
            {
                // Slices are treated as half-open ranges [Startzeit, Stopzeit). For example,
                // 9.0–12.0 and 12.0–14.0 fail all four tests and may touch, while 11.5–13.0
                // overlaps because its start lies in [9, 12). The own ID is excluded, so
                // re-validating a saved slice does not clash with itself. Profiles are compared by
                // reference.
                Besetzungsprofileinheit vorhandeneBesetzungsReihe = Program.Stamm.Besetzungsprofileinheiten.Values
                    .Where(x => x.Besetzungsprofil == this.Besetzungsprofil)
                    .Where(x =>
                            (x.ID != this.ID) // sich selbst ausnehmen
                            && ((x.Startzeit >= Startzeit && x.Startzeit < Stopzeit) || (x.Stopzeit > Startzeit && x.Stopzeit <= Stopzeit)
                        || (Startzeit >= x.Startzeit && Startzeit < x.Stopzeit) || (Stopzeit > x.Startzeit && Stopzeit <= x.Stopzeit)))
                    .FirstOrDefault();
                if (vorhandeneBesetzungsReihe != null)
                {
                    // Only the first overlapping slice is reported, even if several overlap.
                    tempStr += string.Format("Überschneidung mit {0}\n", vorhandeneBesetzungsReihe.ToStringUserReadable());
                }
            }
            // Equality is rejected too, so a zero-length slice is invalid. All later checks still
            // run, so several messages can accumulate.
            if (Stopzeit <= Startzeit)
            {
                tempStr += "Stop muss nach Start liegen\n";
            }

            // Only the upper bound of the documented range [0, 1] is enforced here. A negative
            // share passes this check.
            if (Umsatzanteil > 1)
            {
                tempStr += "Umsatzanteil kann max 1 sein (=100%)\n";
            }

            // Checked after the overlap search and the string methods' use of the profile. A
            // missing profile is only reported, not guarded against, at this point.
            if (Besetzungsprofil == null)
            {
                tempStr += "Besetzungsprofil muss angegeben werden\n";
            }

            // Zero is allowed and means the minimum staffing is inactive.
            if (Mindestbesetzung < 0)
            {
                tempStr += "Mindestbesetzung muss >= 0 sein.\n";
            }
            return tempStr;
        }

        public override string ToString()
        {
            // P2 prints the share as a percentage, for example 0.125 as 12.50 %
            // (culture-dependent). The profile ID and own ID are appended to identify the row.
            return string.Format("{0}-{1}: {2:P2} [{3}] ({4})", Startzeit.ToTimeStringRoundedHmm(), Stopzeit.ToTimeStringRoundedHmm(), Umsatzanteil, Besetzungsprofil.ID, ID);
        }

        public override string ToStringUserReadable()
        {
            // Shows the profile's Bezeichnung instead of IDs. Other slices' overlap messages use
            // this text.
            return string.Format("{0}-{1}: {2:P2} [{3}]", Startzeit.ToTimeStringRoundedHmm(), Stopzeit.ToTimeStringRoundedHmm(), Umsatzanteil, Besetzungsprofil.Bezeichnung);
        }

        [Browsable(false)]
        public override string GruppenName
        {
            get
            {
                return "Besetzungsprofileinheiten";
            }
        }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Besetzungsprofileinheiten;
        }

        [Browsable(false)]
        public override string TabellenName
        {
            get
            {
                return "Besetzungsprofileinheiten";
            }
        }
    }
}
