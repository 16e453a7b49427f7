/*
 * Holds one imported clock-in or clock-out stamp for an employee at a branch, department and till,
 * bound to the data centre's ZeitstempelImports container and its own table; ToStringUserReadable
 * renders date, time and direction.
 */
using System;
using Tools;

namespace Personaleinsatzplaner
{
    public class BoZeistempelImport : datenbankKlasse
    {
        public DateTime ImportDatum { get; set; }

        public DateTime DatumUhrzeit { get; set; }

        public Int32 MitarbeiterId { get; set; }

        public Int32 FilialId { get; set; }

        public Int32 AbteilungId { get; set; }

        public Int32 KasseId { get; set; }

        public bool Komme { get; set; }


        public override string ToStringUserReadable()
        {
            // Komme true reads "Gekommen" and false reads "Gegangen"; the time uses the 24-hour
            // HH:mm pattern.
            return $"Mitarbeiter {MitarbeiterId} am {DatumUhrzeit:d} um {DatumUhrzeit:HH:mm} in Filiale {FilialId} : {(Komme ? "Gekommen" : "Gegangen")}";  
        }
        #region Schnittstelle BOPlanung

        public override string GruppenName => "Zeiterfassung Import";
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.ZeitstempelImports;
        }

        public BoZeistempelImport Self => this;

        public override string TabellenName => "tbl_import_zeitstempel";

        #endregion
    }
}
