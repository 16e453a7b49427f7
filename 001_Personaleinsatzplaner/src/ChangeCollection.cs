using System;
using System.Collections.Generic;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Dieser Fehler wird geworfen, wenn bei der Kommunikation mit der Datenbank ein Fehler auftritt
    /// </summary>
    public class ErrorWhileSQLCommunication : Exception
    {
        /// <summary>
        /// Standard Konstruktor dieser SQL Exception
        /// </summary>
        /// <param name="message">Beschreibung des SQL Fehlers</param>
        public ErrorWhileSQLCommunication(String message) : base(message)
        {}
    }

    /// <summary>
    /// Dieser Fehler wird geworfen, wenn beim Löschen auf der Datenbank ein Fehler auftritt
    /// </summary>
    public class ErrorWhileSQLDelete : ErrorWhileSQLCommunication
    {
        /// <summary>
        /// Standard Konstruktor dieser SQL Exception
        /// </summary>
        /// <param name="message">Beschreibung des SQL Fehlers</param>
        public ErrorWhileSQLDelete(String message) : base(message)
        { }
    }

    /// <summary>
    /// Die Notwendigen Änderungen, um eine Collection von normalen Klassen auf die Datenbank abzufüllen
    /// </summary>
    /// <typeparam name="T">Database-Klasse</typeparam>
    public class ChangeCollection<T> where T : datenbankKlasse, new()
    {
        /// <summary>
        /// Daten, die auf der Datenbank geupdatet werden müssen
        /// </summary>
        public List<T> ToUpdate { get; set; }
        /// <summary>
        /// Daten, die auf der Datenbank hinzugefügt werden müssen
        /// </summary>
        public List<T> ToAdd { get; set; }
        /// <summary>
        /// Daten, die auf der Datenbank gelöscht werden müssen
        /// </summary>
        public List<T> ToDelete { get; set; }

        /// <summary>
        /// Fügt eine andere ChangeCollection auf diese Hinzu
        /// </summary>
        /// <param name="sourceChangeCollection">Die ChangeCollection die angefügt werden soll</param>
        public void Append(ChangeCollection<T> sourceChangeCollection)
        {
            // The three lists are never created here, so both sets must have all of them set: a
            // null list on this side throws NullReferenceException, and a null list on the source
            // side throws ArgumentNullException. If the second or third step throws, the earlier
            // lists are already extended and the merge is left half done. Entries are appended
            // after the existing ones without removing duplicates, and the same objects are then
            // referenced by both sets.
            this.ToUpdate.AddRange(sourceChangeCollection.ToUpdate);
            this.ToAdd.AddRange(sourceChangeCollection.ToAdd);
            this.ToDelete.AddRange(sourceChangeCollection.ToDelete);
        }
    }
}
