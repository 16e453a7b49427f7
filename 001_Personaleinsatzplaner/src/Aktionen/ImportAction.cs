using System;
using System.Data;
using System.Globalization;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// Basis aller Importe: Execute führt ExecuteImpl aus und hält Verlauf, Zeiten und Fehler im ImportReport fest.
    /// </summary>
    public abstract class ImportAction
    {
        /// <summary>Für die Daten benutzte Datenquelle.</summary>
        protected DatenZentrum DataSource;

        /// <summary>Bericht über den Verlauf des Imports.</summary>
        public ImportReport ImportReport { get; }

        public ImportAction(DatenZentrum pDatasource)
        {
            DataSource = pDatasource;
            ImportReport = new ImportReport(this);
        }

        /// <summary>Eine eindeutige Beschreibung der Quelle (Datei, Server).</summary>
        public virtual string ImportPath => string.Empty;

        /// <summary>Eine Beschreibung, welche anzeigt, was von der Aktion gemacht wird.</summary>
        public virtual string Bezeichnung => GetType().Name;

        /// <summary>Zahlen und Datumsangaben in den Importdateien sind deutsch formatiert (z.B. 24.12.2025, 12,50).</summary>
        protected static readonly CultureInfo Deutsch = CultureInfo.GetCultureInfo("de-DE");

        /// <summary>Liest eine ';'-getrennte Datei mit Kopfzeile; die Abfrage liest die Datei als Tabelle '{0}'.</summary>
        protected DataTable LeseCsv(string pFilePath, string pQuery = "SELECT * FROM {0}")
        {
            ImportReport.Add($"Datei '{pFilePath}' wird eingelesen...", 0, LogType.Status);
            DataTable dt = Tools.Database.CsvParser.ParseCSV(pFilePath, true, ';', ',', "dd.MM.yyyy", true, true, pQuery);
            ImportReport.Add($"Es wurden {dt.Rows.Count} Datensätze eingelesen", 0, LogType.Status);
            return dt;
        }

        /// <summary>Der eigentliche Import.</summary>
        public abstract void ExecuteImpl();

        /// <summary>Wird nach dem Import immer aufgerufen, auch nach einem Fehler (der Report gibt Auskunft über den Erfolg).</summary>
        public virtual void ExecuteFinished()
        {
        }

        /// <summary>
        /// Führt den Import aus. Ausnahmen werden nicht weitergeworfen, sondern in ImportReport.Exception abgelegt,
        /// damit die Aufrufer die Datei verschieben und den Bericht versenden können.
        /// </summary>
        public void Execute()
        {
            ImportReport.StartTime = DateTime.Now;
            ImportReport.Add($"{Bezeichnung} wird gestartet: {ImportPath}", 0, LogType.Status);
            try
            {
                ExecuteImpl();
            }
            catch (Exception ex)
            {
                ImportReport.Exception = ex;
            }
            try
            {
                ExecuteFinished();
            }
            catch (Exception ex)
            {
                ImportReport.Exception ??= ex;
            }
            ImportReport.StopTime = DateTime.Now;
            ImportReport.Add(ImportReport.Exception == null ? "Import beendet" : $"Import abgebrochen: {ImportReport.Exception.Message}", 100, LogType.Status);
        }
    }
}
