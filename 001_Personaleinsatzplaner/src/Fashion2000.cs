namespace Personaleinsatzplaner
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;

  /// <summary>
  /// Import von Fashion2000 Dateien.
  /// </summary>
  /// <seealso cref="Personaleinsatzplaner.Aktionen.ImportAction" />
  internal class Fashion2000 : ImportUmsatzAction
  {
    /// <summary>
    /// Zeichen für Splittung der Spalten.
    /// </summary>
    private const char SplittChar = ';';

    /// <summary>
    /// Dateipfad,.
    /// </summary>
    private string filePath;

    /// <summary>
    /// Gets eine eindeutige Beschreibung wie die Aktion ist: "DBF-Datei: [Dateinamen]" oder
    /// "Server=[Serveradresse/Dateinamen];Datenbank=[Datenbank]".
    /// </summary>
    /// <value>Eine eindeutige Beschreibung wie die Aktion ist: "DBF-Datei: [Dateinamen]"
    /// oder "Server=[Serveradresse/Dateinamen];Datenbank=[Datenbank]".</value>
    public override string ImportPath { get => filePath; }

    /// <summary>
    /// Gets or sets wenn ein Datum gesetzt wird, dann bedeutet dies, dass nur der umsatz von diesem Tag gewünscht ist.
    /// </summary>
    /// <value>
    /// Ist der Wert null, so wird versucht, das einzelne Datum aus der Import-Datei herauszufiltern.
    /// </value>
    public DateTime? OneDayOnly { get; set; }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="Fashion2000" /> Klasse.
    /// </summary>
    /// <param name="pImportFilePath">Pfad zur Datei, welche importiert werden soll.</param>
    /// <param name="pDatasource">Für die Daten
    /// benutze Datenquelle</param>
    /// <param name="pOneDayOnly">Setzten Sie diesen Parameter nur, wenn Sie sicher sind, das die Datei immer auf einem Tag radelt. Dann wird das Datum der Datei aufgezwungen</param>
    public Fashion2000(string pImportFilePath, DatenZentrum pDatasource, DateTime? pOneDayOnly, bool pDeleteOld) : base(pDatasource, pDeleteOld, false)
    {
      filePath = pImportFilePath;
      OneDayOnly = pOneDayOnly;
    }

    /// <summary>
    /// Gets eine Beschreibung, welche anzeigt, was von der Aktion gemacht wird.
    /// </summary>
    /// <value>Beschreibung der Aufgabe.</value>
    public override string Bezeichnung => "Umsatz-Import (Fashion2000)";

    public override List<SimpleLine> GetSimpleLines()
    {
      ImportReport.Add($"Datei '{filePath}' wird geladen", 0, LogType.Status);
      ImportReport.Add($"Datei '{filePath}' wird eingelesen...", 0, LogType.Status);
      // Encoding.Default is the system ANSI code page, which the register export is read with.
      string[] lines = File.ReadAllLines(filePath, Encoding.Default);

      ImportReport.Add($"Datei erfolgreich geladen", 100, LogType.Status);
      List<SimpleLine> erg = new List<SimpleLine>();

      // With OneDayOnly set, every line gets that date; otherwise the date is taken from the date
      // rows, and lines before the first one get DateTime.MinValue.
      DateTime d = OneDayOnly.HasValue ? OneDayOnly.Value : DateTime.MinValue;
      int AgencyNo = -1;

      // Parsing starts at index 2, skipping the first two lines of the export.
      for (int ziel = 2; ziel < lines.Length; ziel++)
      {
        string[] splitt = lines[ziel].Split(SplittChar);
        for (int i = 0; i < splitt.Length; i++)
        {
          splitt[i] = splitt[i].Replace("\"", "").Trim();
        }

        // A filled fifth column marks a header row that carries the employee number for the lines
        // below it. Any line with fewer than five columns throws here.
        if (!string.IsNullOrEmpty(splitt[4]))
        {
          AgencyNo = int.Parse(splitt[4]);
          // Without a forced day, a header row is not itself a sales line; with a forced day it is
          // imported as well.
          if (!OneDayOnly.HasValue) continue;
        }
        else
        {
          // Rows with an empty fifth column carry their date in column 0 and are parsed with the
          // current culture.
          if (!OneDayOnly.HasValue) d = DateTime.Parse(splitt[0]);
        }

        SimpleLine si = new SimpleLine()
        {
          Sales = string.IsNullOrEmpty(splitt[1]) ? 0 : decimal.Parse(splitt[1].Replace(".", "")),
          ReceiptCount = string.IsNullOrEmpty(splitt[2]) ? 0 : int.Parse(splitt[2]),
          ItemCount = string.IsNullOrEmpty(splitt[3]) ? 0 : int.Parse(splitt[3]),
          Date = d,
          EmployeeId = AgencyNo,
          Row = ziel,
          DepartmentId = -1,
          DepartmentTypeId = -1,
          AgencyId = -1,
          NewCustomersCount = 0
        };
        erg.Add(si);
        // Progress is the share of lines read, e.g. line 50 of 200 gives 25.
        ImportReport.Add($"Zeile {ziel} wird geparst", ziel * 100 / lines.Length, LogType.Debug);
      }
      return erg;
    }
  }
}
