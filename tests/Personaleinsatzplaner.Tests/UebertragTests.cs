using System;
using System.Linq;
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
    }
}
