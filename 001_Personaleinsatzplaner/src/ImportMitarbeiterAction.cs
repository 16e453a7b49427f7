/*
 * Imports employees from a table that a subclass supplies. It can back up the database first, then
 * parses each row through ParseRow and fills missing mandatory fields with defaults. Valid objects
 * are then sorted into new and changed lists by their DatenbankStatus. Both lists are saved in one
 * transaction scope only when the report holds no errors and no exception, and photos for rows
 * with an existing image file are imported afterwards. GetBestmoeglicheAbteilung gives subclasses
 * a ranked department lookup that creates and saves a department as a last resort.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.BusinessModell.Mapper;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Pairs a parsed employee with an optional image path; Import uses the path only after the
    /// employees are saved.
    /// </summary>
    public class MitarbeiterImportZeile
    {
        public BOMitarbeiter Mitarbeiter { get; set; }
        public string BildPfad { get; set; }
    }

    public abstract class ImportMitarbeiterAction : ImportAction
    {
        /// <summary>
        /// Backup is attempted only when this returns true and the permission check also passes.
        /// </summary>
        public abstract bool BackupBeforeIfPermissionGranted { get; }
        public abstract bool LoadSchedulesBeforeSavingForCheck { get; }
        /// <summary>
        /// Returning null, or a row whose Mitarbeiter is null, drops that row from the import
        /// without any report entry.
        /// </summary>
        public abstract MitarbeiterImportZeile ParseRow(DataRow r);


        public ImportMitarbeiterAction(DatenZentrum pDatasource) : base(pDatasource)
        {
        }


        public abstract DataTable GetTable();

        public override void ExecuteImpl()
        {
            // Without backup permission the import goes ahead with no backup and no message.
            if (BackupBeforeIfPermissionGranted && Tools.Database.Management.HasBackupPermission(DataSource.SqlConnString))
            {
                try
                {
                    DataSource.CreateDBBackup("VorImportMit", false);
                }
                catch (Exception ex)
                {
                    // A failed backup sets the report's Exception and returns before any data is
                    // read, so nothing is imported.
                    ImportReport.Exception = new Exception("Vor einem Stammdatenimport muss ein Backup erstellt werden. Prüfen Sie bitte Ihre Backup-Einstellungen oder wenden Sie Sich an den Support.", ex);
                    return;
                }
            }

            ImportReport.Add("Erstelle Verbindung mit Datenquelle & Hole Daten", 0, LogType.Status);
            Import(GetTable());
        }

        public void Import(DataTable pTable)
        {
            List<BOMitarbeiter> newObjects = new List<BOMitarbeiter>();
            List<BOMitarbeiter> updateObjects = new List<BOMitarbeiter>();

            // The resulting list is discarded; only the enumeration of the cache's values happens
            // here.
            DataSource.Mitarbeiter.Values.ToList();

            ImportReport.Add($"Verarbeitung von {pTable.Rows.Count} Einträgen wird gestartet.", 0, LogType.Status);

            // All rows are parsed before any defaults are applied; an exception thrown by ParseRow
            // is not caught here and ends the import.
            List<MitarbeiterImportZeile> correctlyParsedRows = Enumerable.Range(0, pTable.Rows.Count).Select(i => ParseRow(pTable.Rows[i])).Where(x => x?.Mitarbeiter != null).ToList();


            ImportReport.Add("Pflichtfelder werden bei Bedarf mit Standardwerten gefüllt...", 10, LogType.Status);

            foreach (var mitarbeiter in correctlyParsedRows.Select(x => x.Mitarbeiter))
            {
                //Pflichtfelder überschreiben, wenn es nicht geht
                if (mitarbeiter.AbteilungsRolle == RolleInnerhalbAbteilung.NichtFestgelegt)
                    mitarbeiter.AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit;

                if (string.IsNullOrEmpty(mitarbeiter.Bezeichnung))
                    mitarbeiter.Bezeichnung = mitarbeiter.DummyDefaultBezeichnung;

                if (string.IsNullOrEmpty(mitarbeiter.Nachname))
                    mitarbeiter.Nachname = mitarbeiter.DummyName;

                if (string.IsNullOrEmpty(mitarbeiter.Vorname))
                    mitarbeiter.Vorname = mitarbeiter.DummyName;

                // A hire date outside the inclusive supported range becomes today's date, while a
                // birthday outside it becomes the supported minimum.
                if (!mitarbeiter.Eintrittinfirma.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                    mitarbeiter.Eintrittinfirma = DateTime.Now.Date;

                if (!mitarbeiter.Geburtstag.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                    mitarbeiter.Geburtstag = statischeVariablen.SUPPORTED_DATETIME_MIN;

                // Reference defaults take the first matching cached entry and stay null when
                // nothing matches, which leaves the completeness check below to judge them.
                if (mitarbeiter.Standardstatus == null)
                    mitarbeiter.Standardstatus = DataSource.Statusse.Values.FirstOrDefault(x => x.Hauptstatus && x.StundenWerdenAngerechnet);

                if (mitarbeiter.Beschaeftigungstyp == null)
                    mitarbeiter.Beschaeftigungstyp = DataSource.Beschaeftigungstypen.Values.FirstOrDefault(x => x.Aktiv);

                if (mitarbeiter.ZeitstempelRegelung == null)
                    mitarbeiter.ZeitstempelRegelung = DataSource.ZeitstempelRegelungen.Values.FirstOrDefault();

                // Without a supervisor, the employee becomes their own supervisor.
                if (mitarbeiter.VorgesetzterMa == null)
                    mitarbeiter.VorgesetzterMa = mitarbeiter; 

                if (mitarbeiter.Region == null)
                    mitarbeiter.Region = DataSource.Regionen.Values.FirstOrDefault(x => x.Aktiv);

                if (mitarbeiter.Firma == null)
                    mitarbeiter.Firma = DataSource.Firmen.Values.FirstOrDefault(x => x.Aktiv);

                // A start month of 0 is replaced by -1.
                if (mitarbeiter.SuperLangeWochenendeStartMonat == 0)
                    mitarbeiter.SuperLangeWochenendeStartMonat = -1;


                // Objects with any other status get defaults but are neither saved nor reported.
                if (mitarbeiter.DatenbankStatus == Tools.Database.BOStatus.notSaved || mitarbeiter.DatenbankStatus == Tools.Database.BOStatus.geaendert)
                {
                    // A non-empty string is the reason for rejection: it is logged as a warning,
                    // and the employee stays out of both lists.
                    string error = mitarbeiter.isEigenschaftenKomplett(LoadSchedulesBeforeSavingForCheck, Program.Stamm);
                    if (string.IsNullOrEmpty(error))
                    {
                        switch (mitarbeiter.DatenbankStatus)
                        {
                            case Tools.Database.BOStatus.notSaved:
                                newObjects.Add(mitarbeiter);
                                break;
                            case Tools.Database.BOStatus.geaendert:
                                updateObjects.Add(mitarbeiter);
                                break;
                        }
                    }
                    else
                    {
                        ImportReport.Add($"{mitarbeiter.Bezeichnung} (ID: {mitarbeiter.ID}) wird beim speichern übersprungen. Grund: {error}", 50, LogType.Warning);
                    }
                }
            }




            // Warnings from skipped employees do not block saving; only entries in Errors or a set
            // Exception do, whenever they were recorded.
            if (this.ImportReport.Errors.Count == 0 && this.ImportReport.Exception == null)
            {
                using (var ts = new TransactionScopeWithFinalEvent(DataSource, updateObjects, newObjects))
                {
                    // Updates are written before inserts within the same scope.
                    ImportReport.Add($"Änderung werden bei {updateObjects.Count} Mitarbeitern gespeichert.", 50, LogType.Status);
                    DataSource.Mitarbeiter.InDBUpdaten(updateObjects);

                    ImportReport.Add($"Es werden {newObjects.Count} neue Mitarbeiter gespeichert.", 50, LogType.Status);
                    DataSource.Mitarbeiter.AddRangeInklInDBNeuAnlegen(newObjects);
                    ts.Complete();
                }
                // These report lines are written only after the scope has been disposed.
                ImportReport.Add($"Es wurden {updateObjects.Count} vorhandene Mitarbeiter durch Import aktualisiert", 66, LogType.Report);
                ImportReport.Add($"Es wurden {newObjects.Count} neue Mitarbeiter importiert", 100, LogType.Report);


                // Every parsed row with an existing image file is tried, including employees left
                // out at saving. The employee is looked up again by ID in the cache, and a failed
                // photo is only logged as a report entry.
                foreach (var row in correctlyParsedRows)
                {
                    if (!string.IsNullOrEmpty(row.BildPfad) && File.Exists(row.BildPfad))
                    {
                        try
                        {
                            BOMitarbeiterFoto.Import(DataSource.Mitarbeiter[row.Mitarbeiter.ID], row.BildPfad);
                            ImportReport.Add("Es wurde ein Foto für " + row.Mitarbeiter.Bezeichnung + " hinzugefügt", 100, LogType.Report);
                        }
                        catch (Exception ex)
                        {
                            ImportReport.Add("Foto für " + row.Mitarbeiter.Bezeichnung + " konnte nicht hinzugefügt werden.\nFehler: " + ex.Message, 100, LogType.Report);

                        }
                    }
                }
            }
            else
            {
                // Nothing is written in this branch, not even the employees that passed the
                // checks.
                ImportReport.Add($"Aufgrund von aufgetretenen Fehlern werden Änderungen nicht gespeichert.", 100, LogType.Error);
            }
            // The employee collection of Program.Stamm is re-cached in both branches.
            Program.Stamm.Mitarbeiter.CacheAll(true);
        }

        /// <summary>
        /// Resolves a department for an employee, trying in order: the department with abtId if it
        /// belongs to branch filId; one in that branch with the same name, ignoring case and
        /// surrounding spaces; one named autoimport; the first active one; then any. An unknown
        /// branch yields null with a warning. Example: filId 3 with an abtId that belongs to branch
        /// 5 falls through to the name match in branch 3.
        /// </summary>
        public BOAbteilung GetBestmoeglicheAbteilung(int filId, int abtId, string abtBez, BOMitarbeiter ma)
        {
            BOAbteilung ret;

            BOFiliale filByImportFilId = DataSource.Filialen[filId];
            BOAbteilung abtByImportAbtId = DataSource.Abteilungen[abtId];
            // A null abtBez matches no department by name.
            BOAbteilung abtByImportAbtBezAndFil = DataSource.Abteilungen.Values.Where(x => x.Filiale.ID == filId && abtBez != null && x.Bezeichnung.ToLower().Trim() == abtBez.ToLower().Trim()).FirstOrDefault();
            // These candidates are all computed up front, even though the first matching branch
            // below decides.
            BOAbteilung abtInFilWithBezExtern = DataSource.Abteilungen.Values.Where(x => x.Filiale.ID == filId && x.Bezeichnung.ToLower().Trim() == "autoimport").FirstOrDefault();
            BOAbteilung abtInFilActive = DataSource.Abteilungen.Values.Where(x => x.Filiale.ID == filId && x.Aktiv).FirstOrDefault();
            BOAbteilung abtInFil = DataSource.Abteilungen.Values.Where(x => x.Filiale.ID == filId).FirstOrDefault();


            if (filByImportFilId == null)
            {
                ret = null;
                ImportReport.Add($"Der Mitarbeiter {ma.Bezeichnung} kann nicht angelegt werden. Grund: Filiale {filId} noch nicht angelegt --> Lösung: Legen Sie eine Filiale mit der ID {filId} an und wiederholen Sie den Import", 50, LogType.Warning);
            }
            else if (abtByImportAbtId != null && abtByImportAbtId.Filiale == filByImportFilId)
            {
                ret = abtByImportAbtId;
            }
            else if (abtByImportAbtBezAndFil != null)
            {
                ret = abtByImportAbtBezAndFil;
            }
            else if (abtInFilWithBezExtern != null)
            {
                ret = abtInFilWithBezExtern;
            }
            else if (abtInFilActive != null)
            {
                ret = abtInFilActive;
            }
            else if (abtInFil != null)
            {
                ret = abtInFil;
            }
            else //Finde beste Abteilungstyp-id-kombi
            {
                // The new department's type prefers an exact, case-sensitive name match with
                // abtBez, then an active type; with no types cached it stays null.
                var abtTyp = DataSource.Abteilungstypen.Values.OrderByDescending(x => x.Bezeichnung == abtBez).ThenByDescending(x => x.Aktiv).FirstOrDefault();

                // The name falls back to the branch name when abtBez is empty. The imported abtId
                // is reused only if it is positive and not yet in the cache; otherwise the next
                // free cached ID is taken.
                ret = new BOAbteilung
                {
                    Bezeichnung = !string.IsNullOrEmpty(abtBez) ? abtBez : filByImportFilId.Bezeichnung,
                    Aktiv = filByImportFilId.Aktiv,
                    Filiale = filByImportFilId,
                    AbteilungsTyp = abtTyp,
                    ID = ((abtByImportAbtId == null && abtId > 0) ? abtId : Program.Stamm.Abteilungen.GetNextFreieIDInCache(1, Enumerable.Empty<int>())),
                };
                ImportReport.Add($"Es wurde für die Filiale {filByImportFilId.Bezeichnung} keine passende Abteilung mit ID {abtId} oder Bezeichnung {abtBez} gefunden. Es wird eine neue Abteilung angelegt.", 50, LogType.Warning);

                // The new department is saved here, before any employee that will reference it is
                // written.
                ret.Speichern();
            }

            return ret;
        }
    }
}
