namespace Personaleinsatzplaner
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Stellt die Daten aus zentralem Speicher in Tabellenform zur Verfügung.
  /// </summary>
  public class UploadedSales : ImportUmsatzAction
  {
    public override string ImportPath => "Von extern in Ellemex hochgeladen";

    private List<BOUmsatzImport> umsatzImportCache = new List<BOUmsatzImport>();

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="UploadedSales"/> Klasse.
    /// </summary>
    /// <param name="pDatasource">Für die Daten
    /// benutze Datenquelle</param>
    public UploadedSales(Personaleinsatzplaner.DatenZentrum pDatasource) : base(pDatasource, true, false)
    {
    }

    /// <summary>
    /// Eine Beschreibung, welche anzeigt, was von der Aktion gemacht wird.
    /// </summary>
    /// <returns>Eine Beschreibung, welche anzeigt, was von der Aktion gemacht wird.</returns>
    public override string Bezeichnung => "Umsatz-Import (Von extern in Ellemex hochgeladen)";

    public override List<SimpleLine> GetSimpleLines()
    {
      // Loads all staged sales from the database (uploads come from outside) into the list that
      // ExecuteFinished later deletes from.
      umsatzImportCache = DataSource.UmsatzImports.SelectE(true, true).ToList();
      if (umsatzImportCache.Count == 0) return new List<SimpleLine>();
      // Only the latest ImportDatum batch is imported; Row is the index within that batch.
      return umsatzImportCache
        .GroupBy(x => x.ImportDatum)
        .OrderBy(x => x.Key).Last()
        .Select((x, i) => new SimpleLine
        {
          AgencyId = x.FilialId,
          Date = x.BonDatum,
          DepartmentId = x.AbteilungId,
          DepartmentTypeId = x.AbteilungstypId,
          EmployeeId = x.MitarbeiterId,
          ItemCount = x.Teile,
          NewCustomersCount = x.NeuKunden,
          ReceiptCount = x.Bons,
          Sales = x.Umsatz,
          Row = i
        })
        .ToList();
    }

    public override void ExecuteFinished()
    {
      // Deletion runs only after a clean import: no exception, errors or warnings.
      if (umsatzImportCache.Count > 0
        && ImportReport.Exception == null
        && ImportReport.Errors.Count == 0
        && ImportReport.Warnings.Count == 0)
      {
        // Stored sales must exist for the newest receipt date before anything is deleted.
        DateTime importDatumMax = umsatzImportCache.Max(x => x.BonDatum);
        if (DataSource.Mitarbeiterumsaetze.SelectE(importDatumMax, pPessimisticMode: true).Any())
        {
          // Today's rows are kept, and deletion goes day by day so progress can be reported per
          // date.
          // Only rows of the imported (latest ImportDatum) batch are deleted.
          List<IGrouping<DateTime, BOUmsatzImport>> loeschen = umsatzImportCache.GroupBy(x => x.ImportDatum).OrderBy(x => x.Key).Last().Where(x => x.BonDatum.Date < DateTime.Now.Date).GroupBy(x => x.BonDatum).OrderBy(x => x.Key).ToList();
          for (int i = 0; i < loeschen.Count; i++)
          {
            ImportReport.Add($"Lösche Daten aus Import-Tabelle vom {loeschen[i].Key:d}", (i * 100) / loeschen.Count, LogType.Status);
            DataSource.UmsatzImports.RemoveRangeInklInDBLoeschen(loeschen[i].ToList(), true);
          }

        }
      }
    }
  }
}
