using System;
using System.Collections.Generic;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// A cache of business objects of one type, with the matching table access for reading,
    /// inserting, updating and deleting.
    /// </summary>
    public interface IBOContainer
    {
        /// <summary>
        /// Ermittelt den TableName, welcher für Datenbankabfragen notwendig ist.
        /// </summary>
        string TableName { get; }
        /// <summary>
        /// Ermittelt den Klassentypen des Containers.
        /// </summary>
        string ContainerName { get; }
        /// <summary>
        /// Ermittelt den Objekt-Typ der dieser Container enthält.
        /// </summary>
        Type BOType { get; }
        /// <summary>
        /// Liefert ein datenbankKlasse Element, mit welchem zum Beispiel auf eigenschaften wie IsComplete abgefragt werden kann.
        /// </summary>
        datenbankKlasse BeispielElementAsDK { get; }
        /// <summary>
        /// Die Anzahl der Elemente im Cache.
        /// </summary>
        int CountCache();
        /// <summary>
        /// Nachladen aller Objekte in den Cache.
        /// </summary>
        void CacheAll(bool pForce);
        /// <summary>
        /// Leert den Cache.
        /// </summary>
        void Clear(bool pNoEvents);
        /// <summary>
        /// Ermittelt ein Element anhand der ID aus der Datenbank.
        /// </summary>
        datenbankKlasse getFromDB(int _ID, bool _silent);
        /// <summary>
        /// Ermittelt ein Element anhand der ID aus dem lokalem Container.
        /// </summary>
        datenbankKlasse getCached(int _ID);
        /// <summary>
        /// Prüft ob ein Element mit bestimmter ID im aktuellen Container enthalten ist.
        /// </summary>
        bool CacheContainsKey(int Id);
        /// <summary>
        /// Ermittelt eine noch unbelegte ID beginnend von "start".
        /// </summary>
        int GetNextFreieIDInCache(int start, IEnumerable<int> except);
        /// <summary>
        /// Liefert alle Stammelemente des lokalen Containers zurück.
        /// </summary>
        IEnumerable<datenbankKlasse> getAllCached();
        /// <summary>
        /// Prüf alle Elemente im Container auf vollständigkeit.
        /// </summary>
        /// <param name="pChecksWithDbGetsAllowed">Erlaubt das beziehen von alten Zuständen aus der Datenbank um doppeltes Prüfen zu verhindern</param>
        string CheckDBOsForIsEigenschaftenKomplett(bool pChecksWithDbGetsAllowed);
        /// <summary>
        /// Fügt ein datenbankKlasse Objekt dem Container hinzu und erstellt gleichzeitig eine neue Zeile in der Datenbank.
        /// </summary>
        void AddInklInDBNeuAnlegen(datenbankKlasse dk);
        /// <summary>
        /// Löscht ein datenbankKlasse Objekt im Container und in der Datenbank.
        /// </summary>
        void RemoveInklInDBLoeschen(datenbankKlasse dk);
        /// <summary>
        /// Aktualisiert eine Zeile in der Datenbank.
        /// </summary>
        void InDBUpdaten(datenbankKlasse _upzudaten);
        /// <summary>
        /// Ermittelt den Befehl für den Datenbankrequest zu Update.
        /// </summary>
        string getUpdateCommand(datenbankKlasse _upzudaten, int _ueberschreibZeile);
        /// <summary>
        /// Ermittelt den Befehl für den Datenbankrequest zu Insert.
        /// </summary>
        string getInsertCommand(datenbankKlasse _neu);
        /// <summary>
        /// Liefert ein Objekt aus dem Cache anhand einer Id zurück.
        /// </summary>
        object getCachedAsObject(int _ID);
        /// <summary>
        /// Liefert alle DBObjekte zurück.
        /// </summary>
        IEnumerable<object> getAllCachedAsObjects();

        /// <summary>
        /// With onlyUpdateNoInserts set, rows of the table are only used to update existing entries
        /// and no new rows are created.
        /// </summary>
        void InsertUpdateFromCsv(System.Data.DataTable dt, bool onlyUpdateNoInserts);
    }
}
