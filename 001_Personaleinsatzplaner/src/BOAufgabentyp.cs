/*
 * Represents a task-type master-data entry with an active flag, a name of at most 30 characters, a
 * colour stored by name, and an abbreviation. Validation rejects colours that have no name. When
 * setting up for a branch, the code creates default task types. New, unsaved entries get white as
 * their colour. A context-menu entry asks for a period and employees, collects the assignments
 * that use this task, and opens the month view only when the hits fit one employee or one month
 * and stay within 1000 rows.
 */
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    [System.ComponentModel.TypeConverter(typeof(DatenbankKlassenConverter<BOAufgabentyp>))]
    [System.ComponentModel.Category("Was")]
    [BeiProgrammstartLaden]
    public class BOAufgabentyp : datenbankKlasse_Stammdaten1, Interface.IDatenfeldAktiv, Interface.IStammdatenEintragPflicht,
       Interface.IDatenfeldBezeichnung, Interface.IDatenfeldFarbe, Interface.IHelperfeldKuerzel
    {
        #region PflichtInterfaces

        [Category("Eigenschaften")]
        [Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [System.ComponentModel.DefaultValue(true)]
        public bool Aktiv { get { return aktiv; } set { aktiv = value; } }
        /// <summary>
        /// Starts as true so that a newly created object matches the DefaultValue(true) shown in
        /// the property grid.
        /// </summary>
        private bool aktiv = true;

        [System.ComponentModel.Category("Eigenschaften")]
        [Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)")]
        [System.ComponentModel.DataAnnotations.StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// This is the column that gets persisted. Reading returns Farbe.Name and writing goes
        /// through Color.FromName, so only a colour's name survives a save and reload; this is why
        /// isEigenschaftenKomplett insists on named colours.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("Farbe")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public string FarbeName { get { return Farbe.Name; } set { this.Farbe = Color.FromName(value); } }
        [NotMapped]
        public Color Farbe { get; set; }
        #endregion

        #region GetEigeneSachen
        public override string GruppenName { get { return "Aufgabentypen"; } }

        /// <summary>
        /// Sorgt dafür, dass das Feld Farbe einen Namen hat, nicht nur Hex Angabe
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            // The base check supplies its messages first, and each failed check here appends
            // another line ending in a newline.
            string ergebnis = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            // Colours built from ARGB values are not named, even when the values match a known
            // colour. For example, Color.FromArgb(255, 0, 0) fails here although Color.Red passes.
            if (!this.Farbe.IsNamedColor)
                ergebnis += "Farbe muss Namen haben (Hex/rgb Angabe nicht möglich)\n";

            return ergebnis;
        }
        #endregion

        #region SonstFestgelegteFelder

        public string Kuerzel { get; set; }
        #endregion

        /// <summary>
        /// Points to the container in the data centre that holds every task type, which is the list
        /// this entry belongs to.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Aufgabentypen;
        }

        [Browsable(false)]
        public BOAufgabentyp Self
        {
            get
            {
                return this;
            }
        }


        public override string TabellenName
        {
            get
            {
                //Nur aus Kompatibilitätsgründen
                return "tbl_stamm1_aufgabe";
            }
        }

        /// <summary>
        /// Weist dem Standardeintrag bei der Wahl des Branchentyps einen bestimmten Wert zu.
        /// </summary>
        public void GUIErstelleStandardwerte(Personaleinsatzplaner.Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale,
            DatenZentrum datenZentrum, Personaleinsatzplaner.Parameter.SMTPMailZugangsdaten mailInfo)
        {
            // These two entries for opening and closing the shop are created for every branch
            // type, before any branch-specific additions.
            datenZentrum.Aufgabentypen.AddRangeInklInDBNeuAnlegen(new List<BOAufgabentyp>()
            {
                new BOAufgabentyp()
                {
                    Aktiv=true,
                    Bezeichnung="Aufsperren",
                    Farbe=Color.LightGreen,
                    Kuerzel="A"
                },
                new BOAufgabentyp()
                {
                    Aktiv=true,
                    Bezeichnung="Zusperren",
                    Farbe=Color.LightPink,
                    Kuerzel="Z"
                }
            });

            // The cash-closing task type is added only for bakery retail with several departments
            // per shop; any other combination gets just the two basic entries.
            if(branche== Personaleinsatzplaner.Enumeration.Kundenbranche.Einzelhandel_Baecker)
            {
                if (mehrereAbteilungenJeFiliale)
                {
                    datenZentrum.Aufgabentypen.AddRangeInklInDBNeuAnlegen(new List<BOAufgabentyp>()
                    {
                        new BOAufgabentyp()
                        {
                            Aktiv=true,
                            Bezeichnung="Kassenabschluss",
                            Farbe=Color.Yellow,
                            Kuerzel="K"
                        }
                    });
                }                
            }
        }

        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            // Only objects that have not been saved yet get defaults, so opening an existing entry
            // never overwrites its stored colour.
            if (DatenbankStatus != Tools.Database.BOStatus.notSaved)
                return;

            base.StandardWerteVorausfuellen(datenZentrum);

            // Set after the base defaults so that white wins over anything the base method may
            // have filled in.
            Farbe = Color.White;
        }

        /// <summary>
        /// The parameter object is static, so the period and employee selection chosen last are
        /// kept between calls and shared by all task types. It starts with the full supported date
        /// range.
        /// </summary>
        private static VonBisMitarbeiters parameterEinsatzplanOeffnen = new VonBisMitarbeiters()
        {
            Startdatum = statischeVariablen.SUPPORTED_DATETIME_MIN,
            Stopdatum = statischeVariablen.SUPPORTED_DATETIME_MAX,
            WennKeineMitarbeiterAusgewaehltAlleAuswaehlen = true
        };

        private void MonatsplanOeffnen(object sender, EventArgs e)
        {
            // A null result means the dialog was cancelled, so nothing is shown.
            if (AktionParameters.ShowDialog(parameterEinsatzplanOeffnen, "Aufgaben anzeigen", "Einteilungen dieser Aufgabe anzeigen für folgenden Zeitraum") == null)
                return;

            // Nur Einteilungen finden, wo auch tatsächlich die Aufgabe = this ist
            List<(DateTime Datum, BOMitarbeiter Mitarbeiter, BOFiliale Filiale, Tools.Time.Month Monat)> treffer = Program.Stamm.EinteilungMitarbeiterAufgabe
                    .SelectE(parameterEinsatzplanOeffnen.Startdatum, parameterEinsatzplanOeffnen.Stopdatum, parameterEinsatzplanOeffnen.Mitarbeiter, true, true)
                    .Where(x => x.Aufgabe == this)
                    .Select(x => new { x.Datum, x.Mitarbeiter, x.Filiale, Monat = x.Datum.GetMonth() })
                    .GroupBy(x => new { x.Datum, x.Mitarbeiter, x.Filiale, x.Monat })
                    .Select(x => x.Key)
                    .Select(x => (x.Datum, x.Mitarbeiter, x.Filiale, x.Monat))
                    .ToList();

            // treffer holds one entry per distinct combination of date, employee and shop. Several
            // assignments of this task on the same day for the same employee and shop therefore
            // count as a single row.
            if (treffer.Count == 0)
            {
                MessageBox.Show("Im ausgewählten Zeitraum keine Einteilungen zu dieser Aufgabe.");
                return;
            }

            HashSet<BOMitarbeiter> mas = treffer.Select(x => x.Mitarbeiter).ToHashSet();
            HashSet<Tools.Time.Month> monate = treffer.Select(x => x.Monat).ToHashSet();

            // The month view needs either a single employee or a single month. Hits for two
            // employees spread over March and April are refused, and the user gets each employee
            // listed with their sorted dates as a hint. One employee over three months, or three
            // employees within one month, passes on to the row limit.
            if (mas.Count > 1 && monate.Count > 1)
            {
                string empfehlung = string.Join(Environment.NewLine + Environment.NewLine,
                    treffer.GroupBy(x => x.Mitarbeiter)
                    .Select(x => $@"{x.Key}{Environment.NewLine}  " + string.Join(Environment.NewLine+"  ", x.OrderBy(z => z.Datum).Select(y => $"{y.Datum:dd.MM.yyyy}"))));

                Cliver.Message.Inform($"Wählen Sie entweder ein einzelnes Monat oder einen einzelnen Mitarbeiter aus, um die Daten in der Monatsansicht zu sehen." + Environment.NewLine + Environment.NewLine + empfehlung);
                return;
            }
            else if (treffer.Count() > 1000)
            {
                // This limit is checked only after the employee/month condition has passed, and it
                // counts distinct rows, not raw assignments.
                MessageBox.Show($"Es würden {treffer.Count()} Zeilen für die Anzeige benötigt - das ist zu viel (max. 1000 Zeilen) - bitte nochmal probieren und Zeitraum oder Mitarbeiter-Auswahl einschränken.");
                return;
            }

            HashSet<BOFiliale> filialen = treffer.Select(x => x.Filiale).ToHashSet();
            HashSet<BOAbteilung> abteilungen = filialen.SelectMany(x => x.AbteilungenAktivCachedMax1Minute).ToHashSet();

            // The view spans from the first day of the earliest month to the last day of the
            // latest month. For example, hits in March and May open 1 March to 31 May, with April
            // shown in between.
            Tageseinteilungen.OpenFormAndNavigateTo(monate.Min(x => x.StartOfMonth), monate.Max(x => x.StopOfMonth),
             mas, KalenderEinstellungen.AnsichtVorlage_Monatsansicht);
        }

        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                ContextMenuStrip mnu = base.GUIKontextmenueBeiAuswahl;

                // The menu entry appears only for users allowed to view other people's
                // assignments, because the month plan shows the assignments of several employees.
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungFremdEinsehen))
                {
                    mnu.Items.Add("Monatsplan", Personaleinsatzplaner.Properties.Resources.Einsatzplanung_Monatsplanung)
                        .Click += new System.EventHandler(MonatsplanOeffnen);
                }
                return mnu;
            }
        }
    }
}
