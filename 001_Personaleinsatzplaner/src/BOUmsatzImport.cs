/*
 * Holds one imported sales record for an employee on a receipt date in a branch, with revenue,
 * item, receipt and new-customer counts. The container and table overrides bind it to the data
 * centre's UmsatzImports list and its table. ToStringUserReadable builds a one-line German summary
 * of the record.
 */
using System;
using System.Text;

namespace Personaleinsatzplaner
{
	public class BOUmsatzImport : datenbankKlasse
	{
        public DateTime ImportDatum { get; set; }

		public DateTime BonDatum { get; set; }

		public Int32 FilialId { get; set; }

        public Int32 AbteilungstypId { get; set; }

        public Int32 AbteilungId { get; set; }

		public Int32 MitarbeiterId { get; set; }

		public decimal Umsatz { get; set; }

		public Int32 Teile { get; set; }

		public Int32 Bons { get; set; }

		public Int32 NeuKunden { get; set; }

        public override string ToStringUserReadable()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat($"Mitarbeiter {MitarbeiterId} am {BonDatum:d} in Filiale {FilialId}: ");
            // Each figure is added only when it is nonzero, each followed by "; "; for example
            // Umsatz 0, Bons 3 and Teile 5 give the header followed by "3 Bons; 5 Teile; ".
            if(Umsatz!=0)
            {
                sb.AppendFormat($"{Umsatz} €; ");
            }
            if(Bons!=0)
            {
                sb.AppendFormat($"{Bons} Bons; ");
            }
            if(Teile!=0)
            {
                sb.AppendFormat($"{Teile} Teile; ");
            }
            if(NeuKunden!=0)
            {
                sb.AppendFormat($"{NeuKunden} Neukunden; ");
            }
            return sb.ToString();
        }
        #region RemoteDbContainerHolder

        public override string GruppenName => "Umsatz Import";
		public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
		{
            return datenZentrum.UmsatzImports;
		}

		public BOUmsatzImport Self => this;

        public override string TabellenName => "tbl_import_umsatz";
        #endregion


    }
}
