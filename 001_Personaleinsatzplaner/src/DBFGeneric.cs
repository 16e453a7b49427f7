namespace Personaleinsatzplaner
{
  using System;
  using System.Data;
  using System.Data.Odbc;
  using System.Data.SqlClient;
  using System.IO;

  /// <summary>
  /// Importklasse für DBF Dateien.
  /// </summary>
  /// <seealso cref="Personaleinsatzplaner.Aktionen.ImportAction" />
  internal class DBFGeneric : ImportUmsatzTable
  {
    /// <summary>
    /// Gets eine eindeutige Beschreibung wie die Aktion ist: "DBF-Datei: [Dateinamen]" oder
    /// "Server=[Serveradresse/Dateinamen];Datenbank=[Datenbank]".
    /// </summary>
    /// <value>Eine eindeutige Beschreibung wie die Aktion ist: "DBF-Datei: [Dateinamen]"
    /// oder "Server=[Serveradresse/Dateinamen];Datenbank=[Datenbank]".</value>
    public override string ImportPath
    {
      // Builds the description with OdbcConnectionStringBuilder from the ODBC string; if it
      // cannot be parsed, a hint text is returned instead of throwing.
      get
      {
        try
        {
          OdbcConnectionStringBuilder cb = new OdbcConnectionStringBuilder(ConnectionString);
          return "DBF-Datei: " + cb["Dbq"];
        }
        catch
        {
          return "Verbindungszeichenfolge zur Datenbank ist fehlerhaft. Bitte überarbeiten.";
        }
      }
    }

    /// <summary>
    /// Gets or sets die Datenbank Verbindungszeichenfolge.
    /// </summary>
    /// <value>Die Datenbank Verbindungszeichenfolge.</value>
    public string ConnectionString { get; set; }

    /// <summary>
    /// Gets or sets die Wawi Datenbankabfrage.
    /// </summary>
    /// <value>Die Wawi Datenbankabfrage.</value>
    public string Query { get; set; }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="DBFGeneric" /> Klasse.
    /// </summary>
    /// <param name="pFilePath">DBF Pfad zum Import.</param>
    /// <param name="pQuery">Wawi Datenbankabfrage.</param>
    /// <param name="pDatasource">Für die Daten
    /// benutze Datenquelle</param>
    /// <param name="pDeleteOld">If set to <c>true</c> then the existing data will replaced</param>
    /// <exception cref="ArgumentException">Bitte hinterlegen Sie eine Datenbankabfrage für Ihre Wawi in den Einstellungen</exception>
    public DBFGeneric(string pFilePath, string pQuery, DatenZentrum pDatasource, bool pDeleteOld) : base(pDatasource, pDeleteOld, false)
    {
      // An empty query is rejected here, so GetTable always has a statement to run.
      if (string.IsNullOrEmpty(pQuery))
      {
        throw new ArgumentException("Bitte hinterlegen Sie eine Datenbankabfrage für Ihre Wawi in den Einstellungen");
      }

      FileInfo fi = new FileInfo(pFilePath);
      Query = string.Format(pQuery, fi.Name);
      // The dBASE ODBC driver treats the folder as the database and each .dbf file in it as a
      // table, so only the directory goes into Dbq.
      ConnectionString = string.Format("Driver=Microsoft dBASE Driver (*.dbf);DriverID=277;Dbq={0};", fi.Directory.FullName);
    }

    /// <summary>
    /// Gets eine Beschreibung, welche anzeigt, was von der Aktion gemacht wird.
    /// </summary>
    /// <value>
    /// Beschreibung der Aufgabe.
    /// </value>
    public override string Bezeichnung => "Umsatz-Import (DBF)";

    /// <summary>
    /// Gets die Quelltabelle.
    /// </summary>
    /// <returns>Die Quelltabelle.</returns>
    public override DataTable GetTable()
    {
      DataTable dt = new DataTable();

      // The full connection string, which holds the file folder, is written into the log.
      ImportReport.Add(new ActionReportChangedEventArgs(0, $"Verbindung ({ConnectionString}) wird hergestellt", LogType.Status));

      using (OdbcConnection con = new OdbcConnection(ConnectionString))
      {
        con.Open();
        ImportReport.Add(new ActionReportChangedEventArgs(0, $"Verbindung mit Datenbank {con.Database} wurde hergestellt", LogType.Status));
        ImportReport.Add(new ActionReportChangedEventArgs(0, "Daten von Datenbank anfragen", LogType.Status));
        using (OdbcDataAdapter da = new OdbcDataAdapter(Query, con))
        {
          da.Fill(dt);
        }
        // The connection is closed when the using block ends; the filled table stays usable
        // afterwards.
        ImportReport.Add(new ActionReportChangedEventArgs(0, $"Es wurden {dt.Rows.Count} Datensätze von Datenbank zurückgegeben", LogType.Status));
      }
      return dt;
    }
  }
}
