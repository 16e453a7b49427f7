/*
 * Compares one employee's time-clock records (Ist) for one day with that day's planned shift
 * allocations (Soll), and derives correction orders, items needing manual clarification, the hour
 * deviation and a text log. The constructor stores employee, date and rule set and then calls
 * Aktualisieren. Aktualisieren splits both sides at each other's start and stop times so that
 * equal parts can be matched exactly. It then applies the rule set's exceptions (auto-stamped
 * plans, early attendance before the first shift, forgotten breaks), the shifting rules and the
 * tiered edge-time rules. Results collect in AutokorrekturAuftrag and the two ManuelleBearbeitung
 * lists, which each Aktualisieren call recreates; UpdateAuswertungNachAktualisieren writes the
 * deviation and log, and MergeAutokorrekturAuftrag flattens overlapping orders. Two of the
 * exception rules also call BOZeitaufzeichnung.DeleteAnmeldung, so Aktualisieren does more than
 * fill this object's properties.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Tools.Time;
using System.Text;
using Tools.Enums;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;

namespace Personaleinsatzplaner.Berechnungen
{
  /// <summary>
  /// Vergleicht für einen Mitarbeiter an einem Tag die Zeitaufzeichnungen (Ist)
  /// mit den Einteilungen der Planung (Soll).
  /// </summary>
  public class SollIstZeitvergleichElement
  {
    public SollIstZeitvergleichElement(BOMitarbeiter pM, DateTime pD, List<BOZeitaufzeichnung> pI, List<BOEinteilungMitarbeiterStunde> pS, BOZeitstempelRegel pR)
    {
      Mitarbeiter = pM;
      Datum = pD;
      Regelset = pR;
      // Mitarbeiter, Datum and Regelset must be assigned before this call, because Aktualisieren
      // checks every record against Datum and reads Regelset and Mitarbeiter throughout.
      Aktualisieren(pI, pS);
    }

    #region Properties

    /// <summary>
    /// Text protocol of the last Aktualisieren run: the rule set used, the unmatched parts found
    /// and each rule applied. It is written even when the run stops early in a closed period.
    /// </summary>
    public String BerechnungsLog { get; set; }

    /// <summary>
    /// Aktualisieren compares this with each record's Datum by plain DateTime equality, so a record
    /// whose Datum differs only in its time of day counts as another date.
    /// </summary>
    public DateTime Datum { get; set; }

    /// <summary>
    /// Set only when the forgotten-break rule has called DeleteAnmeldung for a gap between shifts.
    /// Aktualisieren never resets it, and the same holds for the early-start flag below, so both
    /// stay true across later refreshes.
    /// </summary>
    public bool VollautomatischeAnpassungVorgenommen { get; set; } = false;

    /// <summary>
    /// Anwesenheit vor dem geplanten Schichtbeginn wurde automatisch entfernt.
    /// </summary>
    public bool VollautomatischeAnpassungVerfruehterBeginnStempelVorgenommen { get; set; } = false;

    /// <summary>
    /// Clock records with a strictly positive duration, filtered in Aktualisieren.
    /// GarKeineDurchgehendeAnwesenheit, MorgenVerspaetung and AbendsFrueherGegangen read this list,
    /// not the raw input.
    /// </summary>
    public List<BOZeitaufzeichnung> IstZeit { get; set; }

    /// <summary>
    /// Planned allocations with a strictly positive duration. The early-attendance and
    /// forgotten-break rules read the unfiltered input instead.
    /// </summary>
    public List<BOEinteilungMitarbeiterStunde> SollZeit { get; set; }

    /// <summary>
    /// Drives almost every decision in Aktualisieren. The closed-period check, however, reads
    /// Mitarbeiter.ZeitstempelRegelung, which need not be the same object.
    /// </summary>
    public BOZeitstempelRegel Regelset { get; set; }

    /// <summary>
    /// Used to reload the day's records in the parameterless Aktualisieren and for the break part
    /// created by the coarse break rule. Its PlusMinusKorrDatum marks the last closed day.
    /// </summary>
    public BOMitarbeiter Mitarbeiter { get; set; }

    /// <summary>
    /// Ergibt die Summe der Stunden, welche der betreffende Mitarbeiter am betreffenden Tag
    /// mehr (+) oder weniger (-) anwesend war als die Summe der geplanten Schichten für diesen Tag.
    /// </summary>
    public decimal AbweichungStunden { get; set; }

    /// <summary>
    /// Recomputed on every read from AbweichungStunden.
    /// </summary>
    public string AbweichungAsString { get => AbweichungStunden.ToTimeStringRoundedHmm(); }

    /// <summary>
    /// Benutzer-Interaktion notwendig wegen nicht automatisch lösbarem Soll-Ist Zeit-Konflikt.
    /// </summary>
    public bool NachfragenNoetig { get => ManuelleBearbeitungIstOhneSoll.Count + ManuelleBearbeitungSollOhneIst.Count > 0; }

    /// <summary>
    /// Automatisierte Anpassung (eines Stempels von Ist oder Soll) nach einem Anpassenskriterium.
    /// Auftrag parken in AutokorrekturAuftrag. 
    /// </summary>
    public bool AutokorrekturMoeglich { get => AutokorrekturAuftrag.Count > 0; }

    /// <summary>
    /// Es liegt kein einzige Zeitaufzeichnung "Ist" am betreffenden Tag vor
    /// </summary>
    public bool GarKeineDurchgehendeAnwesenheit { get => IstZeit.Count == 0; }

    /// <summary>
    /// Es liegt keine einzige Zeitaufzeichnung "Soll" am betreffenden Tag vor
    /// </summary>
    public bool GarKeinePlanung { get => SollZeit.Count == 0; }

    /// <summary>
        /// Früheste "Ist"-Zeit liegt später als früheste "Soll"-Zeit?
        /// </summary>
    public bool MorgenVerspaetung { get => IstZeit.Count > 0 && SollZeit.Count > 0 && IstZeit.Min(x => x.Startzeit) > SollZeit.Min(x => x.Startzeit); }


    /// <summary>
    /// Späteste "Ist"-Zeit liegt früher als späteste "Soll"-Zeit?
    /// </summary>
    public bool AbendsFrueherGegangen { get => IstZeit.Count > 0 && SollZeit.Count > 0 && IstZeit.Max(x => x.Stopzeit) < SollZeit.Max(x => x.Stopzeit); }

    /// <summary>
    /// Enthält Zeitstempel für die autokorrektur, falls Vollautomatische Korrektur möglich ist.
    /// </summary>
    public List<ParamHour> AutokorrekturAuftrag { get; set; }

    /// <summary>
    /// Enthält zu prüfende Eigenschaften nach der Ausführung. 
    /// </summary>
    public List<ParamHour> ManuelleBearbeitungIstOhneSoll { get; set; }

    /// <summary>
    /// Planned parts without matching attendance that a Nachfragen action left for the user.
    /// Together with ManuelleBearbeitungIstOhneSoll, this list makes NachfragenNoetig true and
    /// feeds GetAbweichungenUserZeigen.
    /// </summary>
    public List<ParamHour> ManuelleBearbeitungSollOhneIst { get; set; }
    #endregion
    #region Methoden

    /// <summary>
    /// Builds one message for all elements: a header line and a blank line, then one line per
    /// unplanned attendance part and one line per planned part without attendance, each prefixed
    /// with the element's date. Elements whose two manual lists are empty add nothing. An empty
    /// input list returns an empty string rather than the bare header.
    /// </summary>
    public static string GetAbweichungenUserZeigen(List<SollIstZeitvergleichElement> manuelleBearbeitungNoetig)
    {
      if (manuelleBearbeitungNoetig.Count() > 0)
      {
        StringBuilder fehler = new StringBuilder("Bitte Abweichungen vom Plan klären").AppendLine().AppendLine();
        foreach (var item in manuelleBearbeitungNoetig)
        {
          if (item.ManuelleBearbeitungIstOhneSoll.Count() > 0)
          {
            foreach (var stempel in item.ManuelleBearbeitungIstOhneSoll)
            {
              fehler.AppendFormat("{0}: Stempelzeit, obwohl ungeplant: {1}", Day.bequemeDatumsangabe(item.Datum), stempel.ToStringDurationOnly()).AppendLine();
            }
          }
          if (item.ManuelleBearbeitungSollOhneIst.Count() > 0)
          {
            foreach (var stempel in item.ManuelleBearbeitungSollOhneIst)
            {
              fehler.AppendFormat("{0}: Stempeln vergessen?: {1}", Day.bequemeDatumsangabe(item.Datum), stempel.ToStringDurationOnly()).AppendLine();
            }
          }
        }
        return fehler.ToString();
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Die letzten geladenen Einträge aus der Datenbank mit Konflikten bei der Zeitzuordnung.
    /// </summary>
    public void Aktualisieren()
    {
      // Reloads this employee's clock records and allocations for exactly this Datum from
      // Program.Stamm and recomputes everything. Both filters use the same Datum, so the date
      // check in the overload cannot fail here.
      this.Aktualisieren(
        Program.Stamm.Zeitaufzeichnung.Values.Where(x => x.Mitarbeiter == Mitarbeiter && x.Datum == Datum).ToList(),
        Program.Stamm.EinteilungMitarbeiterStunde.Values.Where(x => x.Mitarbeiter == Mitarbeiter && x.Datum == Datum).ToList()
        );
    }

    /// <summary>
    /// Vergleich von Aufzeichnungen in pI (Aufzeichnungen von Stempelzeiten - im das Ist) mit Einteilungen in pS.
    /// </summary>
    /// <param name="pI">Aufzeichnungen von Stempelzeiten</param>
    /// <param name="pS">Einteilungen in Planbestand</param>
    public void Aktualisieren(List<BOZeitaufzeichnung> pI, List<BOEinteilungMitarbeiterStunde> pS)
    {
      // Every record must belong to this element's day. A mixed list is rejected before any
      // property is replaced, so the previous results stay in place when this exception is thrown.
      if (pI.Any(x => x.Datum != this.Datum) || pS.Any(x => x.Datum != this.Datum))
      {
        throw new ArgumentException("Soll-Ist-Zeitvergleich Aktualisieren: Verschiedene Datums nicht erlaubt.");
      }

      StringBuilder sbBerechnungsLog = new StringBuilder();

      /// Jede Liste enthält Zeitaufzeichnung mit identischem Datum aber mit nicht zwangsläufig identischer Startzeit.
      /// Teilt an den Schnittpunkten, so dass zum Schluss keine überlappungen ersichtlich sind.
      AutokorrekturAuftrag = new List<ParamHour>();
      // The result lists are replaced rather than cleared, so a caller still holding an old list
      // keeps the previous results.
      ManuelleBearbeitungSollOhneIst = new List<ParamHour>();
      ManuelleBearbeitungIstOhneSoll = new List<ParamHour>();
      decimal ignoreSpan = 0.00m;

      // With ignoreSpan at zero, only records whose stop lies strictly after their start pass.
      // Zero-length and reversed entries are dropped from both sides.
      IstZeit = pI.Where(x => x.Stopzeit - x.Startzeit > ignoreSpan).ToList();

      SollZeit = pS.Where(x => x.Stopzeit - x.Startzeit > ignoreSpan).ToList();

      // Sorted, distinct start and stop times of the planned allocations; the attendance is cut at
      // these points below. Example: plans 8-12 and 12.5-17 give 8, 12, 12.5, 17.
      var lstSchnittpunkte = SollZeit.Select(x => x.Startzeit).Concat(SollZeit.Select(x => x.Stopzeit)).OrderBy(x => x).Distinct().ToList();


      //============================================================
      // Weil keine fixen Ränder bestehen könne, um sich benötigte Änderungen zu erleichtern:

      var rrSollZeit = pS
        .Where(y => !y.Status.Autozeitstempeln)
        .OrderBy(x => x.Startzeit)
        .FirstOrDefault();
      // rrSollZeit is the earliest allocation whose status is not auto-stamped, taken from the
      // unfiltered input. It defines the first shift start that the early-attendance rule measures
      // against.
      if (Regelset.RandZVorErstSchicht2AnwAnpass && rrSollZeit != default)
      {
        // This extra cut lies at the upper edge of the early-attendance window, so an attendance
        // part ends exactly there and the containment test in that rule can match. Example: shift
        // at 8.0 with RandZeitVorErsterSchicht1H 0.5 adds a cut at 7.5.
        lstSchnittpunkte.Add(rrSollZeit.Startzeit - Regelset.RandZeitVorErsterSchicht1H);
      }
      //============================================================

      var lstIstZeit = IstZeit.Select(x => x.Startzeit).Concat(IstZeit.Select(x => x.Stopzeit)).OrderBy(x => x).Distinct().ToList();

      // After attendance is split at the plan's cut points and the plan at the attendance's cut
      // points, time present on both sides appears as parts with identical start and stop.
      // Example: attendance 7.5-12 and plan 8-12 give attendance parts 7.5-8 and 8-12.
      List<ParamHour> listIstTeile = SollIstZeitvergleich.SplitZeitaufzeichnungen(IstZeit, lstSchnittpunkte).OrderBy(x => x.HourStart).ToList(); // ToList notwendig



      List<ParamHour> listSollTeile = SollIstZeitvergleich.SplitSoll(SollZeit, lstIstZeit).OrderBy(x => x.HourStart).ToList();// ToList notwendig

      // Unplanned attendance: attendance parts with no plan part of exactly the same start and
      // stop. In the example above this is 7.5-8. The exact two-sided comparison is why both sides
      // are split first.
      List<ParamHour> istOhneSoll = listIstTeile.Where(x => !listSollTeile.Any(y => y.HourStart == x.HourStart && y.HourStop == x.HourStop)).OrderBy(x => x.HourStart).ToList();

      // Mirror image of the line above: plan parts with no identical attendance part. These two
      // lists feed the exceptions and the rules, and finally AbweichungStunden.
      List<ParamHour> sollOhneIst = listSollTeile.Where(x => !listIstTeile.Any(y => y.HourStart == x.HourStart && y.HourStop == x.HourStop)).OrderBy(x => x.HourStart).ToList();

      sbBerechnungsLog.AppendLine().AppendFormat("Verwendetes Regelset: {0}", Regelset.Bezeichnung).AppendLine().AppendLine();

      //====================== Verarbeitung Ergebnis
      if (istOhneSoll.Count > 0)
      {
        sbBerechnungsLog.AppendLine("Analyse: Anwesenheitszeiten ohne Planung:");
        foreach (var item in istOhneSoll)
        {
          sbBerechnungsLog.AppendFormat(" {0}", item.ToStringOhneStatus()).AppendLine();
        }
      }

      if (sollOhneIst.Count > 0)
      {
        sbBerechnungsLog.AppendLine("Analyse: Planung ohne Anwesenheitszeiten:");
        foreach (var item in sollOhneIst)
        {
          // Plan parts are logged with ParamHour's default ToString, while the attendance parts
          // above use ToStringOhneStatus.
          sbBerechnungsLog.AppendFormat(" {0}", item).AppendLine();
        }
      }

      // A01: 
      // NLZ-Ausnahmebedingung umsetzen
      // Geplante Einteilungen mit Auto-Zeitstempel gelten als Anwesenheit
      if (Regelset.NLZAutoStempeln)
      {
        // A01: missing plan parts whose status is auto-stamped count as attended. They move from
        // sollOhneIst into the attendance parts, and that list is re-sorted with ParamHour's own
        // ordering. istOhneSoll is left as it is.
        var nlzAnmeldungen = sollOhneIst.Where(x => x.Status.Autozeitstempeln).ToList();
        if (nlzAnmeldungen.Count > 0)
        {
          sollOhneIst.RemoveRange(nlzAnmeldungen);
          listIstTeile.AddRange(nlzAnmeldungen);
          listIstTeile.Sort();

          sbBerechnungsLog.AppendLine("Auto-Zeitstempel:");
          foreach (var item in nlzAnmeldungen)
          {
            sbBerechnungsLog.AppendFormat(" {0}", item).AppendLine();
          }

        }
      }

      // A02: 
      // RandZeit-Ausnahmebedingung für ersten Schichtbeginn umsetzen
      if (Regelset.RandZVorErstSchicht2AnwAnpass && rrSollZeit != default)
      {
        // A02: only the earliest unplanned attendance part is checked, because istOhneSoll is
        // sorted by start. If it begins in the window from RandZeitVorErsterSchicht2H to
        // RandZeitVorErsterSchicht1H before the first shift, the window is removed. Example: shift
        // 8.0, 2H 1.0, 1H 0.5 gives the window 7.0-7.5. A stamp from 7.25 then loses 7.25-7.5,
        // while 7.5-8 remains for the edge-time rules further down.
        var rrIstOhneSoll = istOhneSoll.FirstOrDefault();
        if (rrIstOhneSoll != null)
        {
          decimal AbwesendBereichStart = rrSollZeit.Startzeit - Regelset.RandZeitVorErsterSchicht2H;
          if (rrIstOhneSoll.HourStart >= AbwesendBereichStart)
          {
            decimal AbwesendBereichStop = rrSollZeit.Startzeit - Regelset.RandZeitVorErsterSchicht1H;
            if (rrIstOhneSoll.HourStart < AbwesendBereichStop)
            {
              // Both window edges must lie at or before the shift start. A configuration that puts
              // either edge after the shift start raises an exception here.
              if (AbwesendBereichStop > rrSollZeit.Startzeit || AbwesendBereichStart > rrSollZeit.Startzeit)
              {
                throw new InvalidOperationException(string.Format("Sollte nicht passieren: Zu kürzende Anwesenheit geht von {0} bis {1} - " +
                  "also nach erster stempelbaren Einteilung {2}", AbwesendBereichStop, AbwesendBereichStart, rrSollZeit.Startzeit));
              }

              // In a closed period nothing is deleted; the log explains why and the run ends, with
              // the deviation computed from the lists as they stand. No order or manual item
              // exists yet at this point, so such an element reports neither AutokorrekturMoeglich
              // nor NachfragenNoetig, and MergeAutokorrekturAuftrag is skipped.
              if (KeineAnwesenheitAutomatisch_DaImAbgeschlossenenZeitraum)
              {
                sbBerechnungsLog.AppendLine($"Tag ({Datum:d}) bereits abgeschlossen (Letzter Stundenübertrag per {Mitarbeiter.PlusMinusKorrDatum:d}). " +
                  $"Laut Zeitabgleich würde Anwesenheit vor geplanter Startzeit ({AbwesendBereichStart.ToTimeStringRoundedHHmm()} - " +
                  $"{AbwesendBereichStop.ToTimeStringRoundedHHmm()}) entfernt. Diese Regel ({Mitarbeiter.ZeitstempelRegelung.Bezeichnung})" +
                  $" ist im abgeschlossenen Zeitraum nicht anwendbar. Der Abgleich wird an dieser Stelle abgebrochen.");
                UpdateAuswertungNachAktualisieren(sbBerechnungsLog, istOhneSoll, sollOhneIst);
                return;
              }
              else
              {
                // Calls DeleteAnmeldung for the whole window on this employee and day. The
                // matching parts are then dropped from the in-memory lists, so the rest of this
                // run works with the shortened attendance.
                BOZeitaufzeichnung.DeleteAnmeldung(rrSollZeit.Datum, rrSollZeit.Mitarbeiter, AbwesendBereichStart, AbwesendBereichStop, true);
                VollautomatischeAnpassungVerfruehterBeginnStempelVorgenommen = true;
                // Only parts lying fully inside the window are removed. ToList takes a copy, which
                // allows removing from istOhneSoll inside the loop.
                foreach (var istZuKürzen in istOhneSoll.Where(y => y.HourStart >= AbwesendBereichStart && y.HourStop <= AbwesendBereichStop).ToList())
                {
                  // A removed part ending after the shift start would cut into planned time, and
                  // this check stops the run in that case.
                  if (istZuKürzen.HourStop > rrSollZeit.Startzeit)
                  {
                    throw new InvalidOperationException(string.Format("Sollte nicht passieren: Zu kürzende Anwesenheit endet um {0} - " +
                      "also nach erster stempelbaren Einteilung {1}", istZuKürzen.HourStop, rrSollZeit.Startzeit));
                  }
                  istOhneSoll.Remove(istZuKürzen);
                  listIstTeile.Remove(istZuKürzen);
                  sbBerechnungsLog.AppendLine("Anwesenheit später beginnen:");
                  sbBerechnungsLog.AppendFormat(" streiche {0}", istZuKürzen).AppendLine();
                }
              }
            }
          }
        }
      }

      // A03: 
      // Vergessene Pausen automatisch ausstempeln


      if (Regelset.VergessenePauseAutoStempeln && pI.Count > 0 && pS.Count > 1)
      {

        // A03 needs at least one stamp and at least two allocations, since a gap requires two
        // shifts. The employment type's MaxStundenProTag serves as a distance: with two stamps the
        // rule still runs when the second starts more than that many hours after the first ends.
        // Two closer stamps, or three or more stamps, skip the rule.
        var mindestabstandNachtschichtZurNaechstenTagschicht = pI.First().Mitarbeiter.Beschaeftigungstyp.MaxStundenProTag;

        if (pI.Count() == 1 ||
            (pI.Count() == 2 && pI.First().Stopzeit + mindestabstandNachtschichtZurNaechstenTagschicht < pI.Last().Startzeit))
        {
          // evtl. Pause ausstempeln

          foreach (var z in pI)
          {
            // rrSollZeit: Alle Schichten, die sich mit der Anwesenheit überschneiden
            List<BOEinteilungMitarbeiterStunde> rrSollZeit_all = pS.Where(x =>
              (x.Startzeit >= z.Startzeit && x.Startzeit < z.Stopzeit) ||
              (x.Stopzeit > z.Startzeit && x.Stopzeit <= z.Stopzeit) ||
              (z.Startzeit >= x.Startzeit && z.Startzeit < x.Stopzeit) ||
              (z.Stopzeit > x.Startzeit && z.Stopzeit <= x.Stopzeit)
              ).OrderBy(x => x.Startzeit).ToList();

            // rrSollZeit_all holds every allocation overlapping stamp z in any of the four ways,
            // ordered by start. A break can only be found when one stamp spans two or more of
            // them. Example: stamp 8-17 with shifts 8-12 and 12.5-17 yields both shifts.
            if (rrSollZeit_all.Count > 1)
            {
              // Tolerance in hours, taken from the employee's own rule; it is printed below
              // multiplied by 60 as minutes.
              var abgestimmterArbeitsbeginn = z.Mitarbeiter.ZeitstempelRegelung.PauseAutoStempelToleranz;

              // Allocations ending after z's start minus the distance above. Their first start and
              // last stop are compared with the stamp.
              var all = pS
                .Where(x => x.Stopzeit > z.Startzeit - mindestabstandNachtschichtZurNaechstenTagschicht)
                .OrderBy(x => x.Startzeit)
                .ToList();

              // The rule is skipped when the stamp began more than the tolerance after the first
              // start, or ended more than the tolerance before the last stop. Example: tolerance
              // 0.25, first shift 8.0, stamp from 8.5: 8.25 < 8.5, so nothing is removed.
              var verspaetetBegonnenOderZuFruehtAufgehört = all.First().Startzeit + abgestimmterArbeitsbeginn < z.Startzeit
                || all.Last().Stopzeit - abgestimmterArbeitsbeginn > z.Stopzeit;

              if (verspaetetBegonnenOderZuFruehtAufgehört)
              {
                sbBerechnungsLog.AppendLine("Auto-Pausen-Ausstempeln:")
                .AppendFormat(" Übersprungen weil mehr als {0:0} Minuten verspätet begonnen oder zu früh aufgehört", abgestimmterArbeitsbeginn * 60).AppendLine();
              }
              else
              {
                // Walks consecutive overlapping shifts; each positive gap from one shift's stop to
                // the next shift's start is treated as a forgotten break. With 8-12 and 12.5-17
                // the gap is 12-12.5. Touching or overlapping shifts give no positive gap and are
                // passed over.
                decimal lueckeStart = rrSollZeit_all.FirstOrDefault().Stopzeit;
                for (int i = 1; i < rrSollZeit_all.Count; i++)
                {
                  var al = rrSollZeit_all[i];
                  decimal lueckeStop = al.Startzeit;

                  if (lueckeStart < lueckeStop)
                  {
                    // Same closed-period stop as in A02: the log explains it, and the run ends
                    // before any order or manual item exists.
                    if (KeineAnwesenheitAutomatisch_DaImAbgeschlossenenZeitraum)
                    {
                      sbBerechnungsLog.AppendLine($"Tag ({Datum:d}) bereits abgeschlossen (Letzter Stundenübertrag per {Mitarbeiter.PlusMinusKorrDatum:d}). " +
                      $"Laut Zeitabgleich würde Anwesenheit während angenommener Pausenzeit ({lueckeStart.ToTimeStringRoundedHHmm()} - " +
                      $"{lueckeStop.ToTimeStringRoundedHHmm()}) entfernt. Diese Regel ({Mitarbeiter.ZeitstempelRegelung.Bezeichnung})" +
                      $" ist im abgeschlossenen Zeitraum nicht anwendbar. Der Abgleich wird an dieser Stelle abgebrochen.");
                      UpdateAuswertungNachAktualisieren(sbBerechnungsLog, istOhneSoll, sollOhneIst);
                      return;
                    }
                    else
                    {
                      // After DeleteAnmeldung for the gap, the run expects an unplanned attendance
                      // part with exactly the gap's start and stop. The earlier splits produce
                      // this part when the stamp covers the gap. If no such part is found, an
                      // exception ends the run.
                      BOZeitaufzeichnung.DeleteAnmeldung(al.Datum, al.Mitarbeiter, lueckeStart, lueckeStop, true);
                      VollautomatischeAnpassungVorgenommen = true;
                      ParamHour h = istOhneSoll.FirstOrDefault(x => x.HourStart == lueckeStart && x.HourStop == lueckeStop);
                      if (h != null)
                      {
                        istOhneSoll.Remove(h);
                        listIstTeile.Remove(h);
                        sbBerechnungsLog.AppendLine("Auto-Pausen-Ausstempeln:");
                        sbBerechnungsLog.AppendFormat(" {0}", h).AppendLine();
                      }
                      else
                      {
                        throw new InvalidOperationException("Beim automatischen stempeln von vergessenen Pausen ist ein Fehler aufgetreten beim Austragen");
                      }
                    }
                  }
                  // The next gap starts at the stop of the shift just visited, so with three
                  // shifts both gaps are checked in order.
                  lueckeStart = al.Stopzeit;

                }//for
              }
            }
          }

        }
      }



      // ====================================================================
      // Auflösung Schnittpunkt-Unterschiede
      if (istOhneSoll.Count != 0 || sollOhneIst.Count != 0)
      {
        // Eines von zwei
        // A Geplant, nicht eingestempelt
        // B eingestempelt, nicht geplant

        if (istOhneSoll.Count > 0 && listSollTeile.Count == 0) // Planung komplett fehlt
        {
          // This branch runs when attendance remains but no plan part exists at all, and
          // NichtGeplant decides. NichtsTun turns each part into an order with the employee's
          // standard status and a department from GetTargetAbteilung. Nachfragen moves all parts
          // to the manual list. Other action values leave the parts counted only in the deviation.
          switch (Regelset.NichtGeplant) // 
          {
            case BOZeitstempelRegel.AngleichAktion.NichtsTun:
              foreach (var item in istOhneSoll)
              {
                ParamHour h = new ParamHour(item.DateStart, item.Employee, item.HourStart, item.HourStop)
                {
                  Status = item.Employee.Standardstatus,
                  Department = GetTargetAbteilung(listSollTeile, item)
                };
                AutokorrekturAuftrag.Add(h);
                sbBerechnungsLog.AppendLine("Regel: 'Nicht Geplant':");
                sbBerechnungsLog.AppendFormat(" {0}", h).AppendLine();
              }
              break;

            case BOZeitstempelRegel.AngleichAktion.Nachfragen:
              ManuelleBearbeitungIstOhneSoll.AddRange(istOhneSoll);
              break;
          }
        }
        else if (sollOhneIst.Count > 0 && (pI.Count == 0 || listIstTeile.Count == 0)) // Logisch fehlt
        {
          // Mirror branch: plan parts remain, but there is no stamp or no attendance part left.
          // NichtsTun creates orders with the plan parts' times without setting Status, unlike the
          // branch above. Nachfragen moves all parts to the manual list.
          switch (Regelset.NichtGekommen) // 
          {
            case BOZeitstempelRegel.AngleichAktion.NichtsTun:
              foreach (var item in sollOhneIst)
              {
                ParamHour h = new ParamHour(item.DateStart, item.Employee, item.HourStart, item.HourStop);
                AutokorrekturAuftrag.Add(h);
                sbBerechnungsLog.AppendLine("Regel: 'Nicht Anwesend':");
                sbBerechnungsLog.AppendFormat(" {0}", h).AppendLine();
              }
              break;

            case BOZeitstempelRegel.AngleichAktion.Nachfragen:
              ManuelleBearbeitungSollOhneIst.AddRange(sollOhneIst);
              break;
          }
        }
        else
        {
          // Mixed case: both sides have parts. The outer bounds are read from the first and last
          // parts, so they rely on both lists being in start order.
          decimal minIst = listIstTeile.First().HourStart;
          decimal minSoll = listSollTeile.First().HourStart;
          decimal maxIst = listIstTeile.Last().HourStop;
          decimal maxSoll = listSollTeile.Last().HourStop;


          // Verschieben chooses the bounds passed to SollAnIstAngleichen. Immer passes 0 and 24,
          // Pausen passes the plan's first start and last stop, and PausenEingeschraenktAufIst
          // passes the overlap of the plan's span and the attendance's span.
          switch (Regelset.Verschieben)
          {
            case BOZeitstempelRegel.Verschiebung.Immer:
              {
                var modifiedSollOhneIst = SollIstZeitvergleich.SollAnIstAngleichen(
                  istOhneSoll, sollOhneIst, listSollTeile, listIstTeile,
                  0, 24, 0);
                AutokorrekturAuftrag.AddRange(modifiedSollOhneIst);

                sbBerechnungsLog.AppendLine("Regel 'Immer verschieben':");

                foreach (var item in modifiedSollOhneIst)
                {
                  sbBerechnungsLog.AppendFormat(" {0:0:0:0}", item).AppendLine();
                }
              }
              break;
            case BOZeitstempelRegel.Verschiebung.Pausen:
              {
                var modifiedSollOhneIst = SollIstZeitvergleich.SollAnIstAngleichen(
                 istOhneSoll, sollOhneIst, listSollTeile, listIstTeile,
                 minSoll, maxSoll, 0);
                AutokorrekturAuftrag.AddRange(modifiedSollOhneIst);
                sbBerechnungsLog.AppendLine("Regel 'Pausen verschieben (Verspätung einholbar)':");

                foreach (var item in modifiedSollOhneIst)
                {
                  sbBerechnungsLog.AppendFormat(" {0:0:0:0}", item).AppendLine();
                }
              }
              break;
            case BOZeitstempelRegel.Verschiebung.PausenEingeschraenktAufIst:
              {
                // Example: attendance 7.5-16 and plan 8-17 give the bounds 8 and 16, the later
                // start and the earlier stop.
                var modifiedSollOhneIst = SollIstZeitvergleich.SollAnIstAngleichen(
                  istOhneSoll, sollOhneIst, listSollTeile, listIstTeile,
                  minIst > minSoll ? minIst : minSoll, maxIst < maxSoll ? maxIst : maxSoll, 0);
                AutokorrekturAuftrag.AddRange(modifiedSollOhneIst);
                sbBerechnungsLog.AppendLine("Regel 'Pausen verschieben':");

                foreach (var item in modifiedSollOhneIst)
                {
                  sbBerechnungsLog.AppendFormat(" {0:0:0:0}", item).AppendLine();
                }
              }
              break;
            case BOZeitstempelRegel.Verschiebung.PausenGrobAnpassen:
              {
                // Anpassung nur, wenn Ist und Soll aus je zwei zusammenhängenden Blöcken bestehen
                var groupedSoll = listSollTeile.GroupAdjacentBy((x, y) => x.HourStop == y.HourStart);
                var groupedIst = listIstTeile.GroupAdjacentBy((x, y) => x.HourStop == y.HourStart);
                if (groupedSoll.Count() == 2 && groupedIst.Count() == 2)
                {
                  var istArbeit1 = groupedIst.First();
                  var istArbeit2 = groupedIst.Last();
                  var sollArbeit1 = groupedSoll.First();
                  var sollArbeit2 = groupedSoll.Last();

                  var istPause = istArbeit2.First().HourStart - istArbeit1.Last().HourStop;
                  var sollPause = sollArbeit2.First().HourStart - sollArbeit1.Last().HourStop;
                  // Rounds the attendance break start to the nearest half hour, with halves
                  // rounded away from zero: 13.1 doubles to 26.2, rounds to 26 and gives 13.0,
                  // while 13.25 gives 13.5. The planned break length is then laid from that point.
                  var roundedIstPausenstart = Math.Round(istArbeit1.Last().HourStop * 2, 0, MidpointRounding.AwayFromZero) / 2;
                  var roundedTargetSollPausenstop = roundedIstPausenstart + sollPause;
                  var sollPausenStart = sollArbeit1.Last().HourStop;
                  var sollPausenStop = sollArbeit2.First().HourStart;


                  // Conditions: the attendance break is within a quarter hour of the planned
                  // break; the planned break edges fall on full or half hours; the rounded start
                  // differs from the planned break start; and the moved break stays inside the
                  // plan. Example: plan 8-12 and 12.5-17, attendance 8-13.1 and 13.6-17: both
                  // breaks are 0.5, the rounded start is 13.0 and the target stop 13.5, so all
                  // conditions hold.
                  if (istPause.IsBetweenEE(sollPause - (decimal).25, sollPause + (decimal).25) &&
                    sollPausenStart % (decimal).5 == 0 && sollPausenStop % (decimal).5 == 0 &&
                    roundedIstPausenstart != sollArbeit1.Last().HourStop &&
                    roundedIstPausenstart > sollArbeit1.First().HourStart &&
                    roundedTargetSollPausenstop < sollArbeit2.Last().HourStop)
                  {
                    List<ParamHour> groupOhneNeu = new List<ParamHour>();

                    // Splits the plan at the rounded start and the target stop, and picks the
                    // parts starting between them. In the example these are 13-13.1 and 13.1-13.5,
                    // which are shifted into the old break.
                    listSollTeile = SollIstZeitvergleich.SplitAuftrag(listSollTeile, new decimal[] { roundedIstPausenstart, roundedTargetSollPausenstop });
                    var groupAbztgl = listSollTeile.Where(x => x.HourStart >= roundedIstPausenstart && x.HourStart < roundedTargetSollPausenstop).ToList();
                    decimal originDelta;
                    // If the break moves later, the shift is sollPausenStart minus the larger of
                    // sollPausenStop and the rounded start: 12 - 13 = -1, so 13-13.5 becomes
                    // 12-12.5. If the break moves earlier, the shift is the larger of
                    // sollPausenStart and the target stop, minus the rounded start, which is
                    // positive.
                    if (roundedIstPausenstart < sollPausenStart)
                    {
                      var from = sollPausenStart < roundedTargetSollPausenstop ? roundedTargetSollPausenstop : sollPausenStart;
                      originDelta = from - roundedIstPausenstart;
                    }
                    else
                    {
                      var to = sollPausenStop < roundedIstPausenstart ? roundedIstPausenstart : sollPausenStop;
                      originDelta = sollPausenStart - to;
                    }

                    foreach (var item in groupAbztgl)
                    {
                      // ParamHour is a class, so these parts are changed in place, and the shifted
                      // times also appear in listSollTeile, which holds the same objects.
                      item.HourStart = item.HourStart + originDelta;
                      item.HourStop = item.HourStop + originDelta;
                    }

                    // Both sides are split again at each other's edges, and the unmatched parts
                    // are recomputed afterwards, so the edge-time loops below see the moved break.
                    listIstTeile = SollIstZeitvergleich.SplitAuftrag(listIstTeile,
                      listSollTeile.Select(x => x.HourStart)
                      .Concat(listSollTeile.Select(x => x.HourStop))
                      .Distinct().OrderBy(x => x).ToList());

                    listSollTeile = SollIstZeitvergleich.SplitAuftrag(listSollTeile,
                      listIstTeile.Select(x => x.HourStart)
                      .Concat(listIstTeile.Select(x => x.HourStop))
                      .Distinct().OrderBy(x => x).ToList());

                    // The new break part covers the rounded start to the target stop, 13.0-13.5 in
                    // the example. It becomes an order together with the shifted parts.
                    groupOhneNeu.Add(new ParamHour(Datum, Mitarbeiter, roundedIstPausenstart, roundedTargetSollPausenstop)
                    {
                      Status = null //Pausenregel, da ohne Status vermerkt.
                    });
                    groupOhneNeu.AddRange(groupAbztgl);

                    istOhneSoll = listIstTeile.Where(x => !listSollTeile.Any(y => y.HourStart == x.HourStart && y.HourStop == x.HourStop)).OrderBy(x => x.HourStart).ToList();
                    sollOhneIst = listSollTeile.Where(x => !listIstTeile.Any(y => y.HourStart == x.HourStart && y.HourStop == x.HourStop)).OrderBy(x => x.HourStart).ToList();

                    AutokorrekturAuftrag.AddRange(groupOhneNeu);
                    sbBerechnungsLog.AppendLine("Regel 'Pause grob anpassen':");
                    foreach (var item in groupOhneNeu)
                    {
                      sbBerechnungsLog.AppendFormat(" {0:0:0:0}", item).AppendLine();
                    }
                  }
                }
              }
              break;
          }

          //====================
          // An dieser Stelle sind alle Verschiebeactionen und Prüfungen abgeschlossen. 
          //====================


          //=======================
          // Angrenzend = Planung bzw. Anwesenheit beginnt direkt nach oder endet direkt vor dem abweichenden Teil.

          foreach (var a in istOhneSoll) // Logisch
          {
            // A plan part starting where attendance part a ends means early arrival; one ending
            // where a starts means late leaving. If both exist, only the following part is used.
            // RandzeitZusatzlich may add parts to listSollTeile, so later iterations see those
            // parts as neighbours and possibly as the first or last part.
            ParamHour ausSoll = listSollTeile.FirstOrDefault(x => x.HourStart == a.HourStop); // angrenzend danach
            ParamHour insSoll = listSollTeile.FirstOrDefault(x => x.HourStop == a.HourStart); // angrenzend davor

            if (ausSoll != null) // Fall: angrenzende Planung ist danach.
            {
              // This is the distance in hours. Example: attendance from 7.5
              // before a shift at 8.0 gives 0.5, which is then checked against levels 1H and 2H;
              // anything longer uses level 3.
              decimal afterHours = ausSoll.HourStart - a.HourStart;

              // Früh anstempeln?
              if (ausSoll == listSollTeile.OrderBy(x => x.HourStart).First())
              {
                // Because a ends where ausSoll starts, afterHours is a's own length. Tiers are
                // tested from the smallest limit up: with limits 0.25 and 0.5, a part of 0.4 h
                // uses tier 2 and a part of 0.75 h uses tier 3.
                if (afterHours <= Regelset.RandZeitVorErsterSchicht1H)
                {
                  // etwas früh zugekommen
                  RandzeitZusatzlich(listSollTeile, a, ausSoll, Regelset.RandZeitVorErsterSchicht1Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnVorArbeitstagbeginn1Aktion);
                }
                else if (afterHours <= Regelset.RandZeitVorErsterSchicht2H)
                {
                  // recht früh zugekommen
                  RandzeitZusatzlich(listSollTeile, a, ausSoll, Regelset.RandZeitVorErsterSchicht2Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnVorArbeitstagbeginn2Aktion);
                }
                else
                {
                  // sehr frühzeitig zugekommen
                  RandzeitZusatzlich(listSollTeile, a, ausSoll, Regelset.RandZeitVorErsterSchicht3Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnVorArbeitstagbeginn3Aktion);
                }
              }
              else
              {
                // Attendance right before a later plan part, that is, returning early from a
                // break, uses the RandZeitVorher limits.
                if (afterHours <= Regelset.RandZeitVorher1H)
                {
                  // etwas früh zugekommen
                  RandzeitZusatzlich(listSollTeile, a, ausSoll, Regelset.RandZeitVorher1Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnVorPausenende1Aktion);
                }
                else if (afterHours <= Regelset.RandZeitVorher2H)
                {
                  // recht früh zugekommen
                  RandzeitZusatzlich(listSollTeile, a, ausSoll, Regelset.RandZeitVorher2Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnVorPausenende2Aktion);
                }
                else
                {
                  // sehr frühzeitig zugekommen
                  RandzeitZusatzlich(listSollTeile, a, ausSoll, Regelset.RandZeitVorher3Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnVorPausenende3Aktion);
                }
              }
            }
            else if (insSoll != null) // Fall: angrenzende Planung ist davor.
            {
              // beforeHours is again a's own length, since a starts where insSoll stops. Example:
              // plan ends at 17.0 and attendance runs 17.0-17.3, which gives 0.3.
              decimal beforeHours = a.HourStop - insSoll.HourStop;

              // Spät ausstempeln?
              if (insSoll == listSollTeile.OrderBy(x => x.HourStart).Last())
              {
                if (beforeHours <= Regelset.RandZeitNachLetzterSchicht1H)
                {
                  // etwas spät gegangen
                  RandzeitZusatzlich(listSollTeile, a, insSoll, Regelset.RandZeitNachLetzterSchicht1Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnNachArbeitstagende1Aktion);
                }
                else if (beforeHours <= Regelset.RandZeitNachLetzterSchicht2H)
                {
                  // recht spät gegangen
                  RandzeitZusatzlich(listSollTeile, a, insSoll, Regelset.RandZeitNachLetzterSchicht2Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnNachArbeitstagende2Aktion);
                }
                else
                {
                  // sehr spät gegangen
                  RandzeitZusatzlich(listSollTeile, a, insSoll, Regelset.RandZeitNachLetzterSchicht3Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnNachArbeitstagende3Aktion);
                }
              }
              else
              {
                // Staying on after a plan part that is not the last one uses the RandZeitNachher
                // limits.
                if (beforeHours <= Regelset.RandZeitNachher1H)
                {
                  // etwas spät gegangen
                  RandzeitZusatzlich(listSollTeile, a, insSoll, Regelset.RandZeitNachher1Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnNachPausenbeginn1Aktion);
                }
                else if (beforeHours <= Regelset.RandZeitNachher2H)
                {
                  // recht spät gegangen
                  RandzeitZusatzlich(listSollTeile, a, insSoll, Regelset.RandZeitNachher2Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnNachPausenbeginn2Aktion);
                }
                else
                {
                  // sehr spät gegangen
                  RandzeitZusatzlich(listSollTeile, a, insSoll, Regelset.RandZeitNachher3Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnNachPausenbeginn3Aktion);
                }
              }

            }
            else
            {
              // Attendance touching no plan part is handled by NichtGeplant, as in the branch
              // where no plan exists. Here GetTargetAbteilung can, however, find a department
              // among the plan parts.
              switch (Regelset.NichtGeplant)
              {
                case BOZeitstempelRegel.AngleichAktion.NichtsTun:
                  ParamHour h = new ParamHour(a.DateStart, a.Employee, a.HourStart, a.HourStop) {
                    Status = a.Employee.Standardstatus,
                    Department = GetTargetAbteilung(listSollTeile, a)
                  };
                  AutokorrekturAuftrag.Add(h);
                  sbBerechnungsLog.AppendLine("Regel 'Nicht geplant':");
                  sbBerechnungsLog.AppendFormat(" {0}", h).AppendLine();

                  break;

                case BOZeitstempelRegel.AngleichAktion.Nachfragen:
                  ManuelleBearbeitungIstOhneSoll.Add(a);
                  break;

              }
            }

          }

          // Mirror loop: an attendance part starting where plan part a ends means a late start;
          // one ending where a starts means an early leave. RandzeitWeniger changes only
          // listSollTeile, so the first and last attendance parts stay the same throughout this
          // loop.
          foreach (var a in sollOhneIst) // Planung
          {

            ParamHour ausIst = listIstTeile.FirstOrDefault(x => x.HourStart == a.HourStop);
            ParamHour insIst = listIstTeile.FirstOrDefault(x => x.HourStop == a.HourStart);

            if (ausIst != null) // Fall: angrenzende Zeitaufzeichnung ist danach.
            {
              // afterHours is the missed part's length. Example: plan 8-12 and attendance 8.25-12
              // give the part 8-8.25 and 0.25. The BeginnErsteSchichtVerspaetet limits apply
              // because 8.25-12 is the first attendance part.
              decimal afterHours = ausIst.HourStart - a.HourStart;

              // Spät einstempeln?
              if (ausIst == listIstTeile.OrderBy(x => x.HourStart).First())
              {
                if (afterHours <= Regelset.BeginnErsteSchichtVerspaetet1H)
                {
                  // etwas spät zugekommen
                  RandzeitWeniger(listSollTeile, a, ausIst, Regelset.BeginnErsteSchichtVerspaetet1Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnNachArbeitstagbeginn1Aktion);
                }
                else if (afterHours <= Regelset.BeginnErsteSchichtVerspaetet2H)
                {
                  // recht spät zugekommen
                  RandzeitWeniger(listSollTeile, a, ausIst, Regelset.BeginnErsteSchichtVerspaetet2Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnNachArbeitstagbeginn2Aktion);
                }
                else
                {
                  // sehr spät zugekommen
                  RandzeitWeniger(listSollTeile, a, ausIst, Regelset.BeginnErsteSchichtVerspaetet3Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnNachArbeitstagbeginn3Aktion);
                }
              }
              else
              {
                // A late return after a break uses the BeginnVerspaetet limits.
                if (afterHours <= Regelset.BeginnVerspaetet1H)
                {
                  // etwas spät zugekommen
                  RandzeitWeniger(listSollTeile, a, ausIst, Regelset.BeginnVerspaetet1Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnNachPausenende1Aktion);
                }
                else if (afterHours <= Regelset.BeginnVerspaetet2H)
                {
                  // recht spät zugekommen
                  RandzeitWeniger(listSollTeile, a, ausIst, Regelset.BeginnVerspaetet2Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnNachPausenende2Aktion);
                }
                else
                {
                  // sehr spät zugekommen
                  RandzeitWeniger(listSollTeile, a, ausIst, Regelset.BeginnVerspaetet3Aktion, sbBerechnungsLog, RandzeitRegelTyp.EinstempelnNachPausenende3Aktion);
                }
              }
            }
            else if (insIst != null) // Fall: angrenzende Zeitaufzeichnung ist davor.
            {
              // beforeHours is the missed part's length. Example: plan until 17.0 and attendance
              // until 16.5 give 0.5.
              decimal beforeHours = a.HourStop - insIst.HourStop;
              // Früh ausstempeln?
              if (insIst == listIstTeile.OrderBy(x => x.HourStart).Last())
              {
                if (beforeHours <= Regelset.EndeLetzteSchichtVerfrueht1H)
                {
                  // etwas früh gegangen
                  RandzeitWeniger(listSollTeile, a, insIst, Regelset.EndeLetzteSchichtVerfrueht1Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnVorArbeitstagende1Aktion);
                }
                else if (beforeHours <= Regelset.EndeLetzteSchichtVerfrueht2H)
                {
                  // recht früh gegangen
                  RandzeitWeniger(listSollTeile, a, insIst, Regelset.EndeLetzteSchichtVerfrueht2Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnVorArbeitstagende2Aktion);
                }
                else
                {
                  // sehr früh gegangen
                  RandzeitWeniger(listSollTeile, a, insIst, Regelset.EndeLetzteSchichtVerfrueht3Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnVorArbeitagende3Aktion);
                }
              }
              else
              {
                // Leaving early before a break uses the EndeVerfrueht limits.
                if (beforeHours <= Regelset.EndeVerfrueht1H)
                {
                  // etwas früh gegangen
                  RandzeitWeniger(listSollTeile, a, insIst, Regelset.EndeVerfrueht1Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnVorPausenbeginn1Aktion);
                }
                else if (beforeHours <= Regelset.EndeVerfrueht2H)
                {
                  // recht früh gegangen
                  RandzeitWeniger(listSollTeile, a, insIst, Regelset.EndeVerfrueht2Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnVorPausenbeginn2Aktion);
                }
                else
                {
                  // sehr früh gegangen
                  RandzeitWeniger(listSollTeile, a, insIst, Regelset.EndeVerfrueht3Aktion, sbBerechnungsLog, RandzeitRegelTyp.AusstempelnVorPausenbeginn3Aktion);
                }
              }

            }
            else //Fall: es gibt keine angrenzende Stempelung.
            {
              // A plan part touching no attendance is handled by NichtGekommen, as in the
              // no-attendance branch above.
              switch (Regelset.NichtGekommen)
              {
                case BOZeitstempelRegel.AngleichAktion.NichtsTun:
                  ParamHour h = new ParamHour(a.DateStart, a.Employee, a.HourStart, a.HourStop);
                  AutokorrekturAuftrag.Add(h);
                  sbBerechnungsLog.AppendLine("Regel 'Nicht anwesend':");
                  sbBerechnungsLog.AppendFormat(" {0}", h).AppendLine();
                  break;
                case BOZeitstempelRegel.AngleichAktion.Nachfragen:
                  ManuelleBearbeitungSollOhneIst.Add(a);
                  break;
              }


            }
          }
        }
      }
      // Normal end of the run: deviation and log are written, then overlapping orders are
      // flattened. The merge happens only here, not after the closed-period stops.
      UpdateAuswertungNachAktualisieren(sbBerechnungsLog, istOhneSoll, sollOhneIst);

      MergeAutokorrekturAuftrag();
    }

    /// <summary>
    /// The employee's home department is kept when the part's Agency equals that department's
    /// Filiale. Otherwise the lookup tries, in order: the department of the first plan part at that
    /// Agency; an additional department of the employee there from MitarbeiterZusatzabteilungen;
    /// and the active department there with the highest UmsatzFilialeAnteilFaktor. If all of these
    /// fail, the home department is returned.
    /// </summary>
    private static BOAbteilung GetTargetAbteilung(List<ParamHour> sollTeile, ParamHour a)
    {
      var vorgegebeneAbteilung = a.Agency;
      BOAbteilung retVal = a.Employee.Abteilung;
      if (vorgegebeneAbteilung != a.Employee.Abteilung.Filiale)
      { // Versuche irgendeine Abteilung zu finden dieser einen passenden Bereich bildet

        // Hat der Mitarbeiter geplant eine Abteilung bei der (irgendeine)  Filiale?
        BOAbteilung orgaWasOk = sollTeile.Where(x => x.Agency == vorgegebeneAbteilung).FirstOrDefault()?.Department ?? null;
        if (orgaWasOk != null)
        {
          retVal = orgaWasOk;
        }
        else
        {
          // Hat der Mitarbeiter eine zusätzliche Abteilung bei dieser Filiale ? 
          BOAbteilung orgaWasZusaetzlich = Program.Stamm.MitarbeiterZusatzabteilungen.Values
            .Where(x => x.Mitarbeiter == a.Employee && x.Abteilung.Filiale == vorgegebeneAbteilung).FirstOrDefault()?.Abteilung;
          if (orgaWasZusaetzlich != null)
          {
            retVal = orgaWasZusaetzlich;
          }
          else
          {
            // In allen anderen Fällen geht es an die aktive Abteilung
            // mit dem größten Umsatzanteil der Filiale.
            BOAbteilung orgaWasVerfügbar = Program.Stamm.Abteilungen.Values
              .Where(x => x.Filiale == vorgegebeneAbteilung && x.Aktiv)
              .OrderByDescending(x => x.UmsatzFilialeAnteilFaktor).FirstOrDefault();
            if (orgaWasVerfügbar != null)
            {
              retVal = orgaWasVerfügbar;
            }
          }
        }
      }

      return retVal;
    }

    private void UpdateAuswertungNachAktualisieren(StringBuilder sbLog, List<ParamHour> istTeileOhneSoll, List<ParamHour> sollTeileOhneIst)
    {
      // Example: 0.5 h unplanned and 0.25 h missing give +0.25. Parts removed by A02 or A03, or
      // taken over by A01, no longer count. Parts resolved by an order or a manual item still
      // count.
      AbweichungStunden = istTeileOhneSoll.Sum(x => x.Duration) - sollTeileOhneIst.Sum(x => x.Duration);
      BerechnungsLog = sbLog.ToString();
    }

    /// <summary>
    /// True when Datum is on or before the employee's last closed date and the employee's own rule
    /// enables either of the two rules that call DeleteAnmeldung. In that case A02 and A03 only log
    /// and then stop the run.
    /// </summary>
    private bool KeineAnwesenheitAutomatisch_DaImAbgeschlossenenZeitraum =>
      Mitarbeiter.PlusMinusKorrDatum >= Datum &&
      (Mitarbeiter.ZeitstempelRegelung.VergessenePauseAutoStempeln || Mitarbeiter.ZeitstempelRegelung.RandZVorErstSchicht2AnwAnpass);

    /// <summary>
    /// Umklammernde Blöcke in der AutokorrekturAuftrag entfernen.
    /// </summary>
    private void MergeAutokorrekturAuftrag()
    {
      var lstNeu = new List<ParamHour>();


      // Alle notwendigen Schnittpunkte
      var schnittpunkte = AutokorrekturAuftrag.Select(x => x.HourStart).Concat(AutokorrekturAuftrag.Select(x => x.HourStop)).
        OrderBy(x => x).Distinct().ToList();



      // The orders are split at all of their edges. For each interval between consecutive cut
      // points, the last slice lying fully inside it is kept. Example: orders 8-12 and 10-11 give
      // the intervals 8-10, 10-11 and 11-12. In 10-11 two slices exist, and the one listed last by
      // SplitAuftrag is kept.
      var lstSlice = SollIstZeitvergleich.SplitAuftrag(AutokorrekturAuftrag, schnittpunkte);

      // The loop starts at 1 because each interval needs its left cut point. Without orders there
      // are no cut points and the result is empty. Intervals covered by no order, such as a gap
      // between two orders, yield no slice.
      for (int i = 1; i < schnittpunkte.Count; i++)
      {
        ParamHour slice = lstSlice.LastOrDefault(x => x.HourStart >= schnittpunkte[i - 1] && x.HourStop <= schnittpunkte[i]);
        if (slice != null)
        {
          lstNeu.Add(slice);
        }
      }

      AutokorrekturAuftrag = lstNeu;
    }

    /// <summary>
    /// Übernahme des Stempels <paramref name="pIstOhneSoll"/> mit Status und Abteilung aus <paramref name="pAngrenzendSoll"/>.
    /// </summary>
    /// <param name="sollTeile">Bisherige (Konz. "Soll" = Planung / Vorgabe) Zeitblöcke.</param>
    /// <param name="pIstOhneSoll">Bisheriger Auftrag (Konz. "Ist" = abgestempelte Zeitpunkte)</param>
    /// <param name="pAngrenzendSoll">Angrenzender Planungsteil</param>
    /// <param name="pRegel">Anzuwendende Regelungsaktion</param>
    private void RandzeitZusatzlich(List<ParamHour> sollTeile, ParamHour pIstOhneSoll, ParamHour pAngrenzendSoll,
      BOZeitstempelRegel.AngleichAktion pRegel, StringBuilder pLog, RandzeitRegelTyp pRegelTyp)
    {
      // SollKorrigieren turns the attendance part into an order with the adjacent plan part's
      // status and department. It also adds an equal part to sollTeile and re-sorts it, so later
      // adjacency checks treat that time as planned. Nachfragen only lists the part for the user,
      // without a log line. Any other action does nothing.
      switch (pRegel)
      {
        case BOZeitstempelRegel.AngleichAktion.SollKorrigieren:
          ParamHour h = new ParamHour(pIstOhneSoll.DateStart, pIstOhneSoll.Employee, pIstOhneSoll.HourStart, pIstOhneSoll.HourStop)
          {
            Status = pAngrenzendSoll.Status,
            Department = pAngrenzendSoll.Department
          };
          AutokorrekturAuftrag.Add(h);
          // A second instance is created, so the order and the plan list hold different objects.
          sollTeile.Add(new ParamHour(pIstOhneSoll.DateStart, pIstOhneSoll.Employee, pIstOhneSoll.HourStart, pIstOhneSoll.HourStop)
          {
            Status = pAngrenzendSoll.Status,
            Department = pAngrenzendSoll.Department
          });
          sollTeile.Sort();
          pLog.AppendFormat("Regel '{0}':", pRegelTyp).AppendLine();
          pLog.AppendFormat(" {0}", h).AppendLine();
          break;
        case BOZeitstempelRegel.AngleichAktion.Nachfragen:
          ManuelleBearbeitungIstOhneSoll.Add(pIstOhneSoll);
          break;
      }
    }

    /// <summary>
    /// Fall: Verspätetes An- oder verfrühtes Abstempeln
    /// Umsetzung (Entfernen von Soll-Teil) über Regeln.
    /// </summary>
    /// <param name="sollTeile">Bisherige (Konz. "Soll" = Planung / Vorgabe) Zeitblöcke.</param>
    /// <param name="pSollOhneIst">Eintrag in Planung ohne regelmäßigen Stempel</param>
    /// <param name="pAngrenzendIst">Angrenzender Teil der Anwesenheit</param>
    private void RandzeitWeniger(List<ParamHour> sollTeile, ParamHour pSollOhneIst, ParamHour pAngrenzendIst, BOZeitstempelRegel.AngleichAktion pRegel, StringBuilder pLog, RandzeitRegelTyp pRegelTyp)
    {

      // SollKorrigieren creates an order with the plan part's times without copying its status,
      // and removes the part from sollTeile. Nachfragen lists the part for the user and logs it as
      // individual. Any other action does nothing.
      switch (pRegel)
      {
        case BOZeitstempelRegel.AngleichAktion.SollKorrigieren:
          ParamHour h = new ParamHour(pSollOhneIst.DateStart, pSollOhneIst.Employee, pSollOhneIst.HourStart, pSollOhneIst.HourStop);
          AutokorrekturAuftrag.Add(h);
          sollTeile.Remove(pSollOhneIst);
          sollTeile.Sort();
          pLog.AppendFormat("Regel '{0}':", pRegelTyp).AppendLine();
          pLog.AppendFormat(" {0}", h).AppendLine();
          break;
        case BOZeitstempelRegel.AngleichAktion.Nachfragen:
          ManuelleBearbeitungSollOhneIst.Add(pSollOhneIst);
          pLog.AppendFormat("Regel '{0}':", pRegelTyp).AppendLine();
          pLog.AppendFormat(" Individuell: {0}", pSollOhneIst).AppendLine();
          break;
      }

    }

    /// <summary>
    /// Kurzbeschreibung des Vergleichs: Art der Bearbeitung, Mitarbeiter, Datum und Abweichung.
    /// </summary>
    public override string ToString()
    {

      // Produces "Auto" or "Manuell", the employee, the short date and the deviation. "Manuell"
      // appears whenever no order exists, even if no manual item exists either.
      return string.Format("{0} | {1} am {2:d}: {3}",
        AutokorrekturMoeglich ? "Auto" : "Manuell",
        Mitarbeiter.ToStringUserReadable(),
        Datum,
        AbweichungStunden.ToTimeStringRoundedHmm()
        );
    }

    #endregion

    /// <summary>
    /// The 24 members cover eight edge situations with three tiers each. AppendFormat writes the
    /// member name into the log. The TypeConverter attribute applies where the enum is converted
    /// through System.ComponentModel.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
    private enum RandzeitRegelTyp
    {
      EinstempelnVorArbeitstagbeginn1Aktion,
      EinstempelnVorArbeitstagbeginn2Aktion,
      EinstempelnVorArbeitstagbeginn3Aktion,
      EinstempelnNachArbeitstagbeginn1Aktion,
      EinstempelnNachArbeitstagbeginn2Aktion,
      EinstempelnNachArbeitstagbeginn3Aktion,
      AusstempelnVorPausenbeginn1Aktion,
      AusstempelnVorPausenbeginn2Aktion,
      AusstempelnVorPausenbeginn3Aktion,
      AusstempelnNachPausenbeginn1Aktion,
      AusstempelnNachPausenbeginn2Aktion,
      AusstempelnNachPausenbeginn3Aktion,
      EinstempelnVorPausenende1Aktion,
      EinstempelnVorPausenende2Aktion,
      EinstempelnVorPausenende3Aktion,
      EinstempelnNachPausenende1Aktion,
      EinstempelnNachPausenende2Aktion,
      EinstempelnNachPausenende3Aktion,
      AusstempelnVorArbeitstagende1Aktion,
      AusstempelnVorArbeitstagende2Aktion,
      AusstempelnVorArbeitagende3Aktion,
      AusstempelnNachArbeitstagende1Aktion,
      AusstempelnNachArbeitstagende2Aktion,
      AusstempelnNachArbeitstagende3Aktion

    }


  }
}
