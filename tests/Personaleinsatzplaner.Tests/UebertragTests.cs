using System;
using System.Collections.Generic;
using System.Linq;
using Personaleinsatzplaner.Berechnungen;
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
            m.Aktiv = false;
            m.Austrittsdatum = korrektur;
            using (FehlerTests.Dialoge())
                Assert.Empty(new StundenuebertragCalc(new DateTime(2025, 4, 30), new List<BOMitarbeiter> { m }).Data);
        }
    }
}
