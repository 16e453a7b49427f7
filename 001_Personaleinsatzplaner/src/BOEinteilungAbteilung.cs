/*
 * Holds one department's figures for one day: planned, expected and achieved revenue, planned and
 * achieved pieces, planned hours and a short comment. The record lives in
 * tbl_einteilung_abteilung_datum and is reached through the EinteilungAbteilung container of a
 * DatenZentrum. The raw AbteilungId column is usable only while Program.StammIsNull is true;
 * otherwise code goes through the Abteilung reference. A static lookup fetches the matching entry
 * of a comparison year, and UmsatzErwartetDefaultGeplant picks expected revenue over planned
 * revenue.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Tools.Time;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// hält die Umsatzprognose für eine Abteilung pro Tag.
    /// Neben der Umsatzprognose wird auch das Planungsergebnis zu Abteilungsplanungen gehalten 
    /// </summary>
    public class BOEinteilungAbteilung : datenbankKlasse, Interface.IDatenfeldDatum, Interface.IDatenfeldAbteilung
    {
        /// <summary>
        /// Gibt einen textuellen Überblick über die Abteilungs-Einteilung
        /// </summary>
        public override string ToStringUserReadable()
        {
            // Dereferences Abteilung, so the department must be set. The {1:d} format prints the
            // date in the current culture's short date form.
            return string.Format("{0} am {1:d}: Umsatz geplant: {2}; Umsatz erwartet (kurzfristig): {3}, Umsatz erreicht: {4}",
                Abteilung.BezeichnungMitFilialeVorangestellt, Datum, UmsatzPlan, UmsatzErwartet, UmsatzErreicht);
        }

        [Category("Eigenschaften")]
        public decimal UmsatzErwartet { get; set; }

        [Category("Eigenschaften")]
        public decimal UmsatzErreicht { get; set; }

        [Category("Eigenschaften")]
        public int TeileErreicht { get; set; }

        [Category("Eigenschaften")]
        [Browsable(true)]
        public decimal UmsatzPlan { get; set; }

        [Category("Eigenschaften")]
        [Browsable(true)]
        public int TeilePlan { get; set; }

        [Category("Eigenschaften")]
        [Browsable(true)]
        public decimal Planstunden { get; set; }

        [Browsable(false)]
        public bool isAllValuesZero // gibt an ob sämtliche Werte (Umsätze, Planstunden) = 0 sind und kein Kommentar vorhanden ist
        {
            get
            {
                // TeilePlan and TeileErreicht are not part of this test, so an entry that has only
                // piece counts still reports true. A comment that is null or empty also counts as
                // absent.
                return UmsatzErwartet == 0 && UmsatzErreicht == 0 && UmsatzPlan == 0 && Planstunden == 0 && string.IsNullOrEmpty(Kommentar);
            }
        }

        [ReadOnly(true)]
        public DateTime Datum { get; set; }

        private int? abteilungId;
        [Browsable(false)]
        [Column("Abteilung")]
        [EntityFrameworkPropOnly]
        public int? AbteilungId
        {
            get
            {
                // The getter and setter share one guard. While a Stamm is loaded, both throw, so
                // the raw id can only be read or written when Program.StammIsNull is true.
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return abteilungId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    abteilungId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }
        [ReadOnly(true)]
        public BOAbteilung Abteilung { get; set; }

        [Category("Eigenschaften")]
        [StringLength(KommentarMaxLength, ErrorMessage = "Max. 100 Zeichen.")]
        [Description("Max. 100 Zeichen")]
        public string Kommentar { get; set; }

        public const int KommentarMaxLength = 100;

        [NotMapped]
        [Browsable(false)]
        public string KommentarTrimmed
        {
            get
            {
                // Strips spaces and semicolons from both ends only, so " gut;; " becomes "gut". A
                // null Kommentar yields null, not an empty string.
                return Kommentar?.Trim(new char[] { ' ', ';' });
            }
        }

        [Browsable(false)]
        public override string GruppenName
        {
            get
            {
                return "Abteilungs-Planung";
            }
        }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.EinteilungAbteilung;
        }

        [Browsable(false)]
        public override string TabellenName
        {
            get
            {
                return "tbl_einteilung_abteilung_datum";
            }
        }

        public static BOEinteilungAbteilung getVergleichsjahr(DateTime pDate, BOAbteilung pAbteilung, int pJahrDifferenz, bool pForce)
        {
            // Builds a date-and-department filter for the comparable date at pJahrDifferenz,
            // queries the loaded Stamm container with the flags true and pForce, and returns the
            // first hit, or null when nothing matches.
            return Program.Stamm.EinteilungAbteilung.get(new FilterByDateDepartment<BOEinteilungAbteilung>(pDate.getComparableDate(pJahrDifferenz), pAbteilung), true, pForce).Values.FirstOrDefault();
        }

        [NotMapped]
        [Browsable(false)]
        public decimal UmsatzErwartetDefaultGeplant
        {
            get
            {
                // Any expected value above zero wins, for example 4200 against a plan of 5000.
                // Zero or a negative expected value falls back to the plan, giving 5000.
                if (UmsatzErwartet > 0) return UmsatzErwartet;
                return UmsatzPlan;
            }
        }
    }

}
