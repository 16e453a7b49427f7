/*
 * Holds one employee's work agreement for a date range: normal hours for each weekday, a weekly
 * control total, optional fixed or capped monthly hours, hourly cost, a performance target and the
 * yearly vacation entitlement in hours or in days. Property setters feed the property grid and
 * derive values from each other, so entering a weekly or monthly figure fills in the weekday split
 * when none exists yet. The context menu handlers clone the entry with
 * CloneAndPrepareForCreateNewTemplate, change its dates or clear its values, and save it through
 * GUISaveOverridingExisting, which runs Aktion_NormalstundenEinfuegen to write it over the
 * existing range. The static helpers clip each entry returned by the employee's GetNormalStunden
 * to a requested period and add up hours, days or costs. The vacation properties throw unless the
 * server setting UrlaubInStunden matches the unit they use. Two CSV exports and an HTML print of
 * the agreement are also built here.
 */
#region Imports

using Cliver;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.ControllsUser;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Windows.Forms;
using Tools;
using Tools.Database;
using Tools.Html;
using Tools.Time;
using Tools.UITypeEditors;
using Personaleinsatzplaner.Presentation.Helper;
using Message = Cliver.Message;

#endregion

namespace Personaleinsatzplaner
{
    /// <summary>
    /// The type descriptor and converter attributes control how the property grid lists and
    /// converts instances, and DefaultProperty makes the grid select the weekly total first.
    /// Instances sort by start date, then by employee, then by ID (see CompareTo).
    /// </summary>
    [TypeDescriptionProvider(typeof(MyTypeDescriptionProvider))]
    [TypeConverter(typeof(DatenbankKlassenConverter<BONormalstunden>))]
    [Category("Eigenschaften")]
    [BeiProgrammstartLaden]
    [DefaultProperty("WochenStundenKontrollzahl")]
    public class BONormalstunden : datenbankKlasse, IComparable<BONormalstunden>, Interface.IDatenfeldMitarbeiter
    {
        /// <summary>
        /// Static, so the export path typed into the dialog is kept for the rest of the process and
        /// shown again the next time normalstundenStapelVereinbarungen runs.
        /// </summary>
        private static Parameter.pText parameterNOrmalstundenStapelVereinbaren = new Parameter.pText { Text = @"c:\temp\temp.csv" };
        /// <summary>
        /// Defaults to the current calendar year, taken once when the type is first used. The
        /// dialog in normalstundenverteilung edits this shared object, so the last range chosen is
        /// offered again later.
        /// </summary>
        private static VonBis parameterNormalstundenverteilungVonbis = new VonBis
            {
                Startdatum = new DateTime(DateTime.Now.Year, 1, 1),
                Stopdatum = new DateTime(DateTime.Now.Year, 12, 31)
            };

        /// <summary>
        /// Backing value for MitarbeiterId. It is only read or written while Program.StammIsNull is
        /// true.
        /// </summary>
        private int? mitarbeiterId;

        private decimal monatsStundenFix;

        /// <summary>
        /// Raw foreign key, mapped to the column "Mitarbeiter" for the entity-framework path. The
        /// client works with the Mitarbeiter object reference instead.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.DataAnnotations.Schema.Column("Mitarbeiter")]
        [EntityFrameworkPropOnly]  //nicht von Ellemex Windows verwenden - direkte Manipulation von Id nicht zulässig
        public int? MitarbeiterId
        {
            get
            {
                // Once the Stamm data centre is loaded, any read of the raw key throws, so client
                // code cannot bypass the Mitarbeiter reference.
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return mitarbeiterId;
            }
            set
            {
                // Writes are allowed under the same condition as reads. Otherwise the value is
                // rejected with the same exception.
                if (Program.StammIsNull)
                {
                    mitarbeiterId = value;
                }
                else
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
            }
        }


        /// <summary>
        /// GuiIntervallWiederholungAnlegen writes this phrase into Anmerkung, after the interval
        /// number as the first word. getIntervallAusAnmerkungSofernNichtManipuliert looks for it to
        /// read that number back.
        /// </summary>
        public const string IntervallErkennungsPhrase = "Wochen Intervall";

        /// <summary>
        /// Object initializers, such as the one in getDummy, also use this constructor.
        /// </summary>
        public BONormalstunden()
        {
            //necessary for TypeConverter
        }

        [ReadOnly(true)]
        [DisplayName("9.5. Aktiv")]
        [Description("Solange irgendein Wert für den Zeitraum hinterlegt ist, gilt Zeitram als aktiv")]
        [TypeConverter(typeof (BooleanconverterDE))]
        [Category("09. Auswertung")]
        public bool MitarbeiterAktiv
        {
            // True as soon as any listed amount is positive. The vacation test reads only the
            // property that matches the configured unit, because the other unit's getter throws.
            // Example: an entry with only an hourly cost of 12.50 and everything else 0 still
            // counts as active.
            get { return Stundenlohn > 0 || PraemieStundenleistungMinExkl > 0 || (Program.ConfigServer.UrlaubInStunden ? UrlaubJaehrlichStunden > 0 : UrlaubJaehrlichTage > 0) || MonatsStundenFix > 0 || VariabelBisMaxMonatStunden > 0 || ArbeitsTageProWocheFix > 0 || WochenStundenKontrollzahl > 0; }
        }

        /// <summary>
        /// Read-only in the grid, so ranges are changed through the menu handlers.
        /// isEigenschaftenKomplett cuts it to the date part and clamps it into the supported range
        /// before saving.
        /// </summary>
        [Category("02. Wann")]
        [DisplayName("2.1. Startdatum")]
        [TypeConverter(typeof (DateConverter))]
        [ReadOnly(true)]
        public DateTime DatumStart { get; set; }

        /// <summary>
        /// SUPPORTED_DATETIME_MAX marks an open-ended agreement. For it the period properties
        /// return null and the printout shows "unbefristet".
        /// </summary>
        [Category("02. Wann")]
        [DisplayName("2.2. Stopdatum")]
        [TypeConverter(typeof (DateConverter))]
        [Description("Höchstes Datum derzeit: 31.12.2078")]
        [ReadOnly(true)]
        public DateTime DatumStop { get; set; }

        [NotMapped]
        [Browsable(false)]
        public bool IstLeererEintrag_LoeschenSobaldMoeglich
        {
            // InitLoeschAv produces exactly such entries: every amount is zero and the remark is
            // empty. isEigenschaftenKomplett skips the exit-date check for them.
            get { return !MitarbeiterAktiv && string.IsNullOrEmpty(Anmerkung); }
        }


        #region Gui Guides
        /// <summary>
        /// Label under which this data class is grouped.
        /// </summary>
        public override string GruppenName
        {
            get
            {
                return "Arbeitsvereinbarung";
            }
        }

        public override ContextMenuStrip GUIKontextmenueOhneAuswahl
        {
            get
            {
                // Starts from the base menu and renames one item by exact text match. The new text
                // still contains "Neuer", so GUINeuMitRueckgabewert(ToolStripMenuItem), which
                // looks for "neu" in the lowercased text, still takes its new-entry branch.
                ContextMenuStrip cms = base.GUIKontextmenueOhneAuswahl;
                foreach (ToolStripMenuItem tsmi in cms.Items)
                {
                    if (tsmi.Text == "Neuer Arbeitsvereinbarung Eintrag")
                    {
                        tsmi.Text = "Arbeitsvereinbarung überarbeiten (Neuer Eintrag in Zukunft - i.d.R. Ersterfassung oder Änderung ab Stichtag)";
                    }
                }
                return cms;
            }
        }

        /// <summary>
        /// Builds the confirmation text for ranges that reach into the period already closed by the
        /// last hours transfer. The hint about defining a new range is added only when
        /// empfehleZeitraumDefinieren is true.
        /// </summary>
        static string HinweisNichtImAbgeschlossenenZeitraumAendern(DateTime von, DateTime bis, DateTime uebertragsdatum, bool empfehleZeitraumDefinieren)
        {
            return $"Der Zeitraum ({von:d} - {bis:d}) liegt (zumindest teilweise) im abgeschlossenen Bereich (vor {uebertragsdatum:d} 24:00). Sind Sie sicher, dass Sie diesen Zeitraum bearbeiten möchten? {(empfehleZeitraumDefinieren ? "Verwenden Sie lieber 'Neuen Zeitraum definieren' wenn der abgeschlossene Zeitraum unverändert bleiben soll. " : string.Empty)}Im Zweifelsfall lieber bei Support nachfragen";
        }

        public void GUIAvLoeschen(object sender, EventArgs e)
        {
            // Mitarbeiter.PlusMinusKorrDatum is the last transfer date. An entry starting on or
            // before it lies at least partly in the closed period, and the user must answer yes to
            // go on.
            if (DatumStart <= Mitarbeiter.PlusMinusKorrDatum && !Message.YesNo(HinweisNichtImAbgeschlossenenZeitraumAendern(DatumStart, DatumStop, Mitarbeiter.PlusMinusKorrDatum, true), false))
            {
                return;
            }

            // Clears every amount on a copy of the same range and saves it over this entry. The
            // range stays covered by an empty agreement instead of having a gap.
            BONormalstunden pstu_neu = (BONormalstunden) CloneAndPrepareForCreateNewTemplate();
            InitLoeschAv(pstu_neu);
            pstu_neu.GUISaveOverridingExisting(true);
        }

        public void GUIAvEdit(object sender, EventArgs e)
        {
            if (DatumStart <= Mitarbeiter.PlusMinusKorrDatum && !Message.YesNo(HinweisNichtImAbgeschlossenenZeitraumAendern(DatumStart, DatumStop, Mitarbeiter.PlusMinusKorrDatum, true), false))
            {
                return;
            }

            // Opens the grid on a copy with this entry's range. Saving it replaces the range
            // through GUISaveOverridingExisting.
            GUINeuMitRueckgabewert((BONormalstunden) CloneAndPrepareForCreateNewTemplate());
        }

        public void GUIFreienZeitraumNeuDefinieren(object sender, EventArgs e)
        {

            // The dialog opens with this entry's range. The entry date is passed along with it.
            var p = new VonBisNeueArbeitsvereinbarung()
            {
                Startdatum = DatumStart,
                Stopdatum = DatumStop,
                Eintrittsdatum = Mitarbeiter.Eintrittinfirma
            };


            // Takes every entry of this employee from the store, whatever its database status.
            List<BONormalstunden> avList = Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == Mitarbeiter).ToList();
            // An employee without entries gets an open-ended default range that starts the day
            // after the last transfer. Example: a transfer dated the 31st of March proposes a
            // start on the 1st of April.
            if (avList.Count == 0)
            {
                p.Startdatum = Mitarbeiter.PlusMinusKorrDatum.Date.AddDays(1);
                p.Stopdatum = statischeVariablen.SUPPORTED_DATETIME_MAX;
            }
            if (AktionParameters.ShowDialog(p, "Zeitraum auswählen", "Zeitraum der neu definiert werden soll") == null)
            {
                return;
            }

            // Same closed-period check as in GUIAvEdit, but on the range the user chose and
            // without the hint to define a new range.
            if (p.Startdatum <= Mitarbeiter.PlusMinusKorrDatum && !Message.YesNo(HinweisNichtImAbgeschlossenenZeitraumAendern(p.Startdatum, p.Stopdatum, Mitarbeiter.PlusMinusKorrDatum, false), false))
            {
                return;
            }

            BONormalstunden pstu_neu = (BONormalstunden) CloneAndPrepareForCreateNewTemplate();
            pstu_neu.DatumStart = p.Startdatum;
            pstu_neu.DatumStop = p.Stopdatum;

            if (avList.Count > 0)
            {
                // Detects a restart after a break. The latest existing stop equals the last
                // transfer date, the new start lies more than one day after it, and that stop is
                // already in the past. Example: all entries end on the 30th of June, the transfer
                // date is the 30th of June, and the new range starts on the 1st of September.
                DateTime maxStop = avList.Max(x => x.DatumStop);
                if (maxStop == Mitarbeiter.PlusMinusKorrDatum && maxStop.AddDays(1) < pstu_neu.DatumStart && maxStop < DateTime.Now.Date)
                {
                    if (Message.YesNo($"Es scheint, als würde {Mitarbeiter.Bezeichnung} nach einer Pause wieder neu anfangen. Bevor die neue Arbeitsvereinbarung festgelegt wird, sollte beim Mitarbeiter die Felder 41-44 (Stundensaldo und Urlaubsaldo) aktualisiert werden (Letzter Stundenübertrag sollte auf einen Tag vor Wiedereintritt gesetzt werden. Steht jetzt auf {Mitarbeiter.PlusMinusKorrDatum:d})\n\nMitarbeiter bearbeiten bevor es weiter geht?"))
                    {
                        // The employee dialog opens before the agreement dialog. Whatever the
                        // answer, the agreement dialog follows.
                        pstu_neu.Mitarbeiter.GUIEditieren(null, EventArgs.Empty);
                    }
                }
            }
            
            GUINeuMitRueckgabewert(pstu_neu);
        }

        public void GUIFreienZeitraumLoeschen(object sender, EventArgs e)
        {
            // Same flow as GUIAvLoeschen, but for a range the user picks, which may differ from
            // this entry's own range.
            var p = new VonBisDefaultToMaxDatum()
            {
                Startdatum = DatumStart,
                Stopdatum = DatumStop,
            };
            if (AktionParameters.ShowDialog(p, "Zeitraum auswählen", "Zeitraum der gelöscht werden soll") == null)
            {
                return;
            }

            if (p.Startdatum <= Mitarbeiter.PlusMinusKorrDatum && !Message.YesNo(HinweisNichtImAbgeschlossenenZeitraumAendern(p.Startdatum, p.Stopdatum, Mitarbeiter.PlusMinusKorrDatum, false), false))
            {
                return;
            }

            // The copy takes the chosen range and is cleared and saved over it, so every entry
            // inside that range is replaced by an empty one.
            BONormalstunden pstu_neu = (BONormalstunden) CloneAndPrepareForCreateNewTemplate();
            pstu_neu.DatumStart = p.Startdatum;
            pstu_neu.DatumStop = p.Stopdatum;
            InitLoeschAv(pstu_neu);
            pstu_neu.GUISaveOverridingExisting(true);
        }

        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                // A new menu is built on every access. The permission methods return an empty
                // string when the user is allowed, so the delete and edit submenus appear only for
                // users with those rights.
                ContextMenuStrip cms = new ContextMenuStrip();

                if (string.IsNullOrEmpty(isBenutzerLoeschBerechtigt()))
                {
                    ToolStripMenuItem tsmi_loeschen = new ToolStripMenuItem("Löschen", Resources.loeschen);
                    cms.Items.Add(tsmi_loeschen);

                    tsmi_loeschen.DropDownItems.Add($"Zeitraum {DatumStart:d} - {DatumStop:d} löschen", Resources.loeschen, GUIAvLoeschen);
                    tsmi_loeschen.DropDownItems.Add("Beliebigen Zeitraum löschen", Resources.loeschen, GUIFreienZeitraumLoeschen);
                }

                if (string.IsNullOrEmpty(isBenutzerZumSpeichernBerechtigt()))
                {
                    ToolStripMenuItem tsmi_bearbeiten = new ToolStripMenuItem("Bearbeiten", Resources.bearbeiten);
                    cms.Items.Add(tsmi_bearbeiten);

                    tsmi_bearbeiten.DropDownItems.Add($"Zeitraum {DatumStart:d} - {DatumStop:d} bearbeiten", Resources.bearbeiten, GUIAvEdit);
                    tsmi_bearbeiten.DropDownItems.Add("Beliebigen Zeitraum bearbeiten", Resources.bearbeiten, GUIFreienZeitraumNeuDefinieren);
                }

                ToolStripMenuItem tsmi_drucken = new ToolStripMenuItem("Arbeitsvereinbarung drucken");
                tsmi_drucken.Click += DruckeNormalstundenbestaetigung;
                // The print icon comes from the resources of controllPersonaleinsatz. Magenta is
                // its transparent color.
                tsmi_drucken.Image = ((Image) (new System.ComponentModel.ComponentResourceManager(typeof (controllPersonaleinsatz)).GetObject("printToolStripButton.Image")));
                tsmi_drucken.ImageTransparentColor = Color.Magenta;
                cms.Items.Add(tsmi_drucken);

                // Entries shorter than 1000 days open the timesheet over their whole range. Longer
                // ones, including open-ended ones, get the clipped range built below.
                if ((DatumStop - DatumStart).TotalDays < 1000)
                {
                    ToolStripMenuItem tsmi_openStundenblatt = new ToolStripMenuItem("Stundenblatt öffnen");
                    tsmi_openStundenblatt.Click += delegate
                    {
                        Forms.Einsatzplanung.OpenFormAndNavigateToStundenblatt(Mitarbeiter, DatumStart, DatumStop);
                    };
                    tsmi_openStundenblatt.Image = Resources.Einsatzplanung_Mitarbeiter;
                    cms.Items.Add(tsmi_openStundenblatt);
                }
                else
                {
                    string hinweis_AbzGeneriertUeberTageseinteilung = string.Empty;
                    string hinweis_max_267_Wochen = string.Empty;

                    DateTime start = DatumStart;
                    // If the day after the last transfer lies inside this entry, the timesheet
                    // starts there instead, and the menu text says so.
                    if ((Mitarbeiter.PlusMinusKorrDatum.AddDays(1)).IsBetweenII(DatumStart, DatumStop))
                    {
                        start = Mitarbeiter.PlusMinusKorrDatum.AddDays(1);
                        hinweis_AbzGeneriertUeberTageseinteilung = " (ab letztem Übertrag)";
                    }

                    DateTime stop = DatumStop;
                    // Caps the range at 1000 calendar days, counting both ends, because the stop
                    // becomes start plus 999 days. The locals start and stop are captured by the
                    // click handler below.
                    if (stop.AddDays(-999) > start)
                    {
                        stop = start.AddDays(999);
                        hinweis_max_267_Wochen = " (max 1000 Tage)";
                    }

                    ToolStripMenuItem tsmi_openStundenblatt = new ToolStripMenuItem($"Stundenblatt {start:d}{hinweis_AbzGeneriertUeberTageseinteilung}-{stop:d}{hinweis_max_267_Wochen} öffnen");
                    tsmi_openStundenblatt.Click += delegate
                    {
                        Forms.Einsatzplanung.OpenFormAndNavigateToStundenblatt(Mitarbeiter, start, stop);
                    };
                    tsmi_openStundenblatt.Image = Resources.Einsatzplanung_Mitarbeiter;
                    cms.Items.Add(tsmi_openStundenblatt);
                }

                // Repeating at an interval is offered only for entries whose start and stop fall
                // in the same week.
                if (DatumStart.GetWeek() == DatumStop.GetWeek())
                {
                    ToolStripMenuItem tsmi_wiederholen = new ToolStripMenuItem("Intervall-Wiederholungen anlegen");
                    tsmi_wiederholen.Click += IntervallWiederholungAnlegen;
                    tsmi_wiederholen.Image = Resources.wiederholen;
                    cms.Items.Add(tsmi_wiederholen);
                }

                return cms;
            }
        }


        /// <summary>
        /// Works out a default first repetition Monday, asks the user for the first repetition and
        /// the end date, then hands over to GuiIntervallWiederholungAnlegen with zero weeks done.
        /// </summary>
        private void IntervallWiederholungAnlegen(object sender, EventArgs e)
        {
            //initial: Montag der 2. Wochen nach Anfangswoche

            Week anfangsWoche = DatumStart.GetWeek();
            // Monday of the week two weeks after the start week. At least one full week lies
            // between the entry and its first repetition.
            DateTime dtMinimum = anfangsWoche.AddWeeks(2).StartOfWeek;

            // Among the saved entries, groups runs in which each entry starts the day after the
            // previous one ends, picks the run containing this entry, and takes the day after that
            // run's last stop. First throws if this entry is in no run, which is the case when
            // this entry is not saved.
            DateTime? dtNextMoMitSameAv = Mitarbeiter.NormalStunden.
                                                      Where(x => x.DatenbankStatus == BOStatus.saved).
                                                      GroupAdjacentBy((x, y) => y.DatumStart == x.DatumStop.AddDays(1)).
                                                      First(x => x.Contains(this)).
                                                      Last().
                                                      DatumStop.AddDays(1);

            DateTime defaultDatumErsteWiederholung = dtMinimum;

            // That day becomes the default only if it is a Monday, lies before the supported
            // maximum, is at most 84 days after this entry's start, and is not earlier than the
            // minimum above.
            if (dtNextMoMitSameAv.Value.DayOfWeek == DayOfWeek.Monday && dtNextMoMitSameAv.Value < statischeVariablen.SUPPORTED_DATETIME_MAX && dtNextMoMitSameAv.Value <= DatumStart.AddDays(84) && dtNextMoMitSameAv.Value >= dtMinimum)
            {
                defaultDatumErsteWiederholung = dtNextMoMitSameAv.Value;
            }

            // An interval read from the remark wins over both defaults. Example: a remark
            // beginning "3 Wochen Intervall" makes the default the Monday three weeks after the
            // start week.
            int intervallAusAnm = getIntervallAusAnmerkungSofernNichtManipuliert();
            if (intervallAusAnm > 0)
            {
                defaultDatumErsteWiederholung = DatumStart.GetWeek().AddWeeks(intervallAusAnm).StartOfWeek;
            }

            // The parameter object gets the Monday of the start week and, after the dialog,
            // supplies the end date and the interval.
            ParamArbeitsvereinbarungIntervallWiederholung pd = new ParamArbeitsvereinbarungIntervallWiederholung(anfangsWoche.StartOfWeek)
            {
                DatumBisMax = statischeVariablen.SUPPORTED_DATETIME_MAX,
                DatumErsteWiederholung = defaultDatumErsteWiederholung
            };

            if (AktionParameters.ShowDialog(pd, "Wiederholung definieren", "Geben Sie die erste Wiederholung (Montag) und das Enddatum an.") == null)
            {
                return;
            }

            GuiIntervallWiederholungAnlegen(pd, 0);
        }

        /// <summary>
        /// Returns 0 when the remark is empty, lacks the phrase, or does not begin with a number.
        /// </summary>
        private int getIntervallAusAnmerkungSofernNichtManipuliert()
        {
            int intervallAusAnm = 0;
            // Only the first space-separated word is parsed. Example: "2 Wochen Intervall
            // Wiederholung von AV ..." gives 2, while "Karenz 2 Wochen Intervall" gives 0 because
            // TryParse fails and leaves 0.
            if (!string.IsNullOrEmpty(Anmerkung) && Anmerkung.Contains(IntervallErkennungsPhrase))
            {
                //geht nur, wenn am ANfang eine Zahl steht und das erste mal dass diese Phrase vorkommt
                int.TryParse(Anmerkung.Split(' ').First(), out intervallAusAnm);
            }
            return intervallAusAnm;
        }

        /// <summary>
        /// Creates one copy of this entry per interval step, from the first repetition week through
        /// the week of DatumBisMax, and saves them all in one action. It can then chain to the next
        /// weekly entry. bereitsErledigteAnzahlWochen counts how many of the interval's weekly
        /// entries have been handled in this chain.
        /// </summary>
        public void GuiIntervallWiederholungAnlegen(ParamArbeitsvereinbarungIntervallWiederholung pd, int bereitsErledigteAnzahlWochen)
        {
            DateTime erstellungsdatum = DateTime.Now;
            Week letztePloetzlicheWoche = pd.DatumBisMax.GetWeek();
            // The interval comes from the dialog's parameters. If the remark already names a
            // different positive interval, the user must confirm the change.
            int noetigerIntervall = pd.GetIntervall();
            int intervallAusAnm = getIntervallAusAnmerkungSofernNichtManipuliert();

            if (noetigerIntervall != intervallAusAnm && intervallAusAnm > 0 && !Message.YesNo($"Laut Anmerkung war der Intervall bisher {intervallAusAnm} Wochen. Sicher, dass der Intervall jetzt {noetigerIntervall} Wochen sein soll und fortsetzen?", false))
            {
                return;
            }

            List<BONormalstunden> nststuInklSelbstklonenNeu = new List<BONormalstunden>();
            Week fortlaufendeWoche = pd.DatumErsteWiederholung.GetWeek();

            // Steps by the interval in whole weeks. Example: first repetition in week 10, interval
            // 2, DatumBisMax in week 15 gives copies in weeks 10, 12 and 14.
            while (fortlaufendeWoche.StartOfWeek <= letztePloetzlicheWoche.StartOfWeek)
            {
                BONormalstunden pindex_neu = (BONormalstunden) CloneAndPrepareForCreateNewTemplate();
                // Each copy starts on the Monday of its week and normally ends at the week's end,
                // even when the original covers only part of a week.
                pindex_neu.DatumStart = fortlaufendeWoche.StartOfWeek;

                // The last copy is cut off at DatumBisMax when that falls inside its week.
                pindex_neu.DatumStop = fortlaufendeWoche.StopOfWeek <= pd.DatumBisMax ? fortlaufendeWoche.StopOfWeek : pd.DatumBisMax;

                // The interval is written as the first word so that later calls can read it back
                // from the remark.
                pindex_neu.Anmerkung = $"{noetigerIntervall} {IntervallErkennungsPhrase} Wiederholung von AV {DatumStart:d}-{DatumStop:d} (erstellt am {erstellungsdatum:d})";
                if (pindex_neu.DatumStop >= pindex_neu.DatumStart)
                {
                    nststuInklSelbstklonenNeu.Add(pindex_neu);
                }
                fortlaufendeWoche = fortlaufendeWoche.AddWeeks(noetigerIntervall);
            }

            if (nststuInklSelbstklonenNeu.Count == 0)
            {
                MessageBox.Show("Es konnten keine neuen Einträge ermittelt werden.");
                return;
            }

            // All copies go to the database in one action. Overlapped ranges need the user's
            // confirmation.
            Aktion_NormalstundenEinfuegen aktion = new Aktion_NormalstundenEinfuegen(nststuInklSelbstklonenNeu, true)
            {
                MsgToConfirmOverwrite = true
            };
            aktion.ausfuehren();
            // On failure the new entries are listed in the message and the chain stops, so no
            // further weekly entries are offered.
            if (aktion.Fehler != null)
            {
                MessageBox.Show($"Es ist ein Fehler beim AV-Intervall-Anlegen aufgetreten. Bitte starten Sie das Programm neu und prüfen Sie das Ergebnis. Dieser Vorgang wird abgebrochen.\n\n{aktion.Fehler.Message}\n\n{string.Join("\n", nststuInklSelbstklonenNeu.Select(x => x.ToString()))}");
                return;
            }

            // This entry's week is now done. For an interval of N, up to N consecutive single-week
            // entries can be repeated in one chain.
            bereitsErledigteAnzahlWochen++;
            if (pd.Intervall >= 2 && bereitsErledigteAnzahlWochen < pd.Intervall)
            {
                //wenn letzter eintrag am montag ist und wocheStart = wocheEnde
                //nächste Wiederholung anbieten.

                BONormalstunden ppstuNewLast = Mitarbeiter.GetNormalStundenEintragFuerTag(DatumStop.AddDays(1));
                if (ppstuNewLast != null && ppstuNewLast.DatenbankStatus == BOStatus.saved)
                {
                    // The next entry is offered only if it is saved, starts on a Monday and ends
                    // in the same week.
                    if (ppstuNewLast.DatumStart.DayOfWeek == DayOfWeek.Monday &&
                        ppstuNewLast.DatumStart.GetWeek() == ppstuNewLast.DatumStop.GetWeek())
                    {
                        // Its first repetition lies exactly N weeks after its own start. Example:
                        // interval 3 and a start on a Monday give the Monday 21 days later. The
                        // check below guards that this is still a Monday.
                        DateTime nmf = ppstuNewLast.DatumStart.AddDays(7 * pd.Intervall);
                        if (nmf.DayOfWeek != DayOfWeek.Monday)
                        {
                            throw new InvalidOperationException("Wochentag falsch.");
                        }
                        if (Message.YesNo($"Die nächste Arbeitsvereinbarung ({ppstuNewLast.DatumStart:d}-{ppstuNewLast.DatumStop:d}) ab {nmf:d} im selben Intervall anlegen?"))
                        {
                            ParamArbeitsvereinbarungIntervallWiederholung pfPostfolgeWieder = new ParamArbeitsvereinbarungIntervallWiederholung(ppstuNewLast.DatumStart)
                            {
                                DatumErsteWiederholung = nmf,
                                DatumBisMax = pd.DatumBisMax
                            };
                            // The new parameter object derives its interval from its own start and
                            // first repetition. It must match the current interval, or the chain
                            // would mix intervals.
                            if (pd.Intervall != pfPostfolgeWieder.Intervall)
                            {
                                throw new InvalidOperationException("Intervall falsch.");
                            }
                            // Recursive call on the next entry with the same end date and the
                            // updated count. It stops once the count reaches the interval.
                            // Example: interval 3 handles this week's entry and then at most two
                            // following ones.
                            ppstuNewLast.GuiIntervallWiederholungAnlegen(pfPostfolgeWieder, bereitsErledigteAnzahlWochen);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Many members read this reference without a null check, so every entry must have an
        /// employee.
        /// </summary>
        [ReadOnly(true)]
        [Category("01. Wer")]
        [DisplayName("1.1. Mitarbeiter")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOMitarbeiter Mitarbeiter { get; set; }

        /// <summary>
        /// The weekday values are edited as decimal hours. RefreshProperties.All makes the grid
        /// re-read the derived totals after each change. isEigenschaftenKomplett allows at most two
        /// decimals and values from 0 to 24.
        /// </summary>
        [Category("05. Normalstunden/Tag")]
        [DisplayName("5.1. Montag")]
        [Description("Auf bis zu 2 Kommastellen genau")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof (DezimalUhrzeitEditor), typeof (UITypeEditor))]
        public decimal NormalzeitMontag { get; set; }

        [Category("05. Normalstunden/Tag")]
        [DisplayName("5.2. Dienstag")]
        [Description("Auf bis zu 2 Kommastellen genau")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof (DezimalUhrzeitEditor), typeof (UITypeEditor))]
        public decimal NormalzeitDienstag { get; set; }

        [Category("05. Normalstunden/Tag")]
        [DisplayName("5.3. Mittwoch")]
        [Description("Auf bis zu 2 Kommastellen genau")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof (DezimalUhrzeitEditor), typeof (UITypeEditor))]
        public decimal NormalzeitMittwoch { get; set; }

        [Category("05. Normalstunden/Tag")]
        [DisplayName("5.4. Donnerstag")]
        [Description("Auf bis zu 2 Kommastellen genau")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof (DezimalUhrzeitEditor), typeof (UITypeEditor))]
        public decimal NormalzeitDonnerstag { get; set; }

        [Category("05. Normalstunden/Tag")]
        [DisplayName("5.5. Freitag")]
        [Description("Auf bis zu 2 Kommastellen genau")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof (DezimalUhrzeitEditor), typeof (UITypeEditor))]
        public decimal NormalzeitFreitag { get; set; }

        /// <summary>
        /// Stored Saturday value, hidden from the grid. Users edit it through
        /// NormalzeitSamstagEingabe, and code sets it directly.
        /// </summary>
        [Browsable(false)]
        public decimal NormalzeitSamstag { get; set; }

        [Category("05. Normalstunden/Tag")]
        [DisplayName("5.6. Samstag")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof (DezimalUhrzeitEditor), typeof (UITypeEditor))]
        [NotMapped]
        public decimal NormalzeitSamstagEingabe
        {
            // Grid proxy for Saturday that can also redistribute the week when Saturday is
            // cleared.
            get { return NormalzeitSamstag; }
            set
            {
                if (NormalzeitSamstag != value)
                {
                    // Consistency is checked before the new Saturday value changes the weekday
                    // sum.
                    bool konsistentMit5Tage = Wochenstunden == WochenStundenKontrollzahl;

                    NormalzeitSamstag = value;

                    // When Saturday is cleared, the totals agreed before, and Monday to Friday
                    // were equal and positive, the user may spread the weekly total over five
                    // days. Example: 6.67 for Monday to Friday and 6.65 on Saturday for 40 hours.
                    // Clearing Saturday and answering yes gives 8 hours Monday to Friday.
                    if (value == 0 &&
                        konsistentMit5Tage &&
                        NormalzeitMontag > 0 &&
                        (new[] {NormalzeitMontag, NormalzeitDienstag, NormalzeitMittwoch, NormalzeitDonnerstag, NormalzeitFreitag}.Distinct().Count() == 1) &&
                        Message.YesNo($"{WochenStundenKontrollzahl} Stunden auf Montag-Freitag verteilen?"))
                    {
                        WochenstundenMoBisFrVerteilen(WochenStundenKontrollzahl);
                    }
                }
            }
        }

        [Category("05. Normalstunden/Tag")]
        [DisplayName("5.7. Sonntag")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof (DezimalUhrzeitEditor), typeof (UITypeEditor))]
        public decimal NormalzeitSonntag { get; set; }

        [Category("03. Normalstunden/Woche")]
        [DisplayName("3.2. Wochenstunden Kontrollzahl")]
        [Description("Summe(Montag-Sonntag)")]
        [ReadOnly(true)]
        [NotMapped]
        public decimal Wochenstunden
        {
            // The weekday sum, which validation must find equal to WochenStundenKontrollzahl.
            get { return NormalstundenPerWochentagMitMontagBeginnend.Sum(); }
            set
            {
                // Only distributes when there is no split yet or when the total is cleared, so an
                // existing split is never overwritten. Sunday is not touched by this distribution.
                if (Wochenstunden == 0 || value == 0)
                {
                    WochenstundenMoBisSaVerteilen(value);
                }
            }
        }

        /// <summary>
        /// Splits a weekly total over Monday to Saturday. Saturday takes the rounding remainder so
        /// the six values add up exactly. Example: 40 gives 40/6 = 6.67 for Monday to Friday and 40
        /// − 33.35 = 6.65 for Saturday. Sunday stays unchanged.
        /// </summary>
        internal void WochenstundenMoBisSaVerteilen(decimal value)
        {
            decimal str = (value/6).RoundTo2Digits();
            NormalzeitMontag = str;
            NormalzeitDienstag = str;
            NormalzeitMittwoch = str;
            NormalzeitDonnerstag = str;
            NormalzeitFreitag = str;
            NormalzeitSamstag = value - (str*5);
        }

        /// <summary>
        /// Splits a weekly total over Monday to Friday, with Friday taking the rounding remainder.
        /// Example: 39.99 gives 7.998, rounded to 8.00, for Monday to Thursday and 39.99 − 32 =
        /// 7.99 for Friday. Saturday and Sunday stay unchanged.
        /// </summary>
        internal void WochenstundenMoBisFrVerteilen(decimal value)
        {
            decimal str = (value/5).RoundTo2Digits();
            NormalzeitMontag = str;
            NormalzeitDienstag = str;
            NormalzeitMittwoch = str;
            NormalzeitDonnerstag = str;
            NormalzeitFreitag = value - (str*4);
        }

        /// <summary>
        /// Backing value for the weekly control total. isEigenschaftenKomplett reads it directly.
        /// </summary>
        private decimal wochenStundenKontrollzahl { get; set; }

        [Category("03. Normalstunden/Woche")]
        [Description("Immer angeben. Die Verteilung der Wochenstunden wird für Berechnung von Urlaub/Krank/Feiertag benötigt. Tipp: Dieses Feld zuerst ausfüllen, um andere davon abzuleiten. Hinweis: Kann > 40 sein. Regelmäßig ausbezahlte Überstunden führen je nach Rechslage (bzw. Interpretation) zu erhöhtem Anspruch bei Ausfall und müssen hier inkl. Zuschlägen mit dazu gezählt werden.\r\nAT: § 8 AngG (1), § 6 UrlG (2,3,5) § 9 ARG (2,4)\r\n")]
        [DisplayName("3.1. Wochenstunden")]
        [RefreshProperties(RefreshProperties.All)]
        public decimal WochenStundenKontrollzahl
        {
            get { return wochenStundenKontrollzahl; }
            set
            {
                // The value is stored first. Then, if no weekday split exists or the total is
                // cleared, it is spread over Monday to Saturday through the Wochenstunden setter.
                // Example: typing 40 into an empty entry fills 6.67 on Monday to Friday and 6.65
                // on Saturday.
                wochenStundenKontrollzahl = value;
                if (Wochenstunden == 0 || value == 0)
                {
                    Wochenstunden = value;
                }
            }
        }

        [NotMapped]
        [Browsable(false)]
        public bool HatNormalstundenBzwArbeitszeitHinterlegt
        {
            // Only the control total decides this. Several vacation and conversion members divide
            // by it and rely on this guard to avoid division by zero.
            get { return WochenStundenKontrollzahl > 0; }
        }

        [Category("03. Normalstunden/Woche")]
        [DisplayName("3.3. Ø Monatstunden Kontrollzahl")]
        [Description("Wochenstunden*Wochenfaktor (4,348214285714286)\r\nWochenfaktor berücksichtigt Schaltjahre (365,25/7/12 = 4,3482...)\r\nKaufmännisch gerundet auf 2 Dezimalstellen (siehe DIN 1333)\r\nTipp: Geben Sie eine negative Zahl ein, um den Schnitt der letzten Monate heranzuziehen. zB -12 für die letzten 12 Monate oder -3 für die letzten 3 Monate vor dem Start dieses Eintrages.")]
        [RefreshProperties(RefreshProperties.All)]
        [NotMapped]
        public decimal MonatstundenHochgerechnet
        {
            // Weekly sum times 4.348125, rounded by RoundTo2Digits. Example: 40 hours give 173.925
            // before rounding.
            get { return (Wochenstunden*4.348125m).RoundTo2Digits(); }
            set
            {
                // A negative entry is a number of months to look back from DatumStart. Example: −3
                // with a start on the 1st of July evaluates the 1st of April up to the 30th of
                // June. The cast to int drops fractions, so −3.5 acts like −3.
                if (value < 0)
                {
                    DateTime startMonthsAgo = DatumStart.AddMonths((int) value);
                    DateTime ende = DatumStart.AddDays(-1);
                    // Both ends must lie inside the supported range, which fails for example when
                    // DatumStart is still unset.
                    if (!startMonthsAgo.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                    {
                        MessageBox.Show($"Wählen Sie zuerst einen gültigen Zeitraum aus. Die Berechnung kann nicht am {startMonthsAgo:d} starten.");
                        return;
                    }
                    else if (!ende.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                    {
                        MessageBox.Show($"Wählen Sie zuerst einen gültigen Zeitraum aus. Die Berechnung kann nicht am {ende:d} enden.");
                        return;
                    }

                    // Loads the employee's hourly and daily assignments within the look-back
                    // range.
                    IEnumerable<BOEinteilungMitarbeiterStunde> eStd = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(startMonthsAgo, ende, Mitarbeiter, true, true);
                    IEnumerable<BOEinteilungMitarbeiterTag> eTag = Program.Stamm.EinteilungMitarbeiterTag.SelectE(startMonthsAgo, ende, Mitarbeiter, true, true);
                    // The user chooses which assignment statuses count, and cancelling ends the
                    // calculation. Without any assignments the dialog is skipped and all sums are
                    // 0.
                    var stati = eStd.Select(x => x.Status).Concat(eTag.Select(x => x.Status)).ToHashSet();

                    if (stati.Count() > 0)
                    {
                        stati = StammdatenAuswahlDialogGeneric<BOEinteilungStatus>.ShowDialog(stati, "Filter", "Einteilungen mit welchen Statussen sollen in Berechnung mitgezählt werden?", true);
                        if (stati == null)
                        {
                            return;
                        }
                        else
                        {
                            eStd = eStd.Where(x => stati.Contains(x.Status)).ToList();
                            eTag = eTag.Where(x => stati.Contains(x.Status)).ToList();
                        }
                    }

                    decimal stdAngerech = eStd.Sum(x => x.StundenAngerechnet) + eTag.Sum(x => x.StundenAngerechnet);

                    // Counts the days of the range, both ends included, and divides by 7. Example:
                    // the 1st of April to the 30th of June is 91 days, or 13 weeks, so 520
                    // credited hours average 40 per week.
                    decimal wochenBerechenbar = (((ende - startMonthsAgo).Days + 1) / (decimal)7);
                    decimal schnittWochenstunden = (stdAngerech / wochenBerechenbar).RoundTo2Digits();

                    //bewusste doppelte Rundung
                    int anzTageMitPlan = TageMitNormalStunden;
                    decimal schnittMonatsstunden = (schnittWochenstunden * 4.348125m).RoundTo2Digits();
                    int anzahlEinteilungsTage = eStd.Select(x => x.Datum).Concat(eTag.Select(x => x.Datum)).Distinct().Count();
                    // A semicolon-separated header and data row are added to the question so the
                    // result can be copied out. The 5-day and 6-day averages are filled only when
                    // the current split has that many days, otherwise they are 0.
                    string statiKopfzeile = $"Firma;Beschaeftigungstyp;Filiale;Mitarbeiter;LohnId;Stundenlohn;AusgewerteterZeitraum;AnzahlWochen;AusgewerteteStatusse;AnzahlTage;SummeStunden;WochenstundenSchnitt;Durchschnitt5TageWoche;Durchschnitt6TageWoche";
                    string statiDaten = $"{Mitarbeiter.Firma.Bezeichnung};{Mitarbeiter.Beschaeftigungstyp.Bezeichnung};{Mitarbeiter.ParentFiliale.Bezeichnung};{Mitarbeiter.Bezeichnung};{Mitarbeiter.LohnId};{Stundenlohn};{startMonthsAgo:d}-{ende:d};{wochenBerechenbar};{string.Join(", ", stati.Select(x => x.Bezeichnung))};{anzahlEinteilungsTage};{stdAngerech};{schnittWochenstunden};{(anzTageMitPlan == 5 ? ((schnittWochenstunden)/5).RoundTo2Digits() : 0)};{(anzTageMitPlan == 6 ? ((schnittWochenstunden)/6).RoundTo2Digits() : 0)}";

                    if (Message.YesNo($"In letzten {Math.Abs(value)} Monaten (zwischen {startMonthsAgo:d} und {ende:d} ~{wochenBerechenbar:n2} Wochen) wurde an {anzahlEinteilungsTage} Tagen insgesamt {stdAngerech:n2} Stunden und im Schnitt {schnittMonatsstunden} Stunden/Monat bzw. {schnittWochenstunden} Stunden/Woche angerechnet.\n\nAusgewählte Statusse: {string.Join(", ", stati.Select(x => x.Bezeichnung))}\n\n{schnittWochenstunden} Wochenstunden übernehmen?\n\n{statiKopfzeile}\n{statiDaten}"))
                    {
                        // With 5, 6 or 0 days that have hours, the split is reset and rebuilt: 5
                        // days use Monday to Friday, the others Monday to Saturday. With any other
                        // day count only the control total changes, and validation then reports
                        // the mismatch.
                        if (anzTageMitPlan == 5 || anzTageMitPlan == 6 || anzTageMitPlan == 0)
                        {
                            Wochenstunden = 0;
                            if (anzTageMitPlan == 5)
                            {
                                WochenstundenMoBisFrVerteilen(schnittWochenstunden);
                            }
                            else
                            {
                                WochenstundenMoBisSaVerteilen(schnittWochenstunden);
                            }
                        }
                        // Set last. By now the weekday sum is non-zero, so its setter does not
                        // distribute again.
                        WochenStundenKontrollzahl = schnittWochenstunden;
                    }
                }
                else if (Wochenstunden == 0 || value == 0)
                {
                    // A positive or zero value is converted back to weekly hours, but only when no
                    // split exists or when clearing. Example: 173.93 / 4.348125 ≈ 40.001, which
                    // becomes 40.00 and is spread over Monday to Saturday. The control total
                    // itself is not set here.
                    Wochenstunden = (value / 4.348125m).RoundTo2Digits();
                }
            }
        }

        [Category("04. Stundenübertrag")]
        [DisplayName("4.1. Fixe Monatstunden")]
        [Description("Standard: 0 (deaktiviert).\nGreift nur wenn Stundenübertrag monatsweise gemacht wird.\nBei fixen Monatstunden werden beim Stundenübertrag nicht die Summe der täglichen Normalarbeitszeit abgezogen, sondern in Korrekturspalte dieser Wert abgezogen (führt auf Stundenkonten oft im Jan. zu Plusstunden und im Feb. zu Minusstunden). Tipp: Dieses Feld zuerst ausfüllen, um andere davon abzuleiten.")]
        [RefreshProperties(RefreshProperties.All)]
        [NotMapped]
        public decimal MonatsStundenFixAnzeigeProxy
        {
            // Grid proxy for the fixed monthly hours.
            get { return MonatsStundenFix; }
            set
            {
                // On an empty entry, the first positive value also seeds the monthly estimate and
                // with it the weekday split. The control total still has to be entered, or
                // validation reports the mismatch.
                MonatsStundenFix = value;
                if (value > 0 && Wochenstunden == 0 && WochenStundenKontrollzahl == 0 && MonatstundenHochgerechnet == 0)
                {
                    MonatstundenHochgerechnet = value;
                }
            }
        }

        /// <summary>
        /// Stored fixed monthly hours, hidden from the grid. A value above 0 switches the monthly
        /// hours transfer to this amount, and isEigenschaftenKomplett limits it to 0 through 744.
        /// </summary>
        [Browsable(false)]
        public decimal MonatsStundenFix { get; set; }

        [Category("04.2. Stundenübertrag Variabel/Max")]
        [DisplayName("4.2.1. Variable Monatstunden Max")]
        [Description("Standard: 0 (deaktiviert).\nTypisch für geringfügige Aushilfen. Greift nur wenn Stundenübertrag monatsweise gemacht wird.\nAchtung: Max. Stundenwert (Dauer*Zuschlagfaktor) nicht verwechseln mit Stundendauer (nur Dauer ohne Zuschläge).")]
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.DataAnnotations.Range(0, 999, ErrorMessage = "Variable Monatstunden Maximum muss zwischen 0 (deaktiviert) und 999 liegen.")]
        [NotMapped]
        public decimal VariabelBisMaxMonatStundenAnzeigeProxy
        {
            // Grid proxy for the variable monthly maximum. It seeds an empty entry the same way as
            // the fixed-hours proxy.
            get { return VariabelBisMaxMonatStunden; }
            set
            {
                VariabelBisMaxMonatStunden = value;
                if (value > 0 && Wochenstunden == 0 && WochenStundenKontrollzahl == 0 && MonatstundenHochgerechnet == 0)
                {
                    // Unlike the fixed-hours proxy, it also copies the resulting weekday sum into
                    // the control total, so both agree straight away.
                    MonatstundenHochgerechnet = value;
                    WochenStundenKontrollzahl = Wochenstunden;
                }
            }
        }

        /// <summary>
        /// Stored value behind the proxy. isEigenschaftenKomplett does not allow it together with
        /// fixed monthly hours or with the pauschal settings.
        /// </summary>
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.DataAnnotations.Range(0, 999, ErrorMessage = "Variable Monatstunden Maximum muss zwischen 0 (deaktiviert) und 999 liegen.")]
        [NotMapped]
        public decimal VariabelBisMaxMonatStunden { get; set; }

        [Category("04.2. Stundenübertrag Variabel/Max")]
        [DisplayName("4.2.2. Variables Monatsgehalt Max €")]
        [Description("Rechenfeld. Leitet sich ab aus 'Variable Monatstunden Max' und 'Lohn-Kosten/Stunde'")]
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.DataAnnotations.Range(0, 99999, ErrorMessage = " Variables Monatsgehalt Maximum muss zwischen 0 (deaktiviert) und 99999 liegen.")]
        [NotMapped]
        public decimal VariabelBisMaxMonatLohn
        {
            // Derived value: monthly maximum hours times hourly cost. The setter fills in
            // whichever of the two factors is still zero.
            get { return GetVariableBisMaxMonatLohn(); }
            set
            {
                // Deleted entries ignore writes, which the grid may still send.
                if (DatenbankStatus == BOStatus.deleted)
                {
                    return;
                }
                if (value < 0)
                {
                    throw new InvalidOperationException("Kein negatives Gehalt möglich an dieser Stelle.");
                }
                // If the hourly cost is set but the hours are not, the hours are derived and cut
                // to two decimals. Example: 450 / 12.50 = 36 hours, and 500 / 12.34 = 40.518…,
                // stored as 40.51.
                if (Stundenlohn > 0 && VariabelBisMaxMonatStunden <= 0)
                {
                    VariabelBisMaxMonatStunden = RoundDownTo2Decimals(value/Stundenlohn); //2Decimals
                }
                else if (VariabelBisMaxMonatStunden > 0 && Stundenlohn <= 0)
                {
                    // If the hours are set but the cost is not, the hourly cost is derived the
                    // same way.
                    Stundenlohn = RoundDownTo2Decimals(value/VariabelBisMaxMonatStunden); //2Decimals
                }
                else if (Stundenlohn > 0 && VariabelBisMaxMonatStunden > 0 && value != GetVariableBisMaxMonatLohn())
                {
                    throw new InvalidOperationException("Dies ist ein berechnetes Feld. Zuerst 'Variable Monatstunden Max' oder 'Lohn-Kosten/Stunde' auf 0 setzen um es neu zu berechnen.");
                }
            }
        }

        /// <summary>
        /// Cuts toward zero instead of rounding, so a derived product never exceeds the entered
        /// amount. Example: 40.518 becomes 4051.8, then 4051, then 40.51. −1.239 becomes −1.23.
        /// </summary>
        public static decimal RoundDownTo2Decimals(decimal d)
        {
            return Math.Truncate(d*100)/100;
        }

        private decimal GetVariableBisMaxMonatLohn()
        {
            return VariabelBisMaxMonatStunden*Stundenlohn;
        }

        [Category("04.3 Stundenübertrag Pauschalierung")]
        [DisplayName("4.3.1. Pauschalierte Mehr-/Überstunden")]
        [Description("Standard: 0 (deaktiviert, empfohlen).\nGreift nur wenn Stundenübertrag monatsweise gemacht wird.\nMax. Stundenwert von monatlichen Mehr-/Überstunden, die mit dem regulären Gehalt bereits abgegolten sind. Bis zu diesem Maximalwert werden geleistete Mehr-/Überstunden beim kalendermonatlichen Stundenübertrag über die Korrekturspalte reduziert. Bedeutet: Greift nur in Monaten, in denen Mehr-/Überstunden geleistet wurden. Wurde weniger als der Maximalwert an Mehr-/Überstunden gemacht, werden die tatsächlich geleisteten Mehr-/Überstunden zur gänze über die Korrekturspalte abgezogen. Wurde mehr als der Maximalwert an Mehr-/Überstunden gemacht, so wird nur der Maximalwert über die Korrekturspalte abgezogen und am Stundenkonto des Mitarbeiters sammeln sich Plusstunden. Achtung: Max. Stundenwert (Dauer*Zuschlagfaktor) nicht verwechseln mit Stundendauer (nur Dauer ohne Zuschläge).")]
        [RefreshProperties(RefreshProperties.All)]
        [ArbeitsvereinbarungErweitert]
        public decimal PauschalierteMehrUeberstunden { get; set; }

        [Category("04.3 Stundenübertrag Pauschalierung")]
        [DisplayName("4.3.2. Pauschalierte Minderstunden")]
        [Description("Standard: 0 (deaktiviert, empfohlen).\nGreift nur wenn Stundenübertrag monatsweise gemacht wird.\n Max. Stundenwert von monatlichen Minderstunden, die mit dem regulären Gehalt bereits abgegolten sind. Bis zu diesem Maximalwert werden geleistete Minderstunden beim kalendermonatlichen Stundenübertrag über die Korrekturspalte dazugezählt. Bedeutet: Greift nur in Monaten, in denen weniger als regulär vereinbart gearbeitet wurde. Bis zum Maximalwert an Minderstunden, werden die Minderstunden über die Korrekturspalte hinzugezählt. Wenn die Minderstunden den Maximalwert übersteigen, wird nur der Maximalwert über die Korrekturspalte hinzugezählt und am Stundenkonto des Mitarbeiters sammeln sich Minusstunden. Achtung: Max. Stundenwert (Dauer*Zuschlagfaktor) nicht verwechseln mit Stundendauer (nur Dauer ohne Zuschläge).")]
        [RefreshProperties(RefreshProperties.All)]
        [ArbeitsvereinbarungErweitert]
        public decimal PauschalierteMinderstunden { get; set; }


        [Browsable(false)]
        public bool IsPauschaliert
        {
            // True when either pauschal setting is non-zero. Validation does not allow this
            // together with a variable monthly maximum.
            get { return PauschalierteMehrUeberstunden != 0 || PauschalierteMinderstunden != 0; }
        }


        #endregion

        [Browsable(false)]
        public bool isMonatsStundenFixDubiosWStd
        {
            // Flags entries whose fixed monthly hours equal the weekly control total, for example
            // both 40. A fixed value of 0 is never flagged.
            get { return MonatsStundenFix != 0 && MonatsStundenFix == WochenStundenKontrollzahl; }
        }

        [Browsable(false)]
        public bool isMonatsStundenFixDubiosMonatsdurchschnitt
        {
            // Flags a gap of more than 0.04 hours between the fixed monthly hours and the
            // projection from the weekly total. Example: weekly 40 projects to about 173.93, so a
            // fixed 173.9 passes and 173.5 is flagged. A fixed value of 0 is flagged as well
            // whenever weekly hours exist.
            get { return Math.Abs(MonatsStundenFix - MonatstundenHochgerechnet) > MonatstundenFixMaxAbweichung; }
        }

        public const decimal MonatstundenFixMaxAbweichung = 0.04m;

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            // Entries of this class live in the Normalstunden collection of the given data centre.
            return datenZentrum.Normalstunden;
        }


        [Category("08. Leistungziel")]
        [Description("Soll-Stundenleistung (Umsatz/Stunde) in Euro. Basis für Prämie bzw. Fördergespräche. Sollte Untergrenze für Durchschnitt über längeren Zeitraum sein.")]
        [DisplayName("8. Stundenleistung Soll (€/Stunde)")]
        public decimal PraemieStundenleistungMinExkl { get; set; }

        /// <summary>
        /// Besides free notes, the remark carries the interval marker read by the interval
        /// repetition.
        /// </summary>
        [DisplayName("2.3. Anmerkung")]
        [Description("Standard: leer.\nPlatz für Anmerkungen, insbesondere für unbezahlte Zeiten. zB Karenz, Unbezahlter Urlaub, Bildungskarenz, Pause mit Wiedereinstellungsvereinbarung oÄ")]
        [Category("02. Wann")]
        public string Anmerkung { get; set; }

        /// <summary>
        /// Stored hourly cost, hidden from the grid. It is edited through StundenlohnCalcString or
        /// derived by JahresLohnBrutto and VariabelBisMaxMonatLohn.
        /// </summary>
        [Browsable(false)]
        public decimal Stundenlohn { get; set; }

        [Category("07. Vergütung")]
        [Description("Bruttolohn inkl. Nebenkosten. Genauigkeit: 2 Dezimalstellen\nHinweis: Dieses Feld kann rechnen - zB: 11,45*1,53")]
        [DisplayName("7.1. Lohn-Kosten/Stunde")]
        [RefreshProperties(RefreshProperties.All)]
        [NotMapped]
        public string StundenlohnCalcString
        {
            get { return Stundenlohn.ToString(); }
            set
            {
                // First tries a plain decimal in the current culture, rounded half away from zero
                // to two places.
                try
                {
                    Stundenlohn = Math.Round(decimal.Parse(value), 2, MidpointRounding.AwayFromZero);
                }
                catch
                {
                    try
                    {
                        // Otherwise commas become dots and the text is evaluated as an expression.
                        // Example: "11,45*1,53" becomes "11.45*1.53" = 17.5185, stored as 17.52.
                        // If both attempts fail, the hourly cost stays unchanged without any
                        // message.
                        Stundenlohn = Math.Round(SimpleCalculator.EvaluateExpression(value.Replace(",", ".")), 2, MidpointRounding.AwayFromZero);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        [Category("07. Vergütung")]
        [Description("Jahres-Bruttolohn inkl. Nebenkosten. Wird so gerundet, dass Stundenlohn auf 2 Dezimalstellen genau ist.")]
        [DisplayName("7.2. Lohn-Kosten/Volles Jahr")]
        [RefreshProperties(RefreshProperties.All)]
        [NotMapped]
        public decimal JahresLohnBrutto
        {
            // Hourly cost times weekday sum times 52.1775, rounded to whole units. Example: 15 ×
            // 40 × 52.1775 = 31306.5, which gives 31307. The setter reverses this, with 31307 /
            // 52.1775 / 40 ≈ 15.0003 giving 15.00, and leaves the cost unchanged while there are
            // no weekly hours.
            get { return Math.Round(Stundenlohn*Wochenstunden*52.1775m, 0, MidpointRounding.AwayFromZero); }
            set { Stundenlohn = Wochenstunden > 0 ? Math.Round(value/52.1775m/Wochenstunden, 2, MidpointRounding.AwayFromZero) : Stundenlohn; }
        }


        [Browsable(false)]
        public BONormalstunden Self
        {
            get { return this; }
        }

        [Category("06. Urlaubsanspruch/Volles Jahr")]
        [DisplayName("6.3. Urlaub-Wochen/Volles Jahr")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Jahres-Anspruch (auch wenn die Arbeitsvereinbarung nur für 2 Monate gilt)\r\nAchtung: Ellemex rechnet Urlaub nicht in Wochen sondern intern je nach Einstellung in Stunden oder Tagen; aktuelle Rechtsprechung bevorzugt Tage\r\nDeutschland: § 3 (1) Bundesurlaubsgesetz\r\nÖsterreich: § 2 Urlaubsgesetz\r\n")]
        [NotMapped]
        public decimal UrlaubJaehrlichWochen
        {
            // Converts the entitlement into weeks with the configured unit. In hours mode it
            // divides by the weekly total, and only when the weekday sum agrees with it. In days
            // mode it divides by the working days per week. Example: 200 hours / 40 = 5 weeks, and
            // 25 days / 5 = 5 weeks. Anything else gives 0.
            get
            {
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    if (HatNormalstundenBzwArbeitszeitHinterlegt && Wochenstunden == WochenStundenKontrollzahl)
                    {
                        return (UrlaubJaehrlichStunden/WochenStundenKontrollzahl).RoundTo2Digits();
                    }
                }
                else
                {
                    if (HatNormalstundenBzwArbeitszeitHinterlegt && ArbeitsTageProWoche > 0)
                    {
                        return (UrlaubJaehrlichTage/ArbeitsTageProWoche).RoundTo2Digits();
                    }
                }
                return 0;
            }
            set
            {
                // The setter multiplies back. Example: 5.2 weeks × 40 = 208 hours. Days are
                // rounded to whole days.
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    if (HatNormalstundenBzwArbeitszeitHinterlegt && Wochenstunden == WochenStundenKontrollzahl)
                    {
                        UrlaubJaehrlichStunden = (value*WochenStundenKontrollzahl).RoundTo2Digits();
                    }
                }
                else
                {
                    if (HatNormalstundenBzwArbeitszeitHinterlegt)
                    {
                        UrlaubJaehrlichTage = (value * ArbeitsTageProWoche).RoundTo0Digits();
                    }
                }
            }
        }


        [Category("06. Urlaubsanspruch/Volles Jahr")]
        [DisplayName("6.2. Urlaub-Tage/Volles Jahr")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Jahres-Anspruch (auch wenn die Arbeitsvereinbarung nur für 2 Monate gilt)\r\nAchtung: Ellemex rechnet Urlaub intern laut Einstellungen derzeit in Stunden; aktuelle Rechtsprechung bevorzugt Tage\r\nDeutschland: § 3 (1) Bundesurlaubsgesetz\r\nÖsterreich: § 2 Urlaubsgesetz\r\n")]
        [UrlaubInStunden(true)]
        [NotMapped]
        public decimal UrlaubJaehrlichStundenInTagen
        {
            // Hours-mode view of the entitlement as days, rounded to two places. In days mode it
            // throws unless the entry is deleted.
            get
            {
                if (DatenbankStatus != BOStatus.deleted && !Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                }
                return UrlaubJaehrlichStundenInTagenUngerundet.RoundTo2Digits();
            }
            set
            {
                // Days times hours per working day. Example: 25 days × (40 / 5) = 200 hours. The
                // guard makes the weekday sum positive, so at least one day has hours and the
                // divisor is never zero.
                if (HatNormalstundenBzwArbeitszeitHinterlegt && Wochenstunden == WochenStundenKontrollzahl)
                {
                    UrlaubJaehrlichStunden = (value*(WochenStundenKontrollzahl/ArbeitsTageProWoche)).RoundTo2Digits();
                }
            }
        }

        [Browsable(false)]
        public decimal UrlaubJaehrlichStundenInTagenUngerundet
        {
            get
            {
                if (DatenbankStatus != BOStatus.deleted && !Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                }
                // Unrounded hours ÷ weekly total × working days per week. Example: 200 / 40 × 5 =
                // 25 days. Returns 0 when the totals disagree.
                return HatNormalstundenBzwArbeitszeitHinterlegt && Wochenstunden == WochenStundenKontrollzahl
                    ? UrlaubJaehrlichStunden/WochenStundenKontrollzahl*ArbeitsTageProWoche
                    : 0;
            }
        }

        [Category("06. Urlaubsanspruch/Volles Jahr")]
        [DisplayName("6.2. Urlaub-Stunden/Volles Jahr.")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Jahres-Anspruch (auch wenn die Arbeitsvereinbarung nur für 2 Monate gilt)\r\nAchtung: Berechnetes Feld. Ellemex rechnet Urlaub intern in Tagen\r\nDeutschland: § 3 (1) Bundesurlaubsgesetz\r\nÖsterreich: § 2 Urlaubsgesetz\r\n")]
        [UrlaubInStunden(false)]
        [NotMapped]
        public decimal UrlaubJaehrlichTageInStunden
        {
            get
            {
                // Days-mode view of the entitlement as hours: days times average hours per working
                // day. Example: 25 × 8 = 200. The guard makes that average non-null.
                return HatNormalstundenBzwArbeitszeitHinterlegt && Wochenstunden == WochenStundenKontrollzahl
                    ? (UrlaubJaehrlichTage*DurchschnittStundenJeArbeitstag.Value).RoundTo2Digits()
                    : 0;
            }
            set
            {
                if (HatNormalstundenBzwArbeitszeitHinterlegt && Wochenstunden == WochenStundenKontrollzahl)
                {
                    // The reverse: hours divided by the average per working day, rounded to whole
                    // days. Example: 200 / 8 = 25.
                    UrlaubJaehrlichTage = (value/DurchschnittStundenJeArbeitstag.Value).RoundTo0Digits();
                }
            }
        }

        /// <summary>
        /// Backing values for both vacation units. isEigenschaftenKomplett reads them directly to
        /// avoid the unit checks in the public getters.
        /// </summary>
        private decimal urlaubJaehrlichStunden { get; set; }

        private decimal urlaubJaehrlichTage { get; set; }

        [Category("06. Urlaubsanspruch/Volles Jahr")]
        [DisplayName("6.1. Urlaub-Stunden/Volles Jahr")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Jahres-Anspruch (auch wenn die Arbeitsvereinbarung nur für 2 Monate gilt)\r\nAchtung: Ellemex rechnet Urlaub intern laut Einstellungen derzeit in Stunden; aktuelle Rechtsprechung bevorzugt Tage\r\nDeutschland: § 3 (1) Bundesurlaubsgesetz\r\nÖsterreich: § 2 Urlaubsgesetz\r\n")]
        [UrlaubInStunden(true)]
        public decimal UrlaubJaehrlichStunden
        {
            get
            {
                // Reading hours while the setting counts vacation in days throws, unless the entry
                // is deleted, or has status nichtSinnvoll while no Stamm is loaded. Writes are
                // always allowed and are rounded to two places.
                if (DatenbankStatus != BOStatus.deleted && !Program.ConfigServer.UrlaubInStunden && !(DatenbankStatus == BOStatus.nichtSinnvoll && Program.StammIsNull))
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                }
                return urlaubJaehrlichStunden;
            }
            set { urlaubJaehrlichStunden = value.RoundTo2Digits(); }
        }

        [Category("06. Urlaubsanspruch/Volles Jahr")]
        [DisplayName("6.1. Urlaub-ArbeitsTage/Volles Jahr.")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Jahres-Anspruch (auch wenn die Arbeitsvereinbarung nur für 2 Monate gilt)\r\nDer Gesetzliche Anspruch wird meist in Werktagen angegeben. In der Praxis ist es jedoch üblich diesen in Arbeitstage umzurechnen.\r\nDeutschland: § 3 (1) Bundesurlaubsgesetz\r\nÖsterreich: § 2 (1) Urlaubsgesetz\r\n")]
        [UrlaubInStunden(false)]
        public decimal UrlaubJaehrlichTage
        {
            get
            {
                // Mirror of the hours property: reading days throws while vacation is counted in
                // hours, with the same exceptions. Writes are rounded to whole days.
                if (DatenbankStatus != BOStatus.deleted && Program.ConfigServer.UrlaubInStunden && !(DatenbankStatus == BOStatus.nichtSinnvoll && Program.StammIsNull))
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
                }
                return urlaubJaehrlichTage;
            }
            set
            {
                urlaubJaehrlichTage = value.RoundTo0Digits();
            }
        }

        #region Aliquot & Pro-Monat-Berechnungen
     
        [Category("09. Auswertung")]
        [DisplayName("9.1.1. Tage im Zeitraum")]
        [Description("Tage Im Zeitraum sofern Enddatum festgelegt")]
        [RefreshProperties(RefreshProperties.All)]
        public int? TageImZeitraum
        {
            get
            {
                // Counts the days with both ends included, or null when the agreement is
                // open-ended. Example: the 1st to the 31st of a month gives 31.
                return DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX ? null : (int?) (DatumStop - DatumStart).Days + 1;
            }
        }

        [Category("09. Auswertung")]
        [DisplayName("9.1.2. Wochen im Zeitraum")]
        [Description("Tage Im Zeitraum sofern Enddatum festgelegt")]
        [RefreshProperties(RefreshProperties.All)]
        public decimal? WochenImZeitraum
        {
            get
            {
                // Days divided by 7, rounded. Example: 31 days give 4.43 weeks.
                return DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX ? null : (decimal?) ((((decimal) (DatumStop - DatumStart).Days + 1)/7).RoundTo2Digits());
            }
        }

        [Category("09. Auswertung")]
        [DisplayName("9.1.3. Monate im Zeitraum")]
        [Description("Monate Im Zeitraum sofern Enddatum festgelegt. 1 Monat = 30.436875 Tage im Schnitt")]
        [RefreshProperties(RefreshProperties.All)]
        public decimal? MonateImZeitraum
        {
            get
            {
                // Days divided by 30.436875, rounded. Example: 31 days give 1.02 months.
                return DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX ? null : (decimal?) ((((decimal) (DatumStop - DatumStart).Days + 1)/((decimal) 30.436875)).RoundTo2Digits());
            }
        }

        [Category("09. Auswertung")]
        [DisplayName("9.2. Normalstunden im Zeitraum")]
        [Description("Normalstunden laut Wochenstundenverteilung im Zeitraum")]
        [RefreshProperties(RefreshProperties.All)]
        public decimal? NormalStundenImZeitraumAliquot
        {
            get
            {
                // Uses the weekday split even when fixed monthly hours exist, and gives null for
                // open-ended entries.
                return DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX ? null : (decimal?) getNormalstundenFuerZeitraum(DatumStart, DatumStop, false);
            }
        }

        [Category("09. Auswertung")]
        [DisplayName("9.2.1 Normalstunden/Jahr hochgerechnet")]
        [Description("Normalstunden laut Wochenstundenverteilung auf durchschnittliches Jahr hochgerechnet und auf ganze Stunden gerundet.")]
        [RefreshProperties(RefreshProperties.All)]
        public decimal NormalStundenInDurchschnittlichemJahr
        {
            get
            {
                // Weekly total times 52.1775, rounded to an int. Example: 40 hours give 2087.1,
                // which becomes 2087.
                return (WochenStundenKontrollzahl*52.1775m).RoundToInt();
            }
        }

        [Category("09. Auswertung")]
        [DisplayName("9.3. Urlaub-Stunden im Zeitraum aliquot")]
        [Description("Aliquoter Urlaubsanspruch für den Zeitraum einer Arbeitsvereinbarung mit festgelegtem Enddatum")]
        [RefreshProperties(RefreshProperties.All)]
        [UrlaubInStunden(true)]
        public decimal? UrlaubStundenImZeitraumAliquot
        {
            get
            {
                if (DatenbankStatus != BOStatus.deleted && !Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                }

                if (DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX)
                {
                    return null;
                }

                // Finds the vacation year that contains DatumStart, using the employee's
                // UrlaubsanspruchBis. It must have 365 or 366 days, or the calculation stops with
                // an exception.
                DateTime urlaubStart = Berechnungen.UrlaubsanspurchAendern.GetUrlStartByStichtag(Mitarbeiter.UrlaubsanspruchBis, DatumStart);
                decimal tageImUrlaubsjahr = (Berechnungen.UrlaubsanspurchAendern.GetUrlStopByStichtag(Mitarbeiter.UrlaubsanspruchBis, DatumStart) - urlaubStart).Days + 1;
                if (tageImUrlaubsjahr < 365 || tageImUrlaubsjahr > 366)
                {
                    throw new InvalidOperationException("Fehler bei aliquoter Urlaubsberechnung. Tage im Jahr falsch berechnet.");
                }
                // The entry's share of that year, applied to the yearly hours. Example: 91 days of
                // a 365-day year with 200 hours give 200 × 91 / 365 ≈ 49.86.
                decimal resultAliquot = ((decimal) (DatumStop - DatumStart).Days + 1)/tageImUrlaubsjahr;
                return (UrlaubJaehrlichStunden*resultAliquot).RoundTo2Digits();
            }
        }

        [Category("09. Auswertung")]
        [DisplayName("9.3. Urlaub-Tage im Zeitraum aliquot")]
        [Description("Aliquoter Urlaubsanspruch für den Zeitraum einer Arbeitsvereinbarung mit festgelegtem Enddatum")]
        [RefreshProperties(RefreshProperties.All)]
        [UrlaubInStunden(false)]
        public decimal? UrlaubTageImZeitraumAliquot
        {
            get
            {
                if (DatenbankStatus != BOStatus.deleted && Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
                }

                if (DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX)
                {
                    return null;
                }

                // Same calculation in days. Example: 25 days × 91 / 365 ≈ 6.23.
                DateTime urlaubStart = Berechnungen.UrlaubsanspurchAendern.GetUrlStartByStichtag(Mitarbeiter.UrlaubsanspruchBis, DatumStart);
                decimal tageImUrlaubsjahr = (Berechnungen.UrlaubsanspurchAendern.GetUrlStopByStichtag(Mitarbeiter.UrlaubsanspruchBis, DatumStart) - urlaubStart).Days + 1;
                if (tageImUrlaubsjahr < 365 || tageImUrlaubsjahr > 366)
                {
                    throw new InvalidOperationException("Fehler bei aliquoter Urlaubsberechnung. Tage im Jahr falsch berechnet.");
                }

                decimal resultAliquot = ((decimal) (DatumStop - DatumStart).Days + 1) / tageImUrlaubsjahr;
                return (UrlaubJaehrlichTage * resultAliquot).RoundTo2Digits();
            }
        }

        [Category("09. Auswertung")]
        [DisplayName("9.4. Urlaub-Stunden/Monat")]
        [Description("Jahresanspruch / 12 kaufmännisch gerundet auf 2 Dezimalstellen")]
        [RefreshProperties(RefreshProperties.All)]
        [UrlaubInStunden(true)]
        public decimal? UrlaubStundenProMonat
        {
            get
            {
                if (DatenbankStatus != BOStatus.deleted && !Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                }

                // Yearly hours / 12. Example: 200 gives 16.67.
                return (UrlaubJaehrlichStunden/12).RoundTo2Digits();
            }
        }

        [Category("09. Auswertung")]
        [DisplayName("9.4. Urlaub-Tage/Monat")]
        [Description("Jahresanspruch / 12 kaufmännisch gerundet auf 2 Dezimalstellen")]
        [RefreshProperties(RefreshProperties.All)]
        [UrlaubInStunden(false)]
        public decimal? UrlaubTageProMonat
        {
            get
            {
                if (DatenbankStatus != BOStatus.deleted && Program.ConfigServer.UrlaubInStunden)
                {
                    throw new NotImplementedException("Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
                }

                // Yearly days / 12. Example: 25 gives 2.08.
                return (UrlaubJaehrlichTage/12).RoundTo2Digits();
            }
        }

        #endregion

        public override string TabellenName
        {
            // Database table for this class.
            get { return "tbl_stamm_normalstunden_lohn"; }
        }

        [Browsable(false)]
        public decimal this[DayOfWeek _wochentag]
        {
            // Indexer by weekday, used by the weekday enumeration and the day-counting members.
            get { return getNormalstundenFuerWochentag(_wochentag); }
        }

        /// <summary>
        /// Adds up, for each active entry of the employee, the days it overlaps the requested
        /// range. Example: an entry from the 10th to the 20th and a range from the 1st to the 15th
        /// add 6 days. A stop before the start throws.
        /// </summary>
        public static int CountBeschaeftigteTage(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop)
        {
            if (_stop < _start)
            {
                throw new Exception("bis kleiner von");
            }

            int anzTage = 0;

            foreach (BONormalstunden nstu in _mitarbeiter.GetNormalStunden(Program.Stamm))
            {
                if (nstu.MitarbeiterAktiv)
                {
                    DateTime start = nstu.DatumStart > _start ? nstu.DatumStart : _start;
                    DateTime stop = nstu.DatumStop < _stop ? nstu.DatumStop : _stop;
                    if (start <= stop)
                    {
                        anzTage += (stop - start).Days + 1;
                    }
                }
            }
            return anzTage;
        }

        /// <summary>
        /// Same overlap count, but for entries with a vacation entitlement in the configured unit.
        /// </summary>
        public static int CountTageMitUrlaubsanspruch(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop)
        {
            if (_stop < _start)
            {
                throw new Exception("bis kleiner von");
            }

            int anzTage = 0;

            foreach (BONormalstunden nstu in _mitarbeiter.GetNormalStunden(Program.Stamm))
            {
                if (Program.ConfigServer.UrlaubInStunden ? nstu.UrlaubJaehrlichStunden > 0 : nstu.UrlaubJaehrlichTage > 0)
                {
                    DateTime start = nstu.DatumStart > _start ? nstu.DatumStart : _start;
                    DateTime stop = nstu.DatumStop < _stop ? nstu.DatumStop : _stop;
                    if (start <= stop)
                    {
                        anzTage += (stop - start).Days + 1;
                    }
                }
            }
            return anzTage;
        }

        /// <summary>
        /// Builds an HTML agreement sheet with dates, the daily and weekly hours, optional fixed
        /// values, standard clauses and signature lines, then prints it through the main window's
        /// web browser.
        /// </summary>
        public void DruckeNormalstundenbestaetigung(object sender, EventArgs e)
        {
            string title = "Arbeitszeitvereinbarung";

            StringBuilder sbHtml = new StringBuilder();

            sbHtml.AppendLine($"<H3>{title}</H3>");

            sbHtml.AppendLine($"<P>Name: <B>{Mitarbeiter.NachnameVorname} ({Mitarbeiter.ID})</B></P>");

            sbHtml.AppendLine("<HR>");

            sbHtml.AppendLine($"<P>Gültig ab: <B>{DatumStart:d}</B></P>");

            sbHtml.AppendLine("<HR>");

            // Open-ended agreements print "unbefristet" instead of the maximum date.
            sbHtml.AppendLine($"<P>Gültig bis: <B>{(DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX ? "unbefristet" : DatumStop.ToShortDateString())}</B></P>");

            sbHtml.AppendLine("<HR>");

            sbHtml.AppendLine("<Br>Verteilung der Normalarbeitszeit auf Wochentage</Br>");
            foreach (var kpv in GetNormalstundenPerWochentagMitMontagBeginnend(false)) //false --> in PDF müssen alle Tage angezeigt werden, auch wenn im Model 0 Stunden dafür hinterlegt sind 
            {
                sbHtml.AppendLine($"<P>Normalstunden am {Application.CurrentCulture.DateTimeFormat.GetDayName(kpv.Key)}: <B>{kpv.Value:#0.##}</B></P>");
            }

            sbHtml.AppendLine("<HR>");

            sbHtml.AppendLine($"<P>Normalstunden pro Woche: <B>{WochenStundenKontrollzahl:#0.##}</B></P>");

            sbHtml.AppendLine("<HR>");

            // Fixed working days and fixed monthly hours are printed only when they are set.
            if (ArbeitsTageProWocheFix != 0)
            {
                sbHtml.AppendLine($"<P>Arbeitstage pro Woche (Für die Umrechnung des Urlaubsanspruchs): <B>{ArbeitsTageProWocheFix:#0.##}</B></P>");
                sbHtml.AppendLine("<HR>");
            }


            if (MonatsStundenFix != 0)
            {
                sbHtml.AppendLine($"<P>Stunden/Monat: <B>{MonatsStundenFix}</B></P>");
                sbHtml.AppendLine("<HR>");
            }

            sbHtml.AppendLine("<Br/>");

            sbHtml.AppendLine("1. Diese Vereinbarung betrifft nur das Ausmaß und die Verteilung der Normalarbeitszeit. Andere Aspekte von bereits getroffenen Arbeitszeitvereinbarungen gelten weiterhin unverändert.");
            sbHtml.AppendLine("<Br/>");
            sbHtml.AppendLine("2. Im Zuge der flexiblen/tagspezifischen Einsatzplanung, können diese Stunden innerhalb des erlaubten Durchrechnungszeitraumes auch anders verteilt werden.");
            sbHtml.AppendLine("<Br/>");

            if (ArbeitsTageProWocheFix == 0)
            {
                // Clause 3 appears only without fixed working days and when no day rate pays a
                // fraction of weekly hours. With no day rates at all, All returns true and the
                // clause is printed.
                if (Program.Stamm.Tagessaetze.Values.All(x => x.VerguetWochenstundenBruchteil == 0))
                {
                    sbHtml.AppendLine("3. Für bezahlte arbeitsfreie Tage werden standardmäßig diese Stundenwerte angerechnet.");
                    sbHtml.AppendLine("<Br/>");
                }
            }

            sbHtml.AppendLine("<Br/>");

            sbHtml.AppendLine("<HR>");

            sbHtml.AppendLine("<P>Unterschrift Mitarbeiter:</P>");

            sbHtml.AppendLine("<HR>");

            sbHtml.AppendLine("<P>Ort, Datum:</P>");

            sbHtml.AppendLine("<HR>");

            sbHtml.AppendLine("<P>Unterschrift Dienstgeber:</P>");

            sbHtml.AppendLine("<HR>");

            sbHtml.AppendLine("<P>Ort, Datum:</P>");

            sbHtml.AppendLine("<HR>");

            // Wraps the body in an A4 HTML5 page template titled like the heading.
            new HtmlPrinter(Templates.SurroundBodyContentHtml5_Utf8(sbHtml.ToString(), false, title, Templates.sizes.A4), Program.Hauptfenster.webBrowser1, true, 0).run();
        }

        /// <summary>
        /// Uses the global Stamm. The overload below accepts any data centre.
        /// </summary>
        public static BONormalstunden getAusMitarbeiterFuerDatum(BOMitarbeiter _mitarbeiter, DateTime _datum)
        {
            return getAusMitarbeiterFuerDatum(_mitarbeiter, _datum, Program.Stamm);
        }

        public static BONormalstunden getAusMitarbeiterFuerDatum(BOMitarbeiter _mitarbeiter, DateTime _datum, DatenZentrum datenZentrum)
        {
            BONormalstunden[] nstu = _mitarbeiter.GetNormalStunden(datenZentrum);

            return GetAusMitarbeiterFuerDatum(_mitarbeiter, _datum, nstu);
        }

        /// <summary>
        /// Scans from the end, so where ranges overlap the entry later in the array wins. The array
        /// must cover the date, otherwise this throws with a request to check the employee's data.
        /// </summary>
        private static BONormalstunden GetAusMitarbeiterFuerDatum(BOMitarbeiter _mitarbeiter, DateTime _datum, BONormalstunden[] nslInklDummiesDurchgehend)
        {
            //letzte zuunterst!!! (--> je aktueller desto hörer)
            //wenn das geändert wird, dann GetSanierungsMonatsstundenFürMonat() ändern!!!

            for (int i = nslInklDummiesDurchgehend.Length - 1; i >= 0; i--)
            {
                if (_datum >= nslInklDummiesDurchgehend[i].DatumStart && _datum <= nslInklDummiesDurchgehend[i].DatumStop)
                {
                    return nslInklDummiesDurchgehend[i];
                }
            }
            throw new Exception($"Fehler bei Arbeitsvereinbarungen von {_mitarbeiter.ToStringUserReadable()} am {_datum:d} - Verlauf der Einträge ist nicht durchgängig. Bitte Ellemex neu starten und Stammdaten des Mitarbeiters prüfen.");
        }

        /// <summary>
        /// Builds an unsaved entry (status ganzNeu) with all amounts zero and an empty remark for
        /// the given range. It therefore counts as inactive and empty.
        /// </summary>
        public static BONormalstunden getDummy(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop)
        {
            return new BONormalstunden
                {
                    DatenbankStatus = BOStatus.ganzNeu,
                    Mitarbeiter = _mitarbeiter,
                    DatumStart = _start,
                    DatumStop = _stop,
                    NormalzeitDienstag = 0,
                    NormalzeitDonnerstag = 0,
                    NormalzeitFreitag = 0,
                    NormalzeitMittwoch = 0,
                    NormalzeitMontag = 0,
                    NormalzeitSamstag = 0,
                    NormalzeitSonntag = 0,
                    PraemieStundenleistungMinExkl = 0,
                    Stundenlohn = 0,
                    WochenStundenKontrollzahl = 0,
                    MonatsStundenFix = 0,
                    Anmerkung = string.Empty,
                    ArbeitsTageProWocheFix = 0,
                    VariabelBisMaxMonatStunden = 0
                };
        }


        public BONormalstunden getNext()
        {
            // Finds this entry in the employee's array and returns the element after it. It
            // returns null when this entry is last or not in the array, since the loop starts one
            // before the end. The array is fetched again on every pass.
            for (int i = Mitarbeiter.GetNormalStunden(Program.Stamm).Length - 2; i >= 0; i--)
            {
                if (Mitarbeiter.GetNormalStunden(Program.Stamm)[i] == this)
                {
                    return Mitarbeiter.GetNormalStunden(Program.Stamm)[i + 1];
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a weekday to its stored value. Only values outside the seven enum members reach the
        /// exception.
        /// </summary>
        public decimal getNormalstundenFuerWochentag(DayOfWeek _wochentag)
        {
            switch (_wochentag)
            {
                case DayOfWeek.Monday:
                    return NormalzeitMontag;
                case DayOfWeek.Tuesday:
                    return NormalzeitDienstag;
                case DayOfWeek.Wednesday:
                    return NormalzeitMittwoch;
                case DayOfWeek.Thursday:
                    return NormalzeitDonnerstag;
                case DayOfWeek.Friday:
                    return NormalzeitFreitag;
                case DayOfWeek.Saturday:
                    return NormalzeitSamstag;
                case DayOfWeek.Sunday:
                    return NormalzeitSonntag;
                default:
                    throw new Exception("Wochentag nicht gefunden: " + _wochentag);
            }
        }

        public static BONormalstunden[] GetNormalstundenEintraegeFuerZeitraum(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop)
        {
            // Overlap test with inclusive bounds: the entry's start or stop lies in the range, or
            // the range's start or stop lies in the entry. Example: an entry for a whole year and
            // a range of one month inside it matches through the third test.
            return _mitarbeiter.GetNormalStunden(Program.Stamm).Where(x => x.DatumStart.IsBetweenII(_start, _stop) || x.DatumStop.IsBetweenII(_start, _stop) || _start.IsBetweenII(x.DatumStart, x.DatumStop) || _stop.IsBetweenII(x.DatumStart, x.DatumStop)).ToArray();
        }

        internal static BONormalstunden[] GetNormalstundenEintraegeFuerZeitraum_OriginalOnly(BOMitarbeiter pMitarbeiter, DateTime start, DateTime pStop)
        {
            // Reads the store's own collection, not the employee's list from GetNormalStunden, and
            // returns the overlapping entries of the employee ordered by start.
            return Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == pMitarbeiter && x.DatumStart <= pStop && x.DatumStop >= start).OrderBy(x=> x.DatumStart).ToArray();
        }

        /// <summary>
        /// Sums fixed monthly hours per calendar month. The range and every overlapping entry's
        /// clipped part must be whole months, and each overlapping entry must have fixed hours
        /// above 0, or this throws. Example: January to March with 160 for January to February and
        /// 170 from March gives 160 + 160 + 170 = 490.
        /// </summary>
        public static decimal GetNormalstundenFixFuerZeitraum(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop)
        {
            if (_stop < _start)
            {
                throw new Exception("Start kleiner Stop");
            }
            if (_start != _start.GetMonth().StartOfMonth || _stop != _stop.GetMonth().StopOfMonth)
            {
                throw new Exception("Ganze Monate auswählen");
            }

            decimal sum_fx_std = default(decimal);
            foreach (BONormalstunden nstu in _mitarbeiter.GetNormalStunden(Program.Stamm))
            {
                DateTime start = nstu.DatumStart > _start ? nstu.DatumStart : _start;
                DateTime stop = nstu.DatumStop < _stop ? nstu.DatumStop : _stop;
                if (start <= stop)
                {
                    if (start != start.GetMonth().StartOfMonth || stop != stop.GetMonth().StopOfMonth)
                    {
                        throw new Exception($"AV endet/beginnt untermonatig: {nstu}");
                    }
                    if (nstu.MonatsStundenFix <= 0)
                    {
                        throw new Exception($"AV ohne Fixstunden: {nstu}");
                    }
                    for (Month monatNstu = start.GetMonth(); monatNstu <= stop.GetMonth(); monatNstu = monatNstu.AddMonths(1))
                    {
                        sum_fx_std += nstu.MonatsStundenFix;
                    }
                }
            }
            return sum_fx_std;
        }

        public static decimal GetNormalstundenFuerZeitraum(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop, bool MonatsFixstundenWennVorhandenBevorzugen)
        {
            if (_stop < _start)
            {
                throw new Exception("bis kleiner von");
            }
            // Adds up each entry's share. Entries that do not overlap contribute 0.
            return _mitarbeiter.GetNormalStunden(Program.Stamm).Sum(x => x.getNormalstundenFuerZeitraum(_start, _stop, MonatsFixstundenWennVorhandenBevorzugen));
        }

        public decimal getNormalstundenFuerZeitraum(DateTime _start, DateTime _stop, bool MonatsFixstundenWennVorhandenBevorzugen)
        {
            // Clips the requested range to this entry's range.
            DateTime start = DatumStart > _start ? DatumStart : _start;
            DateTime stop = DatumStop < _stop ? DatumStop : _stop;
            if (start <= stop)
            {
                // With fixed hours preferred and whole months, the result is months × fixed hours.
                // Example: November to February of the following year gives 1×12 + (2 − 11 + 1) =
                // 4 months, so 4 × 160 = 640.
                if (MonatsFixstundenWennVorhandenBevorzugen && MonatsStundenFix > 0 && IstZeitraumVolleMonate(start, stop))
                {
                    return ((stop.Year - start.Year) * 12 + (stop.Month - start.Month + 1)) * MonatsStundenFix;
                }
                // Whole weeks use the weekly control total and the remaining days use their
                // weekday values. Example: ten days from a Monday give 1 × 40, plus the Monday,
                // Tuesday and Wednesday values.
                int normalstWochentageGanz = ((stop - start).Days + 1)/7;
                decimal sumNormalstunden = normalstWochentageGanz*WochenStundenKontrollzahl;
                for (DateTime counter = start.Date.AddDays(normalstWochentageGanz*7); counter.Date <= stop.Date; counter = counter.AddDays(1))
                {
                    sumNormalstunden += getNormalstundenFuerWochentag(counter.DayOfWeek);
                }
                return sumNormalstunden;
            }
            return 0;
        }

        internal static bool IstZeitraumVolleMonate(DateTime start, DateTime stop)
        {
            // Full months means the range starts on the 1st and the day after its stop is a 1st.
            // Example: the 1st to the 29th of a 29-day February passes, the 1st to the 28th does
            // not.
            if (start.Day == 1)
            {
                return stop.AddDays(1).Day == 1;
            }
            return false;
        }

        public static int GetAnzahlTageMitNormalstundenFuerZeitraum(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop)
        {
            if (_stop < _start)
            {
                throw new Exception("bis kleiner von");
            }
            // Sums each entry's count of days with hours in the range. A stop before the start
            // throws.
            return _mitarbeiter.GetNormalStunden(Program.Stamm).Sum(x => x.getAnzahlTageMitNormalstundenFuerZeitraum(_start, _stop));
        }

        private int getAnzahlTageMitNormalstundenFuerZeitraum(DateTime _start, DateTime _stop)
        {
            DateTime start = DatumStart > _start ? DatumStart : _start;
            DateTime stop = DatumStop < _stop ? DatumStop : _stop;
            if (start <= stop)
            {
                // Whole weeks count TageMitNormalStunden each, and the remaining days are checked
                // one by one. Example: ten days from a Monday with a Monday-to-Friday split give 5
                // + 3 = 8.
                int normalstWochentageGanz = ((stop - start).Days + 1)/7;
                int anzTageMitNormalstunden = normalstWochentageGanz*TageMitNormalStunden;
                for (DateTime counter = start.Date.AddDays(normalstWochentageGanz*7); counter.Date <= stop.Date; counter = counter.AddDays(1))
                {
                    anzTageMitNormalstunden += getNormalstundenFuerWochentag(counter.DayOfWeek) > 0 ? 1 : 0;
                }
                return anzTageMitNormalstunden;
            }
            return 0;
        }

        /// <summary>
        /// For each entry, computes the normal hours in the overlap the same way as
        /// getNormalstundenFuerZeitraum, multiplies them by the value the selector picks from the
        /// entry, and adds everything up. Example: 40 hours at an hourly cost of 15 add 600.
        /// </summary>
        private static decimal GetSomethingFuerZeitraum(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop, Func<BONormalstunden, decimal> Multiplyer)
        {
            if (_stop < _start)
            {
                throw new Exception("bis kleiner von");
            }
            decimal sum_value = default(decimal);
            foreach (BONormalstunden nstu in _mitarbeiter.GetNormalStunden(Program.Stamm))
            {
                DateTime start = nstu.DatumStart > _start ? nstu.DatumStart : _start;
                DateTime stop = nstu.DatumStop < _stop ? nstu.DatumStop : _stop;
                if (start <= stop)
                {
                    int normalstWochentageGanz = ((stop - start).Days + 1)/7;
                    decimal sumNormalstunden = normalstWochentageGanz*nstu.WochenStundenKontrollzahl;
                    for (DateTime counter = start.Date.AddDays(normalstWochentageGanz*7); counter.Date <= stop.Date; counter = counter.AddDays(1))
                    {
                        sumNormalstunden += nstu.getNormalstundenFuerWochentag(counter.DayOfWeek);
                    }
                    sum_value += sumNormalstunden*Multiplyer(nstu);
                }
            }
            return sum_value;
        }

        /// <summary>
        /// Normal hours times each entry's hourly cost.
        /// </summary>
        public static decimal GetKostenFuerZeitraum(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop)
        {
            return GetSomethingFuerZeitraum(_mitarbeiter, _start, _stop, x => x.Stundenlohn);
        }

        /// <summary>
        /// Normal hours times the employee's actual hourly performance, which is the same value for
        /// every entry.
        /// </summary>
        public static decimal GetIstLeistungFuerZeitraum(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop)
        {
            return GetSomethingFuerZeitraum(_mitarbeiter, _start, _stop, x => x.Mitarbeiter.IstStundenleistung);
        }

        /// <summary>
        /// Normal hours times each entry's target performance.
        /// </summary>
        public static decimal GetSollLeistungFuerZeitraum(BOMitarbeiter _mitarbeiter, DateTime _start, DateTime _stop)
        {
            return GetSomethingFuerZeitraum(_mitarbeiter, _start, _stop, x => x.PraemieStundenleistungMinExkl);
        }

        /// <summary>
        /// Saves this entry through the insert action, which can overwrite what lies in its range,
        /// with a confirmation when confirmOverwrite is set. Errors are shown and the method
        /// returns false.
        /// </summary>
        public bool GUISaveOverridingExisting(bool confirmOverwrite)
        {
            Aktion_NormalstundenEinfuegen ane = new Aktion_NormalstundenEinfuegen(this, true)
            {
                MsgToConfirmOverwrite = confirmOverwrite
            };
            ane.ausfuehren();
            if (ane.Fehler != null)
            {
                MessageBox.Show(ane.Fehler.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Edit and delete both lead to GUINeuMitRueckgabewert, which tells them apart by the text
        /// of the clicked menu item.
        /// </summary>
        public override void GUIEditieren(object sender, EventArgs e)
        {
            GUINeuMitRueckgabewert(sender, e);
        }

        public override void GUILoeschen(object sender, EventArgs e)
        {
            GUINeuMitRueckgabewert(sender, e);
        }

        public override object GUINeuMitRueckgabewert(object sender, EventArgs e)
        {
            // A sender that is not a menu item becomes null, and the dialog then opens on a plain
            // copy without date changes.
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            return GUINeuMitRueckgabewert(tsmi);

        }

        public BONormalstunden GUINeuMitRueckgabewert(ToolStripMenuItem tsmi)
        {
            BONormalstunden neu = (BONormalstunden)CloneAndPrepareForCreateNewTemplate();

            if (tsmi != null)
            {
                // Item texts are lowercased and checked for "neu" before "löschen", so an item
                // whose text contains both is treated as new.
                if (tsmi.Text.ToLower().Contains("neu"))
                {
                    // Without any stored entry for the employee, the new range starts at the entry
                    // date.
                    if (Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == neu.Mitarbeiter).LastOrDefault() == null)
                    {
                        neu.DatumStart = neu.Mitarbeiter.Eintrittinfirma.Date;
                    }
                    else if (neu.DatumStop < statischeVariablen.SUPPORTED_DATETIME_MAX)
                    {
                        // Otherwise it starts the day after the later of this entry's stop and the
                        // last transfer date. Example: a stop on the 31st of December and a
                        // transfer on the 31st of January give a start on the 1st of February.
                        neu.DatumStart = new[] { neu.DatumStop, neu.Mitarbeiter.PlusMinusKorrDatum }.Max().AddDays(1);
                    }
                    else
                    {
                        neu.DatumStart = statischeVariablen.SUPPORTED_DATETIME_MAX;
                    }

                    // Open-ended by default, shortened to end the day before the first saved entry
                    // that starts after the new start.
                    neu.DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX;

                    if (neu.Mitarbeiter != null)
                    {
                        BONormalstunden nxtStd = neu.Mitarbeiter.NormalStunden.Where(x => x.DatenbankStatus == BOStatus.saved && x.DatumStart > neu.DatumStart).FirstOrDefault();
                        if (nxtStd != null)
                        {
                            neu.DatumStop = nxtStd.DatumStart.AddDays(-1);
                        }
                    }
                }
                else
                {
                    if (tsmi.Text.ToLower().Contains("löschen"))
                    {
                        InitLoeschAv(neu);
                    }
                }
            }

            return GUINeuMitRueckgabewert(neu);
        }

        /// <summary>
        /// Zeroes every amount and clears the remark, so the entry satisfies
        /// IstLeererEintrag_LoeschenSobaldMoeglich. Saved over a range, it empties that range.
        /// </summary>
        private static void InitLoeschAv(BONormalstunden neu)
        {
            neu.PraemieStundenleistungMinExkl = 0;
            neu.Stundenlohn = 0;
            neu.NormalzeitMontag = 0;
            neu.NormalzeitDienstag = 0;
            neu.NormalzeitMittwoch = 0;
            neu.NormalzeitDonnerstag = 0;
            neu.NormalzeitFreitag = 0;
            neu.NormalzeitSamstag = 0;
            neu.NormalzeitSonntag = 0;
            neu.WochenStundenKontrollzahl = 0;
            neu.Anmerkung = string.Empty;
            neu.MonatsStundenFix = 0;
            neu.ArbeitsTageProWocheFix = 0;
            neu.VariabelBisMaxMonatStunden = 0;
            neu.PauschalierteMehrUeberstunden = 0;
            neu.PauschalierteMinderstunden = 0;
            neu.UrlaubJaehrlichStunden = 0;
            neu.UrlaubJaehrlichTage = 0;
        }


        /// <summary>
        /// Shows the grid dialog without saving and returns the edited entry, or null on cancel. It
        /// then saves with overwrite confirmation and returns the entry only if saving worked.
        /// </summary>
        public static BONormalstunden GUINeuMitRueckgabewert(BONormalstunden neu)
        {
            BONormalstunden returnEntry = (BONormalstunden) PropGridDatenklasse.ShowDialog(PropGridDatenklasse.Rueckgabemodus.NichtSpeichernUndOriginalAusgeben, neu);
            if (returnEntry != null)
            {
                if (returnEntry.GUISaveOverridingExisting(true))
                {
                    return returnEntry;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Normalizes first, because this changes the entry: dates are cut to whole days and
        /// clamped into the supported range, and the target performance is rounded. It then
        /// collects every problem as a line ending in a newline. An empty string means the entry is
        /// valid.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            DatumStart = DatumStart.Date;
            DatumStop = DatumStop.Date;

            if (DatumStop > statischeVariablen.SUPPORTED_DATETIME_MAX)
            {
                DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX;
            }
            else if (DatumStop < statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                DatumStop = statischeVariablen.SUPPORTED_DATETIME_MIN;
            }

            if (DatumStart > statischeVariablen.SUPPORTED_DATETIME_MAX)
            {
                DatumStart = statischeVariablen.SUPPORTED_DATETIME_MAX;
            }
            else if (DatumStart < statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                DatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN;
            }

            PraemieStundenleistungMinExkl = Math.Round(PraemieStundenleistungMinExkl, 2, MidpointRounding.AwayFromZero);

            string errorMessage = string.Empty;
            if (DatumStart > DatumStop)
            {
                errorMessage += "Startdatum muss kleiner als Stopdatum sein\n";
            }
            if (DatumStart.Year < 1900)
            {
                errorMessage += "Startdatum muss >= 1.1.1900 sein\n";
            }
            // The entry date check applies only when weekly hours exist, so cleared entries may
            // start before entry into the firm.
            if (DatumStart < Mitarbeiter.Eintrittinfirma && wochenStundenKontrollzahl != 0)
            {
                errorMessage += $"Startdatum muss >= Eintrittsdatum ({Mitarbeiter.Eintrittinfirma:d}) sein --> Sie müssen bei den Mitarbeiterstammdaten das Eintrittsdatum vorverlegen (zumindest temporär).\n";
            }
            // The weekday split and the control total must agree exactly. Many conversions rely on
            // this.
            if (Wochenstunden != WochenStundenKontrollzahl)
            {
                errorMessage += $"Wochenstundenkontrollzahl '{WochenStundenKontrollzahl}' stimmt nicht mit Summe der Tageswerte '{Wochenstunden}' zusammen\n";
            }
            foreach (var kpv in GetNormalstundenPerWochentagMitMontagBeginnend(true))
            {
                // Detects more than two decimals. Example: 7.125 % 0.01 = 0.005 > 0. Negative
                // values give a remainder that is not above 0 and are caught by the range check
                // instead.
                if ((kpv.Value%0.01m) > 0)
                {
                    errorMessage += "Maximal 2 Kommastellen bei " + Application.CurrentCulture.DateTimeFormat.GetDayName(kpv.Key) + " erlaubt.\n";
                }
                else if (!kpv.Value.IsBetweenII(0, 24))
                {
                    errorMessage += "Anzahl der Normalstunden bei " + Application.CurrentCulture.DateTimeFormat.GetDayName(kpv.Key) + " muss zwischen 0 und 24 liegen\n";
                }
            }
            if (!PraemieStundenleistungMinExkl.IsBetweenII(0, 9999))
            {
                errorMessage += "Die Stundenleistung muss zwischen 0 und 9999 liegen\n";
            }
            // Only one vacation unit may be filled.
            if (urlaubJaehrlichStunden != 0 && urlaubJaehrlichTage != 0)
            {
                errorMessage += $"Es gibt sowohl einen stundenweisen Urlaubsanspruch ({urlaubJaehrlichStunden}), als auch eine tageweise Urlaubsanspruch ({urlaubJaehrlichTage})\n";
            }
            // 744 equals 31 × 24, the hours of the longest month.
            if (!MonatsStundenFix.IsBetweenII(0, 744))
            {
                errorMessage += "'Fixe Monatstunden' muss zwischen (inkl) 0 und 744 (max. Stunden/Monat) liegen\n";
            }
            if (!PauschalierteMehrUeberstunden.IsBetweenII(0, 744))
            {
                errorMessage += "'Pauschalierte Mehr-/Überstunden' muss zwischen (inkl) 0 und 744 (max. Stunden/Monat) liegen\n";
            }
            if (!PauschalierteMinderstunden.IsBetweenII(0, 744))
            {
                errorMessage += "'Pauschalierte Minderstunden' muss zwischen (inkl) 0 und 744 (max. Stunden/Monat) liegen\n";
            }
            // Fixed working days must be fewer than the days with hours, and the non-zero daily
            // values must then differ by less than 0.07. Example: 8, 8, 8, 8 and 7.95 pass.
            // Reaching the else branch implies at least one day with hours, so Min and Max have
            // values.
            if (ArbeitsTageProWocheFix > 0)
            {
                if (ArbeitsTageProWocheFix >= TageMitNormalStunden)
                {
                    errorMessage += "'Arbeitstage/Woche Fix' muss kleiner als 'Wochentage mit Normalstunden' sein\n";
                }
                else
                {
                    var normstds = GetNormalstundenPerWochentagMitMontagBeginnend(true).Where(x => x.Value > 0).ToList();
                    decimal min = normstds.Min(x => x.Value);
                    decimal max = normstds.Max(x => x.Value);
                    if (max - min >= 0.07M)
                    {
                        errorMessage += $"Wenn 'Arbeitstage/Woche Fix' verwendet wird, bitte die Normalstunden gleichmäßig über die Wochentage zu verteilen. Werte liegen derzeit zwischen {min} und {max}\n";
                    }
                }
            }
            else if (ArbeitsTageProWocheFix < 0)
            {
                errorMessage += "'Arbeitstage/Woche Fix' muss >= 0 sein\n";
            }

            // Fixed and variable monthly hours cannot both be set.
            if (MonatsStundenFix > 0 && VariabelBisMaxMonatStunden > 0)
            {
                errorMessage += "'Fixe Monatstunden' und 'Variable Monatstunden Max' dürfen nicht gleichzeitig aktiviert sein\n";
            }

            if (VariabelBisMaxMonatStunden > 0 && IsPauschaliert)
            {
                errorMessage += "'Variable Monatstunden Max' kann nicht gleichzeitig mit Pauschalierung aktiviert werden\n";
            }

            // The variable maximum must exceed the weekly total and, raised by 10%, reach the
            // monthly projection. Example: weekly 10 projects to about 43.48, so a maximum of 39
            // fails (42.9) and 40 passes (44).
            if (VariabelBisMaxMonatStunden > 0 && WochenStundenKontrollzahl > 0)
            {
                if (VariabelBisMaxMonatStunden <= WochenStundenKontrollzahl)
                {
                    errorMessage += "'Variable Monatstunden Max' kann nicht <= Wochenstunden sein\n";
                }
                else if (VariabelBisMaxMonatStunden*1.1M < MonatstundenHochgerechnet)
                {
                    errorMessage += "'Variable Monatstunden Max' erscheint zu niedrig im Verlgeich zu hochgerechneten Wochenstunden.\n";
                }
            }
            // The agreement may not end after the employee's exit date, unless it is an empty
            // entry.
            if (Mitarbeiter.Austrittsdatum != null && Mitarbeiter.Austrittsdatum.Value < DatumStop && !IstLeererEintrag_LoeschenSobaldMoeglich)
            {
                errorMessage += $"Arbeitsvereinbarung kann nicht nach Austrittsdatum enden '{Mitarbeiter.Austrittsdatum:d}'\n";
            }

            return errorMessage;
        }

        /// <summary>
        /// Yields the weekday/value pairs from Monday onward, and with nurTageMitNormalstunden only
        /// those above 0. The printout uses all days and validation only days with hours.
        /// </summary>
        IEnumerable<KeyValuePair<DayOfWeek, decimal>> GetNormalstundenPerWochentagMitMontagBeginnend(bool nurTageMitNormalstunden)
        {
            foreach (DayOfWeek tag in Tools.Time.Day.DaysStartingWithMonday())
            {
                if (!nurTageMitNormalstunden || this[tag] > 0)
                {
                    yield return new KeyValuePair<DayOfWeek, decimal>(tag, this[tag]);
                }
            }
        }

        /// <summary>
        /// Yields the seven daily values from Monday to Sunday. Wochenstunden sums them and
        /// TageMitNormalStunden counts the positive ones.
        /// </summary>
        IEnumerable<decimal> NormalstundenPerWochentagMitMontagBeginnend
        {
            get
            {
                yield return NormalzeitMontag;
                yield return NormalzeitDienstag;
                yield return NormalzeitMittwoch;
                yield return NormalzeitDonnerstag;
                yield return NormalzeitFreitag;
                yield return NormalzeitSamstag;
                yield return NormalzeitSonntag;
            }
        }

        /// <summary>
        /// Exports a CSV agreement form per employee: the current weekday split, plus the weekly
        /// total spread by each weekday's share of the employee's assigned hours over the period
        /// given to the store filter, which ends yesterday. Requires view rights on master data and
        /// a target path.
        /// </summary>
        public static void normalstundenStapelVereinbarungen()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenEinsehen, "Normalstunden Überblick"))
            {
                return;
            }

            if (AktionParameters.ShowDialog(parameterNOrmalstundenStapelVereinbaren, "Normalstundenvereinbarung (csv Export)", "Geben Sie einen Zielpfad an") == null)
            {
                return;
            }

            try
            {
                using (StreamWriter sw = new StreamWriter(parameterNOrmalstundenStapelVereinbaren.Text, false, Encoding.UTF8))
                {
                    IEnumerable<IGrouping<BOMitarbeiter, BOEinteilungMitarbeiterStunde>> ggEinteilungPerMitarbeiter =
                        Program.Stamm.EinteilungMitarbeiterStunde
                            .get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(Tools.Time.Day.getComparableDate(DateTime.Now, -1),
                                                                                      DateTime.Now.AddDays(-1)))
                            .Values
                            .ToList()
                            .GroupBy(group => group.Mitarbeiter);
                    // Employees are sorted by last name, then first name.
                    foreach (IGrouping<BOMitarbeiter, BOEinteilungMitarbeiterStunde> ggEinteilungenMitarbeiter in ggEinteilungPerMitarbeiter.OrderBy(x => x.Key.Nachname).ThenBy(x => x.Key.Vorname))
                    {
                        BOMitarbeiter ma = ggEinteilungenMitarbeiter.Key;
                        // Skips employees who are inactive and whose entry date is already past.
                        if ((ma.Eintrittinfirma < DateTime.Now.Date) && (!ma.Aktiv))
                        {
                            continue;
                        }

                        sw.WriteLine("Normalstundenverteilung");
                        sw.WriteLine(ma.Bezeichnung +
                                     ";Montag;Dienstag;Mittwoch;Donnerstag;Freitag;Samstag;Sonntag");
                        sw.WriteLine("Derzeit;" + ma.NormalStundenAktuell[DayOfWeek.Monday].ToString("##0.00") + ";" + ma.NormalStundenAktuell[DayOfWeek.Tuesday].ToString("##0.00") + ";" + ma.NormalStundenAktuell[DayOfWeek.Wednesday].ToString("##0.00") + ";" + ma.NormalStundenAktuell[DayOfWeek.Thursday].ToString("##0.00") +
                                     ";" + ma.NormalStundenAktuell[DayOfWeek.Friday].ToString("##0.00") + ";" + ma.NormalStundenAktuell[DayOfWeek.Saturday].ToString("##0.00") + ";" + ma.NormalStundenAktuell[DayOfWeek.Sunday].ToString("##0.00"));
                        StringBuilder sb = new StringBuilder("Real;");

                        decimal gesEinteilung = ggEinteilungenMitarbeiter.Sum(x => x.StundenDauer);

                        // Each value is the weekly total times that weekday's share of the hours.
                        // Example: a weekly total of 40 with a quarter of the assigned hours on
                        // Mondays gives 10.00.
                        foreach (
                            IEnumerable<BOEinteilungMitarbeiterStunde> ggEinteilungDieserWochentag in
                                Enumerable.Range(1, 7).Select(tag => ggEinteilungenMitarbeiter.Where(x => (int) x.Datum.DayOfWeek == tag%7)))
                        {
                            decimal prozent = ggEinteilungDieserWochentag.Sum(x => x.StundenDauer)/gesEinteilung;
                            decimal mohrs = ma.NormalStundenAktuell.WochenStundenKontrollzahl*prozent;
                            sb.AppendFormat("{0:##0.00};", mohrs);
                        }
                        // Drops the trailing semicolon left by the last format call.
                        sw.WriteLine(sb.Remove(sb.Length - 1, 1).ToString());
                        sw.WriteLine("Ab");
                        sw.WriteLine();
                        sw.WriteLine();
                        sw.WriteLine(
                            "Unterschrift Dienstnehmer;;Unterschrift Dienstgeber");
                        sw.WriteLine();
                        sw.WriteLine();
                    }
                }
            }
            catch (Exception i)
            {
                MessageBox.Show(i.Message);
            }
        }

        /// <summary>
        /// Exports a CSV comparing, for each active department with a positive sales share, the
        /// members' normal hours (weighted by share and presence factor) with the planned hours per
        /// weekday. Totals and per-day averages cover the chosen range.
        /// </summary>
        public static void normalstundenverteilung()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenEinsehen, "Auswertung Normalstundenverteilung"))
            {
                return;
            }

            if (AktionParameters.ShowDialog(parameterNormalstundenverteilungVonbis, "Zeitraum", "Wählen Sie einen Zeitraum aus") == null)
            {
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog()
            {
                Filter = "csv Text mit Semikolon getrennt (*.csv)|*.csv",
                DefaultExt = "csv",
                AddExtension = true
            };
            if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            try
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("Abteilung;Wochentag;Normalstunden inkl Springeranteil (*{0:n}% Anwesenheit);Planstunden;Differenz;NormalstundenAvg;PlanstundenAvg;DifferenzAvg;", Program.ConfigServer.BenchmarkAnwensenheitsFaktor*100).AppendLine();

                foreach (IGrouping<BOAbteilung, BOMitarbeiterZusatzabteilung> abteilung in BOMitarbeiterZusatzabteilung.getOverviewAktive().Where(x => x.Abteilung.Aktiv && x.Abteilung.Filiale.Aktiv).GroupBy(x => x.Abteilung).Where(x => x.Key.UmsatzFilialeAnteilFaktor > 0).OrderByDescending(x => x.Key.Filiale.AnzeigeRang).ThenBy(x => x.Key.Filiale.Bezeichnung).ThenBy(x => x.Key.AnzeigeRang).ThenBy(x => x.Key.Bezeichnung))
                {
                    //nach Tagen gruppieren

                    ILookup<DayOfWeek, BOEinteilungAbteilung> einteilungenAbteilungGrp = Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDateDepartment<BOEinteilungAbteilung>(parameterNormalstundenverteilungVonbis.Startdatum, parameterNormalstundenverteilungVonbis.Stopdatum, abteilung.Key)).Values.ToLookup(x => x.Datum.DayOfWeek);
                    ILookup<DayOfWeek, DateTime> datesUebergettertGruppiert = Tools.Time.Day.getDatesBetweenDates(parameterNormalstundenverteilungVonbis.Startdatum, parameterNormalstundenverteilungVonbis.Stopdatum).ToLookup(x => x.DayOfWeek);

                    // The key ((int)x + 6) % 7 puts Monday (1) at 0 and Sunday (0) at 6.
                    foreach (DayOfWeek wochentag in Enum.GetValues(typeof (DayOfWeek)).OfType<DayOfWeek>().OrderBy(x => ((int) x + 6)%7))
                    {
                        //Absolutes Soll
                        decimal absPlanstundenFuerTag = einteilungenAbteilungGrp[wochentag].Sum(x => x.Planstunden);
                        // For each date with this weekday, adds each member's normal hours ×
                        // AnteilProzent / 100, then applies the presence factor. Example: two
                        // Mondays and one member with 8 hours at 50% give (4 + 4) × factor.
                        decimal absNormStundenPerWochentag = datesUebergettertGruppiert[wochentag].Sum(x => abteilung.Sum(y => (y.Mitarbeiter.GetNormalStundenFuerTag(x)*y.AnteilProzent/100))) * Program.ConfigServer.BenchmarkAnwensenheitsFaktor;
                        decimal absDifferenz = absNormStundenPerWochentag - absPlanstundenFuerTag;

                        int anzahlTage = datesUebergettertGruppiert[wochentag].Count();
                        // A range without this weekday has no days to average over, so the
                        // averages become 0.
                        decimal avgPlanstundenFuerTag = anzahlTage == 0 ? 0 : absPlanstundenFuerTag/anzahlTage;
                        decimal avgNormStundenPerWochentag = anzahlTage == 0 ? 0 : absNormStundenPerWochentag/anzahlTage;
                        decimal avgDifferenz = avgNormStundenPerWochentag - avgPlanstundenFuerTag;

                        sb.AppendFormat("{0};{1};{2:0};{3:0};{4:0};{5:0};{6:0};{7:0};", abteilung.Key.ToStringUserReadable(), Application.CurrentCulture.DateTimeFormat.GetDayName(wochentag), absNormStundenPerWochentag, absPlanstundenFuerTag,
                            absDifferenz, avgNormStundenPerWochentag, avgPlanstundenFuerTag, avgDifferenz).AppendLine();
                    }
                    sb.AppendLine();
                }

                File.WriteAllText(sfd.FileName, sb.ToString(), Encoding.UTF8);
            }
            catch (Exception dr)
            {
                MessageBox.Show(dr.Message);
            }
        }

        public override string ToString()
        {
            // Start, stop and ID. Error messages use this form, for example in
            // GetNormalstundenFixFuerZeitraum.
            return string.Format("{0:d}-{1:d} [{2}]", DatumStart, DatumStop, ID);
        }

        /// <summary>
        /// Clips the range to this entry and counts day by day the days whose weekday has hours
        /// above 0.
        /// </summary>
        public int GetTageMitNormalstundenImZeitraum(DateTime start, DateTime stop)
        {
            int tage = 0;
            if (start.Date <= DatumStop.Date && stop.Date >= DatumStart)
            {
                if (start.Date < DatumStart.Date)
                {
                    start = DatumStart;
                }
                if (stop.Date > DatumStop.Date)
                {
                    stop = DatumStop;
                }
                for (DateTime counter = start.Date; counter <= stop.Date; counter = counter.AddDays(1))
                {
                    if (counter.IsBetweenII(DatumStart, DatumStop) && this[counter.DayOfWeek] > 0)
                    {
                        tage++;
                    }
                }
            }
            return tage;
        }

        /// <summary>
        /// Counts the overlap days with both ends included, but only for active entries. Example:
        /// an active entry from the 10th to the 20th and a range from the 1st to the 15th give 6.
        /// </summary>
        public int GetTageMitAktiverArbeitsvereinbarungImZeitraum(DateTime start, DateTime stop)
        {
            if (MitarbeiterAktiv)
            {
                if (start.Date <= DatumStop.Date && stop.Date >= DatumStart)
                {
                    if (start.Date < DatumStart.Date)
                    {
                        start = DatumStart;
                    }
                    if (stop.Date > DatumStop.Date)
                    {
                        stop = DatumStop;
                    }
                    if (stop >= start)
                    {
                        return (int) (stop - start).TotalDays + 1;
                    }
                }
            }
            return 0;
        }

        public string ToStringUrlaubsRelevant()
        {
            // One-line summary of the data relevant to vacation, followed by the entitlement in
            // the configured unit, so the getter for the other unit is never called.
            string hardFacts = $"{DatumStart:ddd dd.MM.yyyy} - {DatumStop:ddd dd.MM.yyyy}: {WochenStundenKontrollzahl:n2} Stunden/Woche ({ArbeitsTageProWoche} Arbeitstage/Woche -> Ø {DurchschnittStundenJeArbeitstag.GetValueOrDefault():n2} Stunden/Arbeitstag) (Mo {NormalzeitMontag:n2} | Di {NormalzeitDienstag:n2} | Mi {NormalzeitMittwoch:n2} | Do {NormalzeitDonnerstag:n2} | Fr {NormalzeitFreitag:n2} | Sa {NormalzeitSamstag:n2} | So {NormalzeitSonntag:n2})";
            return Program.ConfigServer.UrlaubInStunden ? $"{hardFacts}; {UrlaubJaehrlichStunden} Urlaub-Stunden/Volles Jahr" : $"{hardFacts}; {UrlaubJaehrlichTage} Urlaub-Tage/Volles Jahr";
        }

        public override string ToStringUserReadable()
        {
            return $"{Mitarbeiter.ToStringUserReadable()} zwischen {DatumStart:d} und {DatumStop:d}";
        }

        #region Arbeitstage

        [Category("10. Arbeitstage")]
        [DisplayName("10.1. Wochentage mit Normalstunden")]
        [Description("Anzahl")]
        public int TageMitNormalStunden
        {
            // Number of weekdays with more than 0 hours.
            get { return NormalstundenPerWochentagMitMontagBeginnend.Count(x => x > 0); }
        }

        [Category("10. Arbeitstage")]
        [DisplayName("10.2. Arbeitstage/Woche")]
        [Description("Basis für Umrechnung von Tagen auf Wochen - zB für Urlaub")]
        public decimal ArbeitsTageProWoche
        {
            get
            {
                // Fixed working days win when set, otherwise the count of weekdays with hours is
                // used.
                return ArbeitsTageProWocheFix > 0
                           ? ArbeitsTageProWocheFix
                           : TageMitNormalStunden;
            }
        }

        [Category("10. Arbeitstage")]
        [DisplayName("10.3. Ø Std/Arbeitstag")]
        [Description("Basis für Umrechnung von Stunden auf Tage")]
        public decimal? DurchschnittStundenJeArbeitstag
        {
            get
            {
                // Weekly total divided by the working days, rounded. Example: 40 / 5 = 8.00. Null
                // when there is no weekly total or no day with hours.
                return ArbeitsTageProWocheFix > 0
                           ? (WochenStundenKontrollzahl/ArbeitsTageProWocheFix).RoundTo2Digits()
                           : HatNormalstundenBzwArbeitszeitHinterlegt && TageMitNormalStunden > 0
                                 ? (WochenStundenKontrollzahl/TageMitNormalStunden).RoundTo2Digits()
                                 : (decimal?) null;
            }
        }

        [Category("10. Arbeitstage")]
        [DisplayName("10.4. Arbeitstage/Woche Fix")]
        [Description("Alternative Basis für Umrechnung von Urlaub in Wochen.\nMuss <= Anzahl Wochentage mit Normalstunden sein. Wenn < Anzahl Wochentage mit Normalstunden, dann muss Vergütung von Abwesenheiten auf durchschnittlichen Tagstunden basieren, statt auf Normalstunden je Wochentag.")]
        [RefreshProperties(RefreshProperties.All)]
        [UrlaubInStunden(false)]
        public decimal ArbeitsTageProWocheFix { get; set; }

        [Category("10. Arbeitstage")]
        [DisplayName("10.4.1. Stunden/Tageseinteilung")]
        [Description("Sofern keine fixe Anzahl Arbeitstage angegeben wurde, zählen standardmäßig Normalstunden des jeweiligen Wochentages.")]
        [RefreshProperties(RefreshProperties.All)]
        [UrlaubInStunden(false)]
        [NotMapped]
        public decimal? StundenFuerTagesEinteilung_FixeArbeitstage
        {
            // Shows the average hours per working day only while fixed working days are set.
            get
            {
                return ArbeitsTageProWocheFix <= 0 ? null : DurchschnittStundenJeArbeitstag;
            }
            set
            {
                // Clearing the value switches fixed working days off.
                if (value == null || value == 0)
                {
                    ArbeitsTageProWocheFix = 0;
                    return;
                }
                
                if (value > 0 && HatNormalstundenBzwArbeitszeitHinterlegt && WochenStundenKontrollzahl == Wochenstunden)
                {
                    // Derives fixed working days from the entered daily hours. Example: 40 weekly
                    // hours with a daily value of 10 give 4.00. The result is kept only if it
                    // passes IsBetweenEE against 0 and the count of days with hours.
                    decimal countDayFacsForOldLogiToGetWorkDayAmount = (WochenStundenKontrollzahl/value.Value).RoundTo2Digits();
                    if (countDayFacsForOldLogiToGetWorkDayAmount.IsBetweenEE(0, TageMitNormalStunden))
                    {
                        ArbeitsTageProWocheFix = countDayFacsForOldLogiToGetWorkDayAmount;
                    }
                }
            }
        }

        /// <summary>
        /// Hours divided by the weekly total. Example: 20 / 40 = 0.5 weeks. Returns 0 without a
        /// weekly total.
        /// </summary>
        public decimal ConvertStundenToWochen(decimal plusMinusStunden, int dezimalstellen)
        {
            return HatNormalstundenBzwArbeitszeitHinterlegt
                       ? Math.Round(plusMinusStunden/WochenStundenKontrollzahl, dezimalstellen, MidpointRounding.AwayFromZero)
                       : 0;
        }

        /// <summary>
        /// Days divided by working days per week. Example: 10 / 5 = 2 weeks.
        /// </summary>
        public decimal ConvertArbeitsTageToWochen(decimal plusMinusTage, int dezimalstellen)
        {
            return HatNormalstundenBzwArbeitszeitHinterlegt
                       ? Math.Round(plusMinusTage/ArbeitsTageProWoche, dezimalstellen, MidpointRounding.AwayFromZero)
                       : 0;
        }

        /// <summary>
        /// With the Wochenstunden basis and a weekly total, fixed monthly hours are passed as 0.
        /// Otherwise MonatsStundenFix is passed to BOMitarbeiter.ConvertStundenToTage.
        /// </summary>
        public decimal? ConvertStundenToArbeitsTage(decimal plusMinusStunden, BevorzugteBasisFuerUmrechnungStundenInTage basis)
        {
            return basis == BevorzugteBasisFuerUmrechnungStundenInTage.Wochenstunden && HatNormalstundenBzwArbeitszeitHinterlegt
                       ? BOMitarbeiter.ConvertStundenToTage(plusMinusStunden, WochenStundenKontrollzahl, 0, ArbeitsTageProWoche)
                       : BOMitarbeiter.ConvertStundenToTage(plusMinusStunden, WochenStundenKontrollzahl, MonatsStundenFix, ArbeitsTageProWoche);
        }

        /// <summary>
        /// Defaults to the MonatstundenFix basis.
        /// </summary>
        public decimal? ConvertStundenToArbeitsTage(decimal plusMinusStunden)
        {
            return ConvertStundenToArbeitsTage(plusMinusStunden, BevorzugteBasisFuerUmrechnungStundenInTage.MonatstundenFix);
        }

        public decimal? ConvertStundenToArbeitsTageGerundet1Digits(decimal plusMinusStunden)
        {
            decimal? result = ConvertStundenToArbeitsTage(plusMinusStunden);
            return result == null ? (decimal?) null : Math.Round(result.Value, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Days times average hours per working day. Example: 2 × 8 = 16. Null without a weekly
        /// total.
        /// </summary>
        public decimal? ConvertArbeitsTageToStunden(decimal plusMinusTage)
        {
            return HatNormalstundenBzwArbeitszeitHinterlegt ? (decimal?) (plusMinusTage*DurchschnittStundenJeArbeitstag) : null;
        }

        public enum BevorzugteBasisFuerUmrechnungStundenInTage
        {
            Wochenstunden,
            MonatstundenFix
        }

        #endregion

        /// <summary>
        /// Splits each of the employee's entries at every cut date for which IsBetweenEI(start,
        /// stop) holds. A copy takes the part before the cut and the original moves its start to
        /// the cut. Cut dates come in ascending order, so each further cut splits the remaining
        /// tail. Example: a whole-year entry cut at the 1st of April and the 1st of July gives
        /// copies for January to March and April to June, and the original keeps July to December.
        /// </summary>
        public static void zerschneideNormalstundenLohn(BOMitarbeiter _mitarbeiter, SortedSet<DateTime> _datumSchnittstellen)
        {
            List<BONormalstunden> ps_origList = Program.Stamm.Normalstunden.SelectE(_mitarbeiter, true, true).ToList();
            HashSet<BONormalstunden> origMod = new HashSet<BONormalstunden>();
            List<BONormalstunden> neu = new List<BONormalstunden>();
            foreach (BONormalstunden ps_orig in ps_origList)
            {
                foreach (DateTime datumMitte in _datumSchnittstellen)
                {
                    if (datumMitte.IsBetweenEI(ps_orig.DatumStart, ps_orig.DatumStop))
                    {
                        //neuer früher zeitlich
                        BONormalstunden ps_copy = (BONormalstunden) ps_orig.CloneAndPrepareForCreateNewTemplate();
                        ps_copy.DatumStop = datumMitte.AddDays(-1);
                        neu.Add(ps_copy);

                        //origMod als letztes bearbeitend
                        ps_orig.DatumStart = datumMitte;
                        ps_orig.DatenbankStatus = BOStatus.geaendert;
                        origMod.Add(ps_orig);
                    }
                }
            }
            if (neu.Count > 0 || origMod.Count > 0)
            {
                // Updates the originals, inserts the copies and refreshes the employee's list
                // inside one transaction, which takes effect only when Complete is reached.
                using (TransactionScopeWithFinalEvent ts = new TransactionScopeWithFinalEvent(Program.Stamm, neu, origMod))
                {
                    Program.Stamm.Normalstunden.InDBUpdaten(origMod.ToList());
                    Program.Stamm.Normalstunden.AddRangeInklInDBNeuAnlegen(neu);
                    _mitarbeiter.UpdateNormalStundenListe(Program.Stamm);
                    ts.Complete();
                }
            }
        }

        internal static decimal GetNormalstundenFuerZeitraum(DatenZentrum db, DateTime _start, DateTime _stop, bool _aktiveMA)
        {
            // Sums normal hours, without fixed-month preference, for every employee whose Aktiv
            // flag equals the argument.
            return db.Mitarbeiter.Values.Where(m => m.Aktiv == _aktiveMA).Sum(m => m.GetNormalStundenFuerZeitraum(_start, _stop,false));
        }

        internal static decimal GetNormalstundenFuerZeitraum(DatenZentrum db, DateTime _start, DateTime _stop, BOFiliale _filiale)
        {
            return db.Mitarbeiter.Values.Where(m => m.ParentFiliale == _filiale).Sum(m => m.GetNormalStundenFuerZeitraum(_start, _stop,false));
        }

        internal static decimal GetNormalstundenFuerZeitraum(DateTime _start, DateTime _stop, BOAbteilung pAbteilung)
        {
            // Members count with their percentage share of the department. Example: 160 hours at
            // 25% add 40.
            return BOMitarbeiterZusatzabteilung.getOverview(false).Where(x=>x.Abteilung==pAbteilung).Sum(x => x.Mitarbeiter.GetNormalStundenFuerZeitraum(_start, _stop,false) * x.AnteilProzent / 100);
        }

        internal static decimal GetNormalstundenFuerZeitraum(DateTime _start, DateTime _stop, IEnumerable<BOAbteilung> pAbteilungen)
        {
            // An employee listed in several of the given departments counts once per share.
            return BOMitarbeiterZusatzabteilung.getOverview(false).Where(x=> pAbteilungen.Contains(x.Abteilung)).Sum(x => x.Mitarbeiter.GetNormalStundenFuerZeitraum(_start, _stop, false) * x.AnteilProzent / 100);
        }

        /// <summary>
        /// Orders by start date, then by employee, then by ID, so entries on the same date still
        /// have a stable order.
        /// </summary>
        public int CompareTo(BONormalstunden other)
        {
            if (DatumStart != other.DatumStart)
            {
                return DatumStart.CompareTo(other.DatumStart);
            }
            else if (Mitarbeiter != other.Mitarbeiter)
            {
                return Mitarbeiter.CompareTo(other.Mitarbeiter);
            }
            return ID.CompareTo(other.ID);
        }
    }
}
