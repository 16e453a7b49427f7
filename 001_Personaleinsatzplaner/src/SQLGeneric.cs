/*
 * Fetches sales rows for a date range with a configured SQL query. It goes through ODBC when the
 * connection string contains a DSN entry and through SqlConnection otherwise. The query receives
 * @StartInkl as the first day and @StopExkl as the day after the last day, so a query comparing
 * with >= and < covers both end days with all their times. ImportPath describes the source for
 * display, and each connection step, the query duration and the row count are written to
 * ImportReport; ImportUmsatzTable then parses the returned table.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Linq;

namespace Personaleinsatzplaner
{
    /// <summary>Umsatz-Importer über SQL</summary>
    internal class SQLGeneric : ImportUmsatzTable
    {
        /// <summary>Datenbank-Anfrage</summary>
        public string SqlQuery { get; private set; }

        /// <summary>Verbindungszeichenfolge für Datenbankverbindung</summary>
        public string ConnectionString { get; private set; }

        /// <summary>Zeitraum von inkl.</summary>
        public DateTime StartTime { get; set; }

        /// <summary>Zeitraum bis inkl.</summary>
        public DateTime StopTime { get; set; }

        /// <summary>Maximale Wartezeit in Sekunden</summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Shows server and database when the string parses as a SQL Server connection string. If
        /// that parse throws, it falls back to the lowercased, space-free DSN entry, e.g. 'DSN =
        /// Sales;UID=x' yields 'dsn=sales'. Failing both, it returns a message asking for the
        /// string to be corrected.
        /// </summary>
        public override string ImportPath
        {
            get
            {
                try
                {
                    // anahnd der Verbindungszeichenfolge soll auf
                    // die Quelle geschlossen werden, welche bei Import
                    // abgefragt wird
                    var builder = new SqlConnectionStringBuilder(ConnectionString);
                    return $"Server={builder.DataSource}; Datenbank={builder.InitialCatalog}";
                }
                catch
                {
                    if (!string.IsNullOrEmpty(ConnectionString))
                    {
                        var lower = ConnectionString.ToLower().Replace(" ", "");
                        if (lower.Contains(DSNPraefixLowered))
                        {
                            var dsn = lower.Split(';').FirstOrDefault(x => x.Trim().StartsWith(DSNPraefixLowered));
                            if (!string.IsNullOrEmpty(dsn))
                            {
                                return dsn;
                            }
                        }

                    }
                    return "Verbindungszeichenfolge zur Datenbank ist fehlerhaft. Bitte überarbeiten.";
                }
            }
        }

        /// <summary>
        /// Compared against strings that were lowercased and stripped of spaces, so 'DSN =' and
        /// 'dsn=' both match.
        /// </summary>
        internal const string DSNPraefixLowered = "dsn=";

        /// <summary>
        /// A start after the stop throws ArgumentException, while equal days are allowed; differing
        /// values are always replaced, never added, for this importer.
        /// </summary>
        public SQLGeneric(string pSqlConnectionString, string pQuery, DatenZentrum pDatasource, bool pDeleteOld, DateTime pStart, DateTime pStop, int pTimeout) : base(pDatasource, pDeleteOld, false)
        {
            if (pStart > pStop)
                throw new ArgumentException("Start darf nicht größer als Stop sein");

            this.SqlQuery = pQuery;
            this.ConnectionString = pSqlConnectionString;
            // Both ends are cut to midnight, e.g. a stop on day D at 14:00 becomes D 00:00, and
            // the query later receives D+1 00:00 as its exclusive end.
            this.StartTime = pStart.Date;
            this.StopTime = pStop.Date;
            this.Timeout = pTimeout;
        }

        public override string Bezeichnung => "Umsatz-Import (SQL)";

        public override DataTable GetTable()
        {
            var dt = new DataTable();

            ImportReport.Add(new ActionReportChangedEventArgs(0, "Verbindungszeichenfolge zur Datenquelle wird eingelesen.", LogType.Status));

            // Any connection string that contains 'dsn=' after lowercasing and removing spaces
            // goes to ODBC; every other string is handed to SqlConnection.
            if (ConnectionString.ToLower().Replace(" ", "").Contains(DSNPraefixLowered))
            {
                using (var odbcConnection = new OdbcConnection(ConnectionString))
                {
                    ImportReport.Add(new ActionReportChangedEventArgs(0, $"Verbindung mit Datenbank '{odbcConnection.Database}' auf Server '{odbcConnection.DataSource}' wird hergestellt. Max. Wartezeit: {odbcConnection.ConnectionTimeout}", LogType.Status));
                    odbcConnection.Open();
                    ImportReport.Add(new ActionReportChangedEventArgs(0, $"Verbindung mit Datenbank {odbcConnection.Database} wurde hergestellt", LogType.Status));

                    ImportReport.Add(new ActionReportChangedEventArgs(0, $"Daten von Datenbank anfragen. (Warte max. {Timeout} Sekunden auf Antwort)", LogType.Status));

                    var start = DateTime.Now;
                    var odbcCmd = new OdbcCommand(SqlQuery, odbcConnection);
                    // Timeout limits the query only; opening the connection uses the connection
                    // string's own timeout, which the status message above shows.
                    odbcCmd.CommandTimeout = Timeout;
                    // The ODBC provider binds parameters by position to ? markers rather than by
                    // name, so the query must place the start marker before the stop marker.
                    odbcCmd.Parameters.Add("@StartInkl", OdbcType.Date).Value = StartTime;
                    odbcCmd.Parameters.Add("@StopExkl", OdbcType.Date).Value = StopTime.AddDays(1);     // ebenso inkl. , aber um Uhrzeit erweitert
                    var odbcAdapter = new OdbcDataAdapter(odbcCmd);
                    // The connection is already open, so Fill leaves it open, and the using block
                    // closes it.
                    odbcAdapter.Fill(dt);
                    var diff = DateTime.Now - start;

                    ImportReport.Add(new ActionReportChangedEventArgs(0, $"Abfrage abgeschlossen. Dauer: {diff.TotalSeconds} Sekunden", LogType.Status));
                }
            }
            else
            {
                using (var sqlConnection = new SqlConnection(ConnectionString))
                {
                    ImportReport.Add(new ActionReportChangedEventArgs(0, $"Verbindung mit Datenbank '{sqlConnection.Database}' auf Server '{sqlConnection.DataSource}' wird hergestellt. Max. Wartezeit: {sqlConnection.ConnectionTimeout}", LogType.Status));
                    sqlConnection.Open();
                    ImportReport.Add(new ActionReportChangedEventArgs(0, $"Verbindung mit Datenbank {sqlConnection.Database} wurde hergestellt", LogType.Status));

                    ImportReport.Add(new ActionReportChangedEventArgs(0, $"Daten von Datenbank anfragen. (Warte max. {Timeout} Sekunden auf Antwort)", LogType.Status));

                    var start = DateTime.Now;
                    // SqlParameter infers the type from the DateTime values here, unlike the
                    // explicit OdbcType.Date in the ODBC branch.
                    var sqlCmd = new SqlCommand(SqlQuery, sqlConnection)
                    {
                        CommandTimeout = Timeout,
                        Parameters =
                        {
                            new SqlParameter("@StartInkl", StartTime),
                            new SqlParameter("@StopExkl", StopTime.AddDays(1)), // ebenso inkl. , aber um Uhrzeit erweitert
                        }
                    };
                    var sqlAdapter = new SqlDataAdapter(sqlCmd);
                    sqlAdapter.Fill(dt);
                    var diff = DateTime.Now - start;

                    ImportReport.Add(new ActionReportChangedEventArgs(0, $"Abfrage abgeschlossen. Dauer: {diff.TotalSeconds} Sekunden", LogType.Status));
                }
            }

            // Zero rows is not treated as an error here; ExecuteImpl later warns that there is
            // nothing to import.
            ImportReport.Add(new ActionReportChangedEventArgs(0, $"Es wurden {dt.Rows.Count} Datensätze von Datenbank zurückgegeben", LogType.Status));

            return dt;
        }
    }
}
