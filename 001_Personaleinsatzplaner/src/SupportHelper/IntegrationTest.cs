/*
 * Opens one fixed settings file, loads master data and, inside a TransactionScopeWithFinalEvent,
 * inserts two staffing profiles and one profile unit that belongs to the first profile.
 */
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Tools.Database;

namespace Personaleinsatzplaner.SupportHelper
{
    class IntegrationTest
    {
        internal static void Test()
        {
            var kd = AllUserSettings.Konfigdatei.Oeffnen(@"C:\ProgramData\Ellemex\Personaleinsatzplaner\EinstellungenSchulungDemo.xml");
            DatenZentrum dz = new DatenZentrum(kd.VerbindungszeichenFolgeEllemexEntschluesselt);
            dz.getStammdaten(false, true);

            var BesetzungsprofileTest1 = new Besetzungsprofil
            {
                Bezeichnung = "Test1",
                DatenbankStatus = BOStatus.notSaved,
            };
            var BesetzungsprofileTest2 = new Besetzungsprofil
            {
                Bezeichnung = "Test2",
                DatenbankStatus = BOStatus.notSaved,
            };
            var BesetzungsprofileEinheitAnlegedt = new Besetzungsprofileinheit
            {
                Besetzungsprofil = BesetzungsprofileTest1,
                Startzeit = 8,
                Stopzeit = 10,
                Mindestbesetzung = 1,
                Umsatzanteil = 1,
                DatenbankStatus = BOStatus.notSaved
            };
            // The three new objects are handed to the scope as well as being inserted inside it.
            using (var tscope = new TransactionScopeWithFinalEvent(dz, BesetzungsprofileTest1, BesetzungsprofileTest2, BesetzungsprofileEinheitAnlegedt))
            {
                // The profile is inserted before the unit that references it.
                dz.Besetzungsprofile.AddInklInDBNeuAnlegen(BesetzungsprofileTest1);
                dz.Besetzungsprofile.AddInklInDBNeuAnlegen(BesetzungsprofileTest2);
                dz.Besetzungsprofileinheiten.AddInklInDBNeuAnlegen(BesetzungsprofileEinheitAnlegedt);
                // Complete is reached only if all three inserts return; an exception in any of
                // them skips it.
                tscope.Complete();
            }
        }
    }
}
