/*
 * Models a database-backed template for hourly shift allocations: a start and stop hour, a status,
 * a function key, and optional limits by employee, weekday, department and branch. getVorlagenFuer
 * filters the loaded templates in Program.Stamm for one employee, date and department. It then
 * adds one generated F1 template per opening period of the branch that day and sorts the result
 * with CompareTo. That sorted list feeds two paths. GetToolStripMenueItemFuerMitarbeiterDatum
 * builds a context menu whose items apply a prepared allocation on click.
 * VorlagenToModifyAllocationParams builds ParamHour lists, which
 * GuiApplyVorbereiteteVorlagenEintraege checks for multiple days and existing entries before
 * running one ModifyAllocation. The Mitarbeiter and FuerAlleMitarbeiter setters keep those two
 * settings mutually exclusive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Cliver;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Properties;
using Tools.Database;
using Tools.Enums;
using Tools.UITypeEditors;
using Personaleinsatzplaner.Aktionen;

namespace Personaleinsatzplaner
{
    [BeiProgrammstartLaden]
    public class BOEinteilngsVorlage : datenbankKlasse, IComparable<BOEinteilngsVorlage>, IDatenfeldMitarbeiter, IDatenfeldStatus, IDatenfeldAbteilung, IDatenfeldFiliale
    {
        #region Properties
        /// <summary>
        /// The Range allows 24 but not 0, so a template may end at the end of the day but never at
        /// its start; isEigenschaftenKomplett additionally requires Von &lt; Bis.
        /// </summary>
        [DisplayName("Stop"), TypeConverter(typeof(DezimalUhrzeitConverter2Digits)), Range(0.01, 24, ErrorMessage = "Stopzeit muss zwischen 0 (exkl) und 24 (inkl) liegen"), Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        public decimal Bis { get; set; }
        [DisplayName("Start"), TypeConverter(typeof(DezimalUhrzeitConverter2Digits)), Range(0, 23.99, ErrorMessage = "Startzeit muss zwischen 0 (inkl) und 24 (exkl) liegen"), Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        public decimal Von { get; set; }
        /// <summary>
        /// The Range admits 1, but isEigenschaftenKomplett rejects 1 for stored templates, while
        /// getVorlagenFuer gives key 1 to every generated opening-hour template.
        /// </summary>
        [Description("F1 ist reserviert für die jeweilige Öffnungszeit"), Range(0, 24, ErrorMessage = "Muss zwischen 0 und 24 liegen")]
        public int Funktionstaste { get; set; }
        public override string GruppenName
        {
            get { return "Einteilungvorlage"; }
        }

        [Description("Standard = leer (keine Eingrenzung)")]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOMitarbeiter>))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public BOMitarbeiter Mitarbeiter
        {
            get { return mitarbeiter; }
            // Assigning an employee switches off "for all"; assigning null leaves the flag
            // unchanged, so the two setters never call each other in a loop.
            set
            {
                mitarbeiter = value;
                if (value != null)
                {
                    FuerAlleMitarbeiter = false;
                }
            }
        }

        [DisplayName("(Gültig für)"), Category("Wer")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public VorlageGildFuer GueltigFuer
        {
            // Derived, read-only: the "for all" flag wins, then a chosen employee; with neither,
            // the template matches only employees whose Standardstatus equals Status, mirroring
            // the first clause of the getVorlagenFuer filter.
            get
            {
                if (FuerAlleMitarbeiter) return VorlageGildFuer.Alle;
                if (Mitarbeiter != null) return VorlageGildFuer.Ausgewaehlten;
                return VorlageGildFuer.WoStandardstatusGleichStatus;
            }
        }

        [DisplayName("Für alle"), Description("Nein = Vorlage gilt nur für ausgewählte Mitarbeiter\nJa = Vorlage gilt immer"), TypeConverter(typeof(BooleanconverterDE)), Category("Wer")]
        public bool FuerAlleMitarbeiter
        {
            get { return fuerAlleMitarbeiter; }
            // Setting true clears Mitarbeiter, whose setter ignores null, so the flag stays true.
            set
            {
                fuerAlleMitarbeiter = value;
                if (value)
                {
                    Mitarbeiter = null;
                }
            }
        }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.EinteilungsVorlagen;
        }

        [Browsable(false)]
        public BOEinteilngsVorlage Self
        {
            get { return this; }
        }

        /// <summary>
        /// Must be non-null and Stundenweise to pass isEigenschaftenKomplett; CompareTo, ToString
        /// and the menu read it without a null check.
        /// </summary>
        public BOEinteilungStatus Status { get; set; }

        public override string TabellenName
        {
            get { return "tbl_vorlage_einteilung"; }
        }
        [TypeConverter(typeof(WochentagEnDeNullableConverter))]
        [Category("Wann"), Description("Wenn leer: Für alle Wochentage")]
        public string Wochentag { get; set; }

        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOAbteilung>)), Category("Wo"), Description("Abteilung in der die Vorlage zur Verfügung steht.\nWenn leer: In allen Abteilungen verfügbar.")]
        public BOAbteilung Abteilung { get; set; }
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOFiliale>)), Category("Wo"), Description("Filiale in der die Vorlage zur Verfügung steht.\nWenn leer: In allen Filialen verfügbar.")]
        public BOFiliale Filiale { get; set; }
        #endregion
        #region Fields
        /// <summary>
        /// Backing fields exist because each setter also adjusts the other setting.
        /// </summary>
        private BOMitarbeiter mitarbeiter;
        private bool fuerAlleMitarbeiter;
        #endregion

        #region Methods

        public BOEinteilngsVorlage()
        {
        }

        /// <summary>
        /// Sorts by status ID, then start, then stop, then ID. Example: same status, starts 8.0 and
        /// 8.5 puts 8.0 first; with equal start, stop 12 precedes stop 16.
        /// </summary>
        public int CompareTo(BOEinteilngsVorlage other)
        {
            if (this.Status != other.Status)
            {
                return this.Status.ID.CompareTo(other.Status.ID);
            }

            if (this.Von != other.Von)
            {
                return this.Von.CompareTo(other.Von);
            }

            if (this.Bis != other.Bis)
            {
                return this.Bis.CompareTo(other.Bis);
            }

            return this.ID.CompareTo(other.ID);
        }
        /// <summary>
        /// Erstellt ein ToolStripMenuItem für die einteilungsvorlagen
        /// </summary>
        public static ToolStripMenuItem GetToolStripMenueItemFuerMitarbeiterDatum(BOMitarbeiter _mitarbeiter, DateTime _datum, BOAbteilung _abteilung)
        {
            // The list arrives sorted by status and start, which the separator logic below depends
            // on.
            var vorlagen = BOEinteilngsVorlage.getVorlagenFuer(_mitarbeiter, _datum, _abteilung);
            var tsmRooot = new ToolStripMenuItem(vorlagen.Count == 0 ? "Keine Vorlagen" : "Vorlagen...");
            for (int i = 0; i < vorlagen.Count; i++)
            {
                // A separator starts a new block when the status changes or the whole start hour
                // changes; starts 8.25 and 8.75 share a block (both truncate to 8), 9.0 opens a
                // new one.
                if (i > 0 && (vorlagen[i - 1].Status != vorlagen[i].Status || (int)vorlagen[i - 1].Von != (int)vorlagen[i].Von))
                {
                    tsmRooot.DropDownItems.Add(new ToolStripSeparator());
                }
                var ev = vorlagen[i];
                var tsmSub = new ToolStripMenuItem(ev.Status.Bezeichnung + ": " + ev.Von.ToTimeStringRoundedHmm() + "-" + ev.Bis.ToTimeStringRoundedHmm());
                // Each item carries a fully prepared hourly allocation for this employee, date and
                // department; tsmSub_Click only casts the Tag back and applies it.
                tsmSub.Tag = new BOEinteilungMitarbeiterStunde(_datum, ev.Von, ev.Bis, _mitarbeiter, _abteilung, ev.Status, Program.Stamm);
                tsmSub.Click += new EventHandler(tsmSub_Click);
                tsmSub.BackColor = ev.Status.Farbe;
                tsmRooot.DropDownItems.Add(tsmSub);
            }
            // The "Neu" entry appears only for users allowed to change master data; its click goes
            // to GUINeu of the container's example element.
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
            {
                var tsmNeu = new ToolStripMenuItem("Neu", Resources.neu, Program.Stamm.EinteilungsVorlagen.BeispielElement.GUINeu);
                var einteilungen = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByDateDepartmentEmployee<BOEinteilungMitarbeiterStunde>(_datum, _abteilung, _mitarbeiter)).Values.ToList();
                // With exactly one existing hourly allocation that day, a prefilled template
                // copying its times, status, weekday and department is put in the Tag; with zero
                // or several, Tag stays null.
                if (einteilungen.Count == 1)
                {
                    BOEinteilngsVorlage vorlage = new BOEinteilngsVorlage()
                    {
                        Abteilung = _abteilung,
                        Wochentag = _datum.DayOfWeek.ToString(),
                        Von = einteilungen[0].Startzeit,
                        Bis = einteilungen[0].Stopzeit,
                        Status = einteilungen[0].Status
                    };
                    tsmNeu.Tag = vorlage;
                }
                tsmRooot.DropDownItems.Add(tsmNeu);
            }
            return tsmRooot;
        }
        /// <summary>
        /// Liefert alle für den Mitarbeiter gültigen Vorlagen
        /// </summary>
        public static List<BOEinteilngsVorlage> getVorlagenFuer(BOMitarbeiter pMa, DateTime pDat, BOAbteilung pAbteilung)
        {
            // A template qualifies when its scope fits the employee and its weekday, department
            // and branch are empty or match. Scope fits when there is no employee and the status
            // equals the employee's Standardstatus, or it names this employee, or it is for all.
            // Only hourly statuses pass.
            var vorlagensTemp = Program.Stamm.EinteilungsVorlagen.Values.Where(
                x =>
                {
                    return
                    ((x.Mitarbeiter == null && pMa.Standardstatus == x.Status) || (x.Mitarbeiter == pMa || x.FuerAlleMitarbeiter))
                    && (String.IsNullOrEmpty(x.Wochentag) || x.Wochentag == pDat.DayOfWeek.ToString())
                    && (x.Abteilung == null || x.Abteilung == pAbteilung)
                    && (x.Filiale == null || x.Filiale == pAbteilung.Filiale)
                    && x.Status.Stundenweise;
                }).ToList();
            //Öffnungszeiten hinzufügen
            var oeffnungszeiten = pAbteilung.Filiale.OeffnungszeitenProxyNeu()[pDat].SingleOrEmpty();
            if (null != oeffnungszeiten)
            {
                // Periods with zero or negative Duration are skipped.
                foreach (var oeffnungszeit in oeffnungszeiten.Oeffnungszeiten.Where(x => x.Duration > 0))
                {
                    // Generated templates are never added to EinteilungsVorlagen; they are marked
                    // saved, use F1 and take the employee's Standardstatus without the
                    // Stundenweise check applied above.
                    vorlagensTemp.Add(
                        new BOEinteilngsVorlage
                        {
                            Von = oeffnungszeit.Startzeit,
                            Bis = oeffnungszeit.Stopzeit,
                            DatenbankStatus = BOStatus.saved,
                            Funktionstaste = 1,
                            Status = pMa.Standardstatus
                        });
                }
            }
            // Uses CompareTo, so generated and stored templates are interleaved by status and
            // time.
            vorlagensTemp.Sort();
            return vorlagensTemp;
        }
        /// <summary>
        /// Erstellt aus der Parametertabelle mit Funktionstaste eine Liste mit ParamHours während des TT_ClickEvents
        /// </summary>
        public static List<ModifyAllocation.ParamHour> VorlagenToModifyAllocationParams(int funktionstastex, BOMitarbeiter m, DateTime d, BOAbteilung a, bool MsgBeiF1WennKeineOeffnungszeit)
        {
            var vorlagen = getVorlagenFuer(m, d, a);
            // One key can select several templates; with opening periods 8-12 and 14-18, key 1
            // yields two ParamHour entries.
            var variablenVorlagen = vorlagen.Where(ev => ev.Funktionstaste == funktionstastex);
            var ret = new List<ModifyAllocation.ParamHour>();
            // Shown only when requested, for key 1 and no match; the extra sentence appears when
            // other keys have templates. The empty list is still returned.
            if (MsgBeiF1WennKeineOeffnungszeit && variablenVorlagen.Count() == 0 && funktionstastex == 1)
            {
                MessageBox.Show(string.Format("Für den {0:ddd dd.MM.yyyy} gibt es für die Abteilung '{1}' keine hinterlegten Öffnungszeiten in den Stammdaten.", d, a.Bezeichnung) + (vorlagen.Any() ? "\n\nEs gibt aber andere Vorlagen, die mit anderen Funktionstasten angewendet werden können." : string.Empty));
            }
            foreach (var ev in variablenVorlagen)
            {
                ret.Add(VorlageToModifyAllocationParam(m, d, a, ev));
            }
            return ret;
        }
        public static ModifyAllocation.ParamHour VorlageToModifyAllocationParam(BOMitarbeiter m, DateTime d, BOAbteilung a, BOEinteilngsVorlage ev)
        {
            return new ModifyAllocation.ParamHour(d, m, ev.Von, ev.Bis) { Department = a, Status = ev.Status };
        }
        /// <summary>
        /// Fügt der Datenbnk ausgewählte Einträge hinzu
        /// </summary>
        /// <returns>True wenn der Wert erfolgreich übernommen wurde</returns>
        public static bool GuiApplyVorbereiteteVorlagenEintraege(List<ModifyAllocation.ParamHour> paramList)
        {
            // An empty list returns false without any dialog.
            if (paramList.Count == 0)
            {
                return false;
            }
            // Sorting before grouping lets First and Last in the message below give the earliest
            // start and the stop of the latest-starting entry per employee and day.
            var gruppen =
            from p in
                from x in paramList orderby x.Employee, x.DateStart, x.HourStart select x
            group p by new { p.DateStart, p.Employee } into g
            select g;
            // A single employee-day skips both the confirmation and the duplicate check below.
            if (gruppen.Count() > 1)
            {
                string msg = string.Join("\n", gruppen.Select(x => string.Format("  {0}: {1:d} {2} - {3}", x.Key.Employee.Bezeichnung, x.Key.DateStart, x.First().HourStart.ToTimeStringRoundedHmm(), x.Last().HourStop.ToTimeStringRoundedHmm())).ToArray());
                if (!Cliver.Message.YesNo(string.Format("Wollen Sie die Vorlage mehrfach anwenden?\n{0}", msg)))
                {
                    return false;
                }
                //Doppelprüfung
                var alleHamma = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByDatesEmployees<BOEinteilungMitarbeiterStunde>(gruppen.Select(x => x.Key.DateStart).Distinct(), gruppen.Select(x => x.Key.Employee).Distinct()), true, false).Values;
                var alleHammaTagE = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterByDatesEmployees<BOEinteilungMitarbeiterTag>(gruppen.Select(x => x.Key.DateStart).Distinct(), gruppen.Select(x => x.Key.Employee).Distinct()), true, false).Values;
                var schonEingetragen = alleHamma.Where(x => gruppen.Any(y => y.Key.DateStart == x.Datum && y.Key.Employee == x.Mitarbeiter));
                var tagesEintraege = alleHammaTagE.Where(x => gruppen.Any(y => y.Key.DateStart == x.Datum && y.Key.Employee == x.Mitarbeiter));
                string warnmsg = string.Join("\n", schonEingetragen.Select(x => x.ToStringUserReadable()).Concat(tagesEintraege.Select(x => x.ToStringUserReadable())).ToArray());
                // Ask returns the chosen button index; 1 is "skip already planned days", 0 is the
                // default and inserts everywhere.
                if (!string.IsNullOrEmpty(warnmsg) && Cliver.Message.Ask("Folgende Einteilungen existieren bereits im ausgewählten Bereich. Sollen die betroffenen Tage übersprungen werden?\n" + warnmsg, 0, new string[] { "Vorlagen an allen Tagen einfügen", "Überspringe bereits geplante Tage" }) == 1)
                {
                    // Iterating backwards keeps RemoveAt from shifting entries not yet visited; an
                    // entry goes when any hour or day allocation exists for its date and employee.
                    for (int i = paramList.Count() - 1; i >= 0; i--)
                    {
                        var entry = paramList[i];
                        if (alleHamma.Any(x => x.Datum == entry.DateStart && x.Mitarbeiter == entry.Employee) ||
                            alleHammaTagE.Any(x => x.Datum == entry.DateStart && x.Mitarbeiter == entry.Employee)  )
                        {
                            paramList.RemoveAt(i);
                        }
                    }
                    // If every day was already planned, an information box explains it and false
                    // is returned.
                    if (paramList.Count == 0)
                    {
                        MessageBox.Show("Es sind schon alle Tage verplant - es wurden keine neuen Einträge hinzugefügt.", "Alle Tage bereits geplant", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
            }
            // ParamHour entries are cast to the base Param type that ModifyAllocation accepts; all
            // three confirmation and warning flags are enabled.
            var action = new ModifyAllocation(paramList.Cast<ModifyAllocation.Param>().ToList(), Program.Stamm)
            {
                MsgToConfirmDeleteDay = true,
                MsgToConfirmDeleteHour = true,
                MsgToGiveWarnings = true
            };
            action.ausfuehren();
            // Success is exactly "no Fehler after ausfuehren"; the error text is shown before
            // returning false.
            if (action.Fehler != null)
            {
                MessageBox.Show(action.Fehler.Message);
            }
            return action.Fehler == null;
        }

        /// <summary>
        /// Each failed rule appends one line to the base message, so several problems can be
        /// reported together.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            var msg = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            if (Funktionstaste == 1)
            {
                msg += "F1 is reserviert für die jeweilige Öffnungszeit\n";
            }
            if (Status == null || !Status.Stundenweise)
            {
                msg += "Es muss ein Status ausgewählt werden der stundenweise geplant werden kann\n";
            }
            if (Von >= Bis)
            {
                msg += "Die Startzeit muss kleiner als die Stopzeit sein\n";
            }
            // Branch and department are mutually exclusive here, although the getVorlagenFuer
            // filter could evaluate both.
            if (Filiale != null && Abteilung != null)
            {
                msg += "Es kann nicht gleichzeitig eine Filiale und eine Abteilung ausgewählt werden (max eines von beiden).\n";
            }
            return msg;
        }
        public override string ToString()
        {
            StringBuilder msg = new StringBuilder();
            if (Mitarbeiter != null)
                msg.AppendFormat("{0} ", Mitarbeiter.Bezeichnung);
            if (Filiale != null)
                msg.AppendFormat("{0} ", Filiale.Bezeichnung);
            if (Abteilung != null)
                msg.AppendFormat("{0} ", Abteilung.BezeichnungMitFilialeVorangestellt);
            // The stored English name is parsed to a DayOfWeek and shown in the current culture,
            // e.g. "Monday" as "Montag" under German settings.
            if (!String.IsNullOrEmpty(Wochentag))
                msg.AppendFormat("{0} ", Application.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)Enum.Parse(typeof(DayOfWeek), Wochentag)));
            msg.Append($"{Von.ToTimeStringRoundedHmm()} - {Bis.ToTimeStringRoundedHmm()}: {Status.Bezeichnung} (F{Funktionstaste})");
            return msg.ToString();
        }
        public override string ToStringUserReadable()
        {
            return base.ToStringUserReadable();
        }
        /// <summary>
        /// Applies the allocation prepared in the Tag with the same confirmation flags as
        /// GuiApplyVorbereiteteVorlagenEintraege; Fehler is not read here.
        /// </summary>
        private static void tsmSub_Click(object sender, EventArgs e)
        {
            var einteilung = (BOEinteilungMitarbeiterStunde)((ToolStripMenuItem)sender).Tag;
            var action = new ModifyAllocation(einteilung, Program.Stamm)
            {
                MsgToConfirmDeleteDay = true,
                MsgToGiveWarnings = true,
                MsgToConfirmDeleteHour = true
            };
            action.ausfuehren();
        }
        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            // Defaults are filled only when DatenbankStatus is saved; in that case the template
            // becomes valid for all employees.
            if (DatenbankStatus != BOStatus.saved) return;
            base.StandardWerteVorausfuellen(datenZentrum);
            FuerAlleMitarbeiter = true;
        }

        [TypeConverter(typeof(EnumTypeConverter))]
        public enum VorlageGildFuer
        {
            [EnumConstantDisplayName("Alle")]
            Alle,
            [EnumConstantDisplayName("Alle mit selbem Standardstatus")]
            WoStandardstatusGleichStatus,
            [EnumConstantDisplayName("Ausgewählten Mitarbeiter")]
            Ausgewaehlten
        }
        #endregion
    }
}
