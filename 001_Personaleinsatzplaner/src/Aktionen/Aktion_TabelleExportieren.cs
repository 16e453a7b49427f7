using Personaleinsatzplaner.Enumeration;
using System.Text.RegularExpressions;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// Aktion, um eine Datenbanktabelle in eine Datei zu exportieren.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.StammdatenEinsehen)]
    public class Aktion_TabelleExportieren : Aktion
    {

        /// <summary>
        /// Name der Tabelle in der Datenbank
        /// </summary>
        private string dataTableName;

        /// <summary>
        /// Zieldatei für den Export
        /// </summary>
        private string targetFile;

        /// <summary>
        /// Format in welche die Datei exportiert werden soll
        /// </summary>
        private DataFileFormat format;

        /// <summary>
        /// Tabellenexport erzeugen.
        /// </summary>
        /// <param name="_dataTableName">Name der Tabelle in der Datenbank</param>
        /// <param name="_targetFile">Zieldatei für den Export</param>
        /// <param name="_format">Format der Zieldatei</param>
        public Aktion_TabelleExportieren(string _dataTableName, string _targetFile, DataFileFormat _format)
        {
            // The constructor only stores the values. Permission and the table name are checked
            // later, when the action runs.
            this.dataTableName = _dataTableName;
            this.targetFile = _targetFile;
            this.format = _format;
        }

        /// <summary>
        /// Aktionsbezeichnung wird in der Statistikübersicht angezeigt.
        /// </summary>
        public override string Aktionbezeichnung
        {
            get
            {
                // Fixed label, independent of the exported table.
                return "Tabelle exportieren";
            }
        }

        /// <summary>
        /// Exportieren starten.
        /// </summary>
        public override void ausfuehren()
        {
            // Prüfen ob der Benutzer berechtigt ist, diese Funktion zu starten.
            if (!isBenutzerBerechtigt())
            {
                // Aktion abbrechen, da nicht berechtigt.
                return;
            }

            // Nur gültige Tabellenbezeichner zulassen.
            if (string.IsNullOrEmpty(this.dataTableName) || !Regex.IsMatch(this.dataTableName, @"^[\w\.\[\]]+$"))
            {
                // Empty, null or invalid names end the action silently, without an export and
                // without any message to the user.
                return;
            }

            // The table name is spliced into the SQL text, so it must pass the identifier check
            // above first. The disposing block releases the exchange object even if saving the
            // file throws.
            using (var exportTabelle = new DatenbankAustausch(string.Format("SELECT * FROM {0}", this.dataTableName), Program.Stamm.SqlConnString))
            {
                // Format and target path are passed through unchecked. Their handling is left to
                // the exchange object.
                exportTabelle.SpeichernAlsDateiLokal(format, targetFile);
            }


        }

    }
}
