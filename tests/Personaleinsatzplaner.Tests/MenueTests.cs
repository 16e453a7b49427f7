using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>Menus that Mono built otherwise than the program meant.</summary>
    public class MenueTests
    {
        /// <summary>
        /// A department's context menu in Stammdaten offers the new entries of all three
        /// templates it takes in: employee, employee-department and minimum staffing.
        /// </summary>
        [Fact]
        public void AbteilungsmenueBietetAlleNeuEintraege()
        {
            DatenZentrum dz = Datenbank.Stamm;
            Program.BenutzerAktuell = dz.Benutzer.Values.First(x => x.IsSuperAdministrator);
            var texte = dz.Abteilungen.Values.First().GUIKontextmenueBeiAuswahl.Items.Cast<ToolStripItem>().Select(x => x.Text).ToList();
            Assert.Contains("Neuer Mitarbeiter Eintrag", texte);
            Assert.Contains("Neuer Mitarbeiter-Abteilungs-Springer Eintrag", texte);
            Assert.Contains("Neuer Minimalvorlagen Eintrag", texte);
        }

        /// <summary>
        /// A branch's context menu in Stammdaten offers the new entries of the daily-task,
        /// required-qualification and co-management templates it takes in after the department's.
        /// </summary>
        [Fact]
        public void FilialmenueBietetAlleNeuEintraege()
        {
            DatenZentrum dz = Datenbank.Stamm;
            Program.BenutzerAktuell = dz.Benutzer.Values.First(x => x.IsSuperAdministrator);
            var texte = dz.Filialen.Values.First().GUIKontextmenueBeiAuswahl.Items.Cast<ToolStripItem>().Select(x => x.Text).ToList();
            Assert.Contains("Neuer Tägliche Aufgaben Eintrag", texte);
            Assert.Contains("Neuer Erforderte Qualifikation Eintrag", texte);
            Assert.Contains("Neuer Filialen-Mitverwaltung Eintrag", texte);
        }
    }
}
