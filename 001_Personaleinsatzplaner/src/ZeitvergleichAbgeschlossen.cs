/*
 * Database record that ties an employee to a read-only date. It belongs to the
 * ZeitvergleicheAbgeschlossen container of a DatenZentrum and uses the table
 * ZeitvergleichAbgeschlossen.
 */
using System;
using System.ComponentModel;

namespace Personaleinsatzplaner {
  public class ZeitvergleichAbgeschlossen : datenbankKlasse, Interface.IDatenfeldDatum, Interface.IDatenfeldMitarbeiter {

    [ReadOnly(true)]
    public DateTime Datum { get; set; }

    public BOMitarbeiter Mitarbeiter { get; set; }

    public override string GruppenName {
      get {
        return "Zeitvergleich Abgeschlossen";
      }
    }    

    public override IBOContainer GetGetParentListe (DatenZentrum datenZentrum) {
      return datenZentrum.ZeitvergleicheAbgeschlossen;
    }    
    
    public ZeitvergleichAbgeschlossen Self {
      get { return this; }
    }
    
    #region Methoden

    public override string TabellenName {
      get {
        return "ZeitvergleichAbgeschlossen";
      }
    }

    public override string ToStringUserReadable () {
      // Formats Mitarbeiter through its ToString, not ToStringUserReadable, and the date as
      // dd.MM.yy.
      return string.Format("Abgeschlossener Zeitabgleich: {0} am {1:dd.MM.yy}", Mitarbeiter, Datum);
    }
    #endregion
  }
}
