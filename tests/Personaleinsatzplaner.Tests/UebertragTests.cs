/*
 * Checks Stundenübertrag corrections and balances against the test database. A correction saved
 * with vacation in days reads back unchanged. The balance before a carry-over date adds back the
 * target hours after that date. An inactive employee who left on the last carry-over is skipped.
 * New vacation entitlement arises once per holiday-year start inside a range. Employees come from
 * AuswertungTests helpers or from a clone of an active employee with a free ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Personaleinsatzplaner.Berechnungen;
using Tools.Database;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>Corrections of the hour and vacation balances (Stundenübertrag) while vacation is kept in days.</summary>
    public class UebertragTests
    {
        [Fact]
        public void KorrekturWirdMitUrlaubInTagenGespeichertUndGelesen()
        {
            var dz = Datenbank.Stamm;
            // The test holds only while the server configuration keeps vacation in days.
            Assert.False(Program.ConfigServer.UrlaubInStunden);
            var mitarbeiter = dz.Mitarbeiter.Values.First();
            var korrektur = new BOUebertragKorrektur
            {
                Datum = new DateTime(2024, 3, 31),
                Mitarbeiter = mitarbeiter,
                KorrekturStunden = 2.5m,
                KorrekturUrlaubTage = 1.5m,
                Anmerkung = "Korrekturtest " + Guid.NewGuid().ToString("N"),
            };
            dz.UebertragKorrekturen.AddInklInDBNeuAnlegen(korrektur);

            var gelesen = new DatenZentrum(dz.SqlConnString).UebertragKorrekturen
                .get(new FilterByAll<BOUebertragKorrektur>()).Values.Single(x => x.Anmerkung == korrektur.Anmerkung);
            Assert.Equal(2.5m, gelesen.KorrekturStunden);
            Assert.Equal(1.5m, gelesen.KorrekturUrlaubTage);
            // With vacation kept in days, reading the hours form throws.
            Assert.Throws<NotImplementedException>(() => gelesen.KorrekturUrlaubStunden);
        }

        /// <summary>
        /// 8 h a day Mon-Fri, carry-over on Friday, no entries: the balance at Thursday evening lies
        /// one target day (Friday's 8 h) above the carried-over balance.
        /// </summary>
        [Fact]
        public void StandVorDemUebertragNimmtNurDieTageDanachZurueck()
        {
            DatenZentrum dz = AuswertungTests.Anmelden();
            var freitag = new DateTime(2025, 3, 7);
            BOMitarbeiter m = AuswertungTests.NeuerMitarbeiter(dz, "Rueck" + Guid.NewGuid().ToString("N").Substring(0, 6), new DateTime(2025, 1, 1), freitag, 40m, statischeVariablen.SUPPORTED_DATETIME_MAX);

            Assert.Equal(m.PlusMinusStundenKorrektur + 8m, m.GetPlusMinusStunden(freitag.AddDays(-1), true));
        }

        [Fact]
        public void InaktiverMitAustrittAmLetztenUebertragWirdUebersprungen()
        {
            DatenZentrum dz = AuswertungTests.Anmelden();
            DateTime korrektur = new DateTime(2025, 3, 31);
            BOMitarbeiter m = AuswertungTests.NeuerMitarbeiter(dz, "Inaktiv" + Guid.NewGuid().ToString("N").Substring(0, 6), new DateTime(2025, 1, 1), korrektur, 30m, statischeVariablen.SUPPORTED_DATETIME_MAX);
            // Inactive, with the leaving date on the last carry-over date, the employee yields no
            // row for the next carry-over.
            m.Aktiv = false;
            m.Austrittsdatum = korrektur;
            using (FehlerTests.Dialoge())
                Assert.Empty(new StundenuebertragCalc(new DateTime(2025, 4, 30), new List<BOMitarbeiter> { m }).Data);
        }

        [Fact]
        public void NeuerUrlaubsanspruchEntstehtInJedemUrlaubsjahrDesZeitraums()
        {
            var dz = Datenbank.Stamm;
            Program.BenutzerAktuell = dz.Benutzer.Values.First(x => x.IsSuperAdministrator);
            // Cloning an active employee fills every required field. The clone gets notSaved and a
            // free ID so that it is inserted as a new record.
            var m = (BOMitarbeiter)dz.Mitarbeiter.Values.Where(x => x.Aktiv).OrderBy(x => x.ID).First().Clone();
            m.DatenbankStatus = BOStatus.notSaved;
            m.ID = dz.Mitarbeiter.GetNextFreieIDInCache(1, new int[0]);
            m.Bezeichnung = m.Nachname = "Urlaubsjahr" + m.ID;
            // Entitlement and carry-over both end before the range, so only holiday years inside
            // it count.
            m.UrlaubsanspruchBis = m.PlusMinusKorrDatum = new DateTime(2024, 3, 31);
            dz.Mitarbeiter.AddInklInDBNeuAnlegen(m);
            // One work-hours entry from the start of the year on, with 25 vacation days a year.
            dz.Normalstunden.AddInklInDBNeuAnlegen(new BONormalstunden { Mitarbeiter = m, DatumStart = new DateTime(2024, 1, 1), DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX, WochenStundenKontrollzahl = 20, UrlaubJaehrlichTage = 25 });
            // Reloads the employee's work-hours list so the calculation sees the new entry.
            m.UpdateNormalStundenListe(dz);

            // 15.05.2024 to 30.04.2026 holds the holiday-year starts 01.04.2025 and 01.04.2026.
            Assert.Equal(50m, Berechnungen.UrlaubsanspruchTage.getUrlaubAnspruchTageNeuEntstehung(new DateTime(2024, 5, 15), new DateTime(2026, 4, 30), m, false));
        }
    }
}
