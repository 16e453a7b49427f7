namespace Personaleinsatzplaner
{
  using Personaleinsatzplaner.Aktionen;
  using Personaleinsatzplaner.Toolsammlung;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.Xml.Serialization;

  /// <summary>
  /// Report für den Status des Imports.
  /// </summary>
  public class ImportReport
  {
    /// <summary>
    /// Tritt auf, wenn der Report sich ändert.
    /// </summary>
    public event ActionReportChangedEventHandler ProgressChanged;

    /// <summary>
    /// Die Aktion, über welche der Report berichtet.
    /// </summary>
    private ImportAction parentAction;

    /// <summary>
    /// Gets or sets Exception wenn beim Import ein Fehler gefunden wurde.
    /// </summary>
    public Exception Exception { get; set; }

    /// <summary>
    /// Gets or sets Zeitpunkt wenn der Import gestartet wurde.
    /// </summary>
    public DateTime StartTime { get; set; }

    /// <summary>
    /// Gets or sets Zeitpunkt wenn der Import abgeschlossen wurde.
    /// </summary>
    public DateTime StopTime { get; set; }

    /// <summary>
    /// Gets or sets Fehlermeldungen, welche aufgetreten sind.
    /// </summary>
    public List<string> Errors { get; set; }

    /// <summary>
    /// Gets or sets Warungsmeldungen, welche aufgetreten sind.
    /// </summary>
    public List<string> Warnings { get; set; }

    /// <summary>
    /// Gets or sets Logmeldungen, welche aufgetreten sind.
    /// </summary>
    public List<string> Log { get; set; }

    /// <summary>
    /// Gets or sets Zusammenfassung welche erstellt wurde.
    /// </summary>
    public List<string> Report { get; set; }

    /// <summary>
    /// Gets or sets Durch den Import ermittelte Hinweise.
    /// </summary>
    public List<string> Hint { get; set; }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="ImportReport"/> Klasse.
    /// </summary>
    /// <param name="pAction">Der Quelle, er den Report erstellt hat.</param>
    public ImportReport(ImportAction pAction)
    {
      Errors = new List<string>();
      Warnings = new List<string>();
      Log = new List<string>();
      Report = new List<string>();
      Hint = new List<string>();
      parentAction = pAction;
    }

    /// <summary>
    /// Wird aufgerufen, wenn ein Hinweis dem Report hinzugefügt wurde.
    /// </summary>
    /// <param name="e">Die <see cref="ActionReportChangedEventArgs"/> Instanz mit den übergebenen Daten.</param>
    protected virtual void OnChanged(ActionReportChangedEventArgs e)
    {
      ProgressChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Fügt den Fortschrittsbericht dem Report hinzu.
    /// </summary>
    /// <param name="e">Der Fortschrittsbericht, welcher dem Report hinzugefügt werden soll.</param>
    public void Add(ActionReportChangedEventArgs e)
    {
      // Each message goes to exactly one list by its type; Debug messages are not stored, and
      // Status or any other type lands in Log.
      switch (e.LogType)
      {
        case LogType.Error:
          Errors.Add(e.Message);
          break;
        case LogType.Warning:
          Warnings.Add(e.Message);
          break;
        case LogType.Report:
          Report.Add(e.Message);
          break;
        case LogType.Hint:
          Hint.Add(e.Message);
          break;
        case LogType.Debug:
          break;
        default:
          Log.Add(e.Message);
          break;
      }

      // The event is raised for every message, Debug included, so listeners see progress that the
      // report does not keep.
      OnChanged(e);
    }

    /// <summary>
    /// Fügt den Fortschritt als Fortschrittsbericht dem Report hinzu.
    /// </summary>
    /// <param name="pMesage">Der Status.</param>
    /// <param name="pProgress">Der Fortschritt, zwischen 0 und 100.</param>
    /// <param name="pType">Die Art des Berichts.</param>
    public void Add(string pMesage, int pProgress, LogType pType)
    {
      Add(new ActionReportChangedEventArgs(pProgress, pMesage, pType));
    }

    /// <summary>
    /// Gibt den gesamten Inhalt der Referenz zurück.
    /// </summary>
    /// <returns>Ein <see cref="T:System.String" />, der den aktuellen <see cref="T:System.Object" /> darstellt.</returns>
    public override string ToString()
    {
      StringBuilder report = new StringBuilder();
      // Needs the parent action, and a null one throws here.
      report.AppendLine(parentAction.Bezeichnung);
      report.AppendFormat("Quelle: {0}", parentAction.ImportPath).AppendLine();
      report.AppendFormat("Startzeit: {0}", StartTime).AppendLine();
      report.AppendFormat("Stopzeit: {0}", StopTime).AppendLine();
      // A null main window is taken to mean the import runs without the GUI.
      report.AppendFormat("UI: {0}", (Program.Hauptfenster == null ? "Konsole" : "GUI")).AppendLine();

      if (Exception != null)
      {
        report.AppendLine().AppendLine("Ausführungs-Fehler:");
        report.AppendLine(Exception.Message);
        // For this exception type the report adds advice to close all open Ellemex windows and retry.
        if (Exception is InvalidOperationException)
        {
          report.AppendLine().AppendLine("--> Möglicher Lösungsansatz: Schließen sie alle Ellemex-Unterfenster und wiederholen Sie den Importvorgang");
        }
      }

      report.AppendLine().AppendLine("Inhalt Fehler:");
      if (Errors.Count == 0)
      {
        report.AppendLine("Keine Fehler aufgetreten");
      }
      else
      {
        report.AppendLine("Fehler verhindern, dass der Import abgeschlossen werden kann. Beheben Sie die Fehler und wiederholen Sie den Import.").AppendLine();
        // Duplicates are written once in the summary sections, while Details below keeps every log
        // line in order.
        foreach (string s in Errors.Distinct())
        {
          report.AppendLine(s);
        }
      }

      report.AppendLine().AppendLine("Warnungen:");
      if (Warnings.Count == 0)
      {
        report.AppendLine("Keine Warnungen aufgetreten");
      }
      else
      {
        foreach (string s in Warnings.Distinct())
        {
          report.AppendLine(s);
        }
      }

      report.AppendLine().AppendLine("Hinweise:");
      if (Hint.Count == 0)
      {
        report.AppendLine("Nichts Auffälliges gefunden");
      }
      else
      {
        foreach (string s in Hint.Distinct())
        {
          report.AppendLine(s);
        }
      }

      report.AppendLine().AppendLine("Bericht:");
      foreach (string s in Report.Distinct())
      {
        report.AppendLine(s);
      }

      report.AppendLine().AppendLine("Details:");
      foreach (string s in Log)
      {
        report.AppendLine(s);
      }

      if (Exception != null)
      {
        report.AppendLine().AppendLine("Fehler-Details:");
        // The full exception text plus a system report are appended only when the run failed with
        // an exception.
        report.AppendLine(Exception.ToString());

        report.AppendLine().AppendLine("----------").AppendLine();
        report.AppendLine(new SystemReport().ToString());
      }


      return report.ToString();
    }
  }
}
