/*
 * Creates a new SQL Server database for the scheduling program from the connection-settings
 * dialog. CreateNewDB first asks for the creation parameters and then runs the CREATE DATABASE
 * statements over the caller's connection. When a password was entered, it also adds a login or a
 * contained user with fixed roles. The small builder methods return SQL text whose names and
 * literals are escaped by SqlName and SqlText. Finally the base class's CreateNewDB and a version
 * update run against the new catalog, and the large schema script constant is exposed, split into
 * batches, through the overridden DbErstellSQLTeil2Batch.
 */
using Cliver;
using Personaleinsatzplaner.Forms;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using Tools;

namespace Personaleinsatzplaner.Dialoge
{
    /// <summary>
    /// Dialog class built on SqlConnnStringBuilder that overrides CreateNewDB and
    /// DbErstellSQLTeil2Batch and adds the SQL-text builders they need. Anlageparameter,
    /// textBoxDatenbank and HideSSLCheckbox are used here as they stand. Anlageparameter keeps its
    /// values between calls, so a database name entered in one creation run comes back as the
    /// default in the next. This is because CreateNewDB only fills in a generated name when the
    /// stored one is null or empty.
    /// </summary>
    public class DBConnectionEditieren : SqlConnnStringBuilder
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds the dialog for an existing connection string. The base constructor receives that
        /// string together with an array of two fixed strings, and what it does with them is
        /// decided there. The HideSSLCheckbox(false, false) call that follows is repeated in the
        /// parameterless constructor, so both construction paths end in the same checkbox state. A
        /// change to one call has to be mirrored in the other to keep dialogs created either way
        /// alike.
        /// </summary>
        public DBConnectionEditieren(string _conString) : base(_conString, new[] { "db.server.example", "203.0.113.10" })
        {
            HideSSLCheckbox(false, false);
        }

        /// <summary>
        /// Parameterless constructor for callers that have no connection string yet. It relies on
        /// the base parameterless constructor, so neither a starting connection string nor the two
        /// fixed strings of the other constructor are passed on. Only the HideSSLCheckbox call is
        /// shared between the two paths.
        /// </summary>
        public DBConnectionEditieren()
        {
            HideSSLCheckbox(false, false);
        }

        #region Neue Datenbank erstellen

        /// <summary>
        /// Turns any text into a bracket-quoted SQL Server identifier, so a database, login or user
        /// name can be spliced into DDL that cannot take parameters. Closing brackets inside the
        /// name are doubled, which is how SQL Server escapes them within [ ]. Example: Filiale]1
        /// becomes [Filiale]]1], and a plain Planung becomes [Planung]. A null name is treated as
        /// empty and yields [], which the server rejects as an empty identifier, so callers must
        /// rule out empty names first, as CreateNewDB does.
        /// </summary>
        private static string SqlName(string name)
        {
            // Opening brackets need no escaping inside a delimited identifier, only the closing
            // one, so a single Replace is enough. The result can still fail on the server if the
            // name is longer than the 128 characters SQL Server allows for identifiers.
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Escapes text for use inside a SQL string literal by doubling each apostrophe; it adds no
        /// quotes itself, so every caller wraps the result in N'...' or '...'. Example: the
        /// password Ab'c9 becomes Ab''c9, and placed as N'Ab''c9' the server reads the original
        /// five characters. Null becomes an empty string. It is used for passwords, file paths and
        /// names passed as string arguments, where bracket escaping would be wrong because those
        /// positions are literals, not identifiers.
        /// </summary>
        private static string SqlText(string text)
        {
            // Backslashes and all other characters pass through unchanged, because T-SQL string
            // literals treat only the apostrophe specially, so Windows folder paths need no extra
            // handling.
            return (text ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Returns two statements that CreateNewDB runs in order on a server-level connection:
        /// CREATE DATABASE with explicit data and log files, then auto_close off. They are separate
        /// entries so each runs as its own command, and the ALTER only works once the database
        /// exists. Files go into speicherordner on the SQL Server machine: folder D:\Sql and name
        /// Planung give D:\Sql\Planung.mdf and D:\Sql\Planung_log.ldf, so a trailing backslash
        /// doubles the separator. Data starts at 12288 KB growing by 1024 KB, and the log at 16512
        /// KB growing by 10%. contained adds CONTAINMENT = PARTIAL.
        /// </summary>
        public string[] DbErstellSQLDB_Local(string dbname, string speicherordner, bool contained) => new[]
        {
            "CREATE DATABASE " + SqlName(dbname) + (contained ? " CONTAINMENT = PARTIAL" : string.Empty) + " ON  " +
              "PRIMARY (NAME = N'" + SqlText(dbname) + "', FILENAME = N'" + SqlText(speicherordner) + "\\" + SqlText(dbname) + ".mdf' , SIZE = 12288KB , MAXSIZE = UNLIMITED, FILEGROWTH = 1024KB)\r\n" +
              "  LOG ON (NAME = N'" + SqlText(dbname) + "_log', FILENAME = N'" + SqlText(speicherordner) + "\\" + SqlText(dbname) + "_log.ldf' , SIZE = 16512KB , MAXSIZE = UNLIMITED, FILEGROWTH = 10%)",
            "Alter Database " + SqlName(dbname) + " set auto_close off",
        };

        /// <summary>
        /// Builds the server-level CREATE LOGIN that is used only for non-contained databases. The
        /// login and its default database are both named after the database, so a database Planung
        /// gets a login Planung whose default database is Planung. The password goes in as an
        /// escaped N'' literal. CHECK_POLICY=ON makes the server apply the Windows password policy,
        /// so a password too weak for it makes the statement throw. CHECK_EXPIRATION=OFF means the
        /// password never has to be changed. The statement also fails if a login of that name
        /// already exists.
        /// </summary>
        public string DbErstellSQLLogin_Local(string dbname, string pw)
        {
            // Login name and default database use the same bracketed identifier. The password
            // literal carries the N prefix, which keeps non-ASCII characters in it intact.
            return "CREATE LOGIN " + SqlName(dbname) + " WITH PASSWORD=N'" + SqlText(pw) + "', DEFAULT_DATABASE=" + SqlName(dbname) + ", CHECK_EXPIRATION=OFF, CHECK_POLICY=ON";
        }

        /// <summary>
        /// Builds one batch that creates a database user mapped to the login of the same name and
        /// adds it to the backup-operator, reader and writer roles. It runs after the connection
        /// has switched into the new database. The user has to exist before sp_addrolemember, which
        /// looks the member up by name. The name appears as a bracketed identifier in CREATE USER
        /// and as an escaped string literal in the procedure calls. The calls are written with EXEC
        /// because a procedure call that is not the first statement of a batch needs it.
        /// </summary>
        public string DbErstellSQLUser_Local(string dbname)
        {
            // Statements are separated only by line breaks, which SQL Server accepts within one
            // batch, so the whole text runs as a single SqlCommand.
            return "CREATE USER " + SqlName(dbname) + " FOR LOGIN " + SqlName(dbname) + "\r\n" +
              "EXEC sp_addrolemember N'db_backupoperator', N'" + SqlText(dbname) + "'\r\n" +
              "EXEC sp_addrolemember N'db_datareader', N'" + SqlText(dbname) + "'\r\n" +
              "EXEC sp_addrolemember N'db_datawriter', N'" + SqlText(dbname) + "'\r\n";
        }

        /// <summary>
        /// Override that creates the database end to end and returns true only when every stage
        /// succeeds: the parameter dialog, server-side creation, the base class's CreateNewDB on
        /// the new catalog, and the version update. It returns false when the dialog is cancelled,
        /// when the folder or name is empty, or when either later stage reports false. SQL errors
        /// are not caught here. A SqlException from any statement propagates to the caller, and
        /// whatever ran before it stays on the server, for example a database already created when
        /// CREATE LOGIN then fails.
        /// </summary>
        public override bool CreateNewDB(string _connString)
        {
            // Parsed up front from the same string that is used for the server connection. It is
            // changed only at the end, where InitialCatalog is pointed at the new database, so the
            // connection opened below still uses the caller's original catalog. A malformed
            // connection string throws here, before any dialog is shown.
            SqlConnectionStringBuilder sqlCs = new SqlConnectionStringBuilder(_connString);

            {
                // The storage folder is overwritten with a fixed local path on every call, before
                // the dialog opens, so a folder from an earlier run is not kept. Whatever value
                // Anlageparameter holds after the dialog is what DbErstellSQLDB_Local receives.
                // The path is interpreted by the SQL Server service, so the folder must exist on
                // the server machine, not just on the client.
                Anlageparameter.Speicherordner = "C:\\Data\\sqlserver\\db";
                // A generated name is supplied only when none is stored yet: a fixed prefix
                // followed by the current date as yyyyMMdd, eight digits for year, month and day.
                // Because the check looks at the stored value, a name kept from an earlier call is
                // offered again instead. Two runs on the same day that start with an empty name
                // propose the same name, which CREATE DATABASE then rejects because the database
                // already exists.
                if (string.IsNullOrEmpty(Anlageparameter.Datenbankname))
                    Anlageparameter.Datenbankname = string.Format("{0}{1:yyyyMMdd}", "TestEllemex", DateTime.Now);

                // Passes Anlageparameter to the dialog under the given title and section. A null
                // result is treated as cancel and ends the method with false before any connection
                // is opened, so nothing on the server has changed at that point.
                if (AktionParameters.ShowDialog(Anlageparameter, "Datenbank erstellen", "Config") == null)
                    return false;

                // The chosen name is copied into the text box first, and it is this text box, not
                // Anlageparameter, that later becomes InitialCatalog. The copy happens even when
                // the next check fails and false is returned, so the dialog can show a name for
                // which no database was created.
                this.textBoxDatenbank.Text = Anlageparameter.Datenbankname;

                // Both the folder and the name are required, because the file paths and every
                // identifier are built from them. If either is null or empty, the method takes the
                // else branch and returns false. The password is not part of this check; it only
                // controls the login and user step further down.
                if (!string.IsNullOrEmpty(Anlageparameter.Speicherordner) && !string.IsNullOrEmpty(Anlageparameter.Datenbankname))
                {
                    // This connection uses the caller's original string, so CREATE DATABASE and
                    // CREATE LOGIN run at server scope under whatever credentials that string
                    // carries. Those credentials need permission to create databases and, for the
                    // non-contained path, logins. The using block closes the connection whenever
                    // the block is left, including when a statement throws.
                    using (SqlConnection sqlconn = new SqlConnection(_connString))
                    {
                        // Opening throws if the server cannot be reached or refuses the
                        // credentials; at that point nothing has been created yet.
                        sqlconn.Open();

                        // Runs the two statements from DbErstellSQLDB_Local strictly in array
                        // order on the open connection; the auto_close change would fail if it ran
                        // before the database existed. The Contained flag from the dialog goes
                        // into the CREATE DATABASE text here. The same flag is read again below to
                        // choose between a login with a mapped user and a contained user with a
                        // password, so both places see the same value.
                        foreach (var t in DbErstellSQLDB_Local(Anlageparameter.Datenbankname, Anlageparameter.Speicherordner, Anlageparameter.Contained))
                            new SqlCommand(t, sqlconn).ExecuteNonQuery();

                        // The login, user and grant are created only when a password was entered.
                        // With an empty password the database is still created and the method goes
                        // on to the base CreateNewDB, but no login or user named after the
                        // database exists.
                        if (!string.IsNullOrEmpty(Anlageparameter.Passwort))
                        {
                            // First confirmation loop: the question is asked again until
                            // Message.YesNo returns true. There is no way to go on or leave from
                            // here other than confirming, and nothing beyond the database itself
                            // has been written to the server while it waits.
                            bool x = true;
                            while (x)
                            {
                                if (Message.YesNo("Haben Sie das Passwort an einem sicheren Ort (zB KeePass Datei) gespeichert?"))
                                    x = false;
                            }

                            // Same pattern for the second question, which is asked only after the
                            // first one has been confirmed; again the loop ends only when YesNo
                            // returns true, and the order of the two questions is fixed.
                            bool y = true;
                            while (y)
                            {
                                if (Message.YesNo("Zugangsdaten für Ellemex2go auf Webserver angelegt?"))
                                    y = false;
                            }

                            // For a non-contained database the login is created first, while the
                            // connection is still at server scope. CREATE LOGIN is a server-level
                            // statement, and CREATE USER ... FOR LOGIN further down needs the
                            // login to exist. A contained database skips this step, because its
                            // user authenticates inside the database with its own password.
                            if (!Anlageparameter.Contained)
                                new SqlCommand(DbErstellSQLLogin_Local(Anlageparameter.Datenbankname, Anlageparameter.Passwort), sqlconn).ExecuteNonQuery();
                            // Switches this connection into the new database, so the following
                            // CREATE USER, the role changes and the GRANT act there and not in the
                            // original catalog. The contained-user batch also depends on this,
                            // because its ALTER DATABASE Current statements apply to whatever
                            // database the connection is in. ChangeDatabase throws if the database
                            // does not exist or is not accessible.
                            sqlconn.ChangeDatabase(Anlageparameter.Datenbankname);
                            // Picks the user statement by the same Contained flag that was used
                            // for CONTAINMENT = PARTIAL. A contained database gets a user with its
                            // own password, which SQL Server allows only in a contained database.
                            // A regular database gets a user mapped to the login created above.
                            if (Anlageparameter.Contained)
                                new SqlCommand(DbErstellSQLUser_LocalContainedPartial(Anlageparameter.Datenbankname, Anlageparameter.Passwort), sqlconn).ExecuteNonQuery();
                            else
                                new SqlCommand(DbErstellSQLUser_Local(Anlageparameter.Datenbankname), sqlconn).ExecuteNonQuery();

                            // Grants VIEW DEFINITION on the whole database to the user named after
                            // the database, in addition to the reader, writer and backup roles
                            // given earlier. It runs in the new database because of the
                            // ChangeDatabase call above, and only on the password path, since
                            // without a password no such user exists.
                            new SqlCommand("GRANT VIEW DEFINITION TO " + SqlName(Anlageparameter.Datenbankname), sqlconn).ExecuteNonQuery();
                        }
                    }
                }
                else
                    return false;
            }

            // From here on the connection string targets the new database. InitialCatalog is taken
            // from the text box filled after the dialog, so for a database Planung the string
            // passed on now names Planung as its catalog, whatever catalog the caller's string
            // named. The credentials in the string are unchanged: they are the caller's, not the
            // login created above.
            sqlCs.InitialCatalog = this.textBoxDatenbank.Text;

            // Runs the base class's creation step against the new catalog, and its result decides
            // whether to continue. A false result skips the version update and makes the method
            // return false, while the database and any login or user stay on the server.
            if (base.CreateNewDB(sqlCs.ConnectionString))
            {
                // DatenZentrum is built from the same new-catalog connection string, and only
                // after the base step succeeded, so the update below works on the database that
                // was just created.
                DatenZentrum dbVerg = new DatenZentrum(sqlCs.ConnectionString);
                // Passes the two version constants from statischeVariablen and the DatenZentrum to
                // UpdateDatenbank.update. Only a true result counts as success; false falls
                // through to the final return false.
                if (UpdateDatenbank.update(statischeVariablen.DATENBANKVERSION_AUSLIEFERUNG, statischeVariablen.BenötigteDatenbankVersion, dbVerg))
                {
                    // The flag is set only on full success, after the update, so code that reads
                    // DBErststart never sees it set for a database whose update returned false.
                    statischeVariablen.DBErststart = true;
                    return true;
                }
            }
            // Reached when the base creation step or the update returns false. Callers see only
            // false and cannot tell which stage failed, and the database created above stays on
            // the server.
            return false;
        }

        /// <summary>
        /// Builds the batch for a contained database, run after ChangeDatabase. It creates a user
        /// with its own password (escaped with SqlText, quoted with plain ''), adds it to the same
        /// three roles via ALTER ROLE, then sets database options. The ALTER DATABASE lines name
        /// Current, so they reach the new database only because the connection was switched into it
        /// first. CREATE USER ... WITH PASSWORD fails unless the database was created with
        /// CONTAINMENT = PARTIAL, which DbErstellSQLDB_Local adds under the same flag.
        /// </summary>
        private string DbErstellSQLUser_LocalContainedPartial(string datenbankname, string pw)
        {
            // All statements go to the server as one batch in a single SqlCommand, so an error in
            // any of them surfaces as one SqlException from that call. sp_fulltext_database is
            // called with EXEC because it is not the first statement of the batch.
            return "CREATE USER " + SqlName(datenbankname) + " WITH PASSWORD = '" + SqlText(pw) + "';\r\n" +
              "ALTER ROLE [db_backupoperator] ADD MEMBER " + SqlName(datenbankname) + "\r\n" +
              "ALTER ROLE [db_datareader] ADD MEMBER " + SqlName(datenbankname) + "\r\n" +
              "ALTER ROLE [db_datawriter] ADD MEMBER " + SqlName(datenbankname) + "\r\n\r\n" +

              // Compatibility Level auf 150 für SQL Server 2019 oder 160 für den SQL Server 2022 einstellen
              "ALTER DATABASE Current SET COMPATIBILITY_LEVEL = 150;\r\n" +
              // AUTO_CLOSE Option auf "Ganz Aus" einstellen.
              "ALTER DATABASE Current SET AUTO_CLOSE OFF WITH NO_WAIT;\r\n" +
              // Checkpointintervall auf eine Minute (60 Sekunden) setzen
              "ALTER DATABASE Current SET TARGET_RECOVERY_TIME = 60 SECONDS;\r\n" +
              // Frühzeitige Aktivierung des Service Brokers abschalten
              "ALTER DATABASE Current SET DISABLE_BROKER;\r\n" +
              // Volltextindexierung in der Datenbank einschalten.
              "EXEC sp_fulltext_database 'enable';\r\n";
        }

        /// <summary>
        /// Schema script for the new database, kept as one string whose GO lines end each batch;
        /// CREATE FUNCTION needs its own batch, hence a GO before each. Foreign keys are added
        /// after all tables exist, so table order is free. The check constraints call the counting
        /// functions. tbl_supportinfo and tbl_stamm2_einstellungen may each hold only one row, so a
        /// second insert fails. A shift overlapping another of the same employee and day fails:
        /// 8.00–12.00 blocks 11.00–14.00 (12 &gt; 11 and 12 &lt;= 14) but allows 12.00–14.00.
        /// WochenStundenKontrollzahl must equal the six Normalzeit values, e.g. 8+8+8+8+6.5+0 =
        /// 38.5.
        /// </summary>
        private const string DbErstellSQLTeil2Vorlage =
            "\r\nSET ANSI_NULLS OFF\r\n\r\nSET ANSI_PADDING OFF\r\n\r\nSET ANSI_WARNINGS OFF\r\n\r\nSET ARITHABORT OFF\r\n\r\nSET CURSOR_CLOSE_ON_COMMIT OFF\r\n\r\nSET NUMERIC_ROUNDABORT OFF\r\n\r\nSET QUOTED_IDENTIFIER OFF\r\nGO\r\n" +
            "/****** Object:  UserDefinedFunction [dbo].[ZaehleNormalstundenlohn]    Script Date: 06/01/2009 23:37:27 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "create  FUNCTION [dbo].[ZaehleNormalstundenlohn]\r\n(\r\n    @ID int,\r\n\t@Mitarbeiter int,\r\n\t@DatumStart smalldatetime,\r\n    @DatumStop smalldatetime\r\n)\r\nRETURNS integer\r\nAS\r\nBEGIN\r\n\r\ndeclare @ausgabe integer\r\n\r\n" +
            "select @ausgabe = COUNT(*)\r\nfrom tbl_stamm_normalstunden_lohn e\r\nwhere (e.ID<>@ID)\r\nand (e.Mitarbeiter = @Mitarbeiter)\r\nand ((e.DatumStart >= @DatumStart and e.DatumStart < @DatumStop)\r\nOR(e.DatumStop>@DatumStart and e.DatumStop<=@DatumStop)\r\nOR(@DatumStart >= e.DatumStart and @DatumStart < e.DatumStop)\r\nOR(@DatumStop>e.DatumStart and @DatumStop<=e.DatumStop))\r\nreturn @ausgabe\r\nEND;\r\nGO\r\n" +
            "/****** Object:  UserDefinedFunction [dbo].[Zaehle_tbl_stamm1_supportInformationen]    Script Date: 06/01/2009 23:37:27 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE  FUNCTION [dbo].[Zaehle_tbl_stamm1_supportInformationen]()\r\nRETURNS integer\r\nAS\r\nBEGIN\r\n\tdeclare @return integer\r\n\r\n\tselect @return = COUNT(*) FROM dbo.tbl_supportinfo\r\n\r\n\treturn @return\r\nEND;\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_supportinfo]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_supportinfo](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[FirmenName] [nchar](100) NOT NULL,\r\n\t[AdministratorName] [nchar](100) NOT NULL,\r\n\t[AdministratorMail] [nchar](100) NOT NULL,\r\n\t[AdministratorTelefon] [nchar](100) NOT NULL,\r\n\t[ZugewiesenerSoftwareBetreuerName] [nchar](100) NOT NULL,\r\n\t[ZugewiesenerSoftwareBetreuerMail] [nchar](100) NOT NULL,\r\n\t[ZugewiesenerSoftwareBetreuerTelefon] [nchar](100) NOT NULL,\r\n\t[LizenzNummer] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm1_supportInformationen] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  UserDefinedFunction [dbo].[Zaehle_tbl_stamm2_einstellungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE  FUNCTION [dbo].[Zaehle_tbl_stamm2_einstellungen]()\r\nRETURNS integer\r\nAS\r\nBEGIN\r\ndeclare @return integer\r\n   select @return = COUNT(*) FROM dbo.tbl_stamm2_einstellungen\r\nreturn @return\r\nEND;\r\nGO\r\n" +
            "/****** Object:  UserDefinedFunction [dbo].[ZaehleEinteilungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE  FUNCTION [dbo].[ZaehleEinteilungen]\r\n(\r\n    @ID int,\r\n\t@Mitarbeiter int,\r\n\t@Datum smalldatetime,\r\n\t@Startzeit decimal(5, 2),\r\n\t@Stopzeit decimal(5, 2)\r\n)\r\nRETURNS integer\r\nAS\r\nBEGIN\r\n\r\ndeclare @return integer\r\n\r\n" +
            "   select @return = COUNT(*)\r\nfrom tbl_einteilung_mitarbeiter_stunde e\r\nwhere (e.ID<>@ID)\r\nand (e.Datum = @Datum)\r\nand (e.Mitarbeiter = @Mitarbeiter)\r\nand ((e.Startzeit >= @Startzeit and e.Startzeit < @Stopzeit)\r\nOR(e.Stopzeit>@Startzeit and e.Stopzeit<=@Stopzeit)\r\nOR(@Startzeit >= e.Startzeit and @Startzeit < e.Stopzeit)\r\nOR(@Stopzeit>e.Startzeit and @Stopzeit<=e.Stopzeit))\r\nreturn @return\r\nEND;\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_statustyp]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_statustyp](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [nchar](50) NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_statusGruppe] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_abonnement]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_abonnement](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Mailadresse] [varchar](50) NOT NULL,\r\n\t[Krankmeldungen] [bit] NOT NULL,\r\n\t[Einsatzplanausdrucke] [bit] NOT NULL,\r\n\t[Monats_Stundenubertrag] [bit] NOT NULL,\r\n\t[Monats_Einsatzplanzusammenfassung] [bit] NOT NULL,\r\n\t[Monats_StundenblaetterMitExtraInfo] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm2_abonnements] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_filiale]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_filiale](\r\n\t[ID] [int] NOT NULL,\r\n\t[Bezeichnung] [char](20) NOT NULL,\r\n" +
            "\t[OeffnungszeitMontagVormittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitMontagVormittagStop] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitMontagNachmittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitMontagNachmittagStop] [decimal](4, 2) NOT NULL,\r\n" +
            "\t[OeffnungszeitDienstagVormittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitDienstagVormittagStop] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitDienstagNachmittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitDienstagNachmittagStop] [decimal](4, 2) NOT NULL,\r\n" +
            "\t[OeffnungszeitMittwochVormittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitMittwochVormittagStop] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitMittwochNachmittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitMittwochNachmittagStop] [decimal](4, 2) NOT NULL,\r\n" +
            "\t[OeffnungszeitDonnerstagVormittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitDonnerstagVormittagStop] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitDonnerstagNachmittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitDonnerstagNachmittagStop] [decimal](4, 2) NOT NULL,\r\n" +
            "\t[OeffnungszeitFreitagVormittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitFreitagVormittagStop] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitFreitagNachmittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitFreitagNachmittagStop] [decimal](4, 2) NOT NULL,\r\n" +
            "\t[OeffnungszeitSamstagVormittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitSamstagVormittagStop] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitSamstagNachmittagStart] [decimal](4, 2) NOT NULL,\r\n\t[OeffnungszeitSamstagNachmittagStop] [decimal](4, 2) NOT NULL,\r\n" +
            "\t[Minimalbesetzung] [int] NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n\t[EinteilungStartStandard] [decimal](4, 2) NOT NULL,\r\n\t[EinteilungStopStandard] [decimal](4, 2) NOT NULL,\r\n\t[Mail] [nchar](50) NOT NULL,\r\n\t[Farbe] [nchar](15) NOT NULL,\r\n\t[AnzeigeRang] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_filialen] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_feiertag]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_feiertag](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Datum] [smalldatetime] NOT NULL,\r\n\t[Bezeichnung] [varchar](100) NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_freietage] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_beschaeftigungstyp]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_beschaeftigungstyp](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [char](30) NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_beschaeftigungstyp] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_benutzertyp]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_benutzertyp](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [char](50) NOT NULL,\r\n\t[StammdatenEinsehen] [bit] NOT NULL,\r\n\t[StammdatenAendern] [bit] NOT NULL,\r\n\t[EinteilungFremdEinsehen] [bit] NOT NULL,\r\n\t[EinteilungFremdAendern] [bit] NOT NULL,\r\n\t[EinteilungEigenAendern] [bit] NOT NULL,\r\n\t[EinteilungEigenEinsehen] [bit] NOT NULL,\r\n" +
            "\t[AuswertungUnsensibelEinsehen] [bit] NOT NULL,\r\n\t[AuswertungSensibelEinsehen] [bit] NOT NULL,\r\n\t[AuswertungSehrSensibelEinsehen] [bit] NOT NULL,\r\n\t[EinstellungenAendern] [bit] NOT NULL,\r\n\t[EinstellungenEinsehen] [bit] NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n\t[NachbearbeitungTage] [int] NOT NULL,\r\n\t[DarfTagstatusBestaetigen] [bit] NOT NULL,\r\n\t[DarfUmsatzPlanen] [bit] NOT NULL,\r\n\t[DarfMonatuebertragen] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_gruppen] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm1_sprachen]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm1_sprachen](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [nchar](50) NOT NULL,\r\n\t[Beschreibung] [varchar](max) NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm1_sprachen] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm1_sprachBezeichnungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm1_sprachBezeichnungen](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [varchar](50) NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm1_sprachBezeichnungen] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "CREATE UNIQUE NONCLUSTERED INDEX [IX_tbl_stamm1_sprachBezeichnungen] ON [dbo].[tbl_stamm1_sprachBezeichnungen]\r\n(\r\n\t[Bezeichnung] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm1_aufgabe]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm1_aufgabe](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [char](50) NOT NULL,\r\n\t[Kuerzel] [nchar](10) NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n\t[Farbe] [nchar](15) NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_aufgaben] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_urlaubsanspruch]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_urlaubsanspruch](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[AbJahren] [tinyint] NOT NULL,\r\n\t[UrlaubWochen] [tinyint] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm1_urlaubanspruch] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_abteilungstyp]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_abteilungstyp](\r\n\t[ID] [int] NOT NULL,\r\n\t[Bezeichnung] [char](255) NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_abteilungen] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm1_wiegernetyp]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm1_wiegernetyp](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [char](20) NOT NULL,\r\n\t[Wert] [int] NOT NULL,\r\n\t[Farbe] [nchar](15) NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_wiegerne] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_vorlage_umsatzverteilung_woche]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_vorlage_umsatzverteilung_woche](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Wochentag] [varchar](max) NOT NULL,\r\n\t[WochenwertProzent] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm2_planungWochentagverteilung] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_vorlage_umsatzverteilung_monat]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_vorlage_umsatzverteilung_monat](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Monat] [int] NOT NULL,\r\n\t[MonatWertProzent] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm2_planungMonatWert] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_vorlage_plantoolansichtmodus]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_vorlage_plantoolansichtmodus](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [char](50) NOT NULL,\r\n\t[Objekt] [text] NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n\t[Rang] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm1_plantoolAnsichtModi] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_system_Version]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_system_Version](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[DatenbankVersion] [int] NOT NULL,\r\n\t[DatenbankVersionDatum] [smalldatetime] NOT NULL,\r\n\t[WirdGeradeUpgedatet] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_Version] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm2_filialenMitverwaltung]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm2_filialenMitverwaltung](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[FilialeUebergeordnet] [int] NOT NULL,\r\n\t[FilialeUntergeordnet] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm2_filialenMitverwaltung] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ,\r\n" +
            " CONSTRAINT [IX_tbl_stamm2_filialenMitverwaltung] UNIQUE NONCLUSTERED\r\n(\r\n\t[FilialeUebergeordnet] ASC,\r\n\t[FilialeUntergeordnet] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm1_sprachWoerterbuch]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm1_sprachWoerterbuch](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [int] NOT NULL,\r\n\t[Wert] [varchar](max) NOT NULL,\r\n\t[Sprache] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm1_sprachWoerterbuch] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_abteilung]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_abteilung](\r\n\t[ID] [int] NOT NULL,\r\n\t[Filiale] [int] NOT NULL,\r\n\t[AbteilungsTyp] [int] NOT NULL,\r\n\t[Bezeichnung] [varchar](50) NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n\t[AnzeigeRang] [int] NOT NULL,\r\n\t[UmsatzFilialeAnteilFaktor] [decimal](5, 4) NOT NULL,\r\n\t[Minimalbesetzung] [decimal](4, 2) NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_abteilungFilialeZuordnung_1] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_aufgabe_filiale]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_aufgabe_filiale](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Aufgabe] [int] NOT NULL,\r\n\t[Filiale] [int] NOT NULL,\r\n\t[Montags] [bit] NOT NULL,\r\n\t[Dienstags] [bit] NOT NULL,\r\n\t[Mittwochs] [bit] NOT NULL,\r\n\t[Donnerstags] [bit] NOT NULL,\r\n\t[Freitags] [bit] NOT NULL,\r\n\t[Samstags] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_aufgabeninfiliale] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_plan_umsatz_filiale]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_plan_umsatz_filiale](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Datum] [smalldatetime] NOT NULL,\r\n\t[Filiale] [int] NOT NULL,\r\n\t[Planumsatz] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_planwerte] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "CREATE UNIQUE NONCLUSTERED INDEX [IX_tbl_stamm2_planwerte] ON [dbo].[tbl_plan_umsatz_filiale]\r\n(\r\n\t[Datum] ASC,\r\n\t[Filiale] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_status]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_status](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [char](20) NOT NULL,\r\n\t[Farbe] [nchar](15) NOT NULL,\r\n\t[TastenKuerzel] [nchar](1) NOT NULL,\r\n\t[Leistungszeit] [bit] NOT NULL,\r\n\t[Stundenweise] [bit] NOT NULL,\r\n\t[Tageweise] [bit] NOT NULL,\r\n\t[Gruppe] [int] NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n" +
            "\t[GleichzeitigMitStundStatMoeglich] [bit] NOT NULL,\r\n\t[ReduziertUrlaubsanspruch] [bit] NOT NULL,\r\n\t[StundenWerdenAngerechnet] [bit] NOT NULL,\r\n\t[BenoetigtBestaetigung] [bit] NOT NULL,\r\n\t[Hauptstatus] [bit] NOT NULL,\r\n\t[BeiOutlookSyncBeruecksichtigen] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_status] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm2_einstellungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm2_einstellungen](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[DatenbankzugriffErlauben] [bit] NOT NULL,\r\n\t[DatenbankzugriffZuletztGesperrt] [datetime] NOT NULL,\r\n\t[ConnectionStringHiltes] [varchar](300) NULL,\r\n\t[OutlookKalenderOrdner] [varchar](500) NOT NULL,\r\n\t[SuperadministratorID] [int] NOT NULL,\r\n\t[PersonalverwalterID] [int] NOT NULL,\r\n" +
            "\t[Domainname] [varchar](100) NOT NULL,\r\n\t[Computernamen] [varchar](500) NOT NULL,\r\n\t[UmsaetzeAktuellBis] [smalldatetime] NOT NULL,\r\n\t[NetzwerkpfadDatenarchivierung] [varchar](500) NOT NULL,\r\n\t[HiltesImportUmsatzOnProgrammstart] [bit] NOT NULL,\r\n\t[DatabaseBackupPfad] [varchar](500) NOT NULL,\r\n" +
            "\t[WarnungBeiEinteilungNichtHauptstatusZuZuschlagszeit] [bit] NOT NULL,\r\n\t[WarnungBeiStundenleistungUnter] [int] NOT NULL,\r\n\t[AutoLogin] [bit] NOT NULL,\r\n\t[NormaleWochenstundenanzahl] [decimal](4, 2) NOT NULL,\r\n\t[KritischeAnzahlAnUeberstundenwochen] [decimal](4, 2) NOT NULL,\r\n\t[OutlookKallenderBetreffPraefix] [varchar](50) NOT NULL,\r\n" +
            "\t[OutlookLaufendSynchronisieren] [bit] NOT NULL,\r\n\t[MitarbeiterStundenlohnZuVollkostenFaktor] [decimal](4, 2) NOT NULL,\r\n\t[MailHost] [varchar](500) NOT NULL,\r\n\t[PraemienFaktor] [decimal](10, 10) NOT NULL,\r\n\t[Importordner] [varchar](500) NOT NULL,\r\n\t[PausenwarnungAbStunden] [decimal](4, 2) NOT NULL,\r\n\t[BilderOrdnerMitarbeiter] [varchar](500) NOT NULL,\r\n" +
            "\t[AbsenderMail] [varchar](500) NOT NULL,\r\n\t[StandardAnsichtStundenblatt] [int] NOT NULL,\r\n\t[StandardAnsichtPlanung] [int] NOT NULL,\r\n\t[StandardAnsichtWerIstGeradeDa] [int] NOT NULL,\r\n\t[StatusKrankmeldungID] [int] NOT NULL,\r\n\t[StandardSpracheID] [int] NOT NULL,\r\n" +
            "\t[BenchmarkAnwensenheitsFaktor] [decimal](10, 10) NOT NULL,\r\n\t[BenchmarkFremdMaKostenProzMiscstatus] [decimal](4, 2) NOT NULL,\r\n\t[BenchmarkFremdMaKostenProzHauptstatus] [decimal](4, 2) NOT NULL,\r\n\t[Sprache] [varchar](50) NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_einstellungen] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_normalstunden_lohn]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_normalstunden_lohn](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[WochenStundenKontrollzahl] [decimal](4, 2) NOT NULL,\r\n\t[Stundenlohn] [decimal](6, 2) NOT NULL,\r\n\t[PraemieStundenleistungMinExkl] [decimal](6, 2) NOT NULL,\r\n" +
            "\t[NormalzeitMontag] [decimal](4, 2) NOT NULL,\r\n\t[NormalzeitDienstag] [decimal](4, 2) NOT NULL,\r\n\t[NormalzeitMittwoch] [decimal](4, 2) NOT NULL,\r\n\t[NormalzeitDonnerstag] [decimal](4, 2) NOT NULL,\r\n\t[NormalzeitFreitag] [decimal](4, 2) NOT NULL,\r\n\t[NormalzeitSamstag] [decimal](4, 2) NOT NULL,\r\n\t[DatumStart] [smalldatetime] NOT NULL,\r\n\t[DatumStop] [smalldatetime] NOT NULL,\r\n" +
            "PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ,\r\n" +
            "UNIQUE NONCLUSTERED\r\n(\r\n\t[Mitarbeiter] ASC,\r\n\t[DatumStart] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_mitarbeiter](\r\n\t[ID] [int] NOT NULL,\r\n\t[Bezeichnung] [varchar](50) NOT NULL,\r\n\t[Nachname] [varchar](50) NOT NULL,\r\n\t[Vorname] [varchar](50) NOT NULL,\r\n\t[Abteilung] [int] NOT NULL,\r\n" +
            "\t[KommegerneamMontag] [int] NOT NULL,\r\n\t[KommegerneamDienstag] [int] NOT NULL,\r\n\t[KommegerneamMittwoch] [int] NOT NULL,\r\n\t[KommegerneamDonnerstag] [int] NOT NULL,\r\n\t[KommegerneamFreitag] [int] NOT NULL,\r\n\t[KommegerneamSamstag] [int] NOT NULL,\r\n" +
            "\t[Beschaeftigungstyp] [int] NOT NULL,\r\n\t[Eintrittinfirma] [smalldatetime] NOT NULL,\r\n\t[Passwort] [varchar](50) NOT NULL,\r\n\t[BenutzerGruppe] [int] NOT NULL,\r\n\t[Email] [varchar](50) NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n\t[VordienstzeitAnrechenbar] [int] NOT NULL,\r\n" +
            "\t[PlusMinusKorrDatum] [smalldatetime] NOT NULL,\r\n\t[PlusMinusStundenKorrektur] [decimal](10, 2) NOT NULL,\r\n\t[PlusMinusUrlaubKorrektur] [decimal](10, 2) NOT NULL,\r\n\t[UrlaubsanspruchBis] [smalldatetime] NOT NULL,\r\n\t[Standardstatus] [int] NOT NULL,\r\n\t[DomainUsername] [varchar](50) NOT NULL,\r\n" +
            "\t[IstStundenleistung] [int] NOT NULL,\r\n\t[Geburtstag] [smalldatetime] NOT NULL,\r\n\t[Aufgabengebietbeschreibung] [ntext] NOT NULL,\r\n\t[Bearbeitungsvermerk] [ntext] NOT NULL,\r\n\t[Vorgesetzter] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_mitarbeiter] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_einteilung_mitarbeiter_stunde]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Datum] [smalldatetime] NOT NULL,\r\n\t[Abteilung] [int] NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[Startzeit] [decimal](5, 2) NOT NULL,\r\n\t[Stopzeit] [decimal](5, 2) NOT NULL,\r\n\t[Status] [int] NOT NULL,\r\n\t[UeberstundenTyp] [int] NOT NULL,\r\n\t[Bestaetigt] [bit] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_einteilung] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "CREATE UNIQUE NONCLUSTERED INDEX [IX_tbl_einteilungMitarbeiterStunde] ON [dbo].[tbl_einteilung_mitarbeiter_stunde]\r\n(\r\n\t[Datum] ASC,\r\n\t[Mitarbeiter] ASC,\r\n\t[Startzeit] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_ueberstundentyp]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_ueberstundentyp](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Bezeichnung] [char](30) NOT NULL,\r\n\t[DatumStart] [smalldatetime] NOT NULL,\r\n\t[DatumStop] [smalldatetime] NOT NULL,\r\n\t[JaehrlichWiederkehrend] [bit] NOT NULL,\r\n\t[Wochentag] [char](10) NOT NULL,\r\n\t[StartZeit] [decimal](4, 2) NOT NULL,\r\n\t[StopZeit] [decimal](4, 2) NOT NULL,\r\n" +
            "\t[Faktor] [decimal](3, 2) NOT NULL,\r\n\t[Aktiv] [bit] NOT NULL,\r\n\t[Status] [int] NULL,\r\n\t[Prioritaet] [int] NOT NULL,\r\n\t[Leistungszeit] [bit] NOT NULL,\r\n\t[NichtLeistungszeit] [bit] NOT NULL,\r\n\t[GueltigAb] [smalldatetime] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_ueberstundentagestyp] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stechuhr]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stechuhr](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[Datum] [smalldatetime] NOT NULL,\r\n\t[Startzeit] [decimal](4, 2) NOT NULL,\r\n\t[Stopzeit] [decimal](4, 2) NOT NULL,\r\n\t[Status] [int] NOT NULL,\r\n\t[Abteilung] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_StechuhrLog] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_stamm_mitarbeiter_abteilung]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_stamm_mitarbeiter_abteilung](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Abteilung] [int] NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[AnteilProzent] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_stamm2_mitarbeiterZusaetzlicheAbteilungen] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "CREATE UNIQUE NONCLUSTERED INDEX [IX_tbl_stamm2_mitarbeiterZusaetzlicheAbteilungen] ON [dbo].[tbl_stamm_mitarbeiter_abteilung]\r\n(\r\n\t[Abteilung] ASC,\r\n\t[Mitarbeiter] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_vorlage_einteilung]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_vorlage_einteilung](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Mitarbeiter] [int] NULL,\r\n\t[Wochentag] [char](10) NOT NULL,\r\n\t[Von] [decimal](4, 2) NOT NULL,\r\n\t[Bis] [decimal](4, 2) NOT NULL,\r\n\t[Status] [int] NOT NULL,\r\n\t[Funktionstaste] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_einteilungVorlagen] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_sitzung]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_sitzung](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Mitarbeiter] [int] NULL,\r\n\t[Computername] [varchar](50) NOT NULL,\r\n\t[ComputerIp] [varchar](50) NOT NULL,\r\n\t[LetztesLebenszeichen] [datetime] NOT NULL,\r\n\t[Seit] [datetime] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_sitzungen_1] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "CREATE NONCLUSTERED INDEX [IX_tbl_sitzungen] ON [dbo].[tbl_sitzung]\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_nachrichten]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_nachrichten](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Filiale] [int] NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[Gelesen] [bit] NOT NULL,\r\n\t[Bestaetigt] [bit] NOT NULL,\r\n\t[Text] [text] NOT NULL,\r\n\t[Bezeichnung] [nchar](100) NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_monatAbschlussSync] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_einteilung_mitarbeiter_umsatz]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_einteilung_mitarbeiter_umsatz](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Datum] [smalldatetime] NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[Umsatz] [decimal](8, 2) NOT NULL,\r\n\t[Teile] [int] NOT NULL,\r\n\t[Bons] [int] NOT NULL,\r\n\t[NeuKunden] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_UmsatzMitarbeiter] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "CREATE UNIQUE NONCLUSTERED INDEX [ByDatumMitarbeiter] ON [dbo].[tbl_einteilung_mitarbeiter_umsatz]\r\n(\r\n\t[Datum] ASC,\r\n\t[Mitarbeiter] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_einteilung_mitarbeiter_datum]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_einteilung_mitarbeiter_datum](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Datum] [smalldatetime] NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[Status] [int] NOT NULL,\r\n\t[StundenAngerechnet] [decimal](8, 2) NOT NULL,\r\n\t[Bestaetigt] [bit] NOT NULL,\r\n\t[OutlookTerminID] [varchar](200) NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_einteilungAbwesenheit] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "CREATE UNIQUE NONCLUSTERED INDEX [IX_tbl_einteilungAbwesenheit] ON [dbo].[tbl_einteilung_mitarbeiter_datum]\r\n(\r\n\t[Mitarbeiter] ASC,\r\n\t[Datum] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_einteilung_mitarbeiter_beschreibung]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_einteilung_mitarbeiter_beschreibung](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Datum] [smalldatetime] NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[Bezeichnung] [varchar](50) NOT NULL,\r\n\t[Beschreibung] [varchar](max) NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_einteilungBeschreibung] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "CREATE UNIQUE NONCLUSTERED INDEX [ByDatumMitarbeiter] ON [dbo].[tbl_einteilung_mitarbeiter_beschreibung]\r\n(\r\n\t[Datum] ASC,\r\n\t[Mitarbeiter] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_einteilung_mitarbeiter_aufgabe]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_einteilung_mitarbeiter_aufgabe](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[Datum] [smalldatetime] NOT NULL,\r\n\t[Aufgabe] [int] NOT NULL,\r\n\t[Filiale] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_mitarbeiteraufgaben] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\n" +
            "/****** Object:  Table [dbo].[tbl_einteilung_filiale_datum]    Script Date: 06/01/2009 23:37:29 ******/\r\nSET ANSI_NULLS ON\r\nGO\r\nSET QUOTED_IDENTIFIER ON\r\nGO\r\nSET ANSI_PADDING ON\r\nGO\r\n" +
            "CREATE TABLE [dbo].[tbl_einteilung_filiale_datum](\r\n\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t[Datum] [smalldatetime] NOT NULL,\r\n\t[Filiale] [int] NOT NULL,\r\n\t[Mitarbeiter] [int] NOT NULL,\r\n\t[UmsatzErwartet] [decimal](8, 2) NOT NULL,\r\n\t[UmsatzErreicht] [decimal](8, 2) NOT NULL,\r\n\t[Kommentar] [varchar](100) NOT NULL,\r\n\t[WetterTemperatur] [int] NOT NULL,\r\n" +
            " CONSTRAINT [PK_tbl_tageinfiliale] PRIMARY KEY CLUSTERED\r\n(\r\n\t[ID] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\n)\r\nGO\r\nSET ANSI_PADDING OFF\r\nGO\r\n" +
            "CREATE UNIQUE NONCLUSTERED INDEX [IX_tbl_einteilungFilialeTag] ON [dbo].[tbl_einteilung_filiale_datum]\r\n(\r\n\t[Datum] ASC,\r\n\t[Filiale] ASC\r\n)WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_supportInformationen_LizenzNummer]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_supportinfo] ADD  CONSTRAINT [DF_tbl_stamm1_supportInformationen_LizenzNummer]  DEFAULT ((0)) FOR [LizenzNummer]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_filialen_EinteilungStartStandard]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_filiale] ADD  CONSTRAINT [DF_tbl_stamm1_filialen_EinteilungStartStandard]  DEFAULT ((7)) FOR [EinteilungStartStandard]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_filialen_EinteilungStopStandard]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_filiale] ADD  CONSTRAINT [DF_tbl_stamm1_filialen_EinteilungStopStandard]  DEFAULT ((19)) FOR [EinteilungStopStandard]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_filialen_Mail]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_filiale] ADD  CONSTRAINT [DF_tbl_stamm1_filialen_Mail]  DEFAULT ('') FOR [Mail]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_filialen_Farbe]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_filiale] ADD  CONSTRAINT [DF_tbl_stamm1_filialen_Farbe]  DEFAULT (N'white') FOR [Farbe]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_filialen_AnzeigeRang]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_filiale] ADD  CONSTRAINT [DF_tbl_stamm1_filialen_AnzeigeRang]  DEFAULT ((0)) FOR [AnzeigeRang]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_benutzergruppen_EinteilungEigenAendern]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_benutzertyp] ADD  CONSTRAINT [DF_tbl_stamm1_benutzergruppen_EinteilungEigenAendern]  DEFAULT ((0)) FOR [EinteilungEigenAendern]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_benutzergruppen_EinteilungEigenEinsehen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_benutzertyp] ADD  CONSTRAINT [DF_tbl_stamm1_benutzergruppen_EinteilungEigenEinsehen]  DEFAULT ((1)) FOR [EinteilungEigenEinsehen]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_benutzergruppen_NachbearbeitungTage]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_benutzertyp] ADD  CONSTRAINT [DF_tbl_stamm1_benutzergruppen_NachbearbeitungTage]  DEFAULT ((0)) FOR [NachbearbeitungTage]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_benutzergruppen_DarfTagstatusBestaetigen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_benutzertyp] ADD  CONSTRAINT [DF_tbl_stamm1_benutzergruppen_DarfTagstatusBestaetigen]  DEFAULT ((0)) FOR [DarfTagstatusBestaetigen]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_benutzergruppen_DarfUmsatzPlanen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_benutzertyp] ADD  CONSTRAINT [DF_tbl_stamm1_benutzergruppen_DarfUmsatzPlanen]  DEFAULT ((0)) FOR [DarfUmsatzPlanen]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_benutzergruppen_DarfMonatuebertragen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_benutzertyp] ADD  CONSTRAINT [DF_tbl_stamm1_benutzergruppen_DarfMonatuebertragen]  DEFAULT ((0)) FOR [DarfMonatuebertragen]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_aufgaben_Farbe]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm1_aufgabe] ADD  CONSTRAINT [DF_tbl_stamm1_aufgaben_Farbe]  DEFAULT (N'red') FOR [Farbe]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_wiegerne_wert]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm1_wiegernetyp] ADD  CONSTRAINT [DF_tbl_wiegerne_wert]  DEFAULT ((0)) FOR [Wert]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_Version_DatenbankVersion]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_system_Version] ADD  CONSTRAINT [DF_tbl_Version_DatenbankVersion]  DEFAULT ((0)) FOR [DatenbankVersion]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_system_Version_WirdGeradeUpgedatet]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_system_Version] ADD  CONSTRAINT [DF_tbl_system_Version_WirdGeradeUpgedatet]  DEFAULT ((0)) FOR [WirdGeradeUpgedatet]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_abteilungen_AnzeigeRang]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_abteilung] ADD  CONSTRAINT [DF_tbl_stamm1_abteilungen_AnzeigeRang]  DEFAULT ((1)) FOR [AnzeigeRang]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_abteilungen_UmsatzFilialeAnteilFaktor]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_abteilung] ADD  CONSTRAINT [DF_tbl_stamm1_abteilungen_UmsatzFilialeAnteilFaktor]  DEFAULT ('0') FOR [UmsatzFilialeAnteilFaktor]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_abteilungen_Minimalbesetzung]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_abteilung] ADD  CONSTRAINT [DF_tbl_stamm1_abteilungen_Minimalbesetzung]  DEFAULT ((0)) FOR [Minimalbesetzung]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_aufgabeninfilialevorlage_Montag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale] ADD  CONSTRAINT [DF_tbl_stamm2_aufgabeninfilialevorlage_Montag]  DEFAULT ((1)) FOR [Montags]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_aufgabeninfilialevorlage_Dienstag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale] ADD  CONSTRAINT [DF_tbl_stamm2_aufgabeninfilialevorlage_Dienstag]  DEFAULT ((1)) FOR [Dienstags]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_aufgabeninfilialevorlage_Mittwoch]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale] ADD  CONSTRAINT [DF_tbl_stamm2_aufgabeninfilialevorlage_Mittwoch]  DEFAULT ((1)) FOR [Mittwochs]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_aufgabeninfilialevorlage_Donnerstag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale] ADD  CONSTRAINT [DF_tbl_stamm2_aufgabeninfilialevorlage_Donnerstag]  DEFAULT ((1)) FOR [Donnerstags]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_aufgabeninfilialevorlage_Freitag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale] ADD  CONSTRAINT [DF_tbl_stamm2_aufgabeninfilialevorlage_Freitag]  DEFAULT ((1)) FOR [Freitags]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_aufgabeninfilialevorlage_Samstag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale] ADD  CONSTRAINT [DF_tbl_stamm2_aufgabeninfilialevorlage_Samstag]  DEFAULT ((1)) FOR [Samstags]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_status_TastenKuerzel]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_status] ADD  CONSTRAINT [DF_tbl_stamm1_status_TastenKuerzel]  DEFAULT (N'a') FOR [TastenKuerzel]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_status_GleichzeitigMitStundStatMoeglich]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_status] ADD  CONSTRAINT [DF_tbl_stamm1_status_GleichzeitigMitStundStatMoeglich]  DEFAULT ((0)) FOR [GleichzeitigMitStundStatMoeglich]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_status_ReduziertUrlaubsanspruch]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_status] ADD  CONSTRAINT [DF_tbl_stamm1_status_ReduziertUrlaubsanspruch]  DEFAULT ((0)) FOR [ReduziertUrlaubsanspruch]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_status_StundenWerdenAngerechnet]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_status] ADD  CONSTRAINT [DF_tbl_stamm1_status_StundenWerdenAngerechnet]  DEFAULT ((1)) FOR [StundenWerdenAngerechnet]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_status_BenoetigtBestaetigung]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_status] ADD  CONSTRAINT [DF_tbl_stamm1_status_BenoetigtBestaetigung]  DEFAULT ((0)) FOR [BenoetigtBestaetigung]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_status_Hauptstatus]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_status] ADD  CONSTRAINT [DF_tbl_stamm1_status_Hauptstatus]  DEFAULT ((0)) FOR [Hauptstatus]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_status_BeiOutlookSyncBeruecksichtigen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_status] ADD  CONSTRAINT [DF_tbl_stamm1_status_BeiOutlookSyncBeruecksichtigen]  DEFAULT ((1)) FOR [BeiOutlookSyncBeruecksichtigen]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einstellungen_DatenbankzugriffErlauben]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_einstellungen_DatenbankzugriffErlauben]  DEFAULT ((0)) FOR [DatenbankzugriffErlauben]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einstellungen_DatenbankzugriffZuletztGesperrt]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_einstellungen_DatenbankzugriffZuletztGesperrt]  DEFAULT (getdate()) FOR [DatenbankzugriffZuletztGesperrt]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einstellungen_ConnectionStringHiltes]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_einstellungen_ConnectionStringHiltes]  DEFAULT ('') FOR [ConnectionStringHiltes]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einstellungen_OutlookKalenderOrdner]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_einstellungen_OutlookKalenderOrdner]  DEFAULT ('') FOR [OutlookKalenderOrdner]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einstellungen_Superadministrator]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_einstellungen_Superadministrator]  DEFAULT ((27)) FOR [SuperadministratorID]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einstellungen_Personalverwalter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_einstellungen_Personalverwalter]  DEFAULT ((27)) FOR [PersonalverwalterID]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einstellungen_Domainname]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_einstellungen_Domainname]  DEFAULT ('IhrDomainName') FOR [Domainname]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einstellungen_Computernamen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_einstellungen_Computernamen]  DEFAULT ('client01') FOR [Computernamen]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einstellungen_UmsaetzeAktuellBis]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_einstellungen_UmsaetzeAktuellBis]  DEFAULT (((2008)-(1))-(1)) FOR [UmsaetzeAktuellBis]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_NetzwerkpfadDatenarchivierung]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_NetzwerkpfadDatenarchivierung]  DEFAULT (' ') FOR [NetzwerkpfadDatenarchivierung]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_HiltesImportUmsatzOnProgrammstart]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_HiltesImportUmsatzOnProgrammstart]  DEFAULT ((0)) FOR [HiltesImportUmsatzOnProgrammstart]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_DatabaseBackupPfad]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_DatabaseBackupPfad]  DEFAULT ('d:\\db-backup\\pep.bak') FOR [DatabaseBackupPfad]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_WarnungBeiEinteilungNichtHauptstatusZuZuschlagszeit]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_WarnungBeiEinteilungNichtHauptstatusZuZuschlagszeit]  DEFAULT ((1)) FOR [WarnungBeiEinteilungNichtHauptstatusZuZuschlagszeit]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_WarnungBeiStundenleistungUnter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_WarnungBeiStundenleistungUnter]  DEFAULT ((10)) FOR [WarnungBeiStundenleistungUnter]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_AutoLogin]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_AutoLogin]  DEFAULT ((0)) FOR [AutoLogin]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_NormaleWochenstundenanzahl]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_NormaleWochenstundenanzahl]  DEFAULT ((38.5)) FOR [NormaleWochenstundenanzahl]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_KritischeAnzahlAnUeberstundenwochen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_KritischeAnzahlAnUeberstundenwochen]  DEFAULT ((3)) FOR [KritischeAnzahlAnUeberstundenwochen]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_OutlookKallenderBetreffPraefix]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_OutlookKallenderBetreffPraefix]  DEFAULT ('Pep') FOR [OutlookKallenderBetreffPraefix]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_OutlookLaufendSynchronisieren]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_OutlookLaufendSynchronisieren]  DEFAULT ((1)) FOR [OutlookLaufendSynchronisieren]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_MitarbeiterStundenlohnZuVollkostenFaktor]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_MitarbeiterStundenlohnZuVollkostenFaktor]  DEFAULT ((1)) FOR [MitarbeiterStundenlohnZuVollkostenFaktor]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_MailHost]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_MailHost]  DEFAULT ('server') FOR [MailHost]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_PraemienFaktor]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_PraemienFaktor]  DEFAULT ('0') FOR [PraemienFaktor]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_Importordner]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_Importordner]  DEFAULT ('c:\\PepImport\\') FOR [Importordner]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_PausenwarnungAbStunden]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_PausenwarnungAbStunden]  DEFAULT ((6)) FOR [PausenwarnungAbStunden]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_BilderOrdnerMitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_BilderOrdnerMitarbeiter]  DEFAULT ('c:\\Mitarbeiterbilder') FOR [BilderOrdnerMitarbeiter]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_AbsenderMail]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_AbsenderMail]  DEFAULT ('test@test.test') FOR [AbsenderMail]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_StandardAnsichtStundenblatt]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_StandardAnsichtStundenblatt]  DEFAULT ((4)) FOR [StandardAnsichtStundenblatt]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_StandardAnsichtPlanung]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_StandardAnsichtPlanung]  DEFAULT ((3)) FOR [StandardAnsichtPlanung]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_StandardAnsichtWerIstGeradeDa]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_StandardAnsichtWerIstGeradeDa]  DEFAULT ((1)) FOR [StandardAnsichtWerIstGeradeDa]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_StatusKrankmeldungID]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_StatusKrankmeldungID]  DEFAULT (@@identity) FOR [StatusKrankmeldungID]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_StandardSpracheID]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_StandardSpracheID]  DEFAULT ((1)) FOR [StandardSpracheID]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_BenchmarkAnwensenheitsFaktor]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_BenchmarkAnwensenheitsFaktor]  DEFAULT ((0.8)) FOR [BenchmarkAnwensenheitsFaktor]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_BenchmarkFremdMaKostenMiscstatus]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_BenchmarkFremdMaKostenMiscstatus]  DEFAULT ((5)) FOR [BenchmarkFremdMaKostenProzMiscstatus]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_BenchmarkFremdMaKostenHauptstatus]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_BenchmarkFremdMaKostenHauptstatus]  DEFAULT ((12.5)) FOR [BenchmarkFremdMaKostenProzHauptstatus]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einstellungen_Sprache]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] ADD  CONSTRAINT [DF_tbl_stamm2_einstellungen_Sprache]  DEFAULT ('') FOR [Sprache]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Woche__67F44373]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT ('0') FOR [WochenStundenKontrollzahl]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Stund__68E867AC]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT ('0') FOR [Stundenlohn]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Praem__6AD0B01E]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT ('0') FOR [PraemieStundenleistungMinExkl]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Norma__6CB8F890]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT ('0') FOR [NormalzeitMontag]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Norma__6EA14102]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT ('0') FOR [NormalzeitDienstag]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Norma__70898974]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT ('0') FOR [NormalzeitMittwoch]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Norma__7271D1E6]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT ('0') FOR [NormalzeitDonnerstag]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Norma__745A1A58]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT ('0') FOR [NormalzeitFreitag]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Norma__764262CA]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT ('0') FOR [NormalzeitSamstag]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Datum__782AAB3C]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT (getdate()) FOR [DatumStart]\r\nGO\r\n" +
            "/****** Object:  Default [DF__Tmp_tbl_s__Datum__791ECF75]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] ADD  DEFAULT (getdate()) FOR [DatumStop]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_mitarbeiter_kommegerneammontag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_mitarbeiter_kommegerneammontag]  DEFAULT ((2)) FOR [KommegerneamMontag]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_mitarbeiter_kommegerneamdienstag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_mitarbeiter_kommegerneamdienstag]  DEFAULT ((2)) FOR [KommegerneamDienstag]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_mitarbeiter_kommegerneammittwoch]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_mitarbeiter_kommegerneammittwoch]  DEFAULT ((2)) FOR [KommegerneamMittwoch]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_mitarbeiter_kommegerneamdonnerstag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_mitarbeiter_kommegerneamdonnerstag]  DEFAULT ((2)) FOR [KommegerneamDonnerstag]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_mitarbeiter_kommegerneamfreitag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_mitarbeiter_kommegerneamfreitag]  DEFAULT ((2)) FOR [KommegerneamFreitag]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_mitarbeiter_kommegerneamsamstag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_mitarbeiter_kommegerneamsamstag]  DEFAULT ((2)) FOR [KommegerneamSamstag]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_mitarbeiter_Standardstatus]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_stamm1_mitarbeiter_Standardstatus]  DEFAULT ((41)) FOR [Standardstatus]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_mitarbeiter_DomainUsername]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_stamm1_mitarbeiter_DomainUsername]  DEFAULT ('') FOR [DomainUsername]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_mitarbeiter_IstStundenleistung]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_stamm1_mitarbeiter_IstStundenleistung]  DEFAULT ((0)) FOR [IstStundenleistung]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_mitarbeiter_Geburtstag]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_stamm1_mitarbeiter_Geburtstag]  DEFAULT ('1.1.1900') FOR [Geburtstag]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_mitarbeiter_Aufgabengebietbeschreibung]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_stamm1_mitarbeiter_Aufgabengebietbeschreibung]  DEFAULT ('') FOR [Aufgabengebietbeschreibung]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_mitarbeiter_Bearbeitungsvermerk]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] ADD  CONSTRAINT [DF_tbl_stamm1_mitarbeiter_Bearbeitungsvermerk]  DEFAULT ('') FOR [Bearbeitungsvermerk]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einteilung_Bestaetigt]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde] ADD  CONSTRAINT [DF_tbl_einteilung_Bestaetigt]  DEFAULT ((1)) FOR [Bestaetigt]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_ueberstundentyp_Prioritaet]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_ueberstundentyp] ADD  CONSTRAINT [DF_tbl_stamm1_ueberstundentyp_Prioritaet]  DEFAULT ((0)) FOR [Prioritaet]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_ueberstundentyp_Leistungszeit]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_ueberstundentyp] ADD  CONSTRAINT [DF_tbl_stamm1_ueberstundentyp_Leistungszeit]  DEFAULT ((1)) FOR [Leistungszeit]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_ueberstundentyp_NichtLeistungszeit]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_ueberstundentyp] ADD  CONSTRAINT [DF_tbl_stamm1_ueberstundentyp_NichtLeistungszeit]  DEFAULT ((0)) FOR [NichtLeistungszeit]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm1_ueberstundentyp_GueltigAb]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_ueberstundentyp] ADD  CONSTRAINT [DF_tbl_stamm1_ueberstundentyp_GueltigAb]  DEFAULT (((2008)-(1))-(1)) FOR [GueltigAb]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_stamm2_einteilungVorlagen_Funktionstaste]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_vorlage_einteilung] ADD  CONSTRAINT [DF_tbl_stamm2_einteilungVorlagen_Funktionstaste]  DEFAULT ((0)) FOR [Funktionstaste]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_nachrichten_Bezeichnung]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_nachrichten] ADD  CONSTRAINT [DF_tbl_nachrichten_Bezeichnung]  DEFAULT ('') FOR [Bezeichnung]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_UmsatzMitarbeiter_NeuKunden]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_umsatz] ADD  CONSTRAINT [DF_tbl_UmsatzMitarbeiter_NeuKunden]  DEFAULT ('0') FOR [NeuKunden]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einteilungAbwesenheit_Bestaetigt]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_datum] ADD  CONSTRAINT [DF_tbl_einteilungAbwesenheit_Bestaetigt]  DEFAULT ((0)) FOR [Bestaetigt]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einteilungAbwesenheit_OutlookTerminID]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_datum] ADD  CONSTRAINT [DF_tbl_einteilungAbwesenheit_OutlookTerminID]  DEFAULT ('') FOR [OutlookTerminID]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_tageinfiliale_kommentar]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_filiale_datum] ADD  CONSTRAINT [DF_tbl_tageinfiliale_kommentar]  DEFAULT (' ') FOR [Kommentar]\r\nGO\r\n" +
            "/****** Object:  Default [DF_tbl_einteilungTagFiliale_WetterTemperatur]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_filiale_datum] ADD  CONSTRAINT [DF_tbl_einteilungTagFiliale_WetterTemperatur]  DEFAULT ((-100)) FOR [WetterTemperatur]\r\nGO\r\n" +
            "/****** Object:  Check [CK_GenauEinEintrag_supportinfo]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_supportinfo]  WITH CHECK ADD  CONSTRAINT [CK_GenauEinEintrag_supportinfo] CHECK  (([dbo].[Zaehle_tbl_stamm1_supportInformationen]()=(1)))\r\nGO\r\nALTER TABLE [dbo].[tbl_supportinfo] CHECK CONSTRAINT [CK_GenauEinEintrag_supportinfo]\r\nGO\r\n" +
            "/****** Object:  Check [CK_StartStop]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_filiale]  WITH CHECK ADD  CONSTRAINT [CK_StartStop] CHECK  ((" +
            "[OeffnungszeitMontagVormittagStart]>=(0) AND [OeffnungszeitMontagVormittagStart]<(24) AND [OeffnungszeitMontagVormittagStop]>=(0) AND [OeffnungszeitMontagVormittagStop]<=(24) AND [OeffnungszeitMontagNachmittagStart]>=(0) AND [OeffnungszeitMontagNachmittagStart]<(24) AND [OeffnungszeitMontagNachmittagStop]>=(0) AND [OeffnungszeitMontagNachmittagStop]<=(24) AND [OeffnungszeitMontagVormittagStart]<=[OeffnungszeitMontagVormittagStop] AND [OeffnungszeitMontagVormittagStop]<=[OeffnungszeitMontagNachmittagStart] AND [OeffnungszeitMontagNachmittagStart]<=[OeffnungszeitMontagNachmittagStop] AND " +
            "[OeffnungszeitDienstagVormittagStart]>=(0) AND [OeffnungszeitDienstagVormittagStart]<(24) AND [OeffnungszeitDienstagVormittagStop]>=(0) AND [OeffnungszeitDienstagVormittagStop]<=(24) AND [OeffnungszeitDienstagNachmittagStart]>=(0) AND [OeffnungszeitDienstagNachmittagStart]<(24) AND [OeffnungszeitDienstagNachmittagStop]>=(0) AND [OeffnungszeitDienstagNachmittagStop]<=(24) AND [OeffnungszeitDienstagVormittagStart]<=[OeffnungszeitDienstagVormittagStop] AND [OeffnungszeitDienstagVormittagStop]<=[OeffnungszeitDienstagNachmittagStart] AND [OeffnungszeitDienstagNachmittagStart]<=[OeffnungszeitDienstagNachmittagStop] AND " +
            "[OeffnungszeitMittwochVormittagStart]>=(0) AND [OeffnungszeitMittwochVormittagStart]<(24) AND [OeffnungszeitMittwochVormittagStop]>=(0) AND [OeffnungszeitMittwochVormittagStop]<=(24) AND [OeffnungszeitMittwochNachmittagStart]>=(0) AND [OeffnungszeitMittwochNachmittagStart]<(24) AND [OeffnungszeitMittwochNachmittagStop]>=(0) AND [OeffnungszeitMittwochNachmittagStop]<=(24) AND [OeffnungszeitMittwochVormittagStart]<=[OeffnungszeitMittwochVormittagStop] AND [OeffnungszeitMittwochVormittagStop]<=[OeffnungszeitMittwochNachmittagStart] AND [OeffnungszeitMittwochNachmittagStart]<=[OeffnungszeitMittwochNachmittagStop] AND " +
            "[OeffnungszeitDonnerstagVormittagStart]>=(0) AND [OeffnungszeitDonnerstagVormittagStart]<(24) AND [OeffnungszeitDonnerstagVormittagStop]>=(0) AND [OeffnungszeitDonnerstagVormittagStop]<=(24) AND [OeffnungszeitDonnerstagNachmittagStart]>=(0) AND [OeffnungszeitDonnerstagNachmittagStart]<(24) AND [OeffnungszeitDonnerstagNachmittagStop]>=(0) AND [OeffnungszeitDonnerstagNachmittagStop]<=(24) AND [OeffnungszeitDonnerstagVormittagStart]<=[OeffnungszeitDonnerstagVormittagStop] AND [OeffnungszeitDonnerstagVormittagStop]<=[OeffnungszeitDonnerstagNachmittagStart] AND [OeffnungszeitDonnerstagNachmittagStart]<=[OeffnungszeitDonnerstagNachmittagStop] AND " +
            "[OeffnungszeitFreitagVormittagStart]>=(0) AND [OeffnungszeitFreitagVormittagStart]<(24) AND [OeffnungszeitFreitagVormittagStop]>=(0) AND [OeffnungszeitFreitagVormittagStop]<=(24) AND [OeffnungszeitFreitagNachmittagStart]>=(0) AND [OeffnungszeitFreitagNachmittagStart]<(24) AND [OeffnungszeitFreitagNachmittagStop]>=(0) AND [OeffnungszeitFreitagNachmittagStop]<=(24) AND [OeffnungszeitFreitagVormittagStart]<=[OeffnungszeitFreitagVormittagStop] AND [OeffnungszeitFreitagVormittagStop]<=[OeffnungszeitFreitagNachmittagStart] AND [OeffnungszeitFreitagNachmittagStart]<=[OeffnungszeitFreitagNachmittagStop] AND " +
            "[OeffnungszeitSamstagVormittagStart]>=(0) AND [OeffnungszeitSamstagVormittagStart]<(24) AND [OeffnungszeitSamstagVormittagStop]>=(0) AND [OeffnungszeitSamstagVormittagStop]<=(24) AND [OeffnungszeitSamstagNachmittagStart]>=(0) AND [OeffnungszeitSamstagNachmittagStart]<(24) AND [OeffnungszeitSamstagNachmittagStop]>=(0) AND [OeffnungszeitSamstagNachmittagStop]<=(24) AND [OeffnungszeitSamstagVormittagStart]<=[OeffnungszeitSamstagVormittagStop] AND [OeffnungszeitSamstagVormittagStop]<=[OeffnungszeitSamstagNachmittagStart] AND [OeffnungszeitSamstagNachmittagStart]<=[OeffnungszeitSamstagNachmittagStop]" +
            "))\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_filiale] CHECK CONSTRAINT [CK_StartStop]\r\nGO\r\n" +
            "/****** Object:  Check [CK_GenauEinEintrag_stamm2_einstellungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen]  WITH CHECK ADD  CONSTRAINT [CK_GenauEinEintrag_stamm2_einstellungen] CHECK  (([dbo].[Zaehle_tbl_stamm2_einstellungen]()=(1)))\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] CHECK CONSTRAINT [CK_GenauEinEintrag_stamm2_einstellungen]\r\nGO\r\n" +
            "/****** Object:  Check [CK_tbl_stamm2_einstellungen_1]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen]  WITH CHECK ADD  CONSTRAINT [CK_tbl_stamm2_einstellungen_1] CHECK  (([Sprache]='' OR [Sprache]='PO'))\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] CHECK CONSTRAINT [CK_tbl_stamm2_einstellungen_1]\r\nGO\r\n" +
            "/****** Object:  Check [CK__Tmp_tbl_s__Norma__6DAD1CC9]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD CHECK  (([NormalzeitMontag]>=(0) AND [NormalzeitMontag]<=(24)))\r\nGO\r\n" +
            "/****** Object:  Check [CK__Tmp_tbl_s__Norma__6F95653B]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD CHECK  (([NormalzeitDienstag]>=(0) AND [NormalzeitDienstag]<=(24)))\r\nGO\r\n" +
            "/****** Object:  Check [CK__Tmp_tbl_s__Norma__717DADAD]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD CHECK  (([NormalzeitMittwoch]>=(0) AND [NormalzeitMittwoch]<=(24)))\r\nGO\r\n" +
            "/****** Object:  Check [CK__Tmp_tbl_s__Norma__7365F61F]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD CHECK  (([NormalzeitDonnerstag]>=(0) AND [NormalzeitDonnerstag]<=(24)))\r\nGO\r\n" +
            "/****** Object:  Check [CK__Tmp_tbl_s__Norma__754E3E91]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD CHECK  (([NormalzeitFreitag]>=(0) AND [NormalzeitFreitag]<=(24)))\r\nGO\r\n" +
            "/****** Object:  Check [CK__Tmp_tbl_s__Norma__77368703]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD CHECK  (([NormalzeitSamstag]>=(0) AND [NormalzeitSamstag]<=(24)))\r\nGO\r\n" +
            "/****** Object:  Check [CK__Tmp_tbl_s__Praem__6BC4D457]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD CHECK  (([PraemieStundenleistungMinExkl]>=(0)))\r\nGO\r\n" +
            "/****** Object:  Check [CK__Tmp_tbl_s__Stund__69DC8BE5]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD CHECK  (([Stundenlohn]>=(0)))\r\nGO\r\n" +
            "/****** Object:  Check [CK_nslKontrollWochenstunden]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD  CONSTRAINT [CK_nslKontrollWochenstunden] CHECK  (([WochenStundenKontrollzahl]=((((([NormalzeitMontag]+[NormalzeitDienstag])+[NormalzeitMittwoch])+[NormalzeitDonnerstag])+[NormalzeitFreitag])+[NormalzeitSamstag])))\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] CHECK CONSTRAINT [CK_nslKontrollWochenstunden]\r\nGO\r\n" +
            "/****** Object:  Check [CK_nslUeberschneidung]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD  CONSTRAINT [CK_nslUeberschneidung] CHECK  (([DatumStart]<=[DatumStop] AND [dbo].[ZaehleNormalstundenlohn]([ID],[Mitarbeiter],[DatumStart],[DatumStop])=(0)))\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn] CHECK CONSTRAINT [CK_nslUeberschneidung]\r\nGO\r\n" +
            "/****** Object:  Check [CK_StartStop_einteilung_mitarbeiter_stunde]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde]  WITH CHECK ADD  CONSTRAINT [CK_StartStop_einteilung_mitarbeiter_stunde] CHECK  (([Startzeit]>=(0) AND [Startzeit]<(24) AND [Stopzeit]>(0) AND [Stopzeit]<=(24)))\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde] CHECK CONSTRAINT [CK_StartStop_einteilung_mitarbeiter_stunde]\r\nGO\r\n" +
            "/****** Object:  Check [CK_Ueberschneidungen_einteilung_mitarbeiter_stunde]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde]  WITH CHECK ADD  CONSTRAINT [CK_Ueberschneidungen_einteilung_mitarbeiter_stunde] CHECK  (([dbo].[ZaehleEinteilungen]([ID],[Mitarbeiter],[Datum],[Startzeit],[Stopzeit])<(1)))\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde] CHECK CONSTRAINT [CK_Ueberschneidungen_einteilung_mitarbeiter_stunde]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_filialenMitverwaltung_tbl_stamm1_filialen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_filialenMitverwaltung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_filialenMitverwaltung_tbl_stamm1_filialen] FOREIGN KEY([FilialeUebergeordnet])\r\nREFERENCES [dbo].[tbl_stamm_filiale] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_filialenMitverwaltung] CHECK CONSTRAINT [FK_tbl_stamm2_filialenMitverwaltung_tbl_stamm1_filialen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_filialenMitverwaltung_tbl_stamm1_filialen1]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_filialenMitverwaltung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_filialenMitverwaltung_tbl_stamm1_filialen1] FOREIGN KEY([FilialeUntergeordnet])\r\nREFERENCES [dbo].[tbl_stamm_filiale] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_filialenMitverwaltung] CHECK CONSTRAINT [FK_tbl_stamm2_filialenMitverwaltung_tbl_stamm1_filialen1]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_sprachWoerterbuch_tbl_stamm1_sprachBezeichnungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm1_sprachWoerterbuch]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_sprachWoerterbuch_tbl_stamm1_sprachBezeichnungen] FOREIGN KEY([Bezeichnung])\r\nREFERENCES [dbo].[tbl_stamm1_sprachBezeichnungen] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm1_sprachWoerterbuch] CHECK CONSTRAINT [FK_tbl_stamm1_sprachWoerterbuch_tbl_stamm1_sprachBezeichnungen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_sprachWoerterbuch_tbl_stamm1_sprachen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm1_sprachWoerterbuch]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_sprachWoerterbuch_tbl_stamm1_sprachen] FOREIGN KEY([Sprache])\r\nREFERENCES [dbo].[tbl_stamm1_sprachen] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm1_sprachWoerterbuch] CHECK CONSTRAINT [FK_tbl_stamm1_sprachWoerterbuch_tbl_stamm1_sprachen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_abteilungFilialeZuordnung_tbl_abteilungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_abteilung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_abteilungFilialeZuordnung_tbl_abteilungen] FOREIGN KEY([AbteilungsTyp])\r\nREFERENCES [dbo].[tbl_stamm_abteilungstyp] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_abteilung] CHECK CONSTRAINT [FK_tbl_abteilungFilialeZuordnung_tbl_abteilungen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_abteilungFilialeZuordnung_tbl_filialen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_abteilung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_abteilungFilialeZuordnung_tbl_filialen] FOREIGN KEY([Filiale])\r\nREFERENCES [dbo].[tbl_stamm_filiale] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_abteilung] CHECK CONSTRAINT [FK_tbl_abteilungFilialeZuordnung_tbl_filialen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_aufgabeninfilialevorlage_tbl_stamm_aufgaben]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_aufgabeninfilialevorlage_tbl_stamm_aufgaben] FOREIGN KEY([Aufgabe])\r\nREFERENCES [dbo].[tbl_stamm1_aufgabe] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale] CHECK CONSTRAINT [FK_tbl_stamm2_aufgabeninfilialevorlage_tbl_stamm_aufgaben]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_aufgabeninfilialevorlage_tbl_stamm_filialen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_aufgabeninfilialevorlage_tbl_stamm_filialen] FOREIGN KEY([Filiale])\r\nREFERENCES [dbo].[tbl_stamm_filiale] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_aufgabe_filiale] CHECK CONSTRAINT [FK_tbl_stamm2_aufgabeninfilialevorlage_tbl_stamm_filialen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_planwerte_tbl_stamm1_filialen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_plan_umsatz_filiale]  WITH CHECK ADD  CONSTRAINT [FK_tbl_planwerte_tbl_stamm1_filialen] FOREIGN KEY([Filiale])\r\nREFERENCES [dbo].[tbl_stamm_filiale] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_plan_umsatz_filiale] CHECK CONSTRAINT [FK_tbl_planwerte_tbl_stamm1_filialen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_status_tbl_status]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_status]  WITH CHECK ADD  CONSTRAINT [FK_tbl_status_tbl_status] FOREIGN KEY([Gruppe])\r\nREFERENCES [dbo].[tbl_stamm_statustyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_status] CHECK CONSTRAINT [FK_tbl_status_tbl_status]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einstellungen_tbl_einstellungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einstellungen_tbl_einstellungen] FOREIGN KEY([SuperadministratorID])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] CHECK CONSTRAINT [FK_tbl_einstellungen_tbl_einstellungen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einstellungen_tbl_stamm1_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einstellungen_tbl_stamm1_mitarbeiter] FOREIGN KEY([PersonalverwalterID])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] CHECK CONSTRAINT [FK_tbl_einstellungen_tbl_stamm1_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_einstellungen_tbl_stamm1_plantoolAnsichtModi]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_einstellungen_tbl_stamm1_plantoolAnsichtModi] FOREIGN KEY([StandardAnsichtPlanung])\r\nREFERENCES [dbo].[tbl_vorlage_plantoolansichtmodus] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] CHECK CONSTRAINT [FK_tbl_stamm2_einstellungen_tbl_stamm1_plantoolAnsichtModi]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_einstellungen_tbl_stamm1_plantoolAnsichtModi1]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_einstellungen_tbl_stamm1_plantoolAnsichtModi1] FOREIGN KEY([StandardAnsichtStundenblatt])\r\nREFERENCES [dbo].[tbl_vorlage_plantoolansichtmodus] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] CHECK CONSTRAINT [FK_tbl_stamm2_einstellungen_tbl_stamm1_plantoolAnsichtModi1]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_einstellungen_tbl_stamm1_plantoolAnsichtModi2]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_einstellungen_tbl_stamm1_plantoolAnsichtModi2] FOREIGN KEY([StandardAnsichtWerIstGeradeDa])\r\nREFERENCES [dbo].[tbl_vorlage_plantoolansichtmodus] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] CHECK CONSTRAINT [FK_tbl_stamm2_einstellungen_tbl_stamm1_plantoolAnsichtModi2]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_einstellungen_tbl_stamm1_status]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_einstellungen_tbl_stamm1_status] FOREIGN KEY([StatusKrankmeldungID])\r\nREFERENCES [dbo].[tbl_stamm_status] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm2_einstellungen] CHECK CONSTRAINT [FK_tbl_stamm2_einstellungen_tbl_stamm1_status]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK__Tmp_tbl_s__Mitar__67001F3A]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_normalstunden_lohn]  WITH CHECK ADD FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nON UPDATE CASCADE\r\nON DELETE CASCADE\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_mitarbeiter_tbl_abteilungFilialeZuordnung]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_mitarbeiter_tbl_abteilungFilialeZuordnung] FOREIGN KEY([Abteilung])\r\nREFERENCES [dbo].[tbl_stamm_abteilung] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_mitarbeiter_tbl_abteilungFilialeZuordnung]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_mitarbeiter_tbl_gruppen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_mitarbeiter_tbl_gruppen] FOREIGN KEY([BenutzerGruppe])\r\nREFERENCES [dbo].[tbl_stamm_benutzertyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_mitarbeiter_tbl_gruppen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_beschaeftigungstyp]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_beschaeftigungstyp] FOREIGN KEY([Beschaeftigungstyp])\r\nREFERENCES [dbo].[tbl_stamm_beschaeftigungstyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_beschaeftigungstyp]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_mitarbeiter] FOREIGN KEY([KommegerneamDienstag])\r\nREFERENCES [dbo].[tbl_stamm1_wiegernetyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_mitarbeiter1]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_mitarbeiter1] FOREIGN KEY([Vorgesetzter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_mitarbeiter1]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_status]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_status] FOREIGN KEY([Standardstatus])\r\nREFERENCES [dbo].[tbl_stamm_status] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_status]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp] FOREIGN KEY([KommegerneamDonnerstag])\r\nREFERENCES [dbo].[tbl_stamm1_wiegernetyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp1]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp1] FOREIGN KEY([KommegerneamFreitag])\r\nREFERENCES [dbo].[tbl_stamm1_wiegernetyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp1]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp2]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp2] FOREIGN KEY([KommegerneamMittwoch])\r\nREFERENCES [dbo].[tbl_stamm1_wiegernetyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp2]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp3]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp3] FOREIGN KEY([KommegerneamMontag])\r\nREFERENCES [dbo].[tbl_stamm1_wiegernetyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp3]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp4]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp4] FOREIGN KEY([KommegerneamSamstag])\r\nREFERENCES [dbo].[tbl_stamm1_wiegernetyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter] CHECK CONSTRAINT [FK_tbl_stamm1_mitarbeiter_tbl_stamm1_wiegernetyp4]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einteilung_tbl_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einteilung_tbl_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde] CHECK CONSTRAINT [FK_tbl_einteilung_tbl_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einteilung_tbl_stamm1_ueberstundentyp]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einteilung_tbl_stamm1_ueberstundentyp] FOREIGN KEY([UeberstundenTyp])\r\nREFERENCES [dbo].[tbl_stamm_ueberstundentyp] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde] CHECK CONSTRAINT [FK_tbl_einteilung_tbl_stamm1_ueberstundentyp]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einteilung_tbl_status]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einteilung_tbl_status] FOREIGN KEY([Status])\r\nREFERENCES [dbo].[tbl_stamm_status] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde] CHECK CONSTRAINT [FK_tbl_einteilung_tbl_status]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einteilungMitarbeiterStunde_tbl_stamm1_abteilungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einteilungMitarbeiterStunde_tbl_stamm1_abteilungen] FOREIGN KEY([Abteilung])\r\nREFERENCES [dbo].[tbl_stamm_abteilung] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_stunde] CHECK CONSTRAINT [FK_tbl_einteilungMitarbeiterStunde_tbl_stamm1_abteilungen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm1_ueberstundentyp_tbl_stamm1_status]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_ueberstundentyp]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm1_ueberstundentyp_tbl_stamm1_status] FOREIGN KEY([Status])\r\nREFERENCES [dbo].[tbl_stamm_status] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_ueberstundentyp] CHECK CONSTRAINT [FK_tbl_stamm1_ueberstundentyp_tbl_stamm1_status]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_StechuhrLog_tbl_stamm1_abteilungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stechuhr]  WITH CHECK ADD  CONSTRAINT [FK_tbl_StechuhrLog_tbl_stamm1_abteilungen] FOREIGN KEY([Abteilung])\r\nREFERENCES [dbo].[tbl_stamm_abteilung] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_stechuhr] CHECK CONSTRAINT [FK_tbl_StechuhrLog_tbl_stamm1_abteilungen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_StechuhrLog_tbl_stamm1_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stechuhr]  WITH CHECK ADD  CONSTRAINT [FK_tbl_StechuhrLog_tbl_stamm1_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stechuhr] CHECK CONSTRAINT [FK_tbl_StechuhrLog_tbl_stamm1_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_StechuhrLog_tbl_stamm1_status]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stechuhr]  WITH CHECK ADD  CONSTRAINT [FK_tbl_StechuhrLog_tbl_stamm1_status] FOREIGN KEY([Status])\r\nREFERENCES [dbo].[tbl_stamm_status] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stechuhr] CHECK CONSTRAINT [FK_tbl_StechuhrLog_tbl_stamm1_status]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_mitarbeiterZusaetzlicheAbteilungen_tbl_stamm1_abteilungen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter_abteilung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_mitarbeiterZusaetzlicheAbteilungen_tbl_stamm1_abteilungen] FOREIGN KEY([Abteilung])\r\nREFERENCES [dbo].[tbl_stamm_abteilung] ([ID])\r\nON UPDATE CASCADE\r\nON DELETE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter_abteilung] CHECK CONSTRAINT [FK_tbl_stamm2_mitarbeiterZusaetzlicheAbteilungen_tbl_stamm1_abteilungen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_stamm2_mitarbeiterZusaetzlicheAbteilungen_tbl_stamm1_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter_abteilung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_stamm2_mitarbeiterZusaetzlicheAbteilungen_tbl_stamm1_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_stamm_mitarbeiter_abteilung] CHECK CONSTRAINT [FK_tbl_stamm2_mitarbeiterZusaetzlicheAbteilungen_tbl_stamm1_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einteilungVorlagen_tbl_stamm1_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_vorlage_einteilung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einteilungVorlagen_tbl_stamm1_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_vorlage_einteilung] CHECK CONSTRAINT [FK_tbl_einteilungVorlagen_tbl_stamm1_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einteilungVorlagen_tbl_stamm1_status]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_vorlage_einteilung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einteilungVorlagen_tbl_stamm1_status] FOREIGN KEY([Status])\r\nREFERENCES [dbo].[tbl_stamm_status] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_vorlage_einteilung] CHECK CONSTRAINT [FK_tbl_einteilungVorlagen_tbl_stamm1_status]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_sitzungen_tbl_user]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_sitzung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_sitzungen_tbl_user] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nON UPDATE CASCADE\r\nON DELETE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_sitzung] CHECK CONSTRAINT [FK_tbl_sitzungen_tbl_user]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_nachrichten_tbl_stamm1_filialen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_nachrichten]  WITH CHECK ADD  CONSTRAINT [FK_tbl_nachrichten_tbl_stamm1_filialen] FOREIGN KEY([Filiale])\r\nREFERENCES [dbo].[tbl_stamm_filiale] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_nachrichten] CHECK CONSTRAINT [FK_tbl_nachrichten_tbl_stamm1_filialen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_nachrichten_tbl_stamm1_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_nachrichten]  WITH CHECK ADD  CONSTRAINT [FK_tbl_nachrichten_tbl_stamm1_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_nachrichten] CHECK CONSTRAINT [FK_tbl_nachrichten_tbl_stamm1_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_UmsatzMitarbeiter_tbl_stamm1_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_umsatz]  WITH CHECK ADD  CONSTRAINT [FK_tbl_UmsatzMitarbeiter_tbl_stamm1_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nON UPDATE CASCADE\r\nON DELETE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_umsatz] CHECK CONSTRAINT [FK_tbl_UmsatzMitarbeiter_tbl_stamm1_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_urlaub_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_datum]  WITH CHECK ADD  CONSTRAINT [FK_tbl_urlaub_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_datum] CHECK CONSTRAINT [FK_tbl_urlaub_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_urlaub_urlaubstypen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_datum]  WITH CHECK ADD  CONSTRAINT [FK_tbl_urlaub_urlaubstypen] FOREIGN KEY([Status])\r\nREFERENCES [dbo].[tbl_stamm_status] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_datum] CHECK CONSTRAINT [FK_tbl_urlaub_urlaubstypen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einteilungBeschreibung_tbl_stamm1_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_beschreibung]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einteilungBeschreibung_tbl_stamm1_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_beschreibung] CHECK CONSTRAINT [FK_tbl_einteilungBeschreibung_tbl_stamm1_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_einteilungAufgaben_tbl_stamm1_filialen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_aufgabe]  WITH CHECK ADD  CONSTRAINT [FK_tbl_einteilungAufgaben_tbl_stamm1_filialen] FOREIGN KEY([Filiale])\r\nREFERENCES [dbo].[tbl_stamm_filiale] ([ID])\r\nON UPDATE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_aufgabe] CHECK CONSTRAINT [FK_tbl_einteilungAufgaben_tbl_stamm1_filialen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_mitarbeiteraufgaben_tbl_aufgaben]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_aufgabe]  WITH CHECK ADD  CONSTRAINT [FK_tbl_mitarbeiteraufgaben_tbl_aufgaben] FOREIGN KEY([Aufgabe])\r\nREFERENCES [dbo].[tbl_stamm1_aufgabe] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_aufgabe] CHECK CONSTRAINT [FK_tbl_mitarbeiteraufgaben_tbl_aufgaben]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_mitarbeiteraufgaben_tbl_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_aufgabe]  WITH CHECK ADD  CONSTRAINT [FK_tbl_mitarbeiteraufgaben_tbl_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_mitarbeiter_aufgabe] CHECK CONSTRAINT [FK_tbl_mitarbeiteraufgaben_tbl_mitarbeiter]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_tageinfiliale_tbl_filialen]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_filiale_datum]  WITH CHECK ADD  CONSTRAINT [FK_tbl_tageinfiliale_tbl_filialen] FOREIGN KEY([Filiale])\r\nREFERENCES [dbo].[tbl_stamm_filiale] ([ID])\r\nON UPDATE CASCADE\r\nON DELETE CASCADE\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_filiale_datum] CHECK CONSTRAINT [FK_tbl_tageinfiliale_tbl_filialen]\r\nGO\r\n" +
            "/****** Object:  ForeignKey [FK_tbl_tageinfiliale_tbl_mitarbeiter]    Script Date: 06/01/2009 23:37:29 ******/\r\nALTER TABLE [dbo].[tbl_einteilung_filiale_datum]  WITH CHECK ADD  CONSTRAINT [FK_tbl_tageinfiliale_tbl_mitarbeiter] FOREIGN KEY([Mitarbeiter])\r\nREFERENCES [dbo].[tbl_stamm_mitarbeiter] ([ID])\r\nGO\r\nALTER TABLE [dbo].[tbl_einteilung_filiale_datum] CHECK CONSTRAINT [FK_tbl_tageinfiliale_tbl_mitarbeiter]\r\nGO\r\n" +
            "\r\nInsert into tbl_system_Version (DatenbankVersion, DatenbankVersionDatum, WirdGeradeUpgedatet) VALUES({0}, '1.6.2009', 0)\r\n";

        /// <summary>
        /// Fills the script's only placeholder, {0} in the closing INSERT, with 51, so the new
        /// database records DatenbankVersion 51 in tbl_system_Version. The text is then split at
        /// UpdateDatenbank.batchDelimiter, and empty pieces are dropped. GO is not T-SQL that
        /// SqlCommand accepts, so the pieces can only run one by one if that delimiter matches the
        /// template's GO lines. Every read of the property formats and splits the whole script
        /// again. Any literal { or } added to the template must be written as {{ or }}, or
        /// String.Format throws FormatException.
        /// </summary>
        public override string[] DbErstellSQLTeil2Batch => String.Format(DbErstellSQLTeil2Vorlage, 51.ToString()).Split(UpdateDatenbank.batchDelimiter, StringSplitOptions.RemoveEmptyEntries);
        #endregion
    }
}
