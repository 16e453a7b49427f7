/*
 * Shows a read-only one-day schedule view for a single employee, lists the detected target/actual
 * time deviations and lets the user pick or type a justification. The constructor sets up the
 * view, the deviation text and the suggestions. Speichern refuses empty text, then calls the
 * static HinweisSpeichern. HinweisSpeichern loads or creates that day's description record,
 * appends the prefixed text through AppendZeitabgleichHinweis and saves it. Both static methods
 * are public and take all their inputs as parameters, so they can also be called without opening
 * the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Personaleinsatzplaner.ControllsUser;
using Tools;
using BOAbsenzauftragAlsFlag = System.Int16;
using BOMaSchichten = System.Int32;
using BOSchichtID = System.Int32;
using BOSpezialAnforderungAlsFlag = System.Int32;
using Tools.Database;

namespace Personaleinsatzplaner.Presentation.Dialoge
{
    public class SollIstZeitabgleichDifferenzBegruenden : Form
    {
        /// <summary>
        /// Put before every saved justification, so these notes stay recognisable among other text
        /// in the same description.
        /// </summary>
        public const string praefix = "Zeitabgleichhinweis: ";
        private IContainer components = null;
        private controllPersonaleinsatz controllPersonaleinsatz1;
        private Label label1;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonSpeichern;
        private Button buttonAbbrechen;
        public BOMitarbeiter Mitarbeiter { get; set; }
        public DateTime Datum { get; set; }
        private Label label2;
        private ComboBox textBox1;
           
        #region public methods

        public SollIstZeitabgleichDifferenzBegruenden(BOBenutzer user, BOMitarbeiter pMitarbeiter, DateTime pDatum, Personaleinsatzplaner.Berechnungen.SollIstZeitvergleichElement pZeitvergleich)
        {
            // Must run first, because every later statement uses controls created here.
            InitializeComponent();
            Mitarbeiter = pMitarbeiter;
            Datum = pDatum;
            // The settings below are changed on the object returned by Clone, not on
            // StandardAnsichtStundenblattPAM itself; they switch on write protection and strip the
            // view down to the employee's hours.
            BOPlanansichtmodus ansichtStamm = (BOPlanansichtmodus)Program.ConfigServer.StandardAnsichtStundenblattPAM.Clone();
            ansichtStamm.Einstellungen.ShowSymbolleisteBearbeiten = false;
            ansichtStamm.Einstellungen.Schreibschutz = true;
            ansichtStamm.Einstellungen.ShowRowSumme = false;
            ansichtStamm.Einstellungen.ShowSchwarzWeiss = false;
            ansichtStamm.Einstellungen.ShowRowAbteilung = false;
            ansichtStamm.Einstellungen.ShowRowDatum = false;
            ansichtStamm.Einstellungen.ShowRowFiliale = false;
            ansichtStamm.Einstellungen.ShowRowMitarbeiterUeberschrift = true;
            ansichtStamm.Einstellungen.ShowSpalteStundenUrlaub = false;
            ansichtStamm.Einstellungen.ShowSpalteUrlaubsTage = false;
            ansichtStamm.Einstellungen.ShowSpalteAnwesend = false;
            ansichtStamm.Einstellungen.ShowSpalteStundenAngerechnet = true;
            ansichtStamm.Einstellungen.ShowSpalteStundenVerrechnet = false;
            ansichtStamm.Einstellungen.ShowSpaltenueberschriftenInAbteilungZeile = true;
            ansichtStamm.Einstellungen.ShowSpalteKommentar = false;
            ansichtStamm.Einstellungen.ShowSpalteStundenVerrechnetBerechnung = false;
            ansichtStamm.Einstellungen.ShowRowColumnHeader = false;
            ansichtStamm.Einstellungen.DoppelteZeilenWennLeerAusblenden = true;
            ansichtStamm.Einstellungen.ShowMindestbesetzungProAbteilung = false;
            ansichtStamm.Einstellungen.ShowSpalteFotoMitarbeiter = false;

            // GetAbweichungenUserZeigen expects a list, so the single comparison element is
            // wrapped in a one-item list.
            label2.Text = Personaleinsatzplaner.Berechnungen.SollIstZeitvergleichElement.GetAbweichungenUserZeigen(new List<Personaleinsatzplaner.Berechnungen.SollIstZeitvergleichElement>(){pZeitvergleich});

            controllPersonaleinsatz1.CurrentUser = user;



            // Start and end are both Datum, and the only filter entry is this employee, so the
            // view shows exactly one person on one day.
            controllPersonaleinsatz1.SetFilter(new Personaleinsatzplaner.ControllsUser.EventArtsAuswahlFilter(Datum, Datum, new List<BOFiliale>(), new List<BOAbteilung>(), new List<BOMitarbeiter>() { Mitarbeiter }, ansichtStamm, Program.Stamm), true);

            // Suggestions are collected here first and copied into Items at the end, so typing and
            // the drop-down offer the same texts.
            textBox1.AutoCompleteCustomSource = new AutoCompleteStringCollection();
            
            // Only with exactly one interval can its time span be written into the text; with
            // several intervals, the generic "xx bis xx" variant added further down is offered
            // instead.
            if (pZeitvergleich.ManuelleBearbeitungSollOhneIst.Count == 1)
            {
                textBox1.AutoCompleteCustomSource.Add(
                    $"Stempel nacherfassen: Ich war da von {pZeitvergleich.ManuelleBearbeitungSollOhneIst[0].ToStringDurationOnly()}");
            }
            if (pZeitvergleich.ManuelleBearbeitungIstOhneSoll.Count == 1)
            {
                textBox1.AutoCompleteCustomSource.Add(
                    $"Stempel korrigieren: Ich war von {pZeitvergleich.ManuelleBearbeitungIstOhneSoll[0].ToStringDurationOnly()} abwesend (Fehler beim Zeitstempeln)");
            }
            // Example: with one entry in ManuelleBearbeitungSollOhneIst and nothing else set, this
            // suggestion and the ones at 78, 93, 98 and 120 are added, giving five texts.
            if (pZeitvergleich.ManuelleBearbeitungSollOhneIst.Count > 0)
            {
                textBox1.AutoCompleteCustomSource.Add(
                    $"Stempel nacherfassen: Ich war pünktlich genau so da wie geplant");
            }
            // Also offered when GarKeineDurchgehendeAnwesenheit is set, even if no interval list
            // has entries.
            if (pZeitvergleich.ManuelleBearbeitungSollOhneIst.Count > 0 || pZeitvergleich.GarKeineDurchgehendeAnwesenheit)
            {
                textBox1.AutoCompleteCustomSource.Add(
                    $"Stempel nacherfassen: Ich war da von xx bis xx und von xx bis xx");
            }
            if (pZeitvergleich.ManuelleBearbeitungSollOhneIst.Count > 0 || pZeitvergleich.GarKeineDurchgehendeAnwesenheit)
            {
                textBox1.AutoCompleteCustomSource.Add(
                    $"War verhindert");
            }
            if (pZeitvergleich.MorgenVerspaetung)
            {
                textBox1.AutoCompleteCustomSource.Add($"Habe mich verspätet");
            }
            if (pZeitvergleich.AbendsFrueherGegangen)
            {
                textBox1.AutoCompleteCustomSource.Add($"Musste früher weg");
            }
            if (pZeitvergleich.GarKeinePlanung)
            {
                textBox1.AutoCompleteCustomSource.Add($"Bin eingesprungen für ...");
            }
            if (pZeitvergleich.ManuelleBearbeitungIstOhneSoll.Count == 1)
            {
                textBox1.AutoCompleteCustomSource.Add(
                    $"Plan korrigieren: Ich war von {pZeitvergleich.ManuelleBearbeitungIstOhneSoll[0].ToStringDurationOnly()} anwesend wegen ...");
            }
            if (pZeitvergleich.ManuelleBearbeitungSollOhneIst.Count == 1)
            {
                textBox1.AutoCompleteCustomSource.Add(
                    $"Plan korrigieren: Ich war von {pZeitvergleich.ManuelleBearbeitungSollOhneIst[0].ToStringDurationOnly()} abwesend wegen ...");
            }
            if (pZeitvergleich.ManuelleBearbeitungIstOhneSoll.Count > 0)
            {
                textBox1.AutoCompleteCustomSource.Add(
                    $"Plan korrigieren: Ich wurde kurzfristig eingeplant wegen ...");
            }

            // With AutoCompleteMode.Suggest, the texts appear only while typing; adding them to
            // Items also makes them selectable from the list.
            foreach(string s in textBox1.AutoCompleteCustomSource)
            {
                textBox1.Items.Add(s);
            }

        }

        #endregion

        #region private methods

        private void buttonSpeichern_Click(object sender, EventArgs e)
        {
            // Nothing is saved without text; the form stays open and shows a message instead.
            if (!string.IsNullOrEmpty(textBox1.Text))
            {
                HinweisSpeichern(textBox1.Text, Mitarbeiter, Datum, Program.Stamm);
                // The form closes only after HinweisSpeichern has returned.
                Close();
            }
            else
                MessageBox.Show("Sie müssen eine Begründung angeben um etwas speichern zu können, oder auf 'Abbrechen' klicken");
        }

        /// <summary>
        /// vorhandenen Text ändern oder neuen anlegen
        /// </summary>
        public static void HinweisSpeichern(string text, BOMitarbeiter mitarbeiter, DateTime d, DatenZentrum dz)
        {
            // Takes the first description the query returns for this day and employee, or null if
            // there is none.
            BOEinteilungMitarbeiterBeschreibung einBeschreib = dz.EinteilungMitarbeiterBeschreibung.SelectE(d, mitarbeiter, true, true).FirstOrDefault();
            if (einBeschreib == null)
            {
                // No record exists yet, so a new one is created and marked notSaved.
                einBeschreib = new BOEinteilungMitarbeiterBeschreibung()
                {
                    Mitarbeiter = mitarbeiter,
                    Datum = d,
                    DatenbankStatus = BOStatus.notSaved
                };
            }
            else
            {
                // The record already exists, so it is marked geaendert before the text is appended
                // and Speichern is called.
                einBeschreib.DatenbankStatus = BOStatus.geaendert;
            }
            AppendZeitabgleichHinweis(einBeschreib, text);
            einBeschreib.Speichern(true, dz);
        }

        /// <summary>
        /// Appends to the existing text rather than replacing it, so earlier notes on the same
        /// record are kept. Example: "Alt" plus "Musste früher weg" becomes
        /// "Alt\nZeitabgleichhinweis: Musste früher weg".
        /// </summary>
        public static void AppendZeitabgleichHinweis(BOEinteilungMitarbeiterBeschreibung beschreib, string text)
        {
            if (!string.IsNullOrEmpty(beschreib.Beschreibung))
            {
                beschreib.Beschreibung = $"{beschreib.Beschreibung}\n{praefix}{text}";
            }
            else
                beschreib.Beschreibung = $"{beschreib.Beschreibung}{praefix}{text}";
        }

        /// <summary>
        /// Column widths are fitted on Load rather than in the constructor.
        /// </summary>
        private void SollIstZeitabgleichDifferenzBegruenden_Load(object sender, EventArgs e)
        {
            controllPersonaleinsatz1.Zeichne_SpaltenbreiteAnpassen();
        }

        #endregion

        /// <summary>
        /// Only the components container is disposed here; the controls are released by
        /// base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Five table rows: the schedule view (145 px), the deviation label taking the remaining
        /// height, the question (30 px), the justification box (40 px) and the buttons (50 px).
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            buttonSpeichern = new Button();
            buttonAbbrechen = new Button();
            label2 = new Label();
            textBox1 = new ComboBox();
            controllPersonaleinsatz1 = new controllPersonaleinsatz();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)controllPersonaleinsatz1).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Fill;
            label1.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(3, 276);
            label1.Name = "label1";
            label1.Size = new Size(785, 30);
            label1.TabIndex = 1;
            label1.Text = "Was war los?";
            label1.TextAlign = ContentAlignment.BottomLeft;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(controllPersonaleinsatz1, 0, 0);
            tableLayoutPanel1.Controls.Add(label1, 0, 2);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 4);
            tableLayoutPanel1.Controls.Add(label2, 0, 1);
            tableLayoutPanel1.Controls.Add(textBox1, 0, 3);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 145F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            tableLayoutPanel1.Size = new Size(791, 396);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(buttonSpeichern);
            flowLayoutPanel1.Controls.Add(buttonAbbrechen);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.Location = new Point(3, 349);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.RightToLeft = RightToLeft.Yes;
            flowLayoutPanel1.Size = new Size(785, 44);
            flowLayoutPanel1.TabIndex = 0;
            // 
            // buttonSpeichern
            // 
            buttonSpeichern.Image = Properties.Resources.save;
            buttonSpeichern.ImageAlign = ContentAlignment.MiddleLeft;
            buttonSpeichern.Location = new Point(687, 3);
            buttonSpeichern.Name = "buttonSpeichern";
            buttonSpeichern.Size = new Size(95, 41);
            buttonSpeichern.TabIndex = 0;
            buttonSpeichern.Text = "Speichern";
            buttonSpeichern.TextAlign = ContentAlignment.MiddleRight;
            buttonSpeichern.UseVisualStyleBackColor = true;
            buttonSpeichern.Click += buttonSpeichern_Click;
            // 
            // buttonAbbrechen
            // 
            buttonAbbrechen.DialogResult = DialogResult.Cancel;
            buttonAbbrechen.Image = Properties.Resources.abbrechen;
            buttonAbbrechen.ImageAlign = ContentAlignment.MiddleLeft;
            buttonAbbrechen.Location = new Point(577, 3);
            buttonAbbrechen.Name = "buttonAbbrechen";
            buttonAbbrechen.Size = new Size(104, 41);
            buttonAbbrechen.TabIndex = 1;
            buttonAbbrechen.Text = "Abbrechen";
            buttonAbbrechen.TextAlign = ContentAlignment.MiddleRight;
            buttonAbbrechen.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(3, 145);
            label2.Name = "label2";
            label2.Size = new Size(35, 13);
            label2.TabIndex = 3;
            label2.Text = "label2";
            // 
            // textBox1
            // 
            textBox1.AutoCompleteMode = AutoCompleteMode.Suggest;
            textBox1.AutoCompleteSource = AutoCompleteSource.CustomSource;
            textBox1.Dock = DockStyle.Fill;
            textBox1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            textBox1.FormattingEnabled = true;
            textBox1.Name = "textBox1";
            textBox1.Location = new Point(3, 309);
            textBox1.Size = new Size(785, 28);
            textBox1.TabIndex = 4;
            // 
            // controllPersonaleinsatz1
            // 
            controllPersonaleinsatz1.AusgewaehlteAbteilung = null;
            controllPersonaleinsatz1.AusgewaehlteFiliale = null;
            controllPersonaleinsatz1.AusgewaehlterMitarbeiter = null;
            controllPersonaleinsatz1.AusgewaehltesDatum = new DateTime(0L);
            controllPersonaleinsatz1.Dock = DockStyle.Fill;
            controllPersonaleinsatz1.EventsSindRegistriert = false;
            controllPersonaleinsatz1.Location = new Point(3, 3);
            controllPersonaleinsatz1.Name = "controllPersonaleinsatz1";
            controllPersonaleinsatz1.Size = new Size(785, 139);
            controllPersonaleinsatz1.TabIndex = 2;
            // 
            // SollIstZeitabgleichDifferenzBegruenden
            // 
            AcceptButton = buttonSpeichern;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonAbbrechen;
            ClientSize = new Size(791, 396);
            Controls.Add(tableLayoutPanel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SollIstZeitabgleichDifferenzBegruenden";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Stempelzeit passt nicht mit Plan zusammen";
            Load += SollIstZeitabgleichDifferenzBegruenden_Load;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)controllPersonaleinsatz1).EndInit();
            ResumeLayout(false);
        }
    }
}
