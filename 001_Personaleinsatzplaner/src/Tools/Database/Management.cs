/*
 * Checks whether the current login may back up the connection string's database, writes a full
 * backup of it to a file, and restores it from such a file. Backup runs on a connection to the
 * database itself. Restore switches to master, forces the database into single-user mode and
 * restores over it. It then returns the database to multi-user mode, even when the restore throws.
 */
using System;
using System.Data.SqlClient;

namespace Tools.Database
{
    /// <summary>Sicherung und Wiederherstellung der Datenbank eines Verbindungszeichens (Pfade gelten auf dem Server).</summary>
    public static class Management
    {
        /// <summary>Darf der angemeldete Benutzer die Datenbank sichern?</summary>
        public static bool HasBackupPermission(string connString)
        {
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    conn.Open();
                    var erg = new SqlCommand("SELECT HAS_PERMS_BY_NAME(DB_NAME(), 'DATABASE', 'BACKUP DATABASE')", conn).ExecuteScalar();
                    // HAS_PERMS_BY_NAME yields 1, 0 or NULL; anything but 1, NULL included, counts
                    // as no permission.
                    return erg != null && erg != DBNull.Value && Convert.ToInt32(erg) == 1;
                }
            }
            catch (SqlException)
            {
                // An unreachable server or a failing query gives false instead of an exception;
                // other exception types still propagate.
                return false;
            }
        }

        public static void backup(string connString, string pfad)
        {
            string db = new SqlConnectionStringBuilder(connString).InitialCatalog;
            using (var conn = new SqlConnection(connString))
            {
                conn.Open();
                // INIT overwrites earlier backup sets in the target file, so the file holds only
                // this backup; the timeout is one hour, given in seconds.
                var cmd = new SqlCommand("BACKUP DATABASE @db TO DISK = @pfad WITH INIT, NAME = @db", conn) { CommandTimeout = 3600 };
                cmd.Parameters.AddWithValue("@db", db);
                cmd.Parameters.AddWithValue("@pfad", pfad);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Ersetzt die Datenbank durch die Sicherung; andere Verbindungen werden dazu getrennt.</summary>
        public static void restore(string connString, string pfad)
        {
            var master = new SqlConnectionStringBuilder(connString);
            string db = master.InitialCatalog;
            master.InitialCatalog = "master";
            // Pooled connections of this process could still hold the database open and keep
            // single-user mode from being reached.
            SqlConnection.ClearAllPools();
            // ALTER DATABASE takes only a name, no variable: the name goes in as a quoted identifier.
            string name = "[" + db.Replace("]", "]]") + "]";
            using (var conn = new SqlConnection(master.ConnectionString))
            {
                conn.Open();
                // ROLLBACK IMMEDIATE rolls back and disconnects all other sessions on the database
                // instead of waiting for them to finish.
                new SqlCommand("ALTER DATABASE " + name + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE", conn) { CommandTimeout = 3600 }.ExecuteNonQuery();
                try
                {
                    var cmd = new SqlCommand("RESTORE DATABASE @db FROM DISK = @pfad WITH REPLACE", conn) { CommandTimeout = 3600 };
                    cmd.Parameters.AddWithValue("@db", db);
                    cmd.Parameters.AddWithValue("@pfad", pfad);
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    new SqlCommand("ALTER DATABASE " + name + " SET MULTI_USER", conn) { CommandTimeout = 3600 }.ExecuteNonQuery();
                }
            }
        }
    }
}
