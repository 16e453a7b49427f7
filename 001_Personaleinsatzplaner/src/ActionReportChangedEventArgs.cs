/*
 * Carries one progress report of an action as event data: a progress value, a message and a log
 * type. The constructor takes them in that order and sets all three.
 */
using System;
using System.Windows.Forms;
using Personaleinsatzplaner.Forms;

namespace Personaleinsatzplaner
{
   // Progressargument der Actions
   public class ActionReportChangedEventArgs : EventArgs
   {
      public String Message { get; set; }
      public Int32 Progress { get; set; }
      public LogType LogType { get; set; }


      public ActionReportChangedEventArgs(int pProgress, String pMesage, LogType pType)
      {
         Message = pMesage;
         Progress = pProgress;
         this.LogType = pType;
      }
   }
}
