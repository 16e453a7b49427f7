/*
 * Stores weekly minimum-staffing templates and applies them to the schedule. Each instance ties an
 * employee, department, weekday, decimal start and stop time, status and optional task together,
 * with an optional every-N-weeks interval anchored on a week start. The static VorlagenAnwenden
 * overloads pick the templates matching given dates and departments or employees. They drop those
 * whose employee is inactive under the work agreement and turn the rest into ParamHour
 * allocations, run through ModifyAllocation, plus task entries saved separately. Employees who
 * already have hour or day entries on a date are skipped, and the user may choose a replacement
 * from a ranked list. The context menu deletes templates in batches by employee, department or
 * weekday, each batch going through GUIStapelDelete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Design;
using System.Linq;
using Tools.UITypeEditors;
using Tools.Database;
using Personaleinsatzplaner.Interface;
using Tools.Enums;
using Personaleinsatzplaner.Parameter;
using System.Windows.Forms;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using System.ComponentModel.DataAnnotations.Schema;
using Personaleinsatzplaner.Aktionen;

namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(DatenbankKlassenConverter<Minimalvorlage>))]
	[Category("Was")]
    [BeiProgrammstartLaden]
    public class Minimalvorlage : datenbankKlasse_Stammdaten1, IDatenfeldMitarbeiter, IDatenfeldStatus, IDatenfeldAbteilung, IDatenfeldAufgabentyp
    {
        /// <summary>
        /// The user-facing text leaves out the ID suffix, while ToString() keeps it; both go
        /// through ToString(bool).
        /// </summary>
        public override string ToStringUserReadable()
        {
            return this.ToString(false);
        }

        public override string ToString()
        {
            return this.ToString(true);
        }

        /// <summary>
        /// The day name is cut to its first two characters. A null employee becomes empty text
        /// through the null-conditional, both in string.Format and in concatenation.
        /// </summary>
        public string ToString(bool mitID)
        {
            string xreturn;

            if (IntervallWochen > 0)
            {
                // With IntervallWochen 2 and a Monday under a German culture, the text starts "Je
                // 2. Mo ab " followed by the anchor date as dd.MM.yy. The employee, the times
                // formatted by ToTimeStringRoundedHmm and the status name come after it.
                xreturn = string.Format("Je {0}. {1} ab {2:dd.MM.yy}: {3} {4}-{5} {6}", IntervallWochen, Application.CurrentCulture.DateTimeFormat.GetDayName(Wochentag).Substring(0, 2), IntervallStart, Mitarbeiter?.Bezeichnung, DecimalExtensions.ToTimeStringRoundedHmm(Startzeit), DecimalExtensions.ToTimeStringRoundedHmm(Stopzeit), Status.Bezeichnung);
            }
            else
            {
                xreturn = Application.CurrentCulture.DateTimeFormat.GetDayName(Wochentag).Substring(0, 2) + " " + Mitarbeiter?.Bezeichnung + " " + DecimalExtensions.ToTimeStringRoundedHmm(Startzeit) + "-" + DecimalExtensions.ToTimeStringRoundedHmm(Stopzeit) + " " + Status.Bezeichnung;
            }
            // Appends the ID in parentheses, e.g. " (42)", to tell apart templates that are
            // otherwise alike.
            if (mitID) xreturn += string.Format(" ({0})", ID);

            return xreturn;
        }

        /// <summary>
        /// This is the line format used in the duplicate, holiday and skipped-template messages of
        /// VorlagenAnwenden.
        /// </summary>
        public string ToStringMitarbeiterAbteilungZeitStatus()
        {
            return Mitarbeiter?.Bezeichnung + " " + Abteilung.Bezeichnung + " " + DecimalExtensions.ToTimeStringRoundedHmm(Startzeit) + "-" + DecimalExtensions.ToTimeStringRoundedHmm(Stopzeit) + " " + Status.Bezeichnung;
        }
        /// <summary>
        /// GUIStapelDelete uses this form; it includes the full weekday name because a delete batch
        /// can span several weekdays.
        /// </summary>
        public string ToStringMitarbeiterAbteilungWochentagZeitStatus()
        {
            return Mitarbeiter?.Bezeichnung + " " + Abteilung.Bezeichnung + " " + Application.CurrentCulture.DateTimeFormat.GetDayName(Wochentag) + " " + DecimalExtensions.ToTimeStringRoundedHmm(Startzeit) + "-" + DecimalExtensions.ToTimeStringRoundedHmm(Stopzeit) + " " + Status.Bezeichnung;
        }
        /// <summary>
        /// The replacement dialog uses this form. The employee is left out here because the dialog
        /// question already names them.
        /// </summary>
        public string ToStringAbteilungZeitStatus()
        {
            return Abteilung.Bezeichnung + " " + DecimalExtensions.ToTimeStringRoundedHmm(Startzeit) + "-" + DecimalExtensions.ToTimeStringRoundedHmm(Stopzeit) + " " + Status.Bezeichnung;
        }

        /// <summary>
        /// Adds its own error line, ended with a newline, to the base result. Equal times are
        /// rejected as well, so a zero-length template cannot be saved, and a stop time earlier
        /// than the start cannot express a shift past midnight.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string xReturn = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            if (Startzeit >= Stopzeit)
            {
                xReturn += "Stopzeit muss nach Startzeit liegen" + "\n";
            }

            return xReturn;
        }

        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOAbteilung Abteilung { get; set; }

        [Category("Wann")]
        [TypeConverter(typeof(WochentagConverter))]
        public System.DayOfWeek Wochentag { get; set; }

		/// <summary>
		/// Times are decimal values edited through DezimalUhrzeitEditor. The templates compare and
		/// subtract them directly, e.g. in Dauer and in the duplicate check.
		/// </summary>
		[Category("Wann")]
		[DisplayName("Start")]
		[TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
		[Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
		public decimal Startzeit { get; set; }

		[Category("Wann")]
		[DisplayName("Stop")]
		[TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
		[Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
		public decimal Stopzeit { get; set; }

        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOEinteilungStatus Status { get; set; }

        [Required(ErrorMessage = "Auswahl erforderlich")]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOMitarbeiter>))]
        public BOMitarbeiter Mitarbeiter { get; set; }

        [Browsable(false)]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOTraining>))]
        public BOTraining Training { get; set; }

        [Category("Wer")]
        [DisplayName("Abteilungs-Rolle")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [Description("Rolle innerhalb der Abteilung")]
        public RolleInnerhalbAbteilung AbteilungsRolle { get; set; }

        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOAufgabentyp>))]
        public BOAufgabentyp Aufgabe { get; set; }

        /// <summary>
        /// IntervallMatchesOnDate treats both 0 and 1 as every week. Only 2 and above use
        /// IntervallStart.
        /// </summary>
        [Category("Wann - Intervall")]
        [DisplayName("Intervall")]
        [Description("0 = kein Intervall (= jede Woche). 1 = jede Woche ab Startdaum. 2 = jede 2. Woche ab Startdatum")]
        public int IntervallWochen { get; set; }

        /// <summary>
        /// Backing field; the IntervallStart setter keeps it at a week start.
        /// </summary>
        DateTime intervallStart;

        [Category("Wann - Intervall")]
        [DisplayName("Intervall Stichtag")]
        [Description("Muss ein Montag sein. Von diesem Stichtag aus wird Intervall gerechnet (in Zukunft oder Vergangenheit)")]
        public DateTime IntervallStart
        {
            get => intervallStart;
            // The time of day is dropped and the value moved to the start of its week. Any date
            // entered in the grid is therefore stored as that week's start, and
            // IntervallMatchesOnDate compares two week starts.
            set => intervallStart = value.Date.GetWeek().StartOfWeek;
        }

        /// <summary>
        /// Read-only and derived. For example, Startzeit 8.0 and Stopzeit 12.5 give 4.5, in the
        /// same decimal units as the times.
        /// </summary>
        [Category("Wann")]
        public decimal Dauer
        {
            get
            {
                return Stopzeit - Startzeit;
            }
        }


        [Browsable(false)]
        public override string GruppenName
        {
            get
            {
                return "Minimalvorlagen";
            }
        }
        /// <summary>
        /// All templates live in this container of the DatenZentrum. The static helpers below read
        /// the same set through Program.Stamm.Minimalvorlage.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Minimalvorlage;
        }


        [Browsable(false)]
        public override string TabellenName
        {
            get
            {
                return "tbl_minimalvorlage";
            }
        }

		/// <summary>
		/// Objects that are already saved keep their values. New ones first get the base defaults,
		/// and then the role is set to NichtFestgelegt.
		/// </summary>
		public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
		{
			if (DatenbankStatus != BOStatus.notSaved) return;

			base.StandardWerteVorausfuellen(datenZentrum);

            AbteilungsRolle = RolleInnerhalbAbteilung.NichtFestgelegt;
		}


        /// <summary>
        /// The weekday is not checked here; callers test Wochentag on their own. With
        /// IntervallWochen 2, a date three weeks after the anchor week gives 21 / 7 = 3, and 3 % 2
        /// = 1, so no match. Four weeks gives 4 % 2 = 0, a match. Dates before the anchor give
        /// negative counts: -4 % 2 is 0, so they match, while -3 % 2 is -1, so they don't. The
        /// interval therefore runs in both directions.
        /// </summary>
        public bool IntervallMatchesOnDate(DateTime d)
        {
            if (IntervallWochen == 0) return true;
            if (IntervallWochen == 1) return true;
            // The cast applies to TotalDays before the integer division by 7. Because both sides
            // are week starts, the difference is a whole number of weeks.
            int diffWeekIsInIntervall = (int)(d.Date.GetWeek().StartOfWeek - IntervallStart.Date).TotalDays / 7;
            return diffWeekIsInIntervall % IntervallWochen == 0;
        }

        /// <summary>
        /// Filters all templates by the date's weekday, the exact employee and the interval.
        /// </summary>
        public static IEnumerable<Minimalvorlage> Get(BOMitarbeiter pMitarbeiter, DateTime pDate)
        {
            return Program.Stamm.Minimalvorlage.Values.Where(x => x.Wochentag == pDate.DayOfWeek && pMitarbeiter == x.Mitarbeiter && x.IntervallMatchesOnDate(pDate));
        }

        /// <summary>
        /// Each matching template becomes an hour on that date with its own times and department.
        /// The status comes from the caller, not from the template's own Status.
        /// </summary>
        public static IEnumerable<ParamHour> GetStatusZuVorlagezeitenEinteilen(BOMitarbeiter pMitarbeiter, DateTime pDate, BOEinteilungStatus einteilungStatus)
        {
            return Get(pMitarbeiter, pDate).Select(m => new ParamHour(pDate, pMitarbeiter, m.Startzeit, m.Stopzeit) { Department = m.Abteilung, Status = einteilungStatus });
        }

        /// <summary>
        /// Each date/employee pair is expanded into its matching template hours. If none exist, the
        /// user gets a hint and nothing changes. Otherwise all hours go into one ModifyAllocation
        /// run, and a resulting error is shown instead of thrown.
        /// </summary>
        public static void StatusZuVorlagezeitenEinteilen(IEnumerable<DatumMitarbeiter> data, BOEinteilungStatus einteilungStatus)
        {
            var p = data.SelectMany(x => GetStatusZuVorlagezeitenEinteilen(x.Mitarbeiter, x.Datum, einteilungStatus)).ToList();

            if (p.Count() == 0)
            {
                MessageBox.Show("Keine Vorlage für diesen Tag hinterlegt. Sofern Sie gar keine Vorlagezeit eintragen wollten, versuchen Sie es bitte nochmal ohne die 'Großmachtaste'.");
            
                return;
            }

            // ModifyAllocation takes the base Param type, so the ParamHour list is cast. The flags
            // below turn on its confirmation and warning prompts.
            ModifyAllocation aktion = new ModifyAllocation(p.Cast<Param>().ToList(), Program.Stamm);
            aktion.MsgToConfirmDeleteDay = true; // muss true gesetzt werden, rest der Parameter geht in ParamHour mit rein
            aktion.MsgToConfirmDeleteHour = true;
            aktion.MsgToGiveWarnings = true;
            aktion.ausfuehren();
            if (aktion.Fehler != null)
            {
                MessageBox.Show(aktion.Fehler.Message);
            }
        }


        /// <summary>
        /// Yields one (date, template) pair for each date and each template with that weekday, a
        /// listed department, a matching interval and an active employee. A weekly template
        /// therefore appears once per matching date.
        /// </summary>
        public static void VorlagenAnwenden(List<DateTime> pDates, List<BOAbteilung> pAbteilungen)
        {
            VorlagenAnwenden(pDates.SelectMany(pDate => Program.Stamm.Minimalvorlage.Values.Where(x => x.Wochentag == pDate.DayOfWeek && pAbteilungen.Contains(x.Abteilung) && x.IntervallMatchesOnDate(pDate) && x.Mitarbeiter.Aktiv).Select(x => new VorlageDatumAbteilung() { Datum = pDate, Vorlage = x })).ToList());
        }

        /// <summary>
        /// Same selection as the department overload, but filtered by a list of employees.
        /// </summary>
        public static void VorlagenAnwenden(List<DateTime> pDates, List<BOMitarbeiter> pMitarbeiter)
        {
            VorlagenAnwenden(pDates.SelectMany(pDate => Program.Stamm.Minimalvorlage.Values.Where(x => x.Wochentag == pDate.DayOfWeek && pMitarbeiter.Contains(x.Mitarbeiter) && x.IntervallMatchesOnDate(pDate) && x.Mitarbeiter.Aktiv).Select(x => new VorlageDatumAbteilung() { Datum = pDate, Vorlage = x })).ToList());
        }

        /// <summary>
        /// Pairs a template with the concrete date it is applied to. These pairs are grouped,
        /// skipped and reported below. The class defines no Equals, so comparisons between pairs
        /// use reference identity.
        /// </summary>
        public class VorlageDatumAbteilung
        {
            public Minimalvorlage Vorlage { get; set; }
            public DateTime Datum { get; set; }
        }

        /// <summary>
        /// Runs the following steps in order: drop agreement-inactive employees, optionally confirm
        /// planning in the past, load the existing entries once, and sort each pair into new,
        /// duplicate or blocked. It then allocates the new hours, saves the missing tasks, and
        /// finally reports duplicates, holiday blocks and other blocks, offering replacements for
        /// the latter.
        /// </summary>
        public static void VorlagenAnwenden(IEnumerable<VorlageDatumAbteilung> vorlageData)
        {
            // Pairs whose employee is not active under the agreement on that date are collected
            // and sorted for the message. Except removes exactly these instances, because the list
            // holds the same objects as vorlageData.
            List<VorlageDatumAbteilung> notEnrolledToSkip = vorlageData.Where(x => !x.Vorlage.Mitarbeiter.isNslAktiv(x.Datum)).OrderBy(x => x.Vorlage.Mitarbeiter).ThenBy(x => x.Datum).ToList();
            if (notEnrolledToSkip.Count > 0)
            {
                Cliver.Message.Inform("Vorlagen für Mitarbeiter, die laut Arbeitsvereinbarung inaktiv sind, werden ignoriert." + "\n\n" + String.Join("\n", notEnrolledToSkip.Select(x => string.Format("{0} am {1:d}", x.Vorlage.Mitarbeiter.ToString(), x.Datum)).ToArray()));
                vorlageData = vorlageData.Except(notEnrolledToSkip).ToList();
            }
            // Groups the remaining pairs by date, so each target date maps to the templates to
            // place on it.
            Dictionary<DateTime, List<Minimalvorlage>> targetDates = vorlageData.GroupBy(x => x.Datum).ToDictionary(x => x.Key, x => x.Select(y => y.Vorlage).ToList());

            List<DateTime> datesToModify = targetDates.Keys.ToList();
            // The distinct dates and employees limit the two database queries below to the rows
            // that matter.
            List<BOMitarbeiter> mitarbeiterToModify = vorlageData.Select(x => x.Vorlage.Mitarbeiter).Distinct().ToList();

            // Any date before today triggers a Yes/No prompt with No as default. Answering No
            // returns before anything is changed.
            if (datesToModify.Exists(x => x.Date < DateTime.Now.Date))
            {
                if (MessageBox.Show("Achtung, Sie sind dabei Standardvorlagen in der Vergangenheit anzuwenden. Dies ist unüblich. Normalerweise werden Standardvorlagen für eine grobe Vorausplanung verwendet. Wollen Sie wirklich in der Vergangenheit planen?", "In Vergangenheit planen?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No) { return; }
            }

            List<ParamHour> timesToEinteilenList = new List<ParamHour>();
            List<BOEinteilungMitarbeiterAufgabe> taskstoAdd = new List<BOEinteilungMitarbeiterAufgabe>();
            List<VorlageDatumAbteilung> nichtPlanbar = new List<VorlageDatumAbteilung>();
            List<VorlageDatumAbteilung> bereitsEingeplant = new List<VorlageDatumAbteilung>();

            // Existing hour and day entries for all target dates and employees are loaded once and
            // indexed by date. A date without entries yields an empty sequence from the lookup,
            // not an error.
            var vorhandeneEinteilungStunden = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(datesToModify, mitarbeiterToModify);
            var vorhandeneEinteilungStundenByDate = vorhandeneEinteilungStunden.ToLookup(x => x.Datum);

            var vorhandeneEinteilungTage = Program.Stamm.EinteilungMitarbeiterTag.SelectE(datesToModify, mitarbeiterToModify);
            var vorhandeneEinteilungTageByDate = vorhandeneEinteilungTage.ToLookup(x => x.Datum);

            {
                // Only the first existing hour with a Leistungszeit status is quoted as an
                // example. Answering No cancels the whole run, while Yes goes on and skips the
                // employees who are already planned.
                var eingeplantTag = vorhandeneEinteilungStunden.FirstOrDefault(x => x.Status.Leistungszeit);
                if (eingeplantTag != null)
                {
                    if (MessageBox.Show(string.Format("Sind Sie sicher, dass Sie die Standardvorlagen einfügen wollen? Es gibt bereits eingeplante Leistungszeiten (zB '{0}').\n\nMitarbeiter bei denen bereits etwas eingeplant wurde werden übersprungen.", eingeplantTag.ToStringUserReadable()), "Es gibt bereits einen Plan - Fortfahren?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No) return;
                }
            }

            // Each template on each date ends up in exactly one of three lists: duplicates, new
            // hours, or not plannable.
            foreach (var targetDateSet in targetDates)
            {
                // An employee counts as already planned on this date if they have any hour or day
                // entry there; these employees are skipped.
                var mitarbeiterBereitsVerplant = vorhandeneEinteilungStundenByDate[targetDateSet.Key].Select(x => x.Mitarbeiter)
                    .Concat(vorhandeneEinteilungTageByDate[targetDateSet.Key].Select(x => x.Mitarbeiter)).Distinct().ToList();

                foreach (var v in targetDateSet.Value)
                {
                    // This is an exact duplicate: same date, department, employee, status, start
                    // and stop. The test comes before the already-planned test, so a duplicate is
                    // never reported as blocked, and its task is still queued in case the task
                    // entry is missing.
                    if (vorhandeneEinteilungStunden.Any(x => 
                        x.Datum == targetDateSet.Key 
                    && x.Abteilung == v.Abteilung
                    && x.Mitarbeiter == v.Mitarbeiter 
                    && x.Status == v.Status 
                    && x.Startzeit == v.Startzeit 
                    && x.Stopzeit == v.Stopzeit))
                    {
                        // already existing, true duplicate
                        bereitsEingeplant.Add(new VorlageDatumAbteilung() { Datum = targetDateSet.Key, Vorlage = v });
                        if (v.Aufgabe != null)
                        {
                            taskstoAdd.Add(new BOEinteilungMitarbeiterAufgabe()
                            {
                                Aufgabe = v.Aufgabe,
                                Datum = targetDateSet.Key,
                                Filiale = v.Abteilung.Filiale,
                                Mitarbeiter = v.Mitarbeiter
                            });
                        }
                    }
                    else if (v.Mitarbeiter != null && !mitarbeiterBereitsVerplant.Contains(v.Mitarbeiter) )
                    {
                        // Reached only for employees with no hour or day entry on this date. The
                        // planned set is built from the loaded data before the loop and is not
                        // updated, so two templates for the same employee and date both get added
                        // here.
                        timesToEinteilenList.Add(new ParamHour(targetDateSet.Key, v.Mitarbeiter, v.Startzeit, v.Stopzeit) { Department = v.Abteilung, Status = v.Status });
                        if (v.Aufgabe != null)
                        {
                            taskstoAdd.Add(new BOEinteilungMitarbeiterAufgabe()
                            {
                                Aufgabe = v.Aufgabe,
                                Datum = targetDateSet.Key,
                                Filiale = v.Abteilung.Filiale,
                                Mitarbeiter = v.Mitarbeiter
                            });
                        }
                    }
                    else
                    {
                        // Templates without an employee, or whose employee already has other
                        // entries that day, end up here. They are later filtered for holidays and
                        // offered for replacement.
                        nichtPlanbar.Add(new VorlageDatumAbteilung() { Datum = targetDateSet.Key, Vorlage = v });
                    }
                }
            }


            // All new hours go into a single ModifyAllocation run with prompts enabled. An error
            // is shown, and the task step below still runs.
            if (timesToEinteilenList.Count > 0)
            {
                ModifyAllocation aktion = new ModifyAllocation(timesToEinteilenList.Cast<Param>().ToList(), Program.Stamm);
                aktion.MsgToConfirmDeleteDay = true; // muss true gesetzt werden, rest der Parameter geht in ParamHour mit rein
                aktion.MsgToConfirmDeleteHour = true;
                aktion.MsgToGiveWarnings = true;
                aktion.ausfuehren();
                if (aktion.Fehler != null)
                {
                    MessageBox.Show(aktion.Fehler.Message);
                }
            }
            
            if (taskstoAdd.Count > 0)
            {
                // Removes identical task entries through tuple equality on employee, branch, date
                // and task, keeping the first one. Duplicates and new hours can both have queued
                // the same task.
                taskstoAdd = taskstoAdd.GroupBy(x => (x.Mitarbeiter, x.Filiale, x.Datum, x.Aufgabe)).Select(x => x.First()).ToList();
                if (taskstoAdd.Count() > 0)
                {
                    // One query covers every date from the earliest to the latest task date for
                    // all involved employees. Exact matches are then filtered out in memory, so
                    // tasks that are already saved are not added again.
                    DateTime start = taskstoAdd.Min(x => x.Datum);
                    DateTime stop = taskstoAdd.Max(x => x.Datum);
                    var mitarbeiter = taskstoAdd.Select(x => x.Mitarbeiter).Distinct().ToList();

                    var bestehende = Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(start, stop, mitarbeiter).ToList();

                    taskstoAdd = taskstoAdd.Where(x => !bestehende.Exists(y =>
                                                            y.Mitarbeiter == x.Mitarbeiter
                                                            && y.Filiale == x.Filiale
                                                            && y.Datum == x.Datum
                                                            && y.Aufgabe == x.Aufgabe)).ToList();
                }
                if (taskstoAdd.Count > 0)
                {
                    // The remaining tasks are added to the container and created in the database.
                    Program.Stamm.EinteilungMitarbeiterAufgabe.AddRangeInklInDBNeuAnlegen(taskstoAdd);
                }
            }
            if (bereitsEingeplant.Count > 0)
            {
                // Only informs the user; duplicates were neither changed nor re-allocated.
                Cliver.Message.Inform("Folgende Vorlagen wurden bereits vorher eingeplant:" + "\n" + String.Join("\n", bereitsEingeplant.OrderBy(x => x.Datum).ThenBy(x => x.Vorlage.Mitarbeiter).ThenBy(x => x.Vorlage.Startzeit).Select(x => string.Format("{0:dd.MM.yy}: {1}", x.Datum, x.Vorlage.ToStringMitarbeiterAbteilungZeitStatus())).ToArray()));
            }

            if (nichtPlanbar.Count > 0)
            {
                // A blocked template counts as a holiday case when the employee has a day entry on
                // a date that is a holiday in their branch's region. These cases are reported on
                // their own and removed, so no replacement is offered for them.
                var Feiertagseinteilungen = vorhandeneEinteilungTage.Where(x => BOFeiertag.IsFeiertag(x.Datum, x.Mitarbeiter.Abteilung.Filiale.Region));
                List<VorlageDatumAbteilung> proposedModificationsHolidays = nichtPlanbar.Where(x => Feiertagseinteilungen.Any(y => y.Datum == x.Datum && y.Mitarbeiter == x.Vorlage.Mitarbeiter)).ToList();

                if (proposedModificationsHolidays.Count > 0)
                {
                    nichtPlanbar.RemoveRange(proposedModificationsHolidays);
                    Cliver.Message.Inform("Folgende Einteilungen wurden an Feiertagen nicht eingeplant:" + "\n" + String.Join("\n", proposedModificationsHolidays.OrderBy(x => x.Datum).ThenBy(x => x.Vorlage.Mitarbeiter).ThenBy(x => x.Vorlage.Startzeit).Select(x => string.Format("{0:dd.MM.yy}: {1}", x.Datum, x.Vorlage.ToStringMitarbeiterAbteilungZeitStatus())).ToArray()));
                }

                if (nichtPlanbar.Count > 0)
                {
                    // Button 0 is "Vorschläge für Vertretung" and opens the replacement dialog;
                    // "OK" simply ends.
                    int antwortVertretungsVorschlag = Cliver.Message.Ask("Folgende Vorlagen wurden übersprungen, da Mitarbeiter bereits verplant:" + "\n" + String.Join("\n", nichtPlanbar.OrderBy(x => x.Datum).ThenBy(x => x.Vorlage.Mitarbeiter).ThenBy(x => x.Vorlage.Startzeit).Select(x => string.Format("{0:dd.MM.yy}: {1}", x.Datum, x.Vorlage.ToStringMitarbeiterAbteilungZeitStatus())).ToArray()), 0, "Vorschläge für Vertretung", "OK");
                    if (antwortVertretungsVorschlag == 0)
                    {
                        UserNachVertretungenFuerUnplanbareFragen(nichtPlanbar);
                    }
                }
            }
        }

        /// <summary>
        /// For each date and each blocked employee, the candidates are ranked and the user chooses
        /// one. Skip moves on to the next employee group, while cancel or -1 ends the whole loop,
        /// leaving later groups untouched. Each choice is allocated right away, before the next
        /// group is asked.
        /// </summary>
        private static void UserNachVertretungenFuerUnplanbareFragen(List<VorlageDatumAbteilung> nichtPlanbar)
        {
            foreach (var gD in nichtPlanbar.GroupBy(x => x.Datum))
            {
                foreach (var gM in gD.GroupBy(x => x.Vorlage.Mitarbeiter))
                {
                    // These queries sit inside the employee loop, so each one runs after the
                    // allocations made for earlier groups on the same date.
                    var bs = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByDate<BOEinteilungMitarbeiterStunde>(gD.Key)).Values;
                    var g = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterByDate<BOEinteilungMitarbeiterTag>(gD.Key)).Values;

                    var alreadyPlanedPeopleThatDay = bs.Select(x => x.Mitarbeiter).Concat(g.Select(x => x.Mitarbeiter)).Distinct().ToList();
                    // Candidates are employees who are active, active under the agreement on that
                    // date, and have no hour or day entry that day.
                    var nochNichtEingeplantePeople = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.isNslAktiv(gD.Key)).Except(alreadyPlanedPeopleThatDay).ToList();

                    // The departments, branches and department types of the blocked templates are
                    // the reference for the ranking below.
                    var relevanteHerkunftsAbteilungen = gM.Select(x => x.Vorlage.Abteilung).Distinct().ToList();
                    var relevanteHerkunftsFilialen = relevanteHerkunftsAbteilungen.Select(x => x.Filiale).Distinct().ToList();
                    var relevanteHerkunftsTypen = relevanteHerkunftsAbteilungen.Select(x => x.AbteilungsTyp).Distinct().ToList();

                    int UnternehmensuebergreifenderFruehsterStart = 6;

                    // Boolean keys sort false before true, so each negated condition puts matching
                    // candidates first. The keys are, in order: same standard status, same branch,
                    // shares a department, connected branch, branch ID, same department type, same
                    // role, and a role at most the minimum role of the templates. Then come the
                    // preference for the shift from the earliest start to the latest stop (highest
                    // first), the plus/minus hours balance (lowest first) and the name. An earlier
                    // key always wins; for example, a candidate with a different standard status
                    // ranks below everyone with the same one.
                    var vertretungsscore = nochNichtEingeplantePeople
                                            // Vollzeit vs Teilzeit + Minijobber
                                            .OrderBy(x => x.Standardstatus != gM.Key.Standardstatus)

                                            //außerhalb der betroffenen Filiale
                                            .ThenBy(x => !relevanteHerkunftsFilialen.Contains(x.ParentFiliale))

                                            // außerhalb der betroffenen Abteilung
                                            .ThenBy(x => !BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungen(x).Any(y => relevanteHerkunftsAbteilungen.Contains(y)))

                                            // außerhalb einer mitverwalteten Filiale
                                            .ThenBy(x => !BOFilialeMitverwaltung.getConnectedFilialen(x.ParentFiliale).Any(y => relevanteHerkunftsFilialen.Contains(y)))

                                            // wichtig, erst Someone, der schon in der eigenen Filiale arbeitet.
                                            .ThenBy(x => x.ParentFiliale.ID)   // dann thenby über alle zusammen

                                            // bei mehr als 1 Filiale - zb zuerst nur Lager, dann auch LKW-Fahrer
                                            .ThenBy(x => !relevanteHerkunftsTypen.Contains(x.Abteilung.AbteilungsTyp))

                                            .ThenBy(x => x.AbteilungsRolle != gM.Key.AbteilungsRolle)

                                            .ThenByDescending(x => x.AbteilungsRolle <= gM.Min(y => y.Vorlage.AbteilungsRolle))

                                            // vom start her okay?
                                            .ThenByDescending(x => x.GetKommeGerneGradFuerSchicht(gD.Key.DayOfWeek, new StundeStartStop(gM.Min(z => z.Vorlage.Startzeit), gM.Max(z => z.Vorlage.Stopzeit)), UnternehmensuebergreifenderFruehsterStart))

                                            // Überstunden
                                            .ThenBy(x => x.GetPlusMinusStunden(gD.Key, false, false))

                                            .ThenBy(x => x.Bezeichnung);

                    // Evaluated once so that button indices match list positions.
                    var möglich = vertretungsscore.ToList();
                    List<string> Optionen = new List<string>();
                    // Buttons are laid out as: index 0 for skip, indices 1 to n for the candidates
                    // in rank order, and the last index for cancel.
                    Optionen.Add("Überspringen (mit nächstem fortfahren)");
                    for (int i = 0; i < möglich.Count; i++)
                    {
                        var mi = möglich[i];
                        string Überstundeninfo = string.Format("{0}; Kommt: {1}", mi.Bezeichnung, mi.GetKommeGerneTextFuerWochentag(gD.Key.DayOfWeek));
                        // The hours balance is computed and shown only for the first five
                        // candidates; the rest show only their name and weekday preference text.
                        if (i < 5)
                        {
                            Überstundeninfo += string.Format("; {0}", mi.GetPlusMinusStunden(gD.Key, false, false));
                        }
                        Optionen.Add(Überstundeninfo);
                    }
                    Optionen.Add("Abbrechen");

                    // Button colors follow the button layout: gray for skip, the branch color for
                    // each candidate, and gray for cancel. The setting is cleared right after Ask,
                    // so the next dialog does not inherit these colors.
                    Cliver.Message.NextTime_ButtonColors = new System.Drawing.Color[] { System.Drawing.Color.Gray }.Concat(möglich.Select(x => x.ParentFiliale.Farbe)).Concat(new System.Drawing.Color[] { System.Drawing.Color.Gray }).ToArray();
                    string benötigteVorlagen = string.Join("\n", gM.Select(x => x.Vorlage.ToStringAbteilungZeitStatus()).ToArray());
                    int antwortInt = Cliver.Message.Ask(string.Format("Wer soll {0} am {1:ddd dd.MM.yy} ersetzen?\n{2}", gM.Key.ToStringUserReadable(), gD.Key, benötigteVorlagen), 0, Optionen.ToArray()); Cliver.Message.NextTime_ButtonColors = null;

                    if (antwortInt == 0)
                    {
                        continue;
                    }
                    else if (antwortInt == Optionen.Count - 1 || antwortInt == -1)
                    {
                        return;
                    }
                    else
                    {
                        var timesToEinteilenList = new List<ParamHour>();
                        var taskstoAdd = new List<BOEinteilungMitarbeiterAufgabe>();
                        // The button index is one higher than the list index because of the
                        // leading skip button, so index 1 is möglich[0].
                        BOMitarbeiter gewählteVertretung = möglich[antwortInt - 1];

                        foreach (var vV in gM)
                        {
                            var v = vV.Vorlage;
                            // The chosen replacement takes over each blocked template's times,
                            // department and status on that date.
                            timesToEinteilenList.Add(new ParamHour(gD.Key, gewählteVertretung, v.Startzeit, v.Stopzeit) { Department = v.Abteilung, Status = v.Status });

                            // Tasks are checked per template against the current database for this
                            // date and branch. A task already queued in this pass for the same
                            // branch is not added again.
                            if (v.Aufgabe != null && !taskstoAdd.Exists(x => x.Filiale == v.Abteilung.Filiale && x.Aufgabe == v.Aufgabe) && !(Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(gD.Key, v.Abteilung.Filiale).Any(x => x.Mitarbeiter == gewählteVertretung && x.Aufgabe == v.Aufgabe)))
                            {
                                taskstoAdd.Add(new BOEinteilungMitarbeiterAufgabe()
                                {
                                    Aufgabe = v.Aufgabe,
                                    Datum = gD.Key,
                                    Filiale = v.Abteilung.Filiale,
                                    Mitarbeiter = gewählteVertretung
                                });
                            }
                        }
                        if (timesToEinteilenList.Count > 0)
                        {
                            // Allocated at once for this group, with the same prompt settings as
                            // in VorlagenAnwenden.
                            ModifyAllocation aktion = new ModifyAllocation(timesToEinteilenList.Cast<Param>().ToList(), Program.Stamm);
                            aktion.MsgToConfirmDeleteDay = true; // muss true gesetzt werden, rest der Parameter geht in ParamHour mit rein
                            aktion.MsgToConfirmDeleteHour = true;
                            aktion.MsgToGiveWarnings = true;
                            aktion.ausfuehren();
                            if (aktion.Fehler != null)
                            {
                                MessageBox.Show(aktion.Fehler.Message);
                            }
                        }
                        if (taskstoAdd.Count > 0)
                        {
                            Program.Stamm.EinteilungMitarbeiterAufgabe.AddRangeInklInDBNeuAnlegen(taskstoAdd);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// The deletion entries are added only for users allowed to change master data. The entry
		/// for inactive employees appears only when this template's employee is inactive, but it
		/// removes the templates of all inactive employees.
		/// </summary>
		public override ContextMenuStrip GUIKontextmenueBeiAuswahl
		{
			get
			{
				ContextMenuStrip xReturn = base.GUIKontextmenueBeiAuswahl;
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
				{
					xReturn.Items.Add(new ToolStripSeparator());
                    xReturn.Items.Add(string.Format("Löschen: Alle von {0}", Mitarbeiter), Properties.Resources.loeschen, GUILoescheMitarbeiterEintraege);
                    xReturn.Items.Add(string.Format("Löschen: Alle von {0}/{1}", Abteilung, Mitarbeiter), Properties.Resources.loeschen, GUILoescheAbteilungMitarbeiterEintraege);
                    if (!Mitarbeiter.Aktiv)
                        xReturn.Items.Add("Löschen: Alle von inaktiven Mitarbeitern", Properties.Resources.loeschen, GUILoescheInaktiveMitarbeiterEintraege);

                    xReturn.Items.Add(new ToolStripSeparator());
                    xReturn.Items.Add(string.Format("Löschen: Alle von {0}", Abteilung), Properties.Resources.loeschen, GUILoescheAbteilungEintraege);
                    xReturn.Items.Add(string.Format("Löschen: Alle von {0}/{1}", Abteilung, Application.CurrentCulture.DateTimeFormat.GetDayName(this.Wochentag)), Properties.Resources.loeschen, GUILoescheAbteilungWochentagEintraege);
                }
				return xReturn;
			}
		}

        /// <summary>
        /// Each handler filters all templates by values of the selected instance and hands the list
        /// to GUIStapelDelete.
        /// </summary>
        private void GUILoescheInaktiveMitarbeiterEintraege(object sender, EventArgs e)
        {
            GUIStapelDelete(Program.Stamm.Minimalvorlage.Values.Where(x => !x.Mitarbeiter.Aktiv).ToList());
        }

        private void GUILoescheAbteilungMitarbeiterEintraege(object sender, EventArgs e)
        {
            GUIStapelDelete(Program.Stamm.Minimalvorlage.Values.Where(x => x.Abteilung == Abteilung && x.Mitarbeiter == Mitarbeiter).ToList());
        }

        private void GUILoescheMitarbeiterEintraege(object sender, EventArgs e)
        {
            GUIStapelDelete(Program.Stamm.Minimalvorlage.Values.Where(x => x.Mitarbeiter == Mitarbeiter).ToList());
        }

        public void GUILoescheAbteilungWochentagEintraege(object sender, EventArgs e)
        {
            GUIStapelDelete(Program.Stamm.Minimalvorlage.Values.Where(x => x.Abteilung == Abteilung && x.Wochentag == Wochentag).ToList());
        }

        public void GUILoescheAbteilungEintraege(object sender, EventArgs e)
        {
            GUIStapelDelete(Program.Stamm.Minimalvorlage.Values.Where(x => x.Abteilung == Abteilung).ToList());
        }

        /// <summary>
        /// Checks the permission again before acting, lists every affected template and deletes
        /// from both the container and the database only after a Yes.
        /// </summary>
        static void GUIStapelDelete(List<Minimalvorlage> betroffen)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern)) return;
            string el = String.Join("\n", betroffen.Select(x => x.ToStringMitarbeiterAbteilungWochentagZeitStatus()).ToArray());

            if (Cliver.Message.YesNo("Wollen Sie wirklich folgende Einträge löschen?" + "\n" + el))
            {
                Program.Stamm.Minimalvorlage.RemoveRangeInklInDBLoeschen(betroffen);
            }
        }

    }
}
