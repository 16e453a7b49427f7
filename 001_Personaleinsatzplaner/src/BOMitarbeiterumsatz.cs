/*
 * Records one employee's daily figures in a department: the amount Umsatz, Bons, Teile and
 * NeuKunden, each for one date. ParentFiliale is derived from the department and is null when no
 * department is set. ToString uses it to show date, Filiale, department and employee.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.ComponentModel;
using System.Text;
using Tools;
using Tools.Database;

namespace Personaleinsatzplaner
{
    public class BOMitarbeiterumsatz : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, IDatenfeldAbteilung
    {
        public override string ToStringUserReadable()
        {
            StringBuilder bezeichnung = new StringBuilder();
            // Mitarbeiter and Abteilung are dereferenced, so both must be set. Each figure is
            // appended only when nonzero, so Umsatz 120 with Bons 3 ends in "120 €; 3 Bons; ".
            bezeichnung.AppendFormat("{0} am {1:d} in {2}: ", Mitarbeiter.ToStringUserReadable(), Datum, Abteilung.ToStringUserReadable());
            if (Umsatz != decimal.Zero) { bezeichnung.AppendFormat("{0} €; ", Umsatz); }
            if (Bons != 0) { bezeichnung.AppendFormat("{0} Bons; ", Bons); }
            if (Teile != 0) { bezeichnung.AppendFormat("{0} Teile; ", Teile); }
            if (NeuKunden != 0) { bezeichnung.AppendFormat("{0} Neukunden; ", NeuKunden); }
            return bezeichnung.ToString();
        }

        public int Bons { get; set; }

        [ReadOnly(true)]
        public DateTime Datum { get; set; }

        public override string GruppenName => "Mitarbeiterumsätze";

        public BOMitarbeiter Mitarbeiter { get; set; }

        public int NeuKunden { get; set; }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Mitarbeiterumsaetze;
        }

        public BOMitarbeiterumsatz Self => this;

        public override string TabellenName
        {
            get { return "tbl_einteilung_mitarbeiter_umsatz"; }
        }

        public int Teile { get; set; }

        public BOFiliale ParentFiliale => Abteilung == null ? null : Abteilung.Filiale;

        public BOAbteilung Abteilung { get; set; }
        public decimal Umsatz { get; set; }

        public override string ToString()
        {
            return string.Format("{0:d}, Fil {1}, Abt {2}, Ma {3}", Datum, ParentFiliale, Abteilung, Mitarbeiter);
        }
    }
}
