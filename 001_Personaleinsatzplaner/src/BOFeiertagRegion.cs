/*
 * Links one holiday to one region as a master-data record whose table name is
 * tbl_stamm_feiertag_region and whose parent list is the DatenZentrum collection
 * FeiertagRegionZuweisungen. Entries sort by region name first and holiday name second, and print
 * as holiday, date and region code.
 */
using System;
using System.ComponentModel;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Zuordnung eines Feiertags zu einer Region
    /// </summary>
    [TypeConverter(typeof(DatenbankKlassenConverter<BOFeiertagRegion>))]
    [BeiProgrammstartLaden]
    public class BOFeiertagRegion : datenbankKlasse_Stammdaten1, IComparable<BOFeiertagRegion>
    {
        [Category("Eigenschaften")]
        public BOFeiertag Feiertag { get; set; }

        [Category("Eigenschaften")]
        public BORegion Region { get; set; }

        public override string GruppenName
        {
            get { return "Feiertag in Region"; }
        }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.FeiertagRegionZuweisungen;
        }

        [Browsable(false)]
        public BOFeiertagRegion Self
        {
            get { return this; }
        }

        public override string TabellenName
        {
            get { return "tbl_stamm_feiertag_region"; }
        }

        /// <summary>
        /// Sortierung nach Region, innerhalb der Region nach Feiertag
        /// </summary>
        public int CompareTo(BOFeiertagRegion other)
        {
            // Regions are compared by reference. Two entries that point to the same BORegion
            // object fall through to the holiday name. Distinct region objects with equal
            // Bezeichnung return 0 here without looking at the holiday.
            if (!ReferenceEquals(Region, other.Region))
            {
                return Region.Bezeichnung.CompareTo(other.Region.Bezeichnung);
            }
            return Feiertag.Bezeichnung.CompareTo(other.Feiertag.Bezeichnung);
        }

        public override string ToString()
        {
            // Yields the holiday name, the holiday date as dd.MM.yyyy and the region Kuerzel in
            // parentheses, so both Feiertag and Region must be set before this is called.
            return string.Format("{0}, {1:dd.MM.yyyy} ({2})", Feiertag.Bezeichnung, Feiertag.Datum, Region.Kuerzel);
        }

        public BOFeiertagRegion()
        {
        }
    }
}
