namespace Tools.Database
{
    /// <summary>
    /// Zustand eines Datenbankobjekts gegenüber der Datenbank. Es gibt sechs Zustände; die übrigen
    /// Namen sind gleichwertige Bezeichnungen eines dieser Zustände (gleicher Wert), so dass jeder
    /// im Programm verwendete Name denselben Zustand meint wie seine Entsprechung in
    /// datenbankKlasse und BOContainer.
    /// </summary>
    public enum BOStatus
    {
        /// <summary>Mit der Datenbank gleich (Standardwert): geladen oder gespeichert und unverändert.</summary>
        saved = 0,
        clean = saved, loading = saved, Unchanged = saved,
        Unveraendert = saved, Unverändert = saved, UnverändertExitent = saved, Aktuell = saved, Aktiv = saved,
        aktiv = saved, Bestätigt = saved, Gültig = saved, OK = saved, GespeichertOriginal = saved,
        GespeichertProtokolliert = saved, ValuesReadFromDatabase = saved,

        /// <summary>Nicht gesetzt: nur ohne geladene Stammdaten (z.B. Entity Framework, JSON) zulässig.</summary>
        nichtSinnvoll = 1,
        NichtInDatenbank = nichtSinnvoll, JsonNachDatenbankLaden = nichtSinnvoll,

        /// <summary>Temporäres Objekt (Platzhalter), kann nicht gespeichert werden.</summary>
        ganzNeu = 2,
        Dummy = ganzNeu, geloescht = ganzNeu,

        /// <summary>Neu, noch nicht in der Datenbank: Speichern legt einen Datensatz an.</summary>
        notSaved = 3,
        STATUS_NICHT_GESETZT = notSaved, asyncod_ = notSaved, created = notSaved, Neu = notSaved, neu = notSaved,
        New = notSaved, NEW = notSaved, NewEntry = notSaved, ToAdd = notSaved, ToInsert = notSaved,
        Neu_InDB_anlegen = notSaved, NeuZuAnlegen = notSaved, NeuAngelegtUnbearbeitet = notSaved,
        ErzeugtNochNichtGespeichert = notSaved, Eingefuegt = notSaved, NewAddedLocal_belongsToMasterclass = notSaved,
        LoeschenUndNeu = notSaved,
        // The example element of a container: new like the records cloned from it, so the default
        // values (StandardWerteVorausfuellen) are filled in under each of these names.
        virtual_ = notSaved, NeuNichtGespeichert = notSaved, NeuAberNichtInDBGespeichert = notSaved,
        WirdNeuAngelegt = notSaved, StandardWerteZumAnpassen = notSaved, NichtInStatischenContainerEnthalten = notSaved,

        /// <summary>In der Datenbank vorhanden und geändert: Speichern aktualisiert den Datensatz.</summary>
        geaendert = 4,
        dirty = geaendert, Dirty = geaendert, Geaendert = geaendert, geändert = geaendert, Geändert = geaendert,
        GEAENDERT = geaendert, GeaendertOriginal = geaendert, GeaendertUnbearbeitet = geaendert,
        GeändertNichtGespeichert = geaendert, Änderung_noch_nicht_gespeichert = geaendert, Changed = geaendert,
        ValuesChanged = geaendert, Veraendert = geaendert, Verändert = geaendert, Bearbeitet = geaendert,
        Edit = geaendert, Update = geaendert, UPDATED = geaendert, Updated = geaendert, updated = geaendert,
        UpdateMe = geaendert, UpdatePending = geaendert, UpdateRequired = geaendert, ToUpdate = geaendert,
        zuAktualisieren = geaendert, Aktualisieren = geaendert, ReadFromMasterclass_ModifiedLocal = geaendert,
        Verarbeitet = geaendert, geprueft = geaendert, online = geaendert, Fehlerhaft = geaendert,

        /// <summary>Gelöscht bzw. zum Löschen bestimmt.</summary>
        deleted = 5,
        Geloescht = deleted, Gelöscht = deleted, gelöscht = deleted,
        GeloeschtBearbeitet = deleted, HerstellerModusUndGeloescht = deleted, Löschen = deleted,
        LoeschungAusstehend = deleted, ToDelete = deleted, RemoveFromDB = deleted,
        Deleted_in_DB = deleted, DoesntExist = deleted,
        // Not a live record: a record while Mapping reads or writes its columns. The vacation getters
        // (hours and days) and the password setter let this state through under each of these names.
        Erstellt = deleted, Löschkandidat = deleted, Existiert_bereits_in_Datenbank_gleich = deleted,
    }
}
