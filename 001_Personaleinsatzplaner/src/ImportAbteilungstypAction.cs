/*
 * Imports department types from a table that a subclass supplies. Each row's ID is looked up in
 * the DatenZentrum cache: unknown IDs become new objects, and known ones take the row's
 * Bezeichnung and are marked changed. Both lists are then written inside one transaction scope,
 * updates before inserts, and the combined count is reported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.BusinessModell.Mapper;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Subclasses supply only the source table through GetTable; the row handling and the saving
    /// happen here.
    /// </summary>
    public abstract class ImportAbteilungstypAction : ImportAction
    {
        public ImportAbteilungstypAction(DatenZentrum pDatasource) : base(pDatasource)
        {
        }

        public abstract DataTable GetTable();

        public override void ExecuteImpl()
        {
            ImportReport.Add("Erstelle Verbindung mit Datenquelle & Hole Daten", 0, LogType.Status);
            Import(GetTable());
        }

        public void Import(DataTable pTable)
        {
            List<BOAbteilungstyp> newObjects = new List<BOAbteilungstyp>();
            List<BOAbteilungstyp> updateObjects = new List<BOAbteilungstyp>();

            // Rows are processed from the last to the first.
            for (int i = pTable.Rows.Count - 1; i >= 0; i--)
            {
                ImportReport.Add($"Verarbeite Zeile {i}", i / pTable.Rows.Count, LogType.Status);
                DataRow r = pTable.Rows[i];
                // The table needs an ID column holding int values and a Bezeichnung column holding
                // strings; the direct casts throw for anything else, including DBNull cells.
                int id = (int)r["ID"];

                // A null result from the cache indexer is what selects the insert branch for an
                // unknown ID.
                BOAbteilungstyp current = DataSource.Abteilungstypen[id];
                string bezeichnung = (string)r["Bezeichnung"];
                if (current == null)
                {
                    newObjects.Add(new BOAbteilungstyp
                    {
                        ID = id,
                        Bezeichnung = bezeichnung,
                    });

                    ImportReport.Add($"Versuche folgenden neuen Abteilungstyp hinzuzufügen: {bezeichnung}.", 50, LogType.Status);
                }
                else if (DataSource.Abteilungstypen.Values.Count(x => x.ID == id) == 1)
                {
                    current.Bezeichnung = bezeichnung;
                    // Setting geaendert marks the object as changed before it joins the update
                    // list.
                    current.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                    updateObjects.Add(current);

                    ImportReport.Add($"Versuche folgenden Abteilungstyp zu aktualisieren: {bezeichnung}.", 50, LogType.Status);
                }
                else
                {
                    ImportReport.Add($"Folgender Abteilungstyp wird übersprungen, da es bereits einen anderen Abteilungstyp mit selber ID gibt: {bezeichnung}.", 50, LogType.Status);
                }
            }


            // Complete is reached only after both writes return, so an exception in either write
            // skips it.
            using (var ts = new TransactionScopeWithFinalEvent(DataSource, updateObjects, newObjects))
            {
                DataSource.Abteilungstypen.InDBUpdaten(updateObjects);
                DataSource.Abteilungstypen.AddRangeInklInDBNeuAnlegen(newObjects);
                ts.Complete();
            }

            // The count covers every object handed to both writes, inserts and updates together.
            ImportReport.Add($"Es wurden {(newObjects.Count + updateObjects.Count)} Abteilungstypen importiert", 50, LogType.Report);
        }
    }
}
