using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>Menus that Mono built otherwise than the program meant.</summary>
    public class MenueTests
    {
        /// <summary>The texts of a record's context menu in Stammdaten, as the super administrator sees it.</summary>
        private static List<string> MenueTexteAlsAdministrator(datenbankKlasse objekt)
        {
            Program.BenutzerAktuell = Datenbank.Stamm.Benutzer.Values.First(x => x.IsSuperAdministrator);
            return objekt.GUIKontextmenueBeiAuswahl.Items.Cast<ToolStripItem>().Select(x => x.Text).ToList();
        }

        /// <summary>
        /// A department's context menu in Stammdaten offers the new entries of all three
        /// templates it takes in: employee, employee-department and minimum staffing.
        /// </summary>
        [Fact]
        public void AbteilungsmenueBietetAlleNeuEintraege()
        {
            var texte = MenueTexteAlsAdministrator(Datenbank.Stamm.Abteilungen.Values.First());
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
            var texte = MenueTexteAlsAdministrator(Datenbank.Stamm.Filialen.Values.First());
            Assert.Contains("Neuer Tägliche Aufgaben Eintrag", texte);
            Assert.Contains("Neuer Erforderte Qualifikation Eintrag", texte);
            Assert.Contains("Neuer Filialen-Mitverwaltung Eintrag", texte);
        }
    }
}
