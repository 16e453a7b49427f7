namespace Tools.Database
{
    /// <summary>
    /// Zustand eines Datenbankobjekts gegenüber der Datenbank; es gibt sechs Zustände.
    /// </summary>
    public enum BOStatus
    {
        /// <summary>Mit der Datenbank gleich (Standardwert): geladen oder gespeichert und unverändert.</summary>
        saved = 0,

        /// <summary>Nicht gesetzt: nur ohne geladene Stammdaten (z.B. Entity Framework, JSON) zulässig.</summary>
        nichtSinnvoll = 1,

        /// <summary>Temporäres Objekt (Platzhalter), kann nicht gespeichert werden.</summary>
        ganzNeu = 2,

        /// <summary>Neu, noch nicht in der Datenbank: Speichern legt einen Datensatz an.</summary>
        notSaved = 3,

        /// <summary>In der Datenbank vorhanden und geändert: Speichern aktualisiert den Datensatz.</summary>
        geaendert = 4,

        // The name shown to users for deleted ("Status: gelöscht"); declared before deleted so Mono's ToString picks it.
        gelöscht = deleted,

        /// <summary>Gelöscht bzw. zum Löschen bestimmt.</summary>
        deleted = 5,
        // Mapping also sets deleted while it reads or writes a record's columns; the vacation
        // getters and the password setters let this state through.
    }
}
