/*
 * Defines a stored training record with descriptive, cost and privacy fields, whose attributes
 * label, group and validate them in a property grid. The class also supplies the UI entry points
 * for editing, creating, deleting and merging trainings. It builds context menus that open the
 * staff planning form filtered to training assignments. Assignments come from
 * Program.Stamm.EinteilungMitarbeiterTraining, where each entry links a training, a date and an
 * employee; most helpers turn these into date/employee pairs for Forms.Einsatzplanung. Deleting
 * and merging deal with the assignments first and only then remove the training itself, and static
 * helpers find active employees who lack an assignment and report incomplete day or hour
 * assignments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.ControllsUser;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Properties;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Stored in tbl_training (see TabellenName) and shown under the group name "Training"; sorting
    /// goes by Bezeichnung through CompareTo.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DatenbankKlassenConverter<BOTraining>))]
    [System.ComponentModel.Category("Was")]
    [BeiProgrammstartLaden]
    public class BOTraining : datenbankKlasse, IComparable<BOTraining>, IDatenfeldBezeichnung
    {
        /// <summary>
        /// The only required field: empty strings fail validation and the limit is 200 characters.
        /// CompareTo, ToString and GetBezeichnungMitBeschreibung all build on it.
        /// </summary>
        [System.ComponentModel.Category("Allgemein")]
		[System.ComponentModel.DisplayName("1.1. Bezeichnung")]
		[System.ComponentModel.Description("Kurz und prägnant.\nzB Verkaufschulung für Textileinzelhandel")]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Eingabe erforderlich")]
		[MaxLength(200, ErrorMessage = "Max. 200 Zeichen")]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// Unlike the other text fields it has no length limit; GetBezeichnungMitBeschreibung puts
        /// it first inside the bracket.
        /// </summary>
        [System.ComponentModel.Category("Allgemein")]
        [System.ComponentModel.DisplayName("1.2. Beschreibung")]
        [System.ComponentModel.Description("Ergänzend zur Bezeichnung. Kann längerer Text sein\nzB Mehrstufiges Verkaufsgespräch")]
        public string Beschreibung { get; set; }

        [System.ComponentModel.Category("Allgemein")]
        [System.ComponentModel.DisplayName("1.3. Anbieter")]
        [System.ComponentModel.Description("zB Wifi")]
        [MaxLength(100, ErrorMessage = "Max. 100 Zeichen")]
        public string Anbieter { get; set; }

        /// <summary>
        /// Several trainers are kept as one ';'-separated string; nothing here splits it, and the
        /// 200-character limit applies to the whole string.
        /// </summary>
        [System.ComponentModel.Category("Allgemein")]
        [System.ComponentModel.DisplayName("1.4. Trainer")]
        [System.ComponentModel.Description("zB Max Muster; Moritz Müller  (mit ';' trennen wenn mehrere)")]
        [MaxLength(200, ErrorMessage = "Max. 200 Zeichen")]
        public string Trainer { get; set; }

        [System.ComponentModel.Category("Allgemein")]
        [System.ComponentModel.DisplayName("1.5. Typ")]
       	[System.ComponentModel.Description("zB Verkauf, Verwaltung, Mitarbeiterführung")]
        [MaxLength(100, ErrorMessage = "Max. 100 Zeichen")]
        public string Typ { get; set; }

        [System.ComponentModel.Category("Allgemein")]
        [System.ComponentModel.DisplayName("1.6. Auszeichnung")]
        [System.ComponentModel.Description("zB Magister, Doktor, Master, Einzelhandelskaufmann")]
        [MaxLength(100, ErrorMessage = "Max. 100 Zeichen")]
        public string Auszeichnung { get; set; }

        [System.ComponentModel.Category("Allgemein")]
        [System.ComponentModel.DisplayName("1.7. Ort")]
		[System.ComponentModel.Description("zB Gasthaus Müller in Mühlhausen")]
		[MaxLength(100, ErrorMessage = "Max. 100 Zeichen")]
        public string Ort { get; set; }

        /// <summary>
        /// When true, isEigenschaftenKomplett reports an error if any of the three cost values
        /// below is positive.
        /// </summary>
        [System.ComponentModel.Category("Allgemein")]
        [System.ComponentModel.DisplayName("1.8. Privat")]
        [System.ComponentModel.TypeConverter(typeof(BooleanconverterDE))]
		[System.ComponentModel.Description("zB Schule, Uni")]
        public bool Privat { get; set; }


        /// <summary>
        /// The cost fields are decimal but bounded by Range(0, int.MaxValue), so negative amounts
        /// fail validation; zero is allowed and is the only accepted value when Privat is set.
        /// </summary>
        [System.ComponentModel.Category("Kosten")]
        [System.ComponentModel.DisplayName("2.1. Fixe Kurs-Kosten")]
        [System.ComponentModel.Description("Preis des Schulungsanbieters")]
        [Range(0, int.MaxValue, ErrorMessage = "Muss >= 0 sein")]
        public decimal Schulungskosten {get; set;}
        
        [System.ComponentModel.Category("Kosten")]
        [System.ComponentModel.DisplayName("2.2. Fixe Kurs-Förderung")]
        [System.ComponentModel.Description("Achtung, gibt es auch auf Mitarbeiterebene")]
        [Range(0, int.MaxValue, ErrorMessage = "Muss >= 0 sein")]
        public decimal Foerderung { get; set; }
        
        [System.ComponentModel.Category("Kosten")]
        [System.ComponentModel.DisplayName("2.3. Freiwilliger Sozialaufwand")]
        [System.ComponentModel.Description("zB bezahltes Mittagessen")]
        [Range(0, int.MaxValue, ErrorMessage = "Muss >= 0 sein")]
        public decimal FreiwilligerSozialaufwand { get; set; }



        public BOTraining()
        {
        }



        /// <summary>
        /// Compares only Bezeichnung with string's culture-sensitive comparison; ID plays no part,
        /// so two trainings with the same name compare as equal.
        /// </summary>
        public int CompareTo(BOTraining other)
        {
            return this.Bezeichnung.CompareTo(other.Bezeichnung);
        }

        /// <summary>
        /// Gives e.g. "Erste Hilfe (12)"; the merge confirmation in TrainingZusammenfuehrenMit
        /// prints both trainings this way.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", this.Bezeichnung, this.ID);
        }


        /// <summary>
        /// Keeps the base result and appends one line when a private training carries company
        /// money. Example: Privat = true, Schulungskosten = 0, Foerderung = 50 adds the line; with
        /// Privat = false nothing is ever added here.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string msg = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            if (this.Privat)
            {
                if (this.Schulungskosten > 0 || this.FreiwilligerSozialaufwand > 0 || this.Foerderung > 0)
                {
                    msg += "Eine private Schulung schließt Kosten oder Förderungen für Firma aus\n";
                }
            }
            return msg;
        }

        public override string GruppenName
        {
            get { return "Training"; }
        }

        /// <summary>
        /// Uses the training list of the DatenZentrum passed in rather than Program.Stamm, so the
        /// caller decides which data set is meant.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Training;
        }

        public override string TabellenName
        {
            get
            {
                return "tbl_training";
            }
        }

        public override void GUIEditieren(object sender, EventArgs e)
        {
            // Editing works on this instance itself.
            Forms.TrainingEditieren.ShowDialog(this);
        }

        public override object GUINeuMitRueckgabewert(object sender, EventArgs e)
        {
            // A new training starts as a clone of this one prepared as a template; the dialog's
            // return value is passed straight back.
            return Forms.TrainingEditieren.ShowDialog((BOTraining)CloneAndPrepareForCreateNewTemplate());
        }

        public override void GUILoeschen(object sender, EventArgs e)
        {
            // Assignments are ordered by date, then employee, so the lists in the messages below
            // appear in that order.
            List<BOEinteilung_mitarbeiter_training> subsmt = GetSubTrainingZuteilungen(true).ToList();
            if (subsmt.Count() > 0)
            {
                // An assignment dated on or before its employee's PlusMinusKorrDatum lies in the
                // closed period. Example: PlusMinusKorrDatum 31.03 makes an assignment on 15.03
                // block deletion, one on 02.04 does not. Any single blocking entry stops the whole
                // deletion.
                List<BOEinteilung_mitarbeiter_training> alreadyFixedAndShouldNotChangeAnything = subsmt.Where(x => x.Datum <= x.Mitarbeiter.PlusMinusKorrDatum).ToList();
                if (alreadyFixedAndShouldNotChangeAnything.Count() > 0)
                {
                    Cliver.Message.Error("Es sind bereits Zuteilungen im abgeschlossenen Bereich vorhanden. Bitte löschen Sie diese zuerst.\n\n" + string.Join("\n", alreadyFixedAndShouldNotChangeAnything.Select(x => string.Format("{0:d} {1}", x.Datum, x.Mitarbeiter.Bezeichnung)).ToArray()));
                    return;
                }
                // The user sees every assignment and must agree to delete them; if any lies before
                // today a second confirmation with the count follows. Declining either question
                // returns without deleting anything.
                if (Cliver.Message.YesNo("Es sind bereits Zuteilungen vorhanden. Wollen Sie diese löschen?\n\n" + string.Join("\n", subsmt.Select(x => string.Format("{0:d} {1}", x.Datum, x.Mitarbeiter.Bezeichnung)).ToArray())))
                {
                    if (subsmt.Any(x => x.Datum < DateTime.Now.Date))
                    {
                        if (!Cliver.Message.YesNo(string.Format("Sind Sie sicher, dass Sie {0} Schulungs-Zordnungen löschen möchten?", subsmt.Count)))
                        {
                            return;
                        }
                    }
                    // Assignments are removed from the list and the database before
                    // base.GUILoeschen deletes the training, so none is left pointing at it.
                    Program.Stamm.EinteilungMitarbeiterTraining.RemoveRangeInklInDBLoeschen(subsmt);
                }
                else
                {
                    return;
                }
            }
            // Also reached directly when the training has no assignments; then no question is
            // asked here.
            base.GUILoeschen(sender, e);
        }

        public override ContextMenuStrip GUIKontextmenueOhneAuswahl
        {
            get
            {
                // Builds, each time the property is read, a submenu from current data. It holds
                // one entry for all active employees, then one submenu per active branch ordered
                // by AnzeigeRang.
                ContextMenuStrip cms = base.GUIKontextmenueOhneAuswahl;
                ToolStripMenuItem ausbPlan = new ToolStripMenuItem("Ausbildungsplan zeigen von...");
                cms.Items.Add(ausbPlan);

                ToolStripMenuItem all = new ToolStripMenuItem("allen aktiven Mitarbeitern");
                // The query inside each handler runs on click, not when the menu is built.
                all.Click += (s, e) =>
                {
                    ShowAusbildungsplan(Program.Stamm.Mitarbeiter.SelectE(true, true));
                };
                ausbPlan.DropDownItems.Add(all);

                // Each handler captures its own f, a, or ma, since foreach creates a fresh loop
                // variable per iteration. Every item therefore filters for its own branch,
                // department or employee.
                foreach (BOFiliale f in Program.Stamm.Filialen.get(new FilterByActive<BOFiliale>(true), true).Values.OrderBy(x => x.AnzeigeRang))
                {
                    ToolStripMenuItem filiale = new ToolStripMenuItem(f.Bezeichnung);
                    filiale.BackColor = f.Farbe;
                    ausbPlan.DropDownItems.Add(filiale);
                    ToolStripMenuItem fil = new ToolStripMenuItem("allen Mitarbeitern der Filiale " + f.Bezeichnung);
                    fil.BackColor = f.Farbe;
                    fil.Click += (s, e) =>
                    {
                        ShowAusbildungsplan(from x in Program.Stamm.Mitarbeiter.SelectE(true, true) where x.ParentFiliale == f select x);
                    };
                    filiale.DropDownItems.Add(fil);
                    foreach (BOAbteilung a in Program.Stamm.Abteilungen.get(new FilterByActiveAgency<BOAbteilung>(true, f), true).Values.OrderBy(x => x.AnzeigeRang))
                    {
                        // This item only opens a submenu; its first child, labelled with the
                        // department name, opens the plan for the whole department, and the
                        // department's active employees, sorted by name, follow as siblings of
                        // that child.
                        ToolStripMenuItem abt = new ToolStripMenuItem("allen Mitarbeitern der Abteilung " + a.Bezeichnung);
                        abt.BackColor = f.Farbe;
                        filiale.DropDownItems.Add(abt);
                        ToolStripMenuItem abteilung = new ToolStripMenuItem(a.Bezeichnung);
                        abteilung.BackColor = f.Farbe;
                        abteilung.Click += (s, e) =>
                        {
                            ShowAusbildungsplan(from x in Program.Stamm.Mitarbeiter.SelectE(true, true) where x.Abteilung == a select x);
                        };
                        abt.DropDownItems.Add(abteilung);
                        foreach (BOMitarbeiter ma in Program.Stamm.Mitarbeiter.get(new FilterByActiveDepartment<BOMitarbeiter>(true, a), true).Values.OrderBy(x => x.Bezeichnung))
                        {
                            ToolStripMenuItem m = new ToolStripMenuItem(ma.Bezeichnung);
                            m.BackColor = f.Farbe;
                            m.Click += (s, e) =>
                            {
                                ShowAusbildungsplan(new List<BOMitarbeiter> { ma });
                            };
                            abt.DropDownItems.Add(m);
                        }
                    }
                }

                cms.Items.Add(new ToolStripSeparator());

                return cms;
            }
        }

        /// <summary>
        /// Only assignments dated today or later for the given employees are passed on. Example:
        /// with today 10.05, an assignment on 09.05 is left out and one on 10.05 is kept. They open
        /// in the training stack view.
        /// </summary>
        void ShowAusbildungsplan(IEnumerable<BOMitarbeiter> enumerable)
        {
            Forms.Einsatzplanung.OpenFormAndNavigateToPlan(new EventArtsAuswahlFilter(Program.Stamm.EinteilungMitarbeiterTraining.Values.Where(x => x.Datum >= DateTime.Now.Date && enumerable.Contains(x.Mitarbeiter)).Select(x => new DatumMitarbeiter { Datum = x.Datum, Mitarbeiter = x.Mitarbeiter }), BOPlanansichtmodus.defaultTrainingStapelAnsicht, Program.Stamm));
        }

        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                // The additions are made only for users allowed to change master data; others get
                // the base menu unchanged.
                ContextMenuStrip cms = base.GUIKontextmenueBeiAuswahl;
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    cms.Items.Add("Training zusammenführen", Resources.komprimieren, TrainingZusammenfuehren);
                    // Reads the in-memory Values, unlike GetSubTrainingZuteilungen, so the menu
                    // reflects what is currently loaded.
                    List<BOEinteilung_mitarbeiter_training> subs = Program.Stamm.EinteilungMitarbeiterTraining.Values.Where(x => x.Training == this).ToList();
                    if (subs.Any())
                    {
                        // dmL is a deferred query over the subs list captured here; it is
                        // evaluated when the item is clicked.
                        var dmL = subs.Select(x => new DatumMitarbeiter() { Datum = x.Datum, Mitarbeiter = x.Mitarbeiter});
                        cms.Items.Add("Einsatzplan öffnen", Resources.Einsatzplanung_ZoomIn, (s, e) =>
                        {
                            Forms.Einsatzplanung.OpenFormAndNavigateToPlan(new EventArtsAuswahlFilter(dmL, BOPlanansichtmodus.defaultTrainingStapelAnsicht, Program.Stamm));
                        });

                        IEnumerable<DatumMitarbeiter> dmLUngeschult = GetAktiveUngeschulteMitarbeiter(subs);
                        ToolStripMenuItem tsmiUngeschulteMitarbeiter = new ToolStripMenuItem("Ungeschulte Mitarbeiter");
                        cms.Items.Add(tsmiUngeschulteMitarbeiter);
                        // Without untrained employees the item gets no submenu and only its text
                        // changes to end with ": Keine".
                        if (dmLUngeschult.Any())
                        {
                            tsmiUngeschulteMitarbeiter.DropDownItems.Add("Bestehende Termine öffnen", Resources.Einsatzplanung_ZoomIn, (s, e) =>
                            {
                                Forms.Einsatzplanung.OpenFormAndNavigateToPlan(new EventArtsAuswahlFilter(dmLUngeschult, BOPlanansichtmodus.defaultTrainingStapelAnsicht, Program.Stamm));
                                // After the plan opens, the same assignments are checked for
                                // incomplete day or hour assignments.
                                CheckVerwaisteSchulungen(subs);
                            });
                            tsmiUngeschulteMitarbeiter.DropDownItems.Add("Neuen Termin suchen", Resources.Einsatzplanung_ZoomIn, (s, e) =>
                            {
                                // Starts at the earliest date among the untrained pairs that is
                                // today or later, or today if none is. Example: days 03.02 and
                                // 10.03 with today 15.02 give 10.03. It shows only those
                                // employees, each once, and moves the plan control on by
                                // GoToNextDatum if the form was returned.
                                Forms.Einsatzplanung einsatzplanung = Forms.Einsatzplanung.OpenFormAndNavigateToPlan(new EventArtsAuswahlFilter(
                                    new List<DateTime> {
                                        dmLUngeschult
                                        .Select(x => x.Datum)
                                        .Where(x => x >= DateTime.Now.Date)
                                        .DefaultIfEmpty(DateTime.Now.Date)
                                        .Min() },
                                    new List<BOFiliale>(),
                                    new List<BOAbteilung>(),
                                    dmLUngeschult.Select(x => x.Mitarbeiter).Distinct().ToList(),
                                    BOPlanansichtmodus.defaultTrainingStapelAnsicht, Program.Stamm)
                                    );
                                if (einsatzplanung != null)
                                {
                                    einsatzplanung.controllPersonaleinsatz1.GoToNextDatum();
                                }
                                CheckVerwaisteSchulungen(subs);
                            });
                        }
                        else
                        {
                            tsmiUngeschulteMitarbeiter.Text += ": Keine";
                        }
                    }
                    cms.Items.Add(new ToolStripSeparator());
                    // A sample assignment is cloned as a template and pointed at this training,
                    // and its no-selection menu is merged in, so those items act on a template
                    // that already refers to this training.
                    BOEinteilung_mitarbeiter_training subTemplate = (BOEinteilung_mitarbeiter_training)Program.Stamm.EinteilungMitarbeiterTraining.BeispielElementAsDK.CloneAndPrepareForCreateNewTemplate();
                    subTemplate.Training = this;
                    ToolStripManager.Merge(subTemplate.GUIKontextmenueOhneAuswahl, cms);
                }
                return cms;
            }
        }
        /// <summary>
        /// Builds every pair of a date used by the given assignments and an active employee who
        /// appears in none of them. Example: assignments on two dates for A and B, with active A,
        /// B, C, D, give four pairs (C and D on each date). An empty list yields no dates and so no
        /// pairs. The sets are built at once, but the pairs are produced lazily.
        /// </summary>
        public static IEnumerable<DatumMitarbeiter> GetAktiveUngeschulteMitarbeiter(List<BOEinteilung_mitarbeiter_training> vorhandeneTrainingseinteilungen)
        {
            HashSet<DateTime> daysInProgr = vorhandeneTrainingseinteilungen.Select(x => x.Datum).ToHashSet();
            HashSet<BOMitarbeiter> activeEmployees = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).ToHashSet();
            HashSet<BOMitarbeiter> schonMalgeschulteMitarbeiter = vorhandeneTrainingseinteilungen.Select(x => x.Mitarbeiter).ToHashSet();
            HashSet<BOMitarbeiter> masDieSchulungNochNieBesuchtHaben = activeEmployees.Except(schonMalgeschulteMitarbeiter).ToHashSet();
            return daysInProgr.SelectMany(x => masDieSchulungNochNieBesuchtHaben.Select(z => new DatumMitarbeiter { Datum = x, Mitarbeiter = z }));
        }

        /// <summary>
        /// Takes the dates and employees of the given assignments. It loads hour and day
        /// assignments for them whose status recommends a training assignment, and lets
        /// Aktion_Aufraeumen compare those with the existing training assignments. A plausibility
        /// form opens only if something is found.
        /// </summary>
        private static void CheckVerwaisteSchulungen(List<BOEinteilung_mitarbeiter_training> vorhandeneTrainingseinteilungen)
        {
            HashSet<DateTime> daysInProgr = vorhandeneTrainingseinteilungen.Select(x => x.Datum).ToHashSet();
            HashSet<BOMitarbeiter> schonMalgeschulteMitarbeiter = vorhandeneTrainingseinteilungen.Select(x => x.Mitarbeiter).ToHashSet();

            var praxisStundeEmp = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(daysInProgr, schonMalgeschulteMitarbeiter, true, false).Where(x => x.Status.TrainingZuteilungEmpfehlen).ToList();
            var praxisTageEmp = Program.Stamm.EinteilungMitarbeiterTag.SelectE(daysInProgr, schonMalgeschulteMitarbeiter, true, false).Where(x => x.Status.TrainingZuteilungEmpfehlen).ToList();

            List<Inplausibilitaet> unvollstaendigeEinteilungenMitarbeiterZurSchulungsZuteilung = Aktion_Aufraeumen.GetMissingTrainingEinteilungStundeOderTag(
                praxisStundeEmp,
                praxisTageEmp,
                vorhandeneTrainingseinteilungen);

            if (unvollstaendigeEinteilungenMitarbeiterZurSchulungsZuteilung.Count > 0)
            {
                Presentation.Forms.Plausibilitaetspruefung pp = new Presentation.Forms.Plausibilitaetspruefung();
                pp.MdiParent = Program.Hauptfenster;
                // Param is replaced by an empty parameter set with only the
                // undefined-training-assignments flag turned on. The data are then loaded, and the
                // form is shown as a child of the main window.
                pp.Param = Presentation.Forms.Plausibilitaetspruefung.GetEmptyparam();
                pp.Param.GetSchulungseinteilungenUndeffiniert = true;
                pp.DatenLaden(unvollstaendigeEinteilungenMitarbeiterZurSchulungsZuteilung);
                pp.Show();
            }
        }

        /// <summary>
        /// Menu for one training day. Its "Ungeschulte Mitarbeiter" entry uses only the assignments
        /// of t on d, so an employee assigned to t on another day still counts as untrained here.
        /// </summary>
        public static ContextMenuStrip GetSchulungstagKontextmenue(DateTime d, BOTraining t)
        {
            ContextMenuStrip cm = new ContextMenuStrip();
            List<BOEinteilung_mitarbeiter_training> subs = Program.Stamm.EinteilungMitarbeiterTraining.Values.Where(x => x.Training == t && x.Datum == d).ToList();
            List<BOMitarbeiter> mas = subs.Select(x => x.Mitarbeiter).Distinct().ToList();
            cm.Items.Add("Einsatzplan öffnen", Resources.Einsatzplanung_ZoomIn, (s, e) =>
            {
                Forms.Einsatzplanung.OpenFormAndNavigateToPlan(new EventArtsAuswahlFilter(new List<DateTime> { d }, new List<BOFiliale>(), new List<BOAbteilung>(), mas, BOPlanansichtmodus.defaultTrainingStapelAnsicht, Program.Stamm));
            });
            cm.Items.Add("Ungeschulte Mitarbeiter öffnen", Resources.Einsatzplanung_ZoomIn, (s, e) =>
            {
                var dmL = GetAktiveUngeschulteMitarbeiter(subs);
                // Unlike the selection menu, the check runs before the plan opens.
                CheckVerwaisteSchulungen(subs);
                Forms.Einsatzplanung.OpenFormAndNavigateToPlan(new EventArtsAuswahlFilter(new List<DateTime> { d }, new List<BOFiliale>(), new List<BOAbteilung>(), dmL.Select(x => x.Mitarbeiter).Distinct().ToList(), BOPlanansichtmodus.defaultTrainingStapelAnsicht, Program.Stamm));
            });
            return cm;
        }

        /// <summary>
        /// The target keeps its data and this training is deleted. Assignments are loaded before
        /// the question but only changed after Yes; answering No leaves everything as it was.
        /// </summary>
        public void TrainingZusammenfuehrenMit(BOTraining _target)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Trainings zusammenführen"))
                return;
            List<BOEinteilung_mitarbeiter_training> subs = Program.Stamm.EinteilungMitarbeiterTraining.@get(new FilterByTraining<BOEinteilung_mitarbeiter_training>(this), true, true).Values.ToList();
            if (System.Windows.Forms.MessageBox.Show(string.Format("Sicher, dass {0} mit {1} verschmolzen werden soll? {1} bleibt über.", this, _target),
                "Wirklich zusammenführen?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question)
                == System.Windows.Forms.DialogResult.Yes)
            {
                foreach (BOEinteilung_mitarbeiter_training m in subs)
                {
                    m.Training = _target;
                    // Marking each assignment as changed lets InDBUpdaten write the new training
                    // reference.
                    m.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                }
                // The repointed assignments and this training are handed to the scope; Complete is
                // called only after both the update and the deletion have run.
                using (Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent scope = new BusinessModell.Mapper.TransactionScopeWithFinalEvent(Program.Stamm, subs, new datenbankKlasse[] { this }))
                {
                    Program.Stamm.EinteilungMitarbeiterTraining.InDBUpdaten(subs);
                    Program.Stamm.Training.RemoveInklInDBLoeschen(this);
                    scope.Complete();
                }
            }
        }

        public void TrainingZusammenfuehren(object sender, EventArgs e)
        {
            object result = Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(
                new ParamTraining(),
                "Trainings zusammenführen",
                "Geben Sie das Zieltraining an. Achtung, nach der Zusammenführung bleibt nur das Zieltraining übrig, das andere wird gelöscht!");
            // A null result means the dialog was cancelled.
            if (result == null)
                return;
            ParamTraining _pm = (ParamTraining)result;
            if (_pm.Training == this)
            {
                System.Windows.Forms.MessageBox.Show("Ausgewähltes Training ist ident - integrieren nicht möglich/nötig");
                return;
            }
            // With no target chosen nothing happens; otherwise the merge asks for confirmation and
            // checks permission itself.
            if (_pm.Training != null)
            {
                TrainingZusammenfuehrenMit(_pm.Training);
            }
        }

        /// <summary>
        /// Only records not yet saved are filled. After the base defaults, every text field starts
        /// as an empty string instead of null; Bezeichnung therefore fails Required until a name is
        /// typed. Costs and Privat are not touched.
        /// </summary>
        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            if (DatenbankStatus != Tools.Database.BOStatus.notSaved)
                return;
            base.StandardWerteVorausfuellen(datenZentrum);
            Bezeichnung = string.Empty;
            Beschreibung = string.Empty;
            Auszeichnung = string.Empty;
            Typ = string.Empty;
            Anbieter = string.Empty;
            Trainer = string.Empty;
            Ort = string.Empty;
        }


        internal IEnumerable<BOEinteilung_mitarbeiter_training> GetSubTrainingZuteilungen(bool dbforce)
        {
            // dbforce is passed through to the list's get, and the result is ordered by date, then
            // employee.
            return Program.Stamm.EinteilungMitarbeiterTraining.get(
                       new FilterByTraining<BOEinteilung_mitarbeiter_training>(this), 
                       true, dbforce).Values.OrderBy(x=>x.Datum).ThenBy(x => x.Mitarbeiter);
        }

        public List<BOMitarbeiter> GetMitarbeiterMitDieserQualifikation()
        {
            // Active employees with at least one assignment to this training on any date, past or
            // future, each listed once.
            return Program.Stamm.EinteilungMitarbeiterTraining.Values.Where(x => x.Training == this).Select(x => x.Mitarbeiter).Distinct().Where(x => x.Aktiv).ToList();
        }

		public static List<BOTraining> GetQualifikationenVonMitarbeiter(BOMitarbeiter m)
		{
			// Every training with an assignment for m, each once, regardless of date or whether
			// the training is still in use.
			return Program.Stamm.EinteilungMitarbeiterTraining.Values.Where(x => x.Mitarbeiter == m).Select(x => x.Training).Distinct().ToList();
		}

		/// <summary>
		/// Appends the non-empty fields in the order Beschreibung, Ort, Trainer, Anbieter,
		/// Auszeichnung; Typ is not included. Example: Bezeichnung "Erste Hilfe", Ort "Saal 2", the
		/// rest empty gives "Erste Hilfe (Ort: Saal 2)". With all of them empty only Bezeichnung is
		/// returned.
		/// </summary>
		public string GetBezeichnungMitBeschreibung()
        {
            BOTraining t = this;
            string r = t.Bezeichnung;

            List<string> zusatzInfos = new List<string>();
            if (!string.IsNullOrEmpty(t.Beschreibung))
                zusatzInfos.Add(t.Beschreibung);

            if (!string.IsNullOrEmpty(t.Ort))
                zusatzInfos.Add("Ort: " + t.Ort);

            if (!string.IsNullOrEmpty(t.Trainer))
                zusatzInfos.Add("Trainer: " + t.Trainer);

            if (!string.IsNullOrEmpty(t.Anbieter))
                zusatzInfos.Add("Anbieter: " + t.Anbieter);

            if (!string.IsNullOrEmpty(t.Auszeichnung))
                zusatzInfos.Add("Auszeichnung: " + t.Auszeichnung);

            if (zusatzInfos.Any())
                r += @" (" + string.Join("; ", zusatzInfos) + ")";

            return r;
        }
    }
}
