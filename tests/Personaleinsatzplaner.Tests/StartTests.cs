/*
 * Runs start-up and data-layer paths against the shared test database in Datenbank.Stamm. It
 * covers the regions in the schema, the settings file round trip, and sign-in through the dialog
 * check and through start parameters. It also covers a password change, creating, reading,
 * changing and deleting a record, a delete refused by a foreign key, and a failed backup before a
 * schema update. Each test that writes reads back through a new DatenZentrum on the same
 * connection string, so the result comes from the database, not the cache. Tests that change
 * shared state put it back in a finally block.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using Tools.Database;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>
    /// Start, settings file, schema, sign-in, password change and the data layer.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void SchemaBietetDerRegionenfrageUndDemFeiertagsimportIhreRegionen()
        {
            var dz = Datenbank.Stamm;
            // BORegion.GUIStandardRegionWechseln offers the AT and DE regions and needs one "NF" region.
            Assert.Equal(29, dz.Regionen.Values.Count(x => x.IsAT || x.IsDE));
            Assert.Single(dz.Regionen.Values, x => x.IsNotSet);
            // FeiertageAnlegen finds every region by its enum member.
            foreach (Regionen r in Enum.GetValues(typeof(Regionen)))
                Assert.Equal(r, BORegion.GetFromEnum(r).ToEnum());
            // Every region named by a holiday in the import list must exist; otherwise GetFromEnum
            // would return null.
            Assert.All(FeiertageAnlegen.GetFeiertageMitRegionen().SelectMany(f => f.Regionen), r => Assert.NotNull(BORegion.GetFromEnum(r)));
        }

        [Fact]
        public void EinstellungsdateiWirdVerschluesseltGeschriebenUndVomStartparameterGelesen()
        {
            // A unique name in the temp folder keeps runs apart, and the finally block deletes the
            // file.
            string pfad = Path.Combine(Path.GetTempPath(), "Einstellungen" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                // Speichern writes to Speicherpfad. The plain connection string must not appear in
                // the file, which the test checks through its Catalog keyword.
                new AllUserSettings.Konfigdatei { VerbindungszeichenFolgeEllemexEntschluesselt = Datenbank.ConnectionString, Speicherpfad = pfad }.Speichern(false);
                Assert.DoesNotContain("Catalog", File.ReadAllText(pfad));

                var start = new Toolsammlung.StartParams();
                // einlesen takes the command-line arguments; a bare path is taken as the settings
                // file.
                start.einlesen(new[] { pfad });
                Assert.Equal(pfad, start.EinstellungenPfad);
                // Oeffnen decrypts, so the value read must equal the original connection string.
                string gelesen = AllUserSettings.Konfigdatei.Oeffnen(start.EinstellungenPfad).VerbindungszeichenFolgeEllemexEntschluesselt;
                Assert.Equal(Datenbank.ConnectionString, gelesen);

                // The start hardens the connection string (encrypted, no enlisting on Mono) and
                // tests it.
                var (sicher, _) = AllUserSettings.TryGetSecurestConnString(gelesen);
                Assert.True(sicher.Encrypt);
                Assert.False(sicher.Enlist);
                // Empty text means the connection was opened.
                Assert.Equal(string.Empty, AllUserSettings.TestConnection(sicher.ConnectionString));
            }
            finally
            {
                File.Delete(pfad);
            }
        }

        [Fact]
        public void AnmeldungNimmtDasRichtigePasswortUndWeistFalscheAb()
        {
            var dz = Datenbank.Stamm;
            // The first user of the first start: employee 1, password "m" + ID.
            Assert.Equal(1, dialogAnmelden.user_authentifizieren("1", "m1", dz, false, false).Mitarbeiter.ID);
            Assert.Null(dialogAnmelden.user_authentifizieren("1", "m2", dz, false, false));
            Assert.Null(dialogAnmelden.user_authentifizieren("1", "", dz, false, false));
            Assert.Null(dialogAnmelden.user_authentifizieren("Max", "m1", dz, false, false));
            // The time clock admits only its own user.
            Assert.Null(dialogAnmelden.user_authentifizieren("1", "m1", dz, false, true));
            var terminal = dz.Benutzer.Values.Single(x => x.IsZeiterfassungsUser);
            // Single fails unless the data holds exactly one time-clock user.
            Assert.NotNull(dialogAnmelden.user_authentifizieren(terminal.Mitarbeiter.ID.ToString(), "9", dz, false, true));

            // Start parameters user= and password= sign in without the dialog and pass the
            // main window's checks.
            var vorher = Program.BenutzerAktuell;
            try
            {
                Program.StartParameter.User = "1";
                Program.StartParameter.Password = "m1";
                // Anmeldung reads User and Password from Program.StartParameter and sets
                // Program.BenutzerAktuell.
                Assert.True(BOBenutzer.Anmeldung());
                Assert.Equal(1, Program.BenutzerAktuell.Mitarbeiter.ID);
                Assert.True(Program.BenutzerAktuell.BenutzerGruppe.HauptanwendungLoginErlaubt);
                Assert.True(Program.BenutzerAktuell.Mitarbeiter.Aktiv);
            }
            finally
            {
                // Clearing both start parameters keeps later sign-ins from using them.
                Program.StartParameter.User = Program.StartParameter.Password = null;
                Program.BenutzerAktuell = vorher;
            }
        }

        [Fact]
        public void PasswortAendernGiltNachNeuemLesenUndDasAlteNichtMehr()
        {
            var dz = Datenbank.Stamm;
            var benutzer = dz.Benutzer.Values.Single(x => x.IsZeiterfassungsUser);
            string id = benutzer.Mitarbeiter.ID.ToString();
            // The stored hash, not a plain password, is kept so the finally block can write it
            // back.
            string altHash = benutzer.Passwort;
            try
            {
                // The checks run in order: the old password first, then strength, then that the
                // confirmation matches.
                var parameter = new PasswortAendern(benutzer, dz.SqlConnString) { PasswortAltPruefEingabeNotHashed = "8", PasswortEingabe = "kurz", PasswortBestaetigenEingabe = "kurz" };
                Assert.Equal("Altes Passwort stimmt nicht.", parameter.isValid());
                parameter.PasswortAltPruefEingabeNotHashed = "9";
                Assert.StartsWith("Neues Passwort zu schwach", parameter.isValid());
                parameter.PasswortEingabe = "Winter2026!y";
                // A strong password whose confirmation differs is still refused.
                Assert.NotEmpty(parameter.isValid());
                parameter.PasswortBestaetigenEingabe = "Winter2026!y";
                Assert.Equal(string.Empty, parameter.isValid());

                // SetNeuesPasswort changes the object only. The status is set to geaendert so that
                // InDBUpdaten writes it.
                PasswortAendern.SetNeuesPasswort(benutzer, parameter, null);
                benutzer.DatenbankStatus = BOStatus.geaendert;
                dz.Benutzer.InDBUpdaten(benutzer);

                // Reads through a new DatenZentrum so the cached object cannot answer.
                var gespeichert = (BOBenutzer)new DatenZentrum(dz.SqlConnString).Benutzer.getFromDB(benutzer.ID, false);
                // The database holds the MD5 hash of the new password.
                Assert.Equal(Tools.Security.MD5.HashString("Winter2026!y"), gespeichert.Passwort);
                // The change also stamps the date of the strength check.
                Assert.NotNull(gespeichert.PasswortSicherPreufdatumUTC);
                Assert.NotNull(dialogAnmelden.user_authentifizieren(id, "Winter2026!y", dz, false, true));
                // The old password no longer signs in.
                Assert.Null(dialogAnmelden.user_authentifizieren(id, "9", dz, false, true));
            }
            finally
            {
                // Writes the old hash back directly, bypassing the checks, so the seed password
                // works for other tests.
                benutzer.Passwort = altHash;
                benutzer.DatenbankStatus = BOStatus.geaendert;
                dz.Benutzer.InDBUpdaten(benutzer);
            }
        }

        [Fact]
        public void DatenschichtLegtAnFindetAendertUndLoescht()
        {
            var dz = Datenbank.Stamm;
            // A random 13-character name keeps runs apart and lets FilterByName find exactly this
            // record.
            string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
            var typ = new BOAufgabentyp { Bezeichnung = name, Kuerzel = "K1", Farbe = System.Drawing.Color.Red };
            // Adds the type to the cache and inserts it; the database assigns the ID.
            dz.Aufgabentypen.AddInklInDBNeuAnlegen(typ);
            Assert.True(typ.ID > 0);

            var gelesen = new DatenZentrum(dz.SqlConnString).Aufgabentypen.get(new FilterByName<BOAufgabentyp>(name)).Values.Single();
            Assert.Equal(typ.ID, gelesen.ID);
            Assert.Equal("K1", gelesen.Kuerzel);
            Assert.Equal(System.Drawing.Color.Red.Name, gelesen.Farbe.Name);

            typ.Kuerzel = "K2";
            typ.Aktiv = false;
            typ.DatenbankStatus = BOStatus.geaendert;
            // The status must be geaendert for InDBUpdaten to write the changes.
            dz.Aufgabentypen.InDBUpdaten(typ);
            gelesen = new DatenZentrum(dz.SqlConnString).Aufgabentypen.get(new FilterByName<BOAufgabentyp>(name)).Values.Single();
            Assert.Equal("K2", gelesen.Kuerzel);
            Assert.False(gelesen.Aktiv);

            // Loeschen(true) deletes the row in the database and drops the entry from the cache.
            typ.Loeschen(true);
            Assert.False(dz.Aufgabentypen.CacheContainsKey(typ.ID));
            Assert.Empty(new DatenZentrum(dz.SqlConnString).Aufgabentypen.get(new FilterByName<BOAufgabentyp>(name)).Values);
        }

        [Fact]
        public void LoeschenEinesVerwendetenEintragsScheitertAmFremdschluessel()
        {
            var dz = Datenbank.Stamm;
            string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
            var typ = new BOAufgabentyp { Bezeichnung = name, Kuerzel = "FK", Farbe = System.Drawing.Color.Blue };
            dz.Aufgabentypen.AddInklInDBNeuAnlegen(typ);
            // An assignment that refers to the new type makes its delete violate a foreign key.
            var zuteilung = new BOEinteilungMitarbeiterAufgabe
            {
                Aufgabe = typ,
                Datum = DateTime.Today,
                Filiale = dz.Filialen.Values.First(),
                Mitarbeiter = dz.Mitarbeiter.Values.First(x => x.ID == 1),
            };
            dz.EinteilungMitarbeiterAufgabe.AddInklInDBNeuAnlegen(zuteilung);
            try
            {
                // GUILoeschen tells the user on error 547 that the entry is still needed.
                var fehler = Assert.Throws<SqlException>(() => typ.Loeschen(true));
                Assert.Equal(547, fehler.Number);
                // After the failed delete the type stays both in the cache and in the database.
                Assert.True(dz.Aufgabentypen.CacheContainsKey(typ.ID));
                Assert.Single(new DatenZentrum(dz.SqlConnString).Aufgabentypen.get(new FilterByName<BOAufgabentyp>(name)).Values);
            }
            finally
            {
                // Removing the referring row in finally leaves no test row behind and lets the
                // type be deleted below.
                dz.EinteilungMitarbeiterAufgabe.RemoveInklInDBLoeschen(zuteilung);
            }
            typ.Loeschen(true);
            Assert.False(dz.Aufgabentypen.CacheContainsKey(typ.ID));
        }

        /// <summary>
        /// The schema update first locks the database for other sessions and makes a backup. When the
        /// backup fails (its folder is a file; the prompt for another path cancelled), the update is not run
        /// and the lock is lifted again.
        /// </summary>
        [Fact]
        public void FehlgeschlagenesBackupVorDemUpdateGibtDieDatenbankWiederFrei()
        {
            var dz = Datenbank.Stamm;
            // FilterByFirst reads the single settings row.
            var einst = dz.Einstellungen.get(new FilterByFirst<BOEinstellungen>()).Values.First();
            // A temporary file stands where the backup folder should be, so a backup to a path
            // below it fails.
            string pfad = einst.DatabaseBackupPfad, datei = Path.GetTempFileName();
            // The static interval is saved so the finally block can restore it for other tests.
            TimeSpan intervall = statischeVariablen.CONNECTION_CHECK_INTERVALL;
            // closes every modal window: the path prompt and the error message
            var wache = new System.Windows.Forms.Timer { Interval = 500 };
            // A Windows Forms timer ticks on this thread's message loop, which a modal dialog
            // keeps running. Closing the dialogs makes them return as cancelled instead of
            // blocking the test.
            wache.Tick += (s, e) => System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close());
            try
            {
                einst.DatabaseBackupPfad = Path.Combine(datei, "Planer.bak");
                einst.DatenbankStatus = BOStatus.geaendert;
                dz.Einstellungen.InDBUpdaten(einst);
                // a negative interval of -5 s skips the wait for other sessions, as answering "No" does
                statischeVariablen.CONNECTION_CHECK_INTERVALL = new TimeSpan(0, 0, -5);
                // The action class is created by its type name through reflection, with false as
                // its constructor argument.
                var aktion = Activator.CreateInstance(typeof(Program).Assembly.GetType("Personaleinsatzplaner.Aktionen.Aktion_DB_VerbindungErstellen"), new object[] { false });
                var args = new System.ComponentModel.DoWorkEventArgs(null);
                wache.Start();
                // Calls the DoWork handler directly on this thread, so its modal dialogs run here,
                // where the timer can close them.
                aktion.GetType().GetMethod("bwUpdateDb_DoWork", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(aktion, new object[] { new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true }, args });

                // A false result means the update was not run.
                Assert.False((bool)args.Result);
                // The lock flag in the version row is read from the database and must be cleared
                // again.
                Assert.False(new DatenZentrum(dz.SqlConnString).DBVersion.get(new FilterByFirst<BODBVersion>()).Values.Single().WirdGeradeUpgedatet);
            }
            finally
            {
                wache.Dispose();
                // Restores the interval, the backup path and the settings row, then deletes the
                // temporary file.
                statischeVariablen.CONNECTION_CHECK_INTERVALL = intervall;
                einst.DatabaseBackupPfad = pfad;
                einst.DatenbankStatus = BOStatus.geaendert;
                dz.Einstellungen.InDBUpdaten(einst);
                File.Delete(datei);
            }
        }
    }
}
