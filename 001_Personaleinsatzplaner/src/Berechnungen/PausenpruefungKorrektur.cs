/*
 * Works out corrections to break placement for the work times held by one Pausenpruefung parent,
 * and asks the user to confirm them. The constructor computes the corrections at once from the
 * parent's sorted and grouped work times, the missing break time and the required break start. The
 * results are kept in two lists: entries to be inserted as new breaks and entries that move an
 * existing break. Derived classes apply them in KorrekturLaengeDurchfuehren and
 * KorrekturLagerungDurchfuehren. GUIKorrektMultiple summarises many corrections per employee and,
 * after a yes, calls both methods on each correction in that order.
 */
using Cliver;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Klasse enthält Methoden für die Berechnungen von allen Korrekturen die für die Pausenprüfung am wichtigsten sind.
    /// </summary>
    public abstract class PausenpruefungKorrektur
    {
        /// <summary>
        /// Applies the inserted break entries; GUIKorrektMultiple calls it before
        /// KorrekturLagerungDurchfuehren for the same correction.
        /// </summary>
        public abstract void KorrekturLaengeDurchfuehren();
        public abstract void KorrekturLagerungDurchfuehren();

        /// <summary>
        /// Source of every input: ArbeitszeitSortiert, ArbeitszeitGruppiert, FehlendePausenzeit,
        /// BenoetigterPausenstartUm and Help.PausenGrenzen are all read from here.
        /// </summary>
        public Pausenpruefung Parent { get; set; }
        /// <summary>
        /// Stays null when korrekturBerechnen chooses no insertion; the private setter means only
        /// that method fills it.
        /// </summary>
        public List<ParamHour> EinfuegenNoetigKorrekturen { get; private set; }
        public List<ParamHour> VerschiebenNoetigKorrekturen { get; private set; }
        /// <summary>
        /// Null-safe count, so callers can test for corrections without checking the lists for
        /// null.
        /// </summary>
        public int EinfuegenNoetigKorrekturenCount { get { if (EinfuegenNoetigKorrekturen == null) { return 0; } return EinfuegenNoetigKorrekturen.Count; } }
        public int VerschiebenNoetigKorrekturenCount { get { if (VerschiebenNoetigKorrekturen == null) { return 0; } return VerschiebenNoetigKorrekturen.Count; } }
        /// <summary>
        /// Builds a new list on every read, with insertion entries first and then shift entries; an
        /// empty list means no correction.
        /// </summary>
        public List<ParamHour> AlleKorrekturen
        {
            get
            {
                List<ParamHour> retVal = new List<ParamHour>();
                if (EinfuegenNoetigKorrekturenCount > 0)
                {
                    retVal.AddRange(EinfuegenNoetigKorrekturen);
                }
                if (VerschiebenNoetigKorrekturenCount > 0)
                {
                    retVal.AddRange(VerschiebenNoetigKorrekturen);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Parent must be fully evaluated before construction, because the corrections are computed
        /// here and not recomputed later.
        /// </summary>
        public PausenpruefungKorrektur(Pausenpruefung parent, IPauseneinstellungen pauseneinstellungen)
        {
            this.Parent = parent;
            korrekturBerechnen(pauseneinstellungen);
        }

        /// <summary>
        /// prüft ob die Arbeitszeit am selben Tag beginnt, an dem sie endet.
        /// </summary>
        private bool keineSchichtUeberMitternacht { get { return this.Parent.ArbeitszeitGruppiert.First().First().DateStart == this.Parent.ArbeitszeitGruppiert.Last().Last().DateStop; } }

        /// <summary>
        /// Berechnet welche Korrekturen werden durchgeführt müssen werden.
        /// </summary>
        private void korrekturBerechnen(IPauseneinstellungen pauseneinstellungen)
        {
            // Corrections are only computed when the first group's start date equals the last
            // group's stop date; otherwise both lists stay null. ArbeitszeitGruppiert must not be
            // empty, or First throws.
            if (keineSchichtUeberMitternacht)
            {
                // Break time is missing, so a new break is inserted. The choice of position below
                // is tried in order.
                if (this.Parent.FehlendePausenzeit > 0)
                {
                    // The position is a single required start if there is exactly one. Otherwise
                    // it is the start of the second group when there are two groups, or the first
                    // group's start plus the first threshold's AbStunden when there is one group.
                    // With three or more groups and no single required start, nothing is computed.
                    if (this.Parent.BenoetigterPausenstartUm != null && this.Parent.BenoetigterPausenstartUm.Count == 1)
                    {
                        EinfuegenNoetigKorrekturen = pauseEinfuegen(this.Parent.ArbeitszeitSortiert, this.Parent.FehlendePausenzeit, this.Parent.BenoetigterPausenstartUm.Keys.Single());
                    }
                    else if (this.Parent.ArbeitszeitGruppiert.Count() == 2)
                    {
                        EinfuegenNoetigKorrekturen = pauseEinfuegen(this.Parent.ArbeitszeitSortiert, this.Parent.FehlendePausenzeit, this.Parent.ArbeitszeitGruppiert[1].First().HourStartDate);
                    }
                    else if (this.Parent.ArbeitszeitGruppiert.Count() == 1)
                    {
                        EinfuegenNoetigKorrekturen = pauseEinfuegen(this.Parent.ArbeitszeitSortiert, this.Parent.FehlendePausenzeit, this.Parent.ArbeitszeitGruppiert.First().First().HourStartDate.Add(TimeSpan.FromHours((double)this.Parent.Help.PausenGrenzen.First().AbStunden)));
                    }
                }
                else
                {
                    // Enough break time exists but it lies wrong, so the gap between the two
                    // groups is moved. This needs exactly one required start and exactly two
                    // groups.
                    if (this.Parent.BenoetigterPausenstartUm != null && this.Parent.BenoetigterPausenstartUm.Count == 1 &&
                        this.Parent.ArbeitszeitGruppiert.Count() == 2)
                    {
                        DateTime benoetigterPausenstart = this.Parent.BenoetigterPausenstartUm.First().Key;
                        VerschiebenNoetigKorrekturen = pauseVerschieben(this.Parent.ArbeitszeitSortiert, this.Parent.ArbeitszeitGruppiert, benoetigterPausenstart);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a break entry of the old gap's length at the required start, followed by work
        /// entries shifted by that length. The work entries close the old gap and clear the new
        /// break. timeList must be sorted, because SkipWhile stops at the first entry past the
        /// limit.
        /// </summary>
        private static List<ParamHour> pauseVerschieben(IEnumerable<ParamHour> timeList, IEnumerable<ParamHour>[] zusammenhaengende, DateTime benoetigterPausenstart)
        {
            DateTime benoetigterPausenstop;
            // The current break runs from the end of the first group's last entry to the start of
            // the second group. Its length is kept, not taken from the settings.
            DateTime pausenstart = zusammenhaengende.First().Last().HourStopDate;
            TimeSpan pausenDauer = zusammenhaengende.Skip(1).First().First().HourStartDate - pausenstart;
            List<ParamHour> retVal = new List<ParamHour>();
            BOMitarbeiter ma = zusammenhaengende.First().First().Employee;

            if (pausenstart < benoetigterPausenstart)
            {
                // When the current break starts too early, the required start belongs to the second
                // block; pulled back by the first block's hours plus the break length, it is the
                // first block's start plus the threshold, as the gap is closed. Example: 08:00 to
                // 10:00, break 30 min, second block from 10:30 with 6 h threshold gives 16:30, so
                // the new start is 16:30 - 2:30 = 14:00.
                benoetigterPausenstart = benoetigterPausenstart - (TimeSpan.FromHours((double)zusammenhaengende.First().Sum(x => x.Duration)) + pausenDauer);
            }

            // A break that stays within one day gives one entry. One that crosses midnight is
            // split into start to 24 and 0 to stop. One reaching further than the next day adds
            // nothing.
            benoetigterPausenstop = benoetigterPausenstart + pausenDauer;
            if (benoetigterPausenstart.Date == benoetigterPausenstop.Date)
            {
                retVal.Add(new ParamHour(benoetigterPausenstart.Date, ma, benoetigterPausenstart.TimeOfDay.TotalHours.RoundTo2Digits(), benoetigterPausenstop.TimeOfDay.TotalHours.RoundTo2Digits()));
            }
            else
            {
                if (benoetigterPausenstart.Date.AddDays(1) == benoetigterPausenstop.Date)
                {//Uebernacht
                    retVal.Add(new ParamHour(benoetigterPausenstart.Date, ma, benoetigterPausenstart.TimeOfDay.TotalHours.RoundTo2Digits(), 24));
                    retVal.Add(new ParamHour(benoetigterPausenstop.Date, ma, 0, benoetigterPausenstop.TimeOfDay.TotalHours.RoundTo2Digits()));
                }
            }

            // The break lies too late. Work in the first group that ends after the new start is
            // moved later by the break length. Example: 08:00 to 14:00, break to 14:30, required
            // 12:00. The work is clipped to 12:00 to 14:00 and moved to 12:30 to 14:30, behind a
            // break from 12:00 to 12:30.
            if (pausenstart > benoetigterPausenstart)
            {
                foreach (ParamHour item in timeList.SkipWhile(x => x.HourStopDate <= benoetigterPausenstart)
                    .Where(x => x.HourStopDate <= pausenstart)
                    .ToList())
                {
                    // The start is clipped to the new break start, so only the part after it
                    // moves.
                    DateTime neuerStart = item.HourStartDate < benoetigterPausenstart ? benoetigterPausenstart : item.HourStartDate;
                    DateTime neuerStop = item.HourStopDate;
                    neuerStart = neuerStart + pausenDauer;
                    neuerStop = neuerStop + pausenDauer;

                    // Shifted work is split at midnight like the break. A second entry is added
                    // only when the stop is not exactly midnight. Status, Department and Agency
                    // are carried over from the original entry.
                    if (neuerStart.Date == neuerStop.Date)
                    {//Morgen
                        retVal.Add(new ParamHour(neuerStart.Date, item.Employee, neuerStart.TimeOfDay.TotalHours.RoundTo2Digits(), neuerStop.TimeOfDay.TotalHours.RoundTo2Digits()) { Status = item.Status, Department = item.Department, Agency = item.Agency });
                    }
                    else
                    {
                        if (neuerStart.Date.AddDays(1) == neuerStop.Date)
                        {//Uebernacht
                            retVal.Add(new ParamHour(neuerStart.Date, item.Employee, neuerStart.TimeOfDay.TotalHours.RoundTo2Digits(), 24) { Status = item.Status, Department = item.Department, Agency = item.Agency });
                            if (neuerStop.TimeOfDay.TotalHours > 0)
                            {
                                retVal.Add(new ParamHour(neuerStop.Date, item.Employee, 0, neuerStop.TimeOfDay.TotalHours.RoundTo2Digits()) { Status = item.Status, Department = item.Department, Agency = item.Agency });
                            }
                        }
                    }
                }
            }
            else if (pausenstart < benoetigterPausenstart)//Teil ab pausenStart wird verschoben, Teil vor Pausenstart bleibt wie es ist.
            {
                // The break lies too early. Work in the second group that starts before the new
                // break stop is moved earlier by the break length, with its stop clipped to the
                // new break stop. With the numbers above, 10:30 to 16:30 becomes 10:00 to 14:00,
                // before the break from 14:00 to 14:30. When both starts are equal, the result
                // holds only the break entry.
                foreach (ParamHour item in timeList.SkipWhile(x => x.HourStopDate <= pausenstart)
                    .Where(x => x.HourStartDate < benoetigterPausenstop)
                    .ToList())
                {
                    DateTime neuerStart = item.HourStartDate - pausenDauer;
                    DateTime neuerStop = item.HourStopDate > benoetigterPausenstop ? benoetigterPausenstop : item.HourStopDate;
                    neuerStop = neuerStop - pausenDauer;

                    if (neuerStart.Date == neuerStop.Date)
                    {//Morgen
                        retVal.Add(new ParamHour(neuerStart.Date, item.Employee, neuerStart.TimeOfDay.TotalHours.RoundTo2Digits(), neuerStop.TimeOfDay.TotalHours.RoundTo2Digits()) { Status = item.Status, Department = item.Department, Agency = item.Agency });
                    }
                    else
                    {
                        if (neuerStart.Date.AddDays(1) == neuerStop.Date)
                        {//Uebernacht
                            retVal.Add(new ParamHour(neuerStart.Date, item.Employee, neuerStart.TimeOfDay.TotalHours.RoundTo2Digits(), 24) { Status = item.Status, Department = item.Department, Agency = item.Agency });
                            if (neuerStop.TimeOfDay.TotalHours > 0)
                            {
                                retVal.Add(new ParamHour(neuerStop.Date, item.Employee, 0, neuerStop.TimeOfDay.TotalHours.RoundTo2Digits()) { Status = item.Status, Department = item.Department, Agency = item.Agency });
                            }
                        }
                    }
                }
            }//ansonsten keine änderung notwendig.

            return retVal;
        }

        /// <summary>
        /// Marks pausenDauer hours as break, starting at pausenLagerung and walking through the
        /// following work entries. Gaps between entries do not count toward the break. Example:
        /// entries 08:00 to 12:00 and 12:30 to 17:00, 0.75 h from 11:45. This gives 11:45 to 12:00,
        /// then 12:30 to 13:00. If the entries end first, the returned entries cover less than
        /// pausenDauer.
        /// </summary>
        private static List<ParamHour> pauseEinfuegen(IEnumerable<ParamHour> timeList, decimal pausenDauer, DateTime pausenLagerung)
        {
            List<ParamHour> timelistCopy = timeList.ToList();

            // Consecutive entries whose hour values overlap are refused with a message and an
            // exception, because the input would then mix two kinds of times.
            if (timelistCopy.Count > 1)
            {
                for (int i = 0; i + 1 < timelistCopy.Count; i++)
                {
                    if (timelistCopy[i].HourStop > timelistCopy[i + 1].HourStart)
                    {
                        Message.Error("Oje, das hätte nicht passieren sollen.\n\nDieses Fenster bitte nicht schließen.\n\nRufen Sie Erika Beispiel (Ellemex Support) an: +43 000 000 00 00.");
                        throw new InvalidOperationException(string.Format("input scheint Anwesenheiten und Planzeiten zu mischen bei Methode 'pauseEinfuegen'. Params:\ntimeList:\n{0}\npausenDauer:{1}\npausenLagerung:{2}", string.Join("\n", timeList.Select(x => x.ToString()).ToArray()), pausenDauer, pausenLagerung));
                    }
                }
            }

            List<ParamHour> retVal = new List<ParamHour>();
            TimeSpan durationRest = TimeSpan.FromHours((double)pausenDauer);
            DateTime currentPosition = pausenLagerung;

            foreach (ParamHour item in timeList.SkipWhile(x => x.HourStopDate <= currentPosition).ToList())
            {
                if (durationRest.TotalHours == 0)//damit nach setzten der Pause (wenn totalhrs = 0) die Schleife abgebrochen werden kann. Schleife wird ansonsten immer wieder durchlaufen, erst am Ende wenn timeList.count = 0 oder currentPosition < HourStartDate.
                {
                    break;
                }
                // Jumps over a gap to the next entry's start, so break time is only taken from
                // worked time.
                if (item.HourStartDate > currentPosition)
                {
                    currentPosition = item.HourStartDate;
                }

                TimeSpan tempDauerbis = item.HourStopDate - currentPosition;
                // Takes the smaller of the time left in this entry and the break time still owed.
                TimeSpan tempDauer = tempDauerbis >= durationRest ? durationRest : tempDauerbis;

                if (tempDauer.TotalHours < 0)
                {
                    Message.Error("Bitte rufen Sie Erika Beispiel (Ellemex Support) an: +43 000 000 00 00");
                    throw new InvalidOperationException(string.Format("Negativer Zeitraum ({0}) bei Methode 'pauseEinfuegen' bei {1}. Params:\ntimeList:\n{2}\npausenDauer:{3}\npausenLagerung:{4}", tempDauer, item.ToString(), string.Join("\n", timeList.Select(x => x.ToString()).ToArray()), pausenDauer, pausenLagerung));
                }

                decimal tempStart = currentPosition.TimeOfDay.TotalHours.RoundTo2Digits();
                // The stop is computed from tempDauer, so each added entry ends within the current
                // entry and the rest of the break carries over to the following entries.
                DateTime tempStop = currentPosition + tempDauer;
                decimal tempEnd = tempStop.TimeOfDay.TotalHours.RoundTo2Digits();

                // Dates are measured against the entry's own DateStart. A piece ending on the next
                // day is split at midnight, and one ending later throws.
                if (tempStop.Date == item.DateStart.Date)
                {
                    retVal.Add(new ParamHour(item.DateStart, item.Employee, tempStart, tempEnd));
                }
                else if (tempStop.Date == item.DateStart.Date.AddDays(1))
                {
                    retVal.Add(new ParamHour(item.DateStart, item.Employee, tempStart, 24));
                    if (tempEnd > 0)
                    {
                        retVal.Add(new ParamHour(tempStop.Date, item.Employee, 0, tempEnd));
                    }
                }
                else
                {
                    throw new InvalidOperationException(string.Format("unerwartetes Stopdatum bei Pausen-Zeitraum {0} - {1}", currentPosition, tempStop));
                }

                // Moving the position and reducing the rest lets the next entry continue where
                // this one stopped.
                currentPosition = currentPosition + tempDauer;
                durationRest -= tempDauer;
            }

            return retVal;
        }

        /// <summary>
        /// Shows one confirmation listing every affected employee. On yes, it applies each
        /// correction's length step and then its placement step. There is no undo, as the message
        /// says.
        /// </summary>
        public static void GUIKorrektMultiple(IEnumerable<PausenpruefungKorrektur> korrekturen)
        {
            string msgText = "Folgende Änderungen werden durchgeführt:\n";

            //alle Einfuegen
            var einfuegenWo = korrekturen.Where(x => x.EinfuegenNoetigKorrekturen != null);
            // Lookups by employee. Indexing a lookup with a missing key gives an empty sequence,
            // so an employee found in only one lookup shows 0 there.
            var einfuegenMA = einfuegenWo.SelectMany(x => x.EinfuegenNoetigKorrekturen).ToLookup(x => x.Employee);

            //alle verschieben
            var verschiebenWo = korrekturen.Where(x => x.VerschiebenNoetigKorrekturen != null);
            var verschiebenMA = verschiebenWo.SelectMany(x => x.VerschiebenNoetigKorrekturen).ToLookup(x => x.Employee);

            // Employees with insertions come first, then those with only shifts. Distinct keeps
            // each employee once.
            IEnumerable<BOMitarbeiter> mitarbeitersmitAenderungen = einfuegenMA.Select(x => x.Key).Concat(verschiebenMA.Select(x => x.Key)).Distinct();

            foreach (BOMitarbeiter item in mitarbeitersmitAenderungen)
            {
                // The shift figure is the number of shift entries divided by two with integer
                // division, so 5 entries show as 2.
                msgText += string.Format("  {0}: {1} Stunden löschen -> neue Pausen; {2} x Zeiten verschieben\n"
                    , item.ToStringUserReadable()
                    , einfuegenMA[item].Sum(x => x.Duration).ToTimeStringRoundedHmm()
                    , verschiebenMA[item].Count() / 2);
            }

            // korrekturen is enumerated again here after the lookups. A lazy sequence passed in is
            // therefore evaluated more than once.
            if (Message.YesNo(string.Format("{0}\nWollen Sie fortfahren?\nACHTUNG! Kann nicht automatisch rückgängig gemacht werden!", msgText), false))
            {
                foreach (PausenpruefungKorrektur item in korrekturen)
                {
                    item.KorrekturLaengeDurchfuehren();
                    item.KorrekturLagerungDurchfuehren();
                }
            }
        }
    }
}
