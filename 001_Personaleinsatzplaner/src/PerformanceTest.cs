/*
 * Clones every branch together with its branch assignments, departments, department assignments,
 * employees and the employees' hour, day, task and description records, passing each clone to the
 * matching collection's AddInklInDBNeuAnlegen, and repeats this Faktor times to fill the database
 * with test data. Only a super administrator who answers Yes to two warnings gets past the gate.
 * Each level snapshots its source rows with ToList, filters them by reference against the original
 * parent, and redirects the clone's parent link to the parent clone built one level up, so the
 * copies form a tree parallel to the original.
 */
using System.Linq;

namespace Personaleinsatzplaner
{
    internal class PerformanceTest
    {
        public static void MultiplyData(int Faktor, DatenZentrum Datasource)
        {
            // The conditions short-circuit, so other users return without seeing any dialog. Both
            // dialogs default to Button2 (No), so pressing Enter cancels, and both must be
            // answered Yes.
            if (!Program.BenutzerAktuell.IsSuperAdministrator || System.Windows.Forms.MessageBox.Show("Ihre Datenbank " + Datasource.DBName + " wird dadurch unbrauchbar! Wollen Sie mit dem erstellen von Testdaten fortfahren?", "Testdaten generieren?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes || System.Windows.Forms.MessageBox.Show("Sind Sie ganz sicher?", "Sicher Testdaten generieren?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes)
                return;
            
            // Zero or a negative Faktor runs no pass. Each pass snapshots Filialen anew, so if the
            // add puts copies into Values, later passes copy earlier copies too: with 3 branches
            // and Faktor 2, pass 0 gives 6 and pass 1 gives 12.
            for (int f = 0; f < Faktor; f++)
            {
                // Schleife für alle Filialen
                foreach (BOFiliale filiale in Datasource.Filialen.Values.ToList())
                {
                    // The as-cast yields null if Clone returns another type, and the next line
                    // would then throw.
                    BOFiliale FilialeKopie = filiale.Clone() as BOFiliale;
                    // The clone is marked as not saved so it counts as a new record for the add
                    // below.
                    FilialeKopie.DatenbankStatus = Tools.Database.BOStatus.notSaved;
                    // The next free branch ID is taken from the cache of Program.Stamm, not from
                    // Datasource.
                    FilialeKopie.ID = Program.Stamm.Filialen.GetNextFreieIDInCache();
                    // The pass index is appended, so "Nord" becomes "Nord0" in pass 0, and a copy
                    // of "Nord0" made in pass 1 becomes "Nord01".
                    FilialeKopie.Bezeichnung = FilialeKopie.Bezeichnung + f.ToString();
                    // The clone must be added before its children are copied, because the children
                    // below are linked to it.
                    Datasource.Filialen.AddInklInDBNeuAnlegen(FilialeKopie);

                    // The whole table is cached before the Where below, so the filter can see
                    // every record; the load repeats for each branch.
                    Datasource.EinteilungFiliale.CacheAll(true);
                    // Schleife für alle EinteilungFilialen in der Filiale
                    foreach (BOEinteilungFiliale einteilungFiliale in Datasource.EinteilungFiliale.Values.Where(x => x.Filiale == filiale).ToList())
                    {
                        // The filter matched the original branch, and only the Filiale link of the
                        // clone is redirected here; no new ID is set.
                        BOEinteilungFiliale EinteilungFilialeKopie = einteilungFiliale.Clone() as BOEinteilungFiliale;
                        EinteilungFilialeKopie.Filiale = FilialeKopie;
                        EinteilungFilialeKopie.DatenbankStatus = Tools.Database.BOStatus.notSaved;
                        Datasource.EinteilungFiliale.AddInklInDBNeuAnlegen(EinteilungFilialeKopie);
                    }

                    // Schleife für alle Abteilungen in der Filiale
                    foreach (BOAbteilung Abteilung in Datasource.Abteilungen.Values.Where(x => x.Filiale == filiale).ToList())
                    {
                        // The department snapshot is filtered against the original branch, so
                        // departments moved to the clone are not seen here.
                        BOAbteilung AbteilungKopie = Abteilung.Clone() as BOAbteilung;
                        AbteilungKopie.DatenbankStatus = Tools.Database.BOStatus.notSaved;
                        // Unlike branches and employees, department IDs come from the Datasource
                        // cache.
                        AbteilungKopie.ID = Datasource.Abteilungen.GetNextFreieIDInCache();
                        AbteilungKopie.Bezeichnung = AbteilungKopie.Bezeichnung + f.ToString();
                        // The department clone is hung under the branch clone, which puts it into
                        // the copied tree.
                        AbteilungKopie.Filiale = FilialeKopie;
                        Datasource.Abteilungen.AddInklInDBNeuAnlegen(AbteilungKopie);

                        // This reloads the department assignments for each department, so their
                        // cost grows with the department count.
                        Datasource.EinteilungAbteilung.CacheAll(true);
                        // Schleife für alle EinteilungAbteilung in der Abteilung
                        foreach (BOEinteilungAbteilung einteilungAbteilung in Datasource.EinteilungAbteilung.Values.Where(x => x.Abteilung == Abteilung).ToList())
                        {
                            // Each department assignment clone is moved to the department clone
                            // and keeps the other cloned values.
                            BOEinteilungAbteilung EinteilungAbteilungKopie = einteilungAbteilung.Clone() as BOEinteilungAbteilung;
                            EinteilungAbteilungKopie.Abteilung = AbteilungKopie;
                            EinteilungAbteilungKopie.DatenbankStatus = Tools.Database.BOStatus.notSaved;
                            Datasource.EinteilungAbteilung.AddInklInDBNeuAnlegen(EinteilungAbteilungKopie);
                        }

                        // Schleife für alle Mitarbeiter in der Abteilung
                        foreach (BOMitarbeiter Mitarbeiter in Datasource.Mitarbeiter.Values.Where(x => x.Abteilung == Abteilung).ToList())
                        {
                            /********************************************************************************************* Mitarbeiter Kopie und hinzufügen*/
                            BOMitarbeiter MitarbeiterKopie = Mitarbeiter.Clone() as BOMitarbeiter;
                            // The status is reset before the ID and the links change, the same
                            // order as for branches and departments.
                            MitarbeiterKopie.DatenbankStatus = Tools.Database.BOStatus.notSaved;
                            // The employee ID comes from Program.Stamm, as the branch ID does.
                            MitarbeiterKopie.ID = Program.Stamm.Mitarbeiter.GetNextFreieIDInCache();
                            MitarbeiterKopie.Bezeichnung = MitarbeiterKopie.Bezeichnung + f.ToString();
                            // This link to the department clone is what ties the employee copy
                            // into the copied branch.
                            MitarbeiterKopie.Abteilung = AbteilungKopie;
                            Datasource.Mitarbeiter.AddInklInDBNeuAnlegen(MitarbeiterKopie);
                            /********************************************************************************************* Mitarbeiter Kopie und hinzufügen*/

                            Datasource.EinteilungMitarbeiterStunde.CacheAll(true);
                            // Schleife für alle EinteilungMitarbeiterStunde in dem Mitarbeiter
                            foreach (BOEinteilungMitarbeiterStunde einteilungMitarbeiterStunde in Datasource.EinteilungMitarbeiterStunde.Values.Where(x => x.Mitarbeiter == Mitarbeiter).ToList())
                            {
                                // Hour records are matched by the original employee, and their
                                // department link is kept separately.
                                BOEinteilungMitarbeiterStunde EinteilungMitarbeiterStundeKopie = einteilungMitarbeiterStunde.Clone() as BOEinteilungMitarbeiterStunde;
                                EinteilungMitarbeiterStundeKopie.DatenbankStatus = Tools.Database.BOStatus.notSaved;
                                // Both links are redirected, because an hour record points to a
                                // department and to an employee; otherwise the copy would still
                                // point to the original department.
                                EinteilungMitarbeiterStundeKopie.Abteilung = AbteilungKopie;
                                EinteilungMitarbeiterStundeKopie.Mitarbeiter = MitarbeiterKopie;
                                Datasource.EinteilungMitarbeiterStunde.AddInklInDBNeuAnlegen(EinteilungMitarbeiterStundeKopie);
                            }

                            // Each of the four record tables below is reloaded for every copied
                            // employee, which makes the run slower as the data grows.
                            Datasource.EinteilungMitarbeiterTag.CacheAll(true);
                            // Schleife für alle EinteilungMitarbeiterTag in dem Mitarbeiter
                            foreach (BOEinteilungMitarbeiterTag einteilungMitarbeiterTag in Datasource.EinteilungMitarbeiterTag.Values.Where(x => x.Mitarbeiter == Mitarbeiter).ToList())
                            {
                                // Day records are only re-linked to the employee clone.
                                BOEinteilungMitarbeiterTag EinteilungMitarbeiterTagKopie = einteilungMitarbeiterTag.Clone() as BOEinteilungMitarbeiterTag;
                                EinteilungMitarbeiterTagKopie.Mitarbeiter = MitarbeiterKopie;
                                EinteilungMitarbeiterTagKopie.DatenbankStatus = Tools.Database.BOStatus.notSaved;
                                Datasource.EinteilungMitarbeiterTag.AddInklInDBNeuAnlegen(EinteilungMitarbeiterTagKopie);
                            }

                            // Task assignments follow the same clone, re-link and add pattern as
                            // the day records.
                            Datasource.EinteilungMitarbeiterAufgabe.CacheAll(true);
                            // Schleife für alle EinteilungMitarbeiterAufgabe in dem Mitarbeiter
                            foreach (BOEinteilungMitarbeiterAufgabe einteilungMitarbeiterAufgabe in Datasource.EinteilungMitarbeiterAufgabe.Values.Where(x => x.Mitarbeiter == Mitarbeiter).ToList())
                            {
                                // Only the employee link is redirected; all other values come from
                                // the clone.
                                BOEinteilungMitarbeiterAufgabe EinteilungMitarbeiterAufgabeKopie = einteilungMitarbeiterAufgabe.Clone() as BOEinteilungMitarbeiterAufgabe;
                                EinteilungMitarbeiterAufgabeKopie.Mitarbeiter = MitarbeiterKopie;
                                EinteilungMitarbeiterAufgabeKopie.DatenbankStatus = Tools.Database.BOStatus.notSaved;
                                Datasource.EinteilungMitarbeiterAufgabe.AddInklInDBNeuAnlegen(EinteilungMitarbeiterAufgabeKopie);
                            }

                            // Descriptions are the last child type copied for each employee,
                            // before the loop moves on to the next employee.
                            Datasource.EinteilungMitarbeiterBeschreibung.CacheAll(true);
                            // Schleife für alle EinteilungMitarbeiterBeschreibung in dem Mitarbeiter
                            foreach (BOEinteilungMitarbeiterBeschreibung einteilungMitarbeiterBeschreibung in Datasource.EinteilungMitarbeiterBeschreibung.Values.Where(x => x.Mitarbeiter == Mitarbeiter).ToList())
                            {
                                // The description clone is re-linked to the employee clone and
                                // added, like the other employee records.
                                BOEinteilungMitarbeiterBeschreibung EinteilungMitarbeiterBeschreibungKopie = einteilungMitarbeiterBeschreibung.Clone() as BOEinteilungMitarbeiterBeschreibung;
                                EinteilungMitarbeiterBeschreibungKopie.Mitarbeiter = MitarbeiterKopie;
                                EinteilungMitarbeiterBeschreibungKopie.DatenbankStatus = Tools.Database.BOStatus.notSaved;
                                Datasource.EinteilungMitarbeiterBeschreibung.AddInklInDBNeuAnlegen(EinteilungMitarbeiterBeschreibungKopie);
                            }
                        }
                    }
                }
            }
        }
    }
}
