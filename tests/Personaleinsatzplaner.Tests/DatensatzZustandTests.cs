/*
 * Exercises record states and container reads against the shared test database. Each test takes
 * Datenbank.Stamm, which builds the database on first use, then writes rows either directly in SQL
 * or through the containers and reads them back. Reads often go through a new DatenZentrum on the
 * same connection string rather than the container already in use. Einreihen inserts or deletes
 * rows in tbl_import_zeitstempel, keyed by a random register number so each test can find and
 * remove its own rows. NeuerMitarbeiterMitArbeitsvereinbarung supplies a saved employee with one
 * open-ended work agreement for the agreement tests.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Personaleinsatzplaner.Berechnungen;
using Tools.Database;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>Record states and container reads: new records from the example element, upload queues, saves of
    /// a correction read again, a work agreement cut by a new period, an employee deleted with its work agreements.</summary>
    public class DatensatzZustandTests
    {
        [Fact]
        public void NeuerMitarbeiterAusDemBeispielelementHatSeineStandardwerte()
        {
            DatenZentrum dz = Datenbank.Stamm;
            // CloneAndPrepareForCreateNewTemplate on the example element yields the record a new
            // employee starts from; the test checks its role and active flag, and that the
            // completeness check does not name that property.
            var m = (BOMitarbeiter)dz.Mitarbeiter.BeispielElement.CloneAndPrepareForCreateNewTemplate();
            Assert.Equal(RolleInnerhalbAbteilung.Mitarbeit, m.AbteilungsRolle);
            Assert.True(m.Aktiv);
            Assert.DoesNotContain("Super langes Wochenende", m.isEigenschaftenKomplett(false, dz));
        }

        [Fact]
        public void ZweiteLesungDerWarteschlangeSiehtDieNeueZeile()
        {
            DatenZentrum dz = Datenbank.Stamm;
            // Random.Next excludes its upper bound, so the register id lies between 100000 and
            // 999998, which keeps this test's queue rows apart from other rows.
            int kasse = new Random().Next(100000, 999999);
            var upload = new UploadedZeitstempel(dz);
            Einreihen(kasse, "INSERT");
            // GetLines must read the queue afresh on every call: 1 row after the first insert, 2
            // after the second. A cached first read would fail the second assertion.
            Assert.Equal(1, upload.GetLines().Count(x => x.KasseId == kasse));
            Einreihen(kasse, "INSERT");
            Assert.Equal(2, upload.GetLines().Count(x => x.KasseId == kasse));
            Einreihen(kasse, "DELETE");
        }

        [Fact]
        public void SauberesHochladenLaesstDenAelterenStapelInDerWarteschlange()
        {
            DatenZentrum dz = Datenbank.Stamm;
            int kasse = new Random().Next(100000, 999999);
            DateTime gestern = DateTime.Today.AddDays(-1);
            // The lowest-ID active employee gives the same choice on every run and supplies the
            // branch for the saved stamp.
            BOMitarbeiter m = dz.Mitarbeiter.Values.Where(x => x.Aktiv).OrderBy(x => x.ID).First();
            var gespeichert = new System.Collections.Generic.List<BOZeitstempel> { new BOZeitstempel(gestern.AddHours(8), m.Abteilung.Filiale, m, true, true, -1, kasse) };
            dz.Zeitstempel.AddRangeInklInDBNeuAnlegen(gespeichert);
            // Two queued batches for this register: the one with the earlier import date holds a
            // 09:00 stamp, and the later one repeats the 08:00 stamp saved above.
            Einreihen(kasse, "INSERT", new DateTime(2097, 1, 1), gestern.AddHours(9));
            Einreihen(kasse, "INSERT", new DateTime(2098, 1, 1), gestern.AddHours(8));
            var upload = new UploadedZeitstempel(dz);
            upload.GetLines();
            // as a run that imported the newer batch without errors ends
            upload.ExecuteFinished();
            try
            {
                // After ExecuteFinished, only the batch with the earlier import date may remain
                // queued for this register.
                Assert.Equal(new[] { new DateTime(2097, 1, 1) }, dz.ZeitstempelImports.SelectE(true, true).Where(x => x.KasseId == kasse).Select(x => x.ImportDatum));
            }
            finally
            {
                // Cleanup runs even when the assertion fails and removes this register's queue
                // rows and the saved stamp.
                Einreihen(kasse, "DELETE");
                dz.Zeitstempel.RemoveRangeInklInDBLoeschen(gespeichert);
            }
        }

        /// <summary>A time stamp as an upload from outside puts it into the queue (or takes the test's rows out).</summary>
        private static void Einreihen(int kasse, string was, DateTime? import = null, DateTime? zeit = null)
        {
            using (var conn = new SqlConnection(Datenbank.ConnectionString))
            {
                conn.Open();
                // "DELETE" removes every queue row of the register. Any other value inserts one
                // row with employee, branch and department id 1 and Komme 1.
                var cmd = new SqlCommand(was == "DELETE" ? "DELETE FROM tbl_import_zeitstempel WHERE KasseId = @k"
                    : "INSERT INTO tbl_import_zeitstempel (ImportDatum, DatumUhrzeit, MitarbeiterId, FilialId, AbteilungId, KasseId, Komme) VALUES (@i, @z, 1, 1, 1, @k, 1)", conn);
                // All three parameters are bound for DELETE too, though only @k occurs there. A
                // missing import date or time falls back to a fixed far-future date.
                cmd.Parameters.AddWithValue("@i", import ?? new DateTime(2099, 1, 1));
                cmd.Parameters.AddWithValue("@z", zeit ?? new DateTime(2099, 1, 1));
                cmd.Parameters.AddWithValue("@k", kasse);
                cmd.ExecuteNonQuery();
            }
        }

        [Fact]
        public void ZweitesSpeichernDerKorrekturSpeichertDenNeuenWert()
        {
            DatenZentrum dz = Datenbank.Stamm;
            // Program.BenutzerAktuell is static and shared by all tests. The saves below run with
            // the super administrator as the current user.
            Program.BenutzerAktuell = dz.Benutzer.Values.First(x => x.IsSuperAdministrator);
            BOMitarbeiter m = dz.Mitarbeiter.Values.Where(x => x.Aktiv).OrderBy(x => x.ID).First();
            // The correction date lies 40 days after the employee's PlusMinusKorrDatum. The same
            // date keys the line and the reread below.
            DateTime stop = m.PlusMinusKorrDatum.AddDays(40);
            dz.UebertragKorrekturen.AddInklInDBNeuAnlegen(new BOUebertragKorrektur { Mitarbeiter = m, Datum = stop, KorrekturStunden = 10 });
            // The line gets empty hour, day and calculation lists. The assertion holds only if its
            // UebertragKorrekturEintrag is the correction saved above, because Single demands
            // exactly one row for this date and employee.
            var zeile = new StundenuebertragZeile(m, stop, new System.Collections.Generic.List<BOEinteilungMitarbeiterStunde>(),
                new System.Collections.Generic.List<BOEinteilungMitarbeiterTag>(), new System.Collections.Generic.List<UeberstundenErmittlung.BerechnungsZeile>());

            // as Stundenübertrag saves a changed correction
            zeile.UebertragKorrekturEintrag.KorrekturStunden = 12;
            zeile.UebertragKorrekturEintrag.DatenbankStatus = BOStatus.geaendert;
            zeile.UebertragKorrekturEintrag.Speichern();

            // A new DatenZentrum reads the row back from the database, not from the container
            // holding the changed object. 12 is expected, not the 10 first saved.
            Assert.Equal(12m, new DatenZentrum(dz.SqlConnString).UebertragKorrekturen
                .get(new FilterByDateEmployee<BOUebertragKorrektur>(stop, m)).Values.Single().KorrekturStunden);
        }

        [Fact]
        public void ZeitraumInnerhalbEinerArbeitsvereinbarungWirdGespeichert()
        {
            DatenZentrum dz = Datenbank.Stamm;
            // The helper's agreement runs from the employee's entry date to
            // SUPPORTED_DATETIME_MAX.
            var (m, av) = NeuerMitarbeiterMitArbeitsvereinbarung(dz, "Schnitt");

            // The clone covers the second to third month after the agreement's start, so it lies
            // strictly inside the existing period.
            var neu = (BONormalstunden)av.Clone();
            neu.DatumStart = av.DatumStart.AddMonths(2);
            neu.DatumStop = av.DatumStart.AddMonths(3);
            neu.Anmerkung = "innen";
            // The action type is looked up by name in Aktion's assembly and constructed with the
            // new period and false.
            var aktion = (Aktion)Activator.CreateInstance(typeof(Aktion).Assembly.GetType("Personaleinsatzplaner.Aktionen.Aktion_NormalstundenEinfuegen"), neu, false);
            aktion.ausfuehren();

            Assert.Null(aktion.Fehler);
            var gelesen = new DatenZentrum(dz.SqlConnString).Normalstunden.get(new FilterByEmployee<BONormalstunden>(m)).Values.OrderBy(x => x.DatumStart).ToList();
            // Inserting inside splits the agreement into three periods in start order: the part
            // before, the new one noted "innen", and the part after. Null notes compare as empty.
            Assert.Equal(new[] { "", "innen", "" }, gelesen.Select(x => x.Anmerkung ?? ""));
            Assert.Equal(neu.DatumStop, gelesen[1].DatumStop);
        }

        [Fact]
        public void MitarbeiterMitArbeitsvereinbarungWirdGeloescht()
        {
            // The using scope of AngebundeneJobsTests.Antworten answers "Yes" to questions raised
            // while GUILoeschen runs.
            var (m, _) = NeuerMitarbeiterMitArbeitsvereinbarung(Datenbank.Stamm, "Loeschen");

            // the timeline holds a placeholder before the agreement, which is not in the database
            using (AngebundeneJobsTests.Antworten(null, "Yes"))
                m.GUILoeschen(null, EventArgs.Empty);

            using (var conn = new SqlConnection(Datenbank.ConnectionString))
            {
                conn.Open();
                // One query adds the employee's row count to its agreement row count. A sum of 0
                // means the employee and all of its agreements are gone.
                var cmd = new SqlCommand("SELECT (SELECT COUNT(*) FROM tbl_stamm_mitarbeiter WHERE ID = @m) + (SELECT COUNT(*) FROM tbl_stamm_normalstunden_lohn WHERE Mitarbeiter = @m)", conn);
                cmd.Parameters.AddWithValue("@m", m.ID);
                Assert.Equal(0, Convert.ToInt32(cmd.ExecuteScalar()));
            }
        }

        /// <summary>A new employee (a copy of the first active one) with one work agreement from its entry date on.</summary>
        private static (BOMitarbeiter, BONormalstunden) NeuerMitarbeiterMitArbeitsvereinbarung(DatenZentrum dz, string name)
        {
            Program.BenutzerAktuell = dz.Benutzer.Values.First(x => x.IsSuperAdministrator);
            // The clone of the lowest-ID active employee keeps that employee's department and
            // dates. notSaved and a free cache ID make AddInklInDBNeuAnlegen insert it as a new
            // row.
            var m = (BOMitarbeiter)dz.Mitarbeiter.Values.Where(x => x.Aktiv).OrderBy(x => x.ID).First().Clone();
            m.DatenbankStatus = BOStatus.notSaved;
            m.ID = dz.Mitarbeiter.GetNextFreieIDInCache(1, new int[0]);
            // Appending the ID to the given name tells apart the employees the tests create.
            m.Bezeichnung = m.Nachname = name + m.ID;
            dz.Mitarbeiter.AddInklInDBNeuAnlegen(m);
            var av = new BONormalstunden { Mitarbeiter = m, DatumStart = m.Eintrittinfirma, DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX, WochenStundenKontrollzahl = 20, UrlaubJaehrlichWochen = 5 };
            dz.Normalstunden.AddInklInDBNeuAnlegen(av);
            // The employee's agreement list is refreshed after the agreement is saved, before
            // callers act on it.
            m.UpdateNormalStundenListe(dz);
            return (m, av);
        }
    }
}
