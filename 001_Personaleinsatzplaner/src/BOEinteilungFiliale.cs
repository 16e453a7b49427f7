/*
 * Holds one planning record per branch and day, with a free-text comment and the sales figure
 * reached. It finds records for the comparable day one and two years back by querying the shared
 * store in Program.Stamm. GetOrErzeugeEinteilungFiliale looks for an existing record in a
 * cheap-to-costly order: a caller-supplied list, then records already loaded, then a forced load.
 * Only if all three find nothing does it create and persist a new record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Tools;

namespace Personaleinsatzplaner
{
    [DefaultProperty("Kommentar")]
    public class BOEinteilungFiliale : datenbankKlasse, IComparable<BOEinteilungFiliale>, Interface.IDatenfeldDatum, Interface.IDatenfeldFiliale
    {
        [System.ComponentModel.ReadOnly(true)]
        public DateTime Datum { get; set; }

        /// <summary>
        /// The raw column id is usable only while Program.StammIsNull is true; in the other state
        /// both getter and setter throw, so code there must go through the Filiale reference.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.DataAnnotations.Schema.Column("Filiale")]
        [EntityFrameworkPropOnly]
        public int? FilialeId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return filialeId;
            }
            set
            {
                if (Program.StammIsNull)
                    filialeId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }
        private int? filialeId;

        [System.ComponentModel.ReadOnly(true)]
        public BOFiliale Filiale { get; set; }
        [Category("Eigenschaften")]
        [Description("Max. 100 Zeichen")]
        [StringLength(KommentarMaxLength, ErrorMessage = "Max. 100 Zeichen.")]
        public string Kommentar { get; set; }
        /// <summary>
        /// Shared by the StringLength attribute above, so changing it changes validation, while the
        /// description and message texts stay at 100.
        /// </summary>
        public const int KommentarMaxLength = 100;

        [Category("Eigenschaften")]
        [Description("Nach möglichkeit sollte dieser Wert (halb-)automatisch aus Warenwirtschaft bezogen werden")]
        public decimal UmsatzErreicht { get; set; }
        public override string GruppenName { get { return "Filial-Planung"; } }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.EinteilungFiliale;
        }
        public override string TabellenName { get { return "tbl_einteilung_filiale_datum"; } }

        [Browsable(false)]
        public BOEinteilungFiliale Self { get { return this; } }

        /// <summary>
        /// Not stored: computed on every read from Datum, with an offset of one year back, or two
        /// for the next property.
        /// </summary>
        [Category("Eigenschaften")]
        public DateTime VorjahrVergleichsdatum { get { return Tools.Time.Day.getComparableDate(Datum, -1); } }

        [Category("Eigenschaften")]
        public DateTime VorVorjahrVergleichsdatum { get { return Tools.Time.Day.getComparableDate(Datum, -2); } }


        /// <summary>
        /// pForce is passed through to the store's get call, and the first match is returned, or
        /// null when that date and branch have no record.
        /// </summary>
        public BOEinteilungFiliale getVorjahr(bool pForce)
        {
            return Program.Stamm.EinteilungFiliale.get(new FilterByDateAgency<BOEinteilungFiliale>(VorjahrVergleichsdatum, Filiale), true, pForce).Values.FirstOrDefault();
        }
        public BOEinteilungFiliale getVorVorjahr(bool pForce)
        {
            return Program.Stamm.EinteilungFiliale.get(new FilterByDateAgency<BOEinteilungFiliale>(VorVorjahrVergleichsdatum, Filiale), true, pForce).Values.FirstOrDefault();
        }
        /// <summary>
        /// A missing previous-year record yields 0, so it reads the same as a record whose sales
        /// were zero.
        /// </summary>
        public decimal getVorjahrUmsatzErreicht(bool pForce)
        {
            BOEinteilungFiliale pVorjahr = getVorjahr(pForce);
            if (pVorjahr == null)
                return 0;
            return pVorjahr.UmsatzErreicht;
        }

        /// <summary>
        /// Orders by date first, and only records on the same date are ordered by branch.
        /// </summary>
        public int CompareTo(BOEinteilungFiliale other)
        {
            if (this.Datum != other.Datum)
                return this.Datum.CompareTo(other.Datum);
            else
                return this.Filiale.CompareTo(other.Filiale);
        }
        /// <summary>
        /// Throws ArgumentException for a date outside the supported range or a null branch, before
        /// any lookup.
        /// </summary>
        public static BOEinteilungFiliale GetOrErzeugeEinteilungFiliale(DatenZentrum pDatasource, IEnumerable<BOEinteilungFiliale> pVorgesucht, DateTime _datum, BOFiliale _filiale)
        {
            if (_datum < statischeVariablen.SUPPORTED_DATETIME_MIN || _datum > statischeVariablen.SUPPORTED_DATETIME_MAX || _filiale == null)
                throw new ArgumentException("Parameter sind nicht ok - Datum und Filiale müssen gültig sein");

            BOEinteilungFiliale ret = null;
            // Matches use reference equality on Filiale, so a different instance of the same
            // branch is not found here.
            if (pVorgesucht != null && pVorgesucht.Count() > 0)
                ret = pVorgesucht.FirstOrDefault(x => x.Datum == _datum && x.Filiale == _filiale);
            if (ret == null)
                ret = Program.Stamm.EinteilungFiliale.Values.FirstOrDefault(x => x.Datum == _datum && x.Filiale == _filiale);
            // Last lookup before creating: the third argument forces a fresh load for exactly this
            // date and branch, so a record that exists but is not yet loaded is reused rather than
            // duplicated.
            if (ret == null)
                ret = Program.Stamm.EinteilungFiliale.get(new FilterByDateAgency<BOEinteilungFiliale>(_datum, _filiale), true, true).Values.FirstOrDefault();
            if (ret == null)
            {
                // Events are muted during creation and the earlier setting restored, also when
                // AddInklInDBNeuAnlegen throws.
                bool pFormervalue = pDatasource.EventsUnterdruecken;
                pDatasource.EventsUnterdruecken = true;
                // Only date and branch are set; comment and sales keep their defaults of null and
                // 0.
                ret = new BOEinteilungFiliale() { Datum = _datum, Filiale = _filiale };
                try { pDatasource.EinteilungFiliale.AddInklInDBNeuAnlegen(ret); }
                finally { pDatasource.EventsUnterdruecken = pFormervalue; }
            }
            return ret;
        }
        /// <summary>
        /// Assumes Filiale is set; the date is formatted with the short date pattern of the current
        /// culture.
        /// </summary>
        public override string ToStringUserReadable()
        {
            return string.Format("Plan für {0} am {1:d}", this.Filiale.Bezeichnung, this.Datum);
        }
    }
}
