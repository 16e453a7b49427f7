/*
 * Represents one clock-in or clock-out stamp for an employee at a branch, holding the date and the
 * time of day as decimal hours, plus static routines that create and evaluate stamps.
 * Zeit_Stempeln builds a stamp and saves it through
 * Program.Stamm.Zeitstempel.AddInklInDBNeuAnlegen. On a clock-out it also runs
 * Aktion_ZeitstempelToZeitaufzeichnung over the two latest stamps. ToggleAnwesenheit decides what
 * to stamp. With a positive PlanNurBestaetigenTolleranz it confirms the next shift start or stop
 * found by GetNextBestaetigbareEinteilung. Otherwise it clocks in unless GetOffeneAnmeldungen
 * reports an open clock-in. GUIEditieren carries an edited stamp time over to the time records
 * that start or stop at the old time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Personaleinsatzplaner.Aktionen;

namespace Personaleinsatzplaner {

  [DefaultProperty(nameof(UhrzeitGerundet))]
  public class BOZeitstempel : datenbankKlasse, Interface.IDatenfeldDatum, Interface.IDatenfeldMitarbeiter, Interface.IDatenfeldFiliale {
    public BOZeitstempel () {
    }

    /// <summary>
    /// Splits DatumUhrzeit into Datum and a four-decimal Uhrzeit and records the local IP from
    /// Tools.Network.TCP.GetIP. Zeit_Stempeln passes -1 for both departmentId and kasseId.
    /// </summary>
    public BOZeitstempel (DateTime DatumUhrzeit, BOFiliale filiale, BOMitarbeiter mitarbeiter, bool comming, bool imported, int departmentId, int kasseId) {
      DatumUhrzeitSplitten(DatumUhrzeit);
      this.Filiale = filiale;
      this.Mitarbeiter = mitarbeiter;
      this.Komme = comming;
      this.Imported = imported;
      this.AbteilungId = departmentId;
      this.KasseId = kasseId;
      this.ComputerIp = Tools.Network.TCP.GetIP();
    }

    #region DB-Rohdaten
    /// <summary>
    /// Raw foreign-key value of the Mitarbeiter column. The getter throws unless
    /// Program.StammIsNull is true, and the setter stores a value only when it is true and throws
    /// otherwise. Any other code path must use the Mitarbeiter navigation property instead.
    /// </summary>
    private int? mitarbeiterId;
    [Column("Mitarbeiter")]
    [Browsable(false)]
    [EntityFrameworkPropOnly]
    public int? MitarbeiterId {
      get {
        if (!Program.StammIsNull) throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
        return mitarbeiterId;
      }
      set {
        if (Program.StammIsNull) mitarbeiterId = value;
        else throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
      }
    }
    /// <summary>
    /// Raw value of the Filiale column, guarded by the same Program.StammIsNull check as
    /// MitarbeiterId.
    /// </summary>
    private int? filialeId;
    [Column("Filiale")]
    [Browsable(false)]
    [EntityFrameworkPropOnly]
    public int? FilialeId {
      get {
        if (!Program.StammIsNull) throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
        return filialeId;
      }
      set {
        if (Program.StammIsNull) filialeId = value;
        else throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
      }
    }
    #endregion

    [Browsable(true)]
    [Category("Wann")]
    [RefreshProperties(RefreshProperties.All)]
    public DateTime Datum { get; set; }
    /// <summary>
    /// Time of day in decimal hours, limited to 0–24; for example 14:15 is stored as 14.25. The
    /// setter rounds to four decimals, so the finest step is 0.0001 h, which is 0.36 s.
    /// </summary>
    private decimal uhrzeit;
    [Browsable(true)]
    [Description("4 Kommastellen")]
    [Category("Wann")]
    [RefreshProperties(RefreshProperties.All)]
    [Column(TypeName = "decimal(6, 4)")]
    [Range(0, 24, ErrorMessage = "Muss zwischen 0 und 24 liegen")]
    public decimal Uhrzeit {
      get {
        return uhrzeit;
      }
      set {
        uhrzeit = value.RoundTo4Digits();
      }
    }
    /// <summary>
    /// Reads and writes the same backing field as Uhrzeit, but at two decimals (0.01 h = 36 s).
    /// Setting it therefore drops the finer digits that Uhrzeit held.
    /// </summary>
    [Description("2 Kommastellen")]
    [DisplayName("Uhrzeit gerundet")]
    [Category("Wann")]
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
    [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [NotMapped]
    public decimal UhrzeitGerundet {
      get {
        return uhrzeit.RoundTo2Digits(); ;
      }
      set { 
        uhrzeit = value.RoundTo2Digits(); 
      }
    }

    
    public BOMitarbeiter Mitarbeiter { get; set; }
    public BOFiliale Filiale { get; set; }

    [Category("Wo")]
    public int AbteilungId { get; set; }

    [Category("Wo")]
    public int KasseId { get; set; }

    [Category("Wo")]
    public string ComputerIp { get; set; }

    [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
    [Category("Was")]
    public bool Komme { get; set; }

    [DisplayName("Live")]
    [Description("Falsch, wenn Eintrag nachträglich importiert oder manuell angelegt wurde")]
    [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
    public bool Imported { get; set; }

    /// <summary>
    /// Not stored; it is only the inverse of Komme, so setting Gehe = true sets Komme = false.
    /// </summary>
    [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
    [Category("Was")]
    [NotMapped]
    public bool Gehe {
      get {
        return !Komme;
      }
      set {
        Komme = !value;
      }
    }

    /// <summary>
    /// Adds Uhrzeit, rounded by RoundTo2Digits, as hours to the date part of Datum. GUIEditieren
    /// compares time-record start and stop values against this rounded form.
    /// </summary>
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("Wann")]
    [DisplayName("~ Datum & Uhrzeit")]
    [Description("Kann max 1 Minute niedriger sein, als andere Darstellung, da hier nie aufgerundet wird.")]
    public DateTime DatumUhrzeitRoundedTo2Decimals {
      get {
        return Datum.Date.Add(TimeSpan.FromHours((double)Uhrzeit.RoundTo2Digits()));
      }
    }
    /// <summary>
    /// Uses the full four-decimal Uhrzeit. GetNextBestaetigbareEinteilung and GetOffeneAnmeldungen
    /// order and compare stamps by this value.
    /// </summary>
    [Browsable(false)]
    public DateTime DatumUhrzeit {
      get {
        return Datum.Date.Add(TimeSpan.FromHours((double)Uhrzeit));
      }
    }

    [Description("Beim Zeitabgleich keine Warnung zeigen, " +
      "wenn Zeitstempel alleine da steht (ohne angrenzende Einteilung)")]
    [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
    public bool Ignorieren { get; set; }

    /// <summary>
    /// For example, 2:15:00 pm gives Datum at midnight of that day and Uhrzeit 14.25.
    /// </summary>
    private void DatumUhrzeitSplitten (DateTime value) {
      Datum = value.Date;

      Uhrzeit = value.TimeOfDay.TotalHours.RoundTo4Digits();
    }


    public override string GruppenName {
      get {
        return "Stempelzeiten";
      }
    }    

    public override IBOContainer GetGetParentListe (DatenZentrum datenZentrum) {
      return datenZentrum.Zeitstempel;
    }    

    [Browsable(false)]
    public BOZeitstempel Self {
      get { return this; }
    }

    #region Methoden

    public override string TabellenName {
      get {
        return "Zeitstempel";
      }
    }

    /// <summary>
    /// Dereferences Mitarbeiter and Filiale, so both must be set. Imported stamps get "
    /// (Bestätigt)" when the employee's PlanNurBestaetigenTolleranz is above 0 and " (Nacherfasst)"
    /// otherwise; live stamps get no suffix.
    /// </summary>
    public override string ToStringUserReadable () {
      return string.Format("{0} am {1:dddd dd.MM.yy} in {2} um {3} {4}{5}",
        Mitarbeiter.ToStringUserReadable(),
        Datum,
        Filiale.Bezeichnung,
        Uhrzeit.RoundTo2Digits().ToTimeStringRoundedHmm(),
        Komme ? "gekommen" : "gegangen",
        Imported ? (Mitarbeiter.ZeitstempelRegelung.PlanNurBestaetigenTolleranz > 0 ? " (Bestätigt)" : " (Nacherfasst)") : string.Empty);
    }

    /// <summary>
    /// Fügt bei Erfolg einen neuen Zeitstempel ein
    /// </summary>
    public static void Zeit_Stempeln (BOMitarbeiter pEmployee, BOFiliale pAgency, bool pComming) {
      // Stamps at the current moment with importiertOderManuell false, so the stamp counts as
      // live.
      DateTime DatumUhrzeit = DateTime.Now; // Zeit der nun auch gestempelt wird
      Zeit_Stempeln(pEmployee, pAgency, pComming, DatumUhrzeit, false);
    }

    /// <summary>
    /// Takes the rounded date-time before the base editor runs, so it can find the time records
    /// that still point at the old value.
    /// </summary>
    public override void GUIEditieren (object sender, EventArgs e) {
      var uhrzeitVorher = this.DatumUhrzeitRoundedTo2Decimals;
      base.GUIEditieren(sender, e);
      // Records are only moved when the rounded time changed and the day stayed the same; a change
      // of Datum leaves the records untouched.
      if (uhrzeitVorher != this.DatumUhrzeitRoundedTo2Decimals && this.Datum == uhrzeitVorher.Date) {
        // Records shorter than 0.01 h are ignored. SingleOrDefault throws if more than one
        // remaining record starts, or more than one stops, exactly at the old time.
        var zeitaufzeichnungenDesAMs = Program.Stamm.Zeitaufzeichnung.SelectE(this.Datum, this.Mitarbeiter).Where(x => x.Dauer >= 0.01m)
          .ToList();
        var zeitaufzeichnungMitStart = zeitaufzeichnungenDesAMs.Where(x => x.StartzeitDatum == uhrzeitVorher)
          .SingleOrDefault();
        var zeitaufzeichnungMitStop = zeitaufzeichnungenDesAMs.Where(x => x.StopzeitDatum == uhrzeitVorher)
          .SingleOrDefault();
        zeitaufzeichnungMitStart?.GUIStartVerschieben(this.Uhrzeit);
        zeitaufzeichnungMitStop?.GUIStopVerschieben(this.Uhrzeit);
      }
    }

    /// <summary>
    /// Stempelt den Start bzw. das Ende der nächsten bestätigbaren Einteilung des Mitarbeiters.
    /// Gibt es keine innerhalb der Toleranz, wird ein Hinweis angezeigt.
    /// </summary>
    public static void GuiEinteilungBestaetigen (
      BOMitarbeiter pEmployee, BOFiliale pAgency,
      IEnumerable<BOZeitstempel> stempelL,
      IEnumerable<BOZeitaufzeichnung> anwesendL
    ) {
      // The method does nothing when the tolerance is 0 or less. ToggleAnwesenheit only calls it
      // when the tolerance is positive.
      DateTime now = DateTime.Now;
      if (pEmployee.ZeitstempelRegelung.PlanNurBestaetigenTolleranz > 0) {
        // Today's shifts for the employee, without those whose status has Autozeitstempeln, sorted
        // by start. GetNextBestaetigbareEinteilung relies on this order for its grouping.
        var einteilungenMitStempelpflichtSorted = Program.Stamm.EinteilungMitarbeiterStunde
          .SelectE(now.Date, pEmployee)
          .Where(x => !x.Status.Autozeitstempeln)
          .OrderBy(x => x.Startzeit);

        var (einteilungAnmelden, einteilungAnmeldenNeueLogin, stempelUhrzeitAnmelden) = GetNextBestaetigbareEinteilung(
          pEmployee, stempelL, anwesendL, 
          einteilungenMitStempelpflichtSorted, 
          now);

        if (einteilungAnmelden != null) { 
          // The stamp uses the shift department's branch rather than pAgency. Its direction and
          // time come from the shift, not from now, and it is marked importiertOderManuell = true.
          Zeit_Stempeln(pEmployee, einteilungAnmelden.Abteilung.Filiale, einteilungAnmeldenNeueLogin.Value, stempelUhrzeitAnmelden.Value, true);
        } else {
          Tools.FadingMessageBox.Show(
            $"Einteilung-Start/Stop kann nur innerhalb von {pEmployee.ZeitstempelRegelung.PlanNurBestaetigenTolleranz} Minuten bestätigt werden. " +
            $"Abweichungen vom Dienstplan bitte separat melden.",
            $"Derzeit nichts da zu bestätigen",
            3);
        }
      }
    }

    /// <summary>
    /// Holt die nächste einteilungAnmelden / einteilungAnmeldenNeueLogin und stempelUhrzeitAnmelden
    /// </summary>
    public static (BOEinteilungMitarbeiterStunde einteilungAnmelden, bool? einteilungAnmeldenNeueLogin, DateTime? stempelUhrzeitAnmelden) GetNextBestaetigbareEinteilung(
      BOMitarbeiter pEmployee,
      IEnumerable<BOZeitstempel> stempelL,
      IEnumerable<BOZeitaufzeichnung> anwesendL,
      IEnumerable<BOEinteilungMitarbeiterStunde> einteilungenMitStempelpflichtSorted,
      DateTime stempelZeit) {

      // letzter Stempel & letzte Anwesendheit
      BOZeitstempel lastStempel = stempelL.OrderBy(x => x.DatumUhrzeit).LastOrDefault();
      // Only the latest stamp and the latest finished time record (by stop) are used as the
      // boundary that earlier shifts must lie beyond.
      BOZeitaufzeichnung lastAnwesend = anwesendL.OrderBy(x => x.StopzeitDatum).LastOrDefault();

      // Merges consecutive shifts at the same branch where one stops exactly when the next starts.
      // For example, 08:00–12:00 and 12:00–16:00 at one branch become one block from 08:00 to
      // 16:00.
      var einteilungenGruppiert = einteilungenMitStempelpflichtSorted.GroupAdjacentBy(
       (x, y) => x.StopzeitDatum == y.StartzeitDatum && x.Abteilung.Filiale == y.Abteilung.Filiale
        );
      // Blocks that can still be stopped are those whose end lies after the last stamp and after
      // the last record's stop.
      var einteilungenGrouped = einteilungenGruppiert.Where(x =>
          (lastStempel == null || x.Last().StopzeitDatum > lastStempel.DatumUhrzeit) &&
          (lastAnwesend == null || x.Last().StopzeitDatum > lastAnwesend.StopzeitDatum));

      // A start is confirmable when the block starts after the last stamp, or at the same moment
      // when that stamp was a clock-out, and not before the last record's stop. The first such
      // block whose start lies within ±tolerance minutes of stempelZeit wins, and its first shift
      // is returned.
      var einteilungAnmeldenHeute = einteilungenGruppiert.Where(x =>
        (lastStempel == null || x.First().StartzeitDatum > lastStempel.DatumUhrzeit || (x.First().StartzeitDatum == lastStempel.DatumUhrzeit && lastStempel.Gehe)) &&
        (lastAnwesend == null || x.First().StartzeitDatum >= lastAnwesend.StopzeitDatum)
      ).FirstOrDefault(x => x.First().StartzeitDatum.IsBetweenII(stempelZeit.Add(TimeSpan.FromMinutes((double)(pEmployee.ZeitstempelRegelung.PlanNurBestaetigenTolleranz * -1))), stempelZeit.Add(TimeSpan.FromMinutes((double)pEmployee.ZeitstempelRegelung.PlanNurBestaetigenTolleranz))))?.FirstOrDefault();
      // The stop candidate is the first block whose end lies within ±tolerance minutes, and the
      // block's last shift is returned.
      var einteilungAbmeldenHeute = einteilungenGrouped.FirstOrDefault(x => x.Last().StopzeitDatum.IsBetweenII(stempelZeit.AddMinutes(pEmployee.ZeitstempelRegelung.PlanNurBestaetigenTolleranz * -1), stempelZeit.AddMinutes(pEmployee.ZeitstempelRegelung.PlanNurBestaetigenTolleranz)))?.LastOrDefault();

      // A stop wins when it is not later than the start candidate. For example, with tolerance 15,
      // stempelZeit 12:05, block A ending 12:00 and block B at another branch starting 12:10, A's
      // stop at 12:00 is returned first. B's start at 12:10 then comes on the next call.
      if (einteilungAbmeldenHeute != null && (einteilungAnmeldenHeute == null || einteilungAbmeldenHeute.StopzeitDatum <= einteilungAnmeldenHeute.StartzeitDatum))
        return (einteilungAbmeldenHeute, false, einteilungAbmeldenHeute.StopzeitDatum);
      else if (einteilungAnmeldenHeute != null && (einteilungAbmeldenHeute == null || einteilungAnmeldenHeute.StartzeitDatum < einteilungAbmeldenHeute.StopzeitDatum)) {
        // When the last stamp sits exactly at the shift start, the clock-in moves 0.0001 h (0.36
        // s) later. Without this shift, both stamps would share one DatumUhrzeit and their order
        // would be undefined.
        if (lastStempel != null && lastStempel.DatumUhrzeit == einteilungAnmeldenHeute.StartzeitDatum)
          return (einteilungAnmeldenHeute, true, einteilungAnmeldenHeute.StartzeitDatum.Add(TimeSpan.FromHours(0.0001)));
        else
          return (einteilungAnmeldenHeute, true, einteilungAnmeldenHeute.StartzeitDatum);
      } else return (null, null, null);
    }


    /// <summary>
    /// Builds and persists the stamp. A clock-out also loads the employee's stamps from yesterday
    /// through today, takes the newest two by Datum and Uhrzeit, and runs
    /// Aktion_ZeitstempelToZeitaufzeichnung with AutoLogoutInterval. A failure of that action is
    /// shown in a message box rather than thrown.
    /// </summary>
    public static void Zeit_Stempeln (BOMitarbeiter pEmployee, BOFiliale pAgency, bool pComming, DateTime dateTime, bool importiertOderManuell) {
      BOZeitstempel appointment = new BOZeitstempel(dateTime, pAgency, pEmployee, pComming, importiertOderManuell, -1, -1);
      Program.Stamm.Zeitstempel.AddInklInDBNeuAnlegen(appointment);
      if (pComming == false) { // beim Gehen löst man mit der Aktion die Erkennung ein
        Aktion_ZeitstempelToZeitaufzeichnung a
          = new Aktion_ZeitstempelToZeitaufzeichnung(
            Program.Stamm.Zeitstempel.get(
              new FilterBetweenDateEmployee<BOZeitstempel>(dateTime.Date.AddDays(-1), dateTime.Date, pEmployee), true, true).Values.ToList()
            .OrderByDescending(x => x.Datum).ThenByDescending(x => x.Uhrzeit).Take(2).ToList(),
            Program.ConfigServer.AutoLogoutInterval, Program.Stamm, false);
        a.ausfuehren();

        if (a.Fehler != null) {
          System.Windows.Forms.MessageBox.Show(a.Fehler.Message);
        }
      }

      // When the stamp is for "now" (within 1 s), the method waits in 10 ms steps until 0.0001 h
      // (0.36 s) has passed. This makes an immediate next stamp get a larger four-decimal Uhrzeit.
      if (Math.Abs((DateTime.Now - dateTime).TotalSeconds) <= 1) {
        DateTime jetzt = dateTime;
        while (jetzt < dateTime.Add(TimeSpan.FromHours(0.0001f))) {
          System.Threading.Thread.Sleep(10);
          jetzt = DateTime.Now;
        }
      }
    }

    private static IEnumerable<BOZeitstempel> GetStempelLVortagUndHeute (BOMitarbeiter pEmployee) {
      var stempelLVortagUndHeuteEinesMitarbeiters =
              Program.Stamm.Zeitstempel.SelectE(
                DateTime.Now.Date.AddDays(-1), DateTime.Now.Date, pEmployee);
      return stempelLVortagUndHeuteEinesMitarbeiters;
    }

    private static IEnumerable<BOZeitaufzeichnung> GetAnwesenheitLVortagUndHeute (BOMitarbeiter pEmployee) {
      var anwesenheitenLVortagUndHeuteEinesMitarbeiters = Program.Stamm.Zeitaufzeichnung.SelectE(
                DateTime.Now.Date.AddDays(-1), DateTime.Now.Date, pEmployee);
      return anwesenheitenLVortagUndHeuteEinesMitarbeiters;
    }

    private static bool HasOpenLoginWithinSinceYesterday (
      IEnumerable<BOZeitstempel> stempelLVortagUndHeuteEinesMitarbeiters,
      IEnumerable<BOZeitaufzeichnung> anwesenheitenLVortagUndHeuteEinesMitarbeiters) {
      // True when at least one stamp counts as an open clock-in under the server's
      // AutoLogoutInterval in hours.
      return GetOffeneAnmeldungen(stempelLVortagUndHeuteEinesMitarbeiters, anwesenheitenLVortagUndHeuteEinesMitarbeiters, Program.ConfigServer.AutoLogoutInterval).Count() > 0;
    }

    public static bool HasOpenLoginWithinSinceYesterday (BOMitarbeiter pEmployee) {
      return HasOpenLoginWithinSinceYesterday(GetStempelLVortagUndHeute(pEmployee), GetAnwesenheitLVortagUndHeute(pEmployee));
    }

    
    /// <summary>
    /// Loads yesterday's and today's stamps and records once and passes them on. Without shift
    /// confirmation, an existing open clock-in leads to a clock-out; otherwise the employee clocks
    /// in.
    /// </summary>
    public static void ToggleAnwesenheit (BOMitarbeiter pEmployee, BOFiliale pAgency) {
      var stempelLVortagUndHeute = GetStempelLVortagUndHeute(pEmployee);
      var anwesenheitLVortagUndHeute = GetAnwesenheitLVortagUndHeute(pEmployee);
      
      if (pEmployee.ZeitstempelRegelung.PlanNurBestaetigenTolleranz > 0) {
        GuiEinteilungBestaetigen(pEmployee, pAgency, stempelLVortagUndHeute, anwesenheitLVortagUndHeute);
      } else {
        var login = HasOpenLoginWithinSinceYesterday(stempelLVortagUndHeute, anwesenheitLVortagUndHeute);
        Zeit_Stempeln(pEmployee, pAgency, !login);
      }
    }




    /// <summary>
    /// Throws ArgumentException for a null employee and stamps at the employee's ParentFiliale.
    /// </summary>
    public static void ToggleAnwesenheit (BOMitarbeiter pEmployee) {
      if (pEmployee == null) throw new ArgumentException("Es wurde kein Mitarbeiter angegeben");
      ToggleAnwesenheit(pEmployee, pEmployee.ParentFiliale);
    }
    #endregion
    #region statische Tools

    /// <summary>
    /// StempelL und Anmeldungen sind aus Performance-Gründen prefiltered
    /// </summary>
    /// <returns>Offene Anmeldungen</returns>
    public static IEnumerable<BOZeitstempel> GetOffeneAnmeldungen (
        IEnumerable<BOZeitstempel> pVorgefiltert,
        IEnumerable<BOZeitaufzeichnung> pFertigeZeitaufzeichnungenVorgefiltert,
        int autoLogoutIntervalStunden) {
      List<BOZeitstempel> offeneAnmeldungen = new List<BOZeitstempel>();
      foreach (var maGroup in pVorgefiltert.GroupBy(x => x.Mitarbeiter)) {
        // Each group has at least one stamp, so letzterStempel is not null. Only the employee's
        // newest stamp is checked, and an employee whose newest stamp is a clock-out has no open
        // clock-in.
        BOZeitstempel letzterStempel = maGroup.OrderBy(x => x.Datum).ThenBy(x => x.Uhrzeit).LastOrDefault();

        if (letzterStempel.Komme == true) {
          var relevanteFertigeZeitaufzeichnungen = pFertigeZeitaufzeichnungenVorgefiltert.Where(x => x.Mitarbeiter == maGroup.Key);

          // The one-minute buffer keeps a record whose stop lies up to a minute after the stamp
          // (its stop is rounded) from closing a clock-in made right after it.
          int rundungsFehlerBuffer = -1;
          // Any finished record of the employee that stops no more than one minute before the
          // clock-in counts as closing it.
          var z = relevanteFertigeZeitaufzeichnungen.FirstOrDefault(x => x.StopzeitDatum.Add(TimeSpan.FromMinutes(rundungsFehlerBuffer)) >= letzterStempel.DatumUhrzeit);
          if (z == default(BOZeitaufzeichnung)) {
            // Without a closing record, the clock-in stays open for autoLogoutIntervalStunden
            // hours. For example, a clock-in at 08:00 with an interval of 12 counts as open until
            // 20:00.
            if (letzterStempel.DatumUhrzeit.Add(TimeSpan.FromHours(autoLogoutIntervalStunden)) >= DateTime.Now)
              offeneAnmeldungen.Add(letzterStempel);
          }
        }
      }
      return offeneAnmeldungen;
    }

    #endregion
  }

}
