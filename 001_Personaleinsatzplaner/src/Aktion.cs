/*
 * Base class for user actions that can be run, undone and repeated. The constructor registers each
 * instance with Program. Status and Fehler keep each other consistent. AusfuehrenMitStatusfenster
 * opens a modal progress window, and the window's Load event starts a BackgroundWorker that runs
 * ausfuehren. During the run, reportProgress appends to the log and updates the window. On
 * completion the window closes and the log is shown. The static helpers scan a list of actions
 * from its end to pick the action to undo, repeat or report as running.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Personaleinsatzplaner
{
   public abstract class Aktion : IDisposable
   {
      /// <summary>
      /// Captured when the object is created; ToString prints it after the action's name.
      /// </summary>
      private DateTime erstelldatum = DateTime.Now;

      public enum aktionStatus
      {
         erzeugt,

         ausgefuehrt,

         zurueckgesetzt,

         wiederholt,
         fehlgeschlagen,
         abgebrochen,

         wirdZurueckgesetzt,
         wirdAusgefuehrt
      }

      // Konstruktor
      protected Aktion()
      {
         // This runs before the derived constructor's body, so the instance is registered before
         // the subclass has set any of its own fields.
         Program.RegisterAktion(this);
      }

      // LogprotokollAttribut
      public System.Text.StringBuilder LogProtokoll
      {
         get
         {
            return logprotokoll;
         }
      }
   
      /// <summary>
      /// Filled only by reportProgress; RunWorkerCompleted shows it, including after a failed run.
      /// </summary>
      private StringBuilder logprotokoll = new StringBuilder();

      // Fehler bei der Ausführung der Action
      public Exception Fehler
      {
         get
         {
            return fehler;
         }
         // A non-null error forces the status to fehlgeschlagen. The status is set before the
         // field, and the Status setter only clears errors for other states, so the two setters do
         // not recurse. Setting null leaves the status unchanged.
         set
         {
            // Wenn ein Fehler auftritt wird der Status automatisch angepasst
            if (null != value)
               Status = aktionStatus.fehlgeschlagen;

            fehler = value;

         }
      }

      private Exception fehler;

      // Das Fenster, in dem die Action gestartet wurde
      public Form ParentForm
      {
         get;
         set;
      }

      // Status der Aktion
      public aktionStatus Status 
      {
         get
         {
            return status;
         }
         // Any status other than fehlgeschlagen clears a stored error, so setting erzeugt or
         // ausgefuehrt also discards the earlier failure.
         set
         {
            // Wenn ein Fehler vorliegt, kann der Status nicht gesetzt werden
            // ein Fehler muss erst implizit (Status wird gesetzt) gelöscht werden
            if (aktionStatus.fehlgeschlagen != value && null != Fehler)
               Fehler = null;

            status = value;
         }
      }

      private aktionStatus status;
      
      // allgemeine Aktion ausführen
      public virtual void ausfuehren()
      {
         
      }

      // Abfrage auf Berechtigung von der Entitätsklasse
      public virtual bool isBenutzerBerechtigt()
      {
         // ggf. Debug
         if (null == Program.BenutzerAktuell)
            System.Console.WriteLine("Debug - wann tritt das ein?");
         
         // A missing user fails the same way as a missing permission. The error text comes from
         // the permission entry for this concrete type. Callers must check the result, because
         // nothing here stops ausfuehren from running.
         if (null == Program.BenutzerAktuell || !Program.BenutzerAktuell.IsBerechtigt(this.GetType()))
         {
            Fehler = new Exception(Zugriffsberechtigung.GetFromType(this.GetType()).GetFullErrorMessage(Aktionbezeichnung));
            Status = aktionStatus.fehlgeschlagen;
            return false;
         }

         return true;
      }

      public abstract string Aktionbezeichnung
      {
         get;
      }

      /// <summary>
      /// These objects exist only after AusfuehrenMitStatusfenster. A null worker tells
      /// reportProgress to only log.
      /// </summary>
      BackgroundWorker worker;
      Form statusfenster;
      Label statuslabel;
      ProgressBar fortschritsbalken;

      // Aktion wird in einem Statusfenster im eigenen Thread ausgeführt
      public void AusfuehrenMitStatusfenster()
      {
         // The worker must be assigned before the window is built, because the window's Load
         // handler starts it.
         worker = new BackgroundWorker();
         worker.WorkerReportsProgress = true;
         worker.ProgressChanged += new ProgressChangedEventHandler(bgWorker_ProgressChanged);
         worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
         worker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);

         initializeStatusfenster();
         // Blocks the caller until RunWorkerCompleted closes the window.
         statusfenster.ShowDialog();
      }

      // Aktion mit Fortschrittsanzeige im Worker ausführen
      private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         // Runs on the worker thread. UI updates have to go through reportProgress, and an
         // exception thrown here reaches RunWorkerCompleted as e.Error instead of the caller.
         this.ausfuehren();
      }

      // Fortschrittsanzeige im Worker abhandeln
      private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
      {
         // Raised on the thread that started the worker. A null message shows a waiting text. The
         // percentage must lie in the bar's default range of 0 to 100, or setting Value throws.
         if (null == e.UserState)
            statuslabel.Text = "warte...";
         else
            statuslabel.Text = e.UserState.ToString();

         fortschritsbalken.Value = e.ProgressPercentage;
      }

      // Ausführung abgeschlossen bzw ggf abgebrochen
      private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         // An exception from ausfuehren becomes Fehler, which also sets the status to
         // fehlgeschlagen.
         if (null != e.Error)
            Fehler = e.Error;

         statusfenster.Close();

         // Protokoll anzeigen
         Personaleinsatzplaner.Forms.TextMultiline.Show(this.logprotokoll.ToString(),"Log","Verlauf der letzten Aktion",true,Program.Hauptfenster);
      }

      // Komponenten für das Statusfenster initialisieren
      private void initializeStatusfenster()
      {
         // The window has no control box, so only RunWorkerCompleted closes it. A two-row table
         // holds the bar and then the label.
         statusfenster = new Form();
         statusfenster.Load += new EventHandler(statusFortschritt_Load);

         statusfenster.Text = "Fortschritt";
         statusfenster.Size = new Size(100, 100);
         statusfenster.ShowIcon = false;
         statusfenster.ShowInTaskbar = false;
         statusfenster.ControlBox = false;

         fortschritsbalken = new ProgressBar();
         fortschritsbalken.Style = ProgressBarStyle.Continuous;

         statuslabel = new Label();
         TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
         tableLayoutPanel.RowCount = 2;
         statusfenster.Controls.Add(tableLayoutPanel);
         tableLayoutPanel.Controls.Add(fortschritsbalken);
         tableLayoutPanel.Controls.Add(statuslabel);
         tableLayoutPanel.Dock = DockStyle.Fill;
         fortschritsbalken.Dock = DockStyle.Fill;
         statuslabel.Dock = DockStyle.Fill;
      }

      // Fortschrittsanzeige für die Aktion 
      private void statusFortschritt_Load(object sender, EventArgs e)
      {
         // Der Worker läuft im eigenen Thread
         worker.RunWorkerAsync();
      }

      // Aktion rückgängig machen
      public virtual void rueckgaengig()
      {

      }

      // Ausgabevariable läuft im Worker als Fortschrittsanzeige
      public void reportProgress(int _prozent, string _meldung)
      {
         // Each call writes one line, for example "<time>: 50/Speichern". This also happens when
         // ausfuehren runs directly without a worker.
         logprotokoll.Append(DateTime.Now.ToLongTimeString());
         logprotokoll.Append(": ");
         logprotokoll.Append(_prozent.ToString());
         logprotokoll.Append("/");
         logprotokoll.Append(_meldung);
         logprotokoll.Append("\n");

         if (null != worker)
            worker.ReportProgress(_prozent, _meldung);
      }

      #region statische Methoden

      // Wählt die letzte ausgeführte Action aus und macht diese rückgängig
      public static void letzteErfolgreicheAktionRueckgaengig(List<Aktion> _aktionenListe)
      {
         // Asks for confirmation with the action's ToString text, and does nothing if no action
         // qualifies or the user answers No.
         Aktion letzteErfolgreicheAktion = getLetzteErfolgreicheAktion(_aktionenListe);

         if (null != letzteErfolgreicheAktion)
         {
            if (null != letzteErfolgreicheAktion.ParentForm && !letzteErfolgreicheAktion.ParentForm.IsDisposed)
               letzteErfolgreicheAktion.ParentForm.Focus();

            if (DialogResult.Yes == MessageBox.Show(String.Format("Wollen Sie die Aktion {0} wirklich rückgängig machen?", letzteErfolgreicheAktion), "Rückgängig machen?", MessageBoxButtons.YesNo))
               letzteErfolgreicheAktion.rueckgaengig();
         }
      }

      // returns null if not found
      public static Aktion getLetzteErfolgreicheAktion(List<Aktion> _aktionenListe)
      {
         Aktion letzteErfolgreicheAktion = null;

         // Walks from newest to oldest and takes the first executed or repeated action whose
         // window is absent or still open. For example, in [A ausgefuehrt, B ausgefuehrt with
         // closed form] it returns A.
         for (Int32 i = _aktionenListe.Count - 1; i >= 0; i--)
         {
            if (_aktionenListe[i].Status == aktionStatus.ausgefuehrt ||
                _aktionenListe[i].Status == aktionStatus.wiederholt)
            {
               if (null == _aktionenListe[i].ParentForm || !_aktionenListe[i].ParentForm.IsDisposed)
               {
                  letzteErfolgreicheAktion = _aktionenListe[i];
                  break;
               }
            }
         }

         return letzteErfolgreicheAktion;
      }
      
      // returns null if not found
      public static Aktion getAktuellAusgefuehrteAktion(List<Aktion> _aktionenListe)
      {
         Aktion letzteWerdendeAktion = null;

         // Same backward scan as above, but for an action whose status is wirdAusgefuehrt.
         for (Int32 i = _aktionenListe.Count - 1; i >= 0; i--)
         {
            if (_aktionenListe[i].Status == Aktion.aktionStatus.wirdAusgefuehrt)
            {
               if (null == _aktionenListe[i].ParentForm || !_aktionenListe[i].ParentForm.IsDisposed)
               {
                  letzteWerdendeAktion = _aktionenListe[i];
                  break;
               }
            }
         }

         return letzteWerdendeAktion;
      }

      // Wählt die letzte nicht ausgeführte Action aus und wiederholt diese
      public static void letzteOffeneAktionWiederholen(List<Aktion> _aktionenListe)
      {
         Aktion letzteOffeneAktion = null;

         // Walks back while actions are not successful and stops at the first successful one, so
         // the pick is the oldest action after the last success. For example, [A ausgefuehrt, B
         // fehlgeschlagen, C zurueckgesetzt] gives B, while an empty list or a successful last
         // action gives null.
         for (Int32 i = _aktionenListe.Count - 1; i >= 0; i--)
         {
            if (_aktionenListe[i].Status != Aktion.aktionStatus.ausgefuehrt &&
                _aktionenListe[i].Status != Aktion.aktionStatus.wiederholt)
            {
               letzteOffeneAktion = _aktionenListe[i];
            }
            else
               break;
         }

         if (null != letzteOffeneAktion)
         {
            // The window check comes after the pick, so an action whose form has been closed is
            // not replaced by another; nothing happens.
            if (null == letzteOffeneAktion.ParentForm || !letzteOffeneAktion.ParentForm.IsDisposed)
            {
               if (null != letzteOffeneAktion.ParentForm && !letzteOffeneAktion.ParentForm.IsDisposed)
                  letzteOffeneAktion.ParentForm.Focus();

               if (DialogResult.Yes == MessageBox.Show(String.Format("Wollen Sie die Aktion {0} wirklich wiederholen?", letzteOffeneAktion), "Wiederholen?", MessageBoxButtons.YesNo))
               {
                  letzteOffeneAktion.wiederholen();

                  // wiederholen sets the status to wiederholt only when no error occurred; a
                  // failure is seen through Fehler.
                  if (null != letzteOffeneAktion.Fehler)
                     MessageBox.Show(letzteOffeneAktion.Fehler.Message, "Fehler beim Wiederholen");
               }
            }
         }
      }

      #endregion

      // prüft, ob die Parameter für ausfuehren() gültig sind
      public virtual Boolean CheckParametersOK()
      {
         // The default accepts everything; subclasses override it to validate their input.
         return true;
      }

      /// <summary>
      /// Resets to erzeugt first, which also clears any earlier error. After ausfuehren the status
      /// is set to wiederholt only if ausfuehren set no error.
      /// </summary>
      public virtual void wiederholen()
      {
         // Back to Initial State
         Status = aktionStatus.erzeugt;
         // Runs synchronously on the calling thread; the status stays erzeugt if ausfuehren
         // records an error.
         ausfuehren();
         if (null == Fehler)
            Status = aktionStatus.wiederholt;

      }

      public override string ToString()
      {
         // The timestamp is formatted with the current culture.
         return string.Format("{0} ({1})", Aktionbezeichnung, erstelldatum);
      }

      public virtual void Dispose()
      {
         // Each object is checked for null because the status window parts exist only after
         // AusfuehrenMitStatusfenster has run.
         if (null != worker)
            worker.Dispose();
         if (null != fortschritsbalken)
            fortschritsbalken.Dispose();
         if (null != statuslabel)
            statuslabel.Dispose();
         if (null != statusfenster)
            statusfenster.Dispose();

         GC.SuppressFinalize(this);
      }
   }
}
