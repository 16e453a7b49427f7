namespace Personaleinsatzplaner.BusinessModell
{
    /// <summary>
    /// Umsatz-Import aus Prohandel-Exportdateien (Dateiname beginnt mit 'pro', 'importprohandel' oder 'ellemex*.txt').
    /// Liefert die Abfrage die Spalten Stunde und StundenMinute, dient die Datei auch als Tages-Umsatzverlauf.
    /// </summary>
    public class Prohandel : ImportUmsatzCsv
    {
        public Prohandel(DatenZentrum pDatasource, string pFilePath, string pQuery, bool pDeleteOld = false) : base(pDatasource, pFilePath, pQuery, pDeleteOld)
        {
        }

        public override string Bezeichnung => "Umsatz-Import (Prohandel)";
    }
}
