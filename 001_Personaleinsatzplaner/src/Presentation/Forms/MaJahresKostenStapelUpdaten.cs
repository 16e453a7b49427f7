/*
 * Recomputes the hourly rate of each chosen employee's working agreements for one year from a
 * yearly cost typed into a grid, then saves the changed rates in one batch. GuiLoad checks the
 * permission, asks for the year and the employees in a parameter dialog, opens the form as an MDI
 * child and calls updateData. updateData builds one Berechner per eligible employee into bL and
 * binds it to the grid. Editing a cost cell recolours rows through format, and buttonSave_Click
 * writes back only the rows whose rate changed, so bL must be filled by updateData before either
 * runs.
 */
using Cliver;
using Message = Cliver.Message;
using Personaleinsatzplaner.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation.Forms
{
    [Zugriffsberechtigung(Berechtigungstypen.StammdatenAendern)]
    public partial class MaJahresKostenStapelUpdaten : StandardVorlage
    {
        public static void GuiLoad()
        {
            // Returns without opening anything when the permission check fails.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Jahreskosten aktualisieren"))
                return;

            // The year defaults to the previous calendar year. A null result from the dialog opens
            // no form.
            StapelParams p = (StapelParams)AktionParameters.ShowDialog(new StapelParams()
            {
                Jahr = DateTime.Now.Year - 1
            },
            "Mitarbeiter-Jahreskosten",
            "Stundenlöhne im Stapel überarbeiten");
            if (p != null)
            {
                MaJahresKostenStapelUpdaten sm = new MaJahresKostenStapelUpdaten()
                {
                    MdiParent = Program.Hauptfenster
                };
                sm.Show();
                sm.updateData(p.Jahr, p.Mitarbeiter);
                // The yearly cost header carries the chosen year, because the costs entered apply
                // to that year only.
                sm.ColumnJahresKosten.HeaderText = string.Format("Kosten {0}", p.Jahr);
                sm.ColumnJahresKosten.ToolTipText = "Wenn nur halbes Jahr gearbeitet wurde/wird, auch nur Kosten für halbes Jahr angeben.";
            }
        }

        public class StapelParams : Tools.IParameterValidierung
        {
            [System.ComponentModel.Category("Wann")]
            public int Jahr
            {
                get;
                set;
            }

            [System.ComponentModel.Category("Wer")]
            [System.ComponentModel.Editor(typeof(Dialoge.MitarbeiterNachAbtUndBeschaeftigungUndFirmaAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [System.ComponentModel.TypeConverter(typeof(Dialoge.MitarbeiterListConverter))]
            public List<BOMitarbeiter> Mitarbeiter
            {
                get;
                set;
            }

            /// <summary>
            /// Besides validating, this fills a null employee list with every employee in
            /// Program.Stamm. It returns an empty string when valid and an error text when the year
            /// is outside the supported range.
            /// </summary>
            public string isValid()
            {
                if (Mitarbeiter == null)
                    Mitarbeiter = Program.Stamm.Mitarbeiter.Values.ToList();
                if (Jahr.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN.Year, statischeVariablen.SUPPORTED_DATETIME_MAX.Year) == false)
                    return "Ungültige Jahreszahl";
                return string.Empty;
            }
        };
        private BindingSource bindingSource1 = new BindingSource();

        public MaJahresKostenStapelUpdaten()
        {
            InitializeComponent();
            dataGridView1.AutoGenerateColumns = false;
            // Shown on every construction, before any data is loaded.
            Message.Inform("Hinweis: Die tatsächlichen Kosten werden durch die Normalstunden laut Stammdaten dividiert. Bei Mitarbeitern bei denen abweichend von den Normalstunden Zahlungen erfolgten (zB einmaliger Stundenabbau als Korrektur bei Stundenübertrag erfasst), ist diese Berechnung nicht geeignet.");

        }

        /// <summary>
        /// Rows bound to the grid. This is null until updateData runs, and both format and
        /// buttonSave_Click read it.
        /// </summary>
        List<Berechner> bL;

        /// <summary>
        /// One grid row per employee. Only JahresKosten has a public setter, so editing it changes
        /// StundenKosten, which is derived on each read.
        /// </summary>
        public class Berechner
        {
            public Berechner(List<BONormalstunden> pNormalstundeneintraege, BOMitarbeiter pMitarbeiter, decimal pJahresstunden, decimal pJahreskosten, decimal pJahresStundenAngerechnet)
            {
                Mitarbeiter = pMitarbeiter;
                JahresStundenBezahlt = pJahresstunden;
                // Cost is rounded to whole units, for example 1234.5 becomes 1235.
                JahresKosten = Math.Round(pJahreskosten, 0, MidpointRounding.AwayFromZero);
                // Snapshot of the initial rate, taken after JahresStundenBezahlt and JahresKosten
                // are set because the getter reads both. For example, 32000 / 1600 gives 20.00.
                // Later edits are compared against this value.
                StartStundenKosten = StundenKosten;
                Normalstunden = pNormalstundeneintraege;
                JahresStundenAngerechnet = pJahresStundenAngerechnet;
                // The sign is dropped: 1580 credited hours against 1600 paid hours gives 20.
                JahresStundenDifferenz = Math.Abs(JahresStundenAngerechnet - JahresStundenBezahlt);
            }

            public decimal StartStundenKosten { get; private set; }

            public List<BONormalstunden> Normalstunden { get; private set; }

            public BOMitarbeiter Mitarbeiter { get; private set; }
            public decimal JahresStundenBezahlt { get; private set; }
            public decimal JahresStundenDifferenz { get; private set; }
            public decimal JahresStundenAngerechnet { get; private set; }

            public decimal JahresKosten { get; set; }
            public decimal StundenKosten
            {
                get
                {
                    // Zero or negative paid hours yield a rate of 0 instead of a division.
                    if (JahresStundenBezahlt > 0)
                        return Math.Round(JahresKosten / JahresStundenBezahlt, 2, MidpointRounding.AwayFromZero);
                    return 0;
                }
            }
        }

        private void MaJahresKostenStapelUpdaten_Load(object sender, EventArgs e)
        {
        }

        public void updateData(int jahr, List<BOMitarbeiter> Mitarbeiter)
        {
            // The period runs from 1 January to 31 December of the chosen year.
            DateTime dStart = new DateTime(jahr, 1, 1);
            DateTime dStop = dStart.AddYears(1).AddDays(-1);

            List<BOMitarbeiter> preise_während_jahres_geändert = new List<BOMitarbeiter>();
            List<BOMitarbeiter> preise_im_jahr_nicht_gesetzt = new List<BOMitarbeiter>();
            bL = new List<Berechner>();

            // Hour-based and day-based assignments inside the year; their credited hours are
            // summed per employee into ag.
            var allEinsätze = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(dStart, dStop), true, true).Values;
            var allE = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDate<BOEinteilungMitarbeiterTag>(dStart, dStop), true, true).Values;

            foreach (BOMitarbeiter m in Mitarbeiter.OrderBy(x => x.NachnameVorname))
            {
                decimal ag = allEinsätze.Where(x => x.Mitarbeiter == m).Sum(x => x.StundenAngerechnet) +
                    allE.Where(x => x.Mitarbeiter == m).Sum(x => x.StundenAngerechnet);

                // Only entries with status saved are considered, so agreements with pending
                // edits are left out.
                List<BONormalstunden> ns = m.GetNormalStunden(Program.Stamm).Where(x => x.DatenbankStatus == Tools.Database.BOStatus.saved).ToList();
                // Keeps every saved agreement that overlaps the year in any way.
                var nsinbetrachtendeszeitraumes = ns.Where(x =>
                        (x.DatumStart >= dStart && x.DatumStart <= dStop) ||
                        (x.DatumStop >= dStart && x.DatumStop <= dStop) ||
                        (dStart >= x.DatumStart && dStart <= x.DatumStop) ||
                        (dStop >= x.DatumStart && dStop <= x.DatumStop)
                    ).ToList();
                // p keeps only agreements lying fully inside the year. If any overlapping
                // agreement reaches past the year, the counts differ and the employee is skipped.
                // An employee with no overlapping agreement lands in neither list and gets no row.
                var p = nsinbetrachtendeszeitraumes.Where(x => x.DatumStart >= dStart && x.DatumStop <= dStop).ToList();
                if (p.Count != nsinbetrachtendeszeitraumes.Count)
                    preise_während_jahres_geändert.Add(m);
                else if (p.Count > 0)
                {
                    // All agreements must share one rate. Cost is the sum of rate times normal
                    // hours for each agreement's period. For example, rate 20 over two 800-hour
                    // agreements gives 32000 over 1600 yearly hours, which is rate 20 again, so a
                    // row shows no change until its cost is edited.
                    if (p.Max(x => x.Stundenlohn) == p.Min(x => x.Stundenlohn))
                        bL.Add(new Berechner(
                            p,
                            m,
                            m.GetNormalStundenFuerZeitraum(dStart, dStop, false),
                            p.Sum(x => x.Stundenlohn * m.GetNormalStundenFuerZeitraum(x.DatumStart, x.DatumStop, false)),
                            ag
                            ));
                    else preise_im_jahr_nicht_gesetzt.Add(m);
                }
            }

            // Detaching first makes the grid rebind to the freshly built list.
            dataGridView1.DataSource = null;
            dataGridView1.AutoGenerateColumns = false;
            bindingSource1.DataSource = bL;
            dataGridView1.DataSource = bindingSource1;

            // Skipped employees are reported once at the end, with the second group ordered by
            // Aktiv, then PlusMinusKorrDatum, both descending.
            if (preise_während_jahres_geändert.Count > 0 || preise_im_jahr_nicht_gesetzt.Count > 0)
                Message.Inform(string.Format(
                    "Folgende Mitarbeiter wurden übersprungen\n-Weil unterschiedliche Stundenlöhne hinterlegt sind:\n{0}\n\n-Weil es keine Arbeitsvereinbarung in diesem Jahr gibt oder sich Arbeitsvereinbarungen über mehrere Jahre erstrecken:\n{1}",
                        string.Join("\n", preise_im_jahr_nicht_gesetzt.Select(x => x.ToStringUserReadable()).ToArray()),
                        string.Join("\n", preise_während_jahres_geändert.OrderByDescending(x => x.Aktiv).ThenByDescending(x => x.PlusMinusKorrDatum).Select(x => x.ToStringUserReadable()).ToArray()))
                    );
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            List<BONormalstunden> n = new List<BONormalstunden>();
            // The rows picked here match the yellow rows from format. Each agreement of such a row
            // gets the new rate and is marked geaendert, then all are written in a single call.
            foreach (Berechner b in bL.Where(x => x.StartStundenKosten != x.StundenKosten))
                foreach (BONormalstunden nn in b.Normalstunden)
                {
                    nn.Stundenlohn = b.StundenKosten;
                    nn.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                    n.Add(nn);
                }
            Program.Stamm.Normalstunden.InDBUpdaten(n);
            // The count is of agreements, not employees.
            MessageBox.Show(string.Format("Es wurden {0} Arbeitsvereinbarungen aktualisiert", n.Count));
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The edit has already changed JahresKosten, so every row is recoloured against its
            // recomputed rate.
            format();
        }

        private void format()
        {
            foreach (DataGridViewRow dgvr in dataGridView1.Rows)
            {
                Berechner b = (Berechner)dgvr.DataBoundItem;
                // Yellow marks a rate that differs from its start value; white resets rows whose
                // cost was edited back.
                if (b.StartStundenKosten != b.StundenKosten)
                    dgvr.DefaultCellStyle.BackColor = Color.Yellow;
                else dgvr.DefaultCellStyle.BackColor = Color.White;
            }
        }
    }
}
