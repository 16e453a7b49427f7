/*
 * Builds the list of a department's possible colleagues, each tagged by how far they are from that
 * department, and turns the list into a nested context menu. GetKollegenRelativ reads all
 * employees from Program.Stamm and, on request, their additional department assignments.
 * GUIFilToolStripStammbaumRelativ groups that list first by branch, then by department, and adds
 * one menu item per entry. Branch and department are left null where they match those of the given
 * department. These null groups go straight into the enclosing menu level instead of a submenu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Berechnungen
{
    public class StammbaumRelativElement
    {
        /// <summary>
        /// Null when the employee is in the same branch as the reference department; Abteilung is
        /// likewise null for the same department.
        /// </summary>
        public BOFiliale Filiale { get; set; }
        public BOAbteilung Abteilung { get; set; }
        public BOMitarbeiter Mitarbeiter { get; set; }

        /// <summary>
        /// Employees in skip are left out, and with nurAktive so are those whose own record, main
        /// department or branch is inactive. With inklSpringer, each additional assignment adds one
        /// more entry, so the same employee can appear several times, once per department.
        /// </summary>
        public static List<StammbaumRelativElement> GetKollegenRelativ(BOAbteilung a,
            bool inklSpringer, bool nurAktive, IEnumerable<BOMitarbeiter> skip)
        {
            var eL = new List<StammbaumRelativElement>();
            // Alle Mitarbeiter durchgehen
            foreach (var mb in Program.Stamm.Mitarbeiter.Values.Where(
                x => (nurAktive ==false || x.Aktiv && x.Abteilung.Aktiv && x.ParentFiliale.Aktiv) && skip.Contains(x) == false))
            {
                // und den Mitarbeiter nach dem Verwandschaftsgrad den ersten Vorkommnissen zuteilen
                eL.Add(new StammbaumRelativElement() {
                    Mitarbeiter = mb,
                    Filiale = a.Filiale != mb.Abteilung.Filiale ? mb.Abteilung.Filiale : null,
                    Abteilung = a != mb.Abteilung ? mb.Abteilung : null });
            }
            // sind Springer-Mitarbeiter zulässig?
            if (inklSpringer)
            {
                // Ja, alle Mitarbeiter durchgehen
                foreach (var mb in Program.Stamm.MitarbeiterZusatzabteilungen.Values.Where(
                    x=> (nurAktive==false || x.Mitarbeiter.Aktiv && x.Mitarbeiter.Abteilung.Aktiv && x.Mitarbeiter.ParentFiliale.Aktiv) && skip.Contains(x.Mitarbeiter) == false))
                {
                    // und den Mitarbeiter nach dem Verwandschaftsgrad den ersten Vorkommnissen zuteilen
                    eL.Add(new StammbaumRelativElement()
                    {
                        Mitarbeiter = mb.Mitarbeiter,
                        Filiale = a.Filiale != mb.Abteilung.Filiale ? mb.Abteilung.Filiale : null,
                        Abteilung = a != mb.Abteilung ? mb.Abteilung : null
                    });
                }
            }
            return eL;
        }

        public static void GUIFilToolStripStammbaumRelativ(System.Windows.Forms.ToolStripItemCollection cms,
        ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aLo, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLo,
        BOAbteilung a,
        IEnumerable<BOMitarbeiter> ma,
        EventHandler clickEvent)
        {
            cms.Clear();
            // Alle möglichen Kollegen von der Filiale aus, in der die aktuelle Abteilung ist, gruppiert nach Filialen und Abteilungen
            foreach (var gF in GetKollegenRelativ(a, true, true, ma).GroupBy(x => x.Filiale).OrderBy(x => x.Key))
            {
                ToolStripItemCollection subCMS = cms;
                if (gF.Key != null)
                {
                    var miGF = new System.Windows.Forms.ToolStripMenuItem(gF.Key.Bezeichnung, Presentation.View.CreateFilialImage(gF.Key.Farbe));
                    cms.Add(miGF);
                    subCMS = miGF.DropDownItems;
                }
                // A department submenu is made only when this branch group holds more than one
                // department group; for example, a foreign branch with only one department lists
                // its employees directly under the branch item.
                var gAs = gF.GroupBy(x => x.Abteilung).OrderBy(x => x.Key);
                foreach (var gA in gAs)
                {
                    var sub2 = subCMS;
                    if (gA.Key != null && gAs.Count() > 1)
                    {
                        var miGA = new System.Windows.Forms.ToolStripMenuItem(gA.Key.Bezeichnung, Personaleinsatzplaner.Properties.Resources.Team);
                        subCMS.Add(miGA);
                        sub2 = miGA.DropDownItems;
                    }
                    foreach (var mb in gA.Select(x => x.Mitarbeiter).OrderBy(x => x.Bezeichnung))
                    {
                        // aLo and eLo are lookups, so an employee without entries gets an empty
                        // sequence, and thus a null day entry, instead of an exception.
                        var menuItem = new System.Windows.Forms.ToolStripMenuItem(
                            new ZusammenfassungTagMitarbeiterEinteilungen()
                            {
                                Mitarbeiter = mb,
                                a = aLo[mb].FirstOrDefault(),
                                eL = eLo[mb]
                            }.ToStringKurzzusammenfassungOhneDatum(),
                            Personaleinsatzplaner.Properties.Resources.Person,
                            clickEvent);
                        // The employee stored in Tag lets the shared clickEvent tell which
                        // colleague was chosen.
                        menuItem.Tag = mb;
                        sub2.Add(menuItem);
                    }
                }
            }
        }
    }
}
