using System;
using System.Data;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Umsatzimport aus einer Exportdatei der Warenwirtschaft (CSV, ';'-getrennt). Die Abfrage aus den Einstellungen
    /// liest die Datei als Tabelle '{0}' und liefert die Spalten LocalDate, Employee, Agency, Turnover, Items, Vouchers,
    /// NewCustomers (optional Department, DepartmentType, Stunde, StundenMinute).
    /// </summary>
    public abstract class ImportUmsatzCsv : ImportUmsatzTable
    {
        private readonly string filePath;
        private readonly string query;

        public override string ImportPath => filePath;

        protected ImportUmsatzCsv(DatenZentrum pDatasource, string pFilePath, string pQuery, bool pDeleteOld) : base(pDatasource, pDeleteOld, false)
        {
            if (string.IsNullOrEmpty(pQuery))
                throw new ArgumentException("Bitte hinterlegen Sie eine Datenbankabfrage für Ihre Wawi in den Einstellungen");
            filePath = pFilePath;
            query = pQuery;
        }

        public override DataTable GetTable() => LeseCsv(filePath, query);
    }

    /// <summary>Umsatz-Import aus Futura-Exportdateien (Dateiname beginnt mit 'fut').</summary>
    internal class Futura : ImportUmsatzCsv
    {
        public Futura(DatenZentrum pDatasource, string pFilePath, string pQuery, bool pDeleteOld) : base(pDatasource, pFilePath, pQuery, pDeleteOld)
        {
        }

        public override string Bezeichnung => "Umsatz-Import (Futura)";
    }

    /// <summary>Umsatz-Import aus Höltl-Exportdateien (Dateiname beginnt mit 'hoe').</summary>
    internal class Hoeltl : ImportUmsatzCsv
    {
        public Hoeltl(DatenZentrum pDatasource, string pFilePath, string pQuery, bool pDeleteOld) : base(pDatasource, pFilePath, pQuery, pDeleteOld)
        {
        }

        public override string Bezeichnung => "Umsatz-Import (Höltl)";
    }
}
