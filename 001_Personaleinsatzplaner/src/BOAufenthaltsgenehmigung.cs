/*
 * Models a residence permit that ties a BOAufenthaltstitel to a BOMitarbeiter with a required
 * Stopdatum, and derives status flags from that date and the employee's exit date. The raw Id
 * properties work only while Program.StammIsNull is true. Validation normalises Stopdatum before
 * the base checks run, and ToString uses two of the flags to prefix a warning.
 */
using Personaleinsatzplaner.Enumeration;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing.Design;

namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(DatenbankKlassenConverter<BOAufenthaltsgenehmigung>))]
    [Category("Was")]
    [DisplayName("Aufenthaltsgenehmigung")]
    [DefaultProperty("Aufenthaltstitel")]
    [BeiProgrammstartLaden]
    public class BOAufenthaltsgenehmigung : datenbankKlasse_Stammdaten1
    {
        private int? aufenthaltstitelId;
        private int? mitarbeiterId;

        [Column("Aufenthaltstitel")]
        [EntityFrameworkPropOnly]
        [Browsable(false)]
        public int? AufenthaltstitelId
        {
            get
            {
                // Reading and writing both throw unless Program.StammIsNull is true, so outside
                // that state only the object reference Aufenthaltstitel is usable.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return aufenthaltstitelId;
            }
            set
            {
                if (Program.StammIsNull)
                    aufenthaltstitelId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        [Column("Mitarbeiter")]
        [EntityFrameworkPropOnly]
        [Browsable(false)]
        public int? MitarbeiterId
        {
            get
            {
                // Same guard as AufenthaltstitelId, for the employee reference.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return mitarbeiterId;
            }
            set
            {
                if (Program.StammIsNull)
                    mitarbeiterId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        [Category("Genehmigung")]
        [DisplayName("Aufenthaltstitel")]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOAufenthaltstitel>))]
        [Required(ErrorMessage = "Aufenthaltstitel erforderlich")]
        public BOAufenthaltstitel Aufenthaltstitel { get; set; }

        [Required(ErrorMessage = "Mitarbeiter erforderlich")]
        public BOMitarbeiter Mitarbeiter { get; set; }

        [Category("Genehmigung")]
        [Description("Arbeitsverhältnis darf nicht darüber hinaus laufen.")]
        [Required(ErrorMessage = "Stopdatum erforderlich")]
        public DateTime Stopdatum { get; set; }

        /// <summary>
        /// True if any one holds: Stopdatum is today or later, the employee has no Austrittsdatum,
        /// or the employee is itself Aktiv.
        /// </summary>
        [Browsable(false)]
        public bool Aktiv => Stopdatum >= DateTime.Now.Date || !Mitarbeiter.Austrittsdatum.HasValue || Mitarbeiter.Aktiv;

        /// <summary>
        /// A Stopdatum before StopOfMonth of the current month moved on by two months, as those
        /// helpers compute it, counts as near or overdue.
        /// </summary>
        [Browsable(false)]
        public bool EndeNahtOderUeberfaellig => Stopdatum < DateTime.Now.GetMonth().AddMonths(2).StopOfMonth;

        /// <summary>
        /// A null Mitarbeiter makes the ?. chain yield null, and null != true is true; otherwise
        /// true when there is no exit date or it lies after Stopdatum.
        /// </summary>
        [Browsable(false)]
        public bool KeinPassendesAustrittsdatum => Mitarbeiter?.Austrittsdatum.HasValue != true || Mitarbeiter.Austrittsdatum > Stopdatum;

        [Browsable(false)]
        public BOAufenthaltsgenehmigung Self
        {
            get { return this; }
        }

        public override string GruppenName => "Aufenthaltsgenehmigungen";

        public override string TabellenName => "tbl_stamm_aufenthaltsgenehmigung";

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Aufenthaltsgenehmigungen;
        }

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            // Strips the time of day in place, so validation alters the object itself before the
            // range check runs.
            Stopdatum = Stopdatum.Date;
            if (!Stopdatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                return "Stopdatum ungültig";
            return base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
        }

        public override string ToString()
        {
            // The "!!! " prefix needs both flags, e.g. a stop date inside the window while the
            // employee has no Austrittsdatum.
            var warn = EndeNahtOderUeberfaellig && KeinPassendesAustrittsdatum ? "!!! " : "";
            return $"{warn}{Stopdatum:d}/{Mitarbeiter}: '{Aufenthaltstitel?.Bezeichnung}' ({ID})";
        }
    }
}
