using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>
    /// The program's own MSTest classes, run here by MSTest's adapter (it finds test classes only in this
    /// assembly). Before them the program's state: the test database with Program.Stamm and Program.ConfigServer,
    /// and their test connection (statischeVariablen.TestConnString) on it.
    /// </summary>
    [TestClass]
    public class TestBeschaefitungstyp : Personaleinsatzplaner.TestBeschaefitungstyp
    {
        [AssemblyInitialize]
        public static void Anlegen(TestContext context) => statischeVariablen.TestConnString = Datenbank.ConnectionString;
    }

    [TestClass]
    public class TestBerechtigungsCheck : Berechnungen.TestBerechtigungsCheck { }

    [TestClass]
    public class TestPausenpruefung : Berechnungen.Pause.TestPausenpruefung { }

    [TestClass]
    public class TestAktion_ZeitstempelToZeitaufzeichnung : Aktionen.TestAktion_ZeitstempelToZeitaufzeichnung { }
}
