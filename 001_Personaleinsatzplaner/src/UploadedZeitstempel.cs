namespace Personaleinsatzplaner
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Stellt die Daten aus zentralem Speicher in Tabellenform zur Verfügung.
  /// </summary>
  public class UploadedZeitstempel : ImportStempelzeitAction
  {
    public override string ImportPath => "Von extern in Ellemex hochgeladen";

    private List<BoZeistempelImport> zeitstempelImportCache = new List<BoZeistempelImport>();

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="UploadedZeitstempel"/> Klasse.
    /// </summary>
    /// <param name="pDatasource">Für die Daten
    /// benutze Datenquelle</param>
    public UploadedZeitstempel(Personaleinsatzplaner.DatenZentrum pDatasource) : base(pDatasource)
    {
    }

    /// <summary>
    /// Eine Beschreibung, welche anzeigt, was von der Aktion gemacht wird.
    /// </summary>
    /// <returns>Eine Beschreibung, welche anzeigt, was von der Aktion gemacht wird.</returns>
    public override string Bezeichnung => "Zeitstempel-Import (Von extern in Ellemex hochgeladen)";

    public override List<StempelzeitImportLine> GetLines()
    {
        // Loads all staged stamps from the database (uploads come from outside) and keeps them,
        // because ExecuteFinished decides what to delete from this same list.
        zeitstempelImportCache = DataSource.ZeitstempelImports.SelectE(true, true).ToList();
        if (zeitstempelImportCache.Count == 0) return new List<StempelzeitImportLine>();
        // Only the group with the latest ImportDatum is imported; older staged uploads still in
        // the table are ignored here.
        return zeitstempelImportCache
          .GroupBy(x => x.ImportDatum)
          .OrderBy(x => x.Key)
          .Last()
          .Select((x, i) => new StempelzeitImportLine
          {
              DateTime = x.DatumUhrzeit,
              AgencyId = x.FilialId,
              DepartmentId = x.AbteilungId,
              KasseId = x.KasseId,
              EmployeeId = x.MitarbeiterId,
              Comming = x.Komme
          })
          .ToList();
    }

    public override void ExecuteFinished()
    {
      // Staged rows are deleted only after a run with no exception, no errors and no warnings, so
      // any problem leaves the staging data in place for a retry.
      if (zeitstempelImportCache.Count > 0
        && ImportReport.Exception == null
        && ImportReport.Errors.Count == 0
        && ImportReport.Warnings.Count == 0)
      {
        // Deletion needs stored stamps to exist for the latest stamp date.
        DateTime importDatumMax = zeitstempelImportCache.Max(x => x.DatumUhrzeit.Date);
        if (DataSource.Zeitstempel.SelectE(importDatumMax, pPessimisticMode: true).Any())
        {
          // Rows from today are kept even after a clean run, so a later upload on the same day
          // still finds them.
          DataSource.ZeitstempelImports.RemoveRangeInklInDBLoeschen(zeitstempelImportCache.GroupBy(x => x.ImportDatum).OrderBy(x => x.Key).Last().Where(x => x.DatumUhrzeit.Date < DateTime.Now.Date).ToList());
        }
      }
    }
  }
}
