/*
 * Provides two menu actions: a manual database backup and a restore from a .bak file. Each action
 * first checks the current user and shows its result, or the message of any exception, in a
 * message box. A restore needs a confirmation and a backup path, which is prefilled with the
 * configured backup folder. It then stops the session's server-contact timer, restores the
 * database, closes the main window and starts the executable again.
 */
using System;
using System.Windows.Forms;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Forms;

namespace Personaleinsatzplaner.Aktionen.Simple
{
   class DatenbankSicherung
   {
      internal static void GuiBackupErstellen()
      {

         // A failed rights check ends the action before any backup work starts.
         if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinstellungenAendern, "Temporäre Datenbanksicherung erstellen"))
            return;

         try
         {
            Program.Stamm.CreateDBBackup("Manuell", true);
            MessageBox.Show("Sichern abgeschlossen!");
         }
         catch (Exception ex)
         {
            MessageBox.Show("Es ist beim Sichern ein Fehler aufgetreten\n" + ex.Message);
         }

      }

      internal static void GuiWiederherstellung()
      {
         // Restore checks two role flags instead of IsBerechtigt. A user passes if they hold at
         // least one of the two roles.
         if (!Program.BenutzerAktuell.IsPersonalverwalter && !Program.BenutzerAktuell.IsSuperAdministrator)
         {
            MessageBox.Show("Kann nur von Personalverwalter und Admin ausgeführt werden");
            return;
         }

         try
         {
            // MessageBoxDefaultButton.Button2 makes No the default, so pressing Enter cancels the
            // restore.
            if (DialogResult.Yes == MessageBox.Show("Sind Sie ganz sicher, dass sie die jetzige Datenbank löschen und einen anderen Datenstand einspielen wollen??\nMachen Sie umbedingt vorher noch Sicherung, wenn Sie derzeitige Daten noch benötigen!", "ACHTUNG!", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
            {
               object oParam1 = AktionParameters.ShowDialog(new pText() { Text = Program.ConfigServer.DatabaseBackupPfad }, "Datenbank wiederherstellen", "Geben Sie Pfad zu bestehender Backup-Datei an");

               // A null dialog result ends the action without touching the database.
               if (oParam1 == null)
                  return;

               pText p1 = (pText)oParam1;

               // Only the file name suffix is checked, and case is ignored. For example,
               // 'Sicherung.BAK' passes and 'Sicherung.bak.txt' is rejected. Whether the file
               // exists is not checked here.
               if (!p1.Text.ToLower().EndsWith(".bak"))
               {
                  MessageBox.Show("Datei muss mit '.bak' enden");
                  return;
               }
               // The timer is disabled before the restore so that it does not fire while the
               // database is being replaced. This step is skipped when no session is active.
               if (Program.SitzungAktuell != null)
                  Program.SitzungAktuell.TimerServerKontakt.Enabled = false;

               Program.Stamm.RestoreDBBackup(p1.Text);
               MessageBox.Show("Wiederherstellen abgeschlossen! Programm wird nun neu gestartet");
               Program.Hauptfenster.Close();
               // The new instance gets the single argument AutomatischeAnmeldungDeaktiviert. It is
               // started only after RestoreDBBackup returned without throwing.
               System.Diagnostics.Process.Start(Application.ExecutablePath, "AutomatischeAnmeldungDeaktiviert");
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show("Es ist beim Wiederherstellen ein Fehler aufgetreten\n" + ex.Message);
         }

      }
   }
}
