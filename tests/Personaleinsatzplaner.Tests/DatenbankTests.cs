/*
 * Checks that the shared database reached through Datenbank.Stamm reports the required schema
 * version and holds at least one branch and one user.
 */
using System.Linq;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    public class DatenbankTests
    {
        [Fact]
        public void NeueDatenbankHatDieBenoetigteVersionUndStandardwerte()
        {
            var dz = Datenbank.Stamm;
            Assert.Equal(statischeVariablen.BenötigteDatenbankVersion, dz.DBVersion.get(new FilterByFirst<BODBVersion>()).Values.First().DatenbankVersion);
            Assert.NotEmpty(dz.Filialen.Values);
            Assert.NotEmpty(dz.Benutzer.Values);
        }
    }
}
