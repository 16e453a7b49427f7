/*
 * Computes and shows an hours and vacation carry-over for employees checked in a master-data tree,
 * up to a cutoff date chosen in a date picker. The refresh button calls DatenAktualisieren. It
 * first asks the user, through yes/no prompts, whether to adjust the cutoff date. Then it builds a
 * StundenuebertragCalc, re-checks the tree to match the loaded employees, redraws the grid and
 * decides whether the week columns stay visible. The last result is kept in zuletztGeladen.
 * Stamm_DataChanged uses it together with DatenGeaendertSeitLaden to record relevant data changes
 * made after that load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Berechnungen;
using Tools.Time;
using Tools.Database;

namespace Personaleinsatzplaner.Presentation.Forms
{
    [Zugriffsberechtigung(Berechtigungstypen.DarfMonatuebertragen)]
    public partial class StundenuebertragNeu : Personaleinsatzplaner.Forms.StandardVorlage
    {
        /// <summary>
        /// Stays null until the first refresh, so Stamm_DataChanged ignores change events before
        /// anything has been loaded.
        /// </summary>
        private StundenuebertragCalc zuletztGeladen = null;
        public StundenuebertragNeu()
        {
            this.InitializeComponent();

            // Ticks every 100 ms on the UI thread, using the interval set where the timer is
            // declared.
            GridNeuZeichnenTimer.Tick += GridNeuZeichnenTimer_Tick;

            zuruecksetzenToolStripMenuItem.Visible = Program.entwicklungsmodus;
            if (!Program.DesignMode)
            {
                controllStammdatenTree1.Datasource = Program.Stamm;
                // In weekly mode the default date is the most common last-transfer date among
                // active employees, plus 28 days. OrderBy on count followed by Last picks the
                // largest group. Last throws if there is no active employee.
                if (VermutlichWochenweiseUebertraegeStattMonatlich())
                {
                    this.dateTimePicker1.Value = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).GroupBy(x => x.PlusMinusKorrDatum).OrderBy(x => x.Count()).Last().Key.AddDays(28);
                }
                else
                {
                    // The first day of the current month minus one day gives the previous month's
                    // last day: on March 15 this yields the end of February, leap years included.
                    this.dateTimePicker1.Value = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddDays(-1));
                }
            }

            if (!Program.DesignMode && Program.ConfigServer.UrlaubInStunden)
            {   // Urlaubtage nicht anzeigen
                ColumnUrlaubZuletzt.Visible = true;
                ColumnUrlaubVerbraucht.Visible = true;
                ColumnUrlaubKorrektur.Visible = true;
                ColumnUrlaubNeu.Visible = true;
                // The column's own font may be null, so the grid's default font is used as the
                // base for the bold style.
                ColumnUrlaubNeu.DefaultCellStyle.Font = new Font(ColumnUrlaubNeu.DefaultCellStyle.Font ?? dataGridView1.DefaultCellStyle.Font, FontStyle.Bold);
                ColumnUrlaubZuletztInTage.Visible = true;
                ColumnUrlaubVerbrauchtInTage.Visible = true;
                ColumnUrlaubKorrekturInTage.Visible = true;
                ColumnUrlaubNeuInTage.Visible = true;
            }
            else
            {
                // Without hour-based vacation only the day-based vacation columns are shown, and
                // the new balance is bold.
                ColumnUrlZuletztTage.Visible = true;
                ColumnUrlKonsumTage.Visible = true;
                ColumnUrlKorrekturTage.Visible = true;
                ColumnUrlNeuTage.Visible = true;
                ColumnUrlNeuTage.DefaultCellStyle.Font = new Font(ColumnUrlNeuTage.DefaultCellStyle.Font ?? dataGridView1.DefaultCellStyle.Font, FontStyle.Bold);
            }
        }

        private StundenuebertragNeu.ParameterEinspielen _parameter;

        /// <summary>
        /// Set by Stamm_DataChanged when relevant data changes after a load. DatenAktualisieren
        /// resets it at its very end, once the new calculation is in place.
        /// </summary>
        private bool DatenGeaendertSeitLaden = false;

        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer1;
        private TableLayoutPanel tableLayoutPanel1;
        private Button buttonAktualisieren;
        private ControllStammdatenTree controllStammdatenTree1;
        private Button buttonEinspielen;
        private TableLayoutPanel tableLayoutPanel2;
        private Label label1;
        private DateTimePicker dateTimePicker1;
        private TableLayoutPanel tableLayoutPanel45;
        private TableLayoutPanel tableLayoutPanelMaInfo;
        private TableLayoutPanel tableLayoutPanel4;
        private Label label2;
        private Label label3;
        private TableLayoutPanel tableLayoutPanel5;
        private PictureBox pictureBoxMitarbeiter;
        private TableLayoutPanel tableLayoutPanel7;
        private Button buttonSaveAnmerkung;
        private TextBox textBoxAnmerkung;
        private TableLayoutPanel tableLayoutPanel3;
        private Button buttonSaveKorrektur;
        private TextBox textBoxKorrektur;
        private Label label4;
        private TableLayoutPanel tableLayoutPanel8;
        private Label labelUrlKorrBerechnung;
        private TableLayoutPanel tableLayoutPanel9;
        private Button buttonSaveUrlKorr;
        private TextBox textBoxUrlaubKorr;
        private DataGridView dataGridView1;
        private TableLayoutPanel tableLayoutPanel6;
        private Label labelKorrekturBerechnung;
        private Button buttonUeberstundenzuschlagInfo;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem dateiToolStripMenuItem;
        private ToolStripMenuItem druckvorschauToolStripMenuItem;
        private Button buttonShowLog;
        private ToolTip toolTip1;
        private Button buttonPlausiblitaet;
        private ToolStripMenuItem zuruecksetzenToolStripMenuItem;
        private DataGridViewTextBoxColumn ColumnFiliale;
        private DataGridViewTextBoxColumn ColumnDatum;
        private DataGridViewTextBoxColumn ColumnID;
        private DataGridViewTextBoxColumn ColumnMitarbeiter;
        private DataGridViewTextBoxColumn ColumnWochenStunden;
        private DataGridViewTextBoxColumn ColumnPMZuletzt;
        private DataGridViewTextBoxColumn ColumnPMAngerechnet;
        private DataGridViewTextBoxColumn ColumnPMVerrechnet;
        private DataGridViewTextBoxColumn ColumnPMKorrektur;
        private DataGridViewTextBoxColumn ColumnPMNeu;
        private DataGridViewTextBoxColumn ColumnUrlaubZuletzt;
        private DataGridViewTextBoxColumn ColumnUrlZuletztTage;
        private DataGridViewTextBoxColumn ColumnUrlaubZuletztInTage;
        private DataGridViewTextBoxColumn ColumnUrlaubVerbraucht;
        private DataGridViewTextBoxColumn ColumnUrlKonsumTage;
        private DataGridViewTextBoxColumn ColumnUrlaubVerbrauchtInTage;
        private DataGridViewTextBoxColumn ColumnUrlaubKorrektur;
        private DataGridViewTextBoxColumn ColumnUrlKorrekturTage;
        private DataGridViewTextBoxColumn ColumnUrlaubKorrekturInTage;
        private DataGridViewTextBoxColumn ColumnUrlaubNeu;
        private DataGridViewTextBoxColumn ColumnUrlNeuTage;
        private DataGridViewTextBoxColumn ColumnUrlaubNeuInTage;
        private DataGridViewTextBoxColumn ColumnUrlaubNeuWochen;
        private DataGridViewTextBoxColumn ColumnUrlaubBis;
        private DataGridViewTextBoxColumn ColumnSortierspalte;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripMenuItem exportAllgemeinToolStripMenuItem;

        private void Stamm_DataChanged(object sender, DatenZentrum.DatenChangedEventArgs e)
        {
            if (zuletztGeladen == null || zuletztGeladen.Data == null || zuletztGeladen.Data.Count == 0)
            {
                return; // Nichts zu tun, es wurde noch gar nichts geladen
            }

            // Only these business object types mark the loaded result as outdated. Changes to
            // other types leave the flag as it is.
            if (e.AllChanged.Any(x => x is BOEinteilungMitarbeiterStunde 
                || x is BOEinteilungMitarbeiterTag 
                || x is BOMitarbeiter 
                || x is BONormalstunden 
                || x is BOBeschaeftigungstyp 
                || x is BOUeberstundentyp 
                || x is BOEinteilungStatus))
            {
                this.DatenGeaendertSeitLaden = true;
            }
        }

        private void buttonAktualisieren_Click(object sender, EventArgs e)
        {
            DatenAktualisieren();
        }

        private void DatenAktualisieren()
        {
            DateTime stichtag = this.dateTimePicker1.Value;

            // This is only consulted to detect the first transfer in a new calendar year. If no
            // transfer exists, the hint is skipped because Max would throw on an empty sequence.
            var u = Program.Stamm.Uebertrag.SelectE(true, true);
            if (u.Any())
            {
                if (stichtag.Year > u.Max(x => x.PlusMinusKorrDatum.Year))
                {
                    Cliver.Message.Inform($"Das ist der erste Stundenübertrag im neuen Kalenderjahr. Sofern Sie als Bilanzjahr das Kalenderjahr nutzen und für die Buchhaltung offene Mitarbeiteransprüche zum Jahresende für Rückstellungen benötigen, machen Sie die Jahresabschluss-Auswertung bevor Sie Stundenüberträge im neuen Jahr tätigen. Siehe https://hilfe.example/2021/01/20/jahresabschluss.");
                }
            }

            List<BOMitarbeiter> MaListe = controllStammdatenTree1.getCheckedMitarbeiter();
            // In weekly mode with a Sunday cutoff, the month grouping and the month-end prompts
            // below are all skipped.
            if (!VermutlichWochenweiseUebertraegeStattMonatlich() || stichtag.DayOfWeek != DayOfWeek.Sunday)
            {
                // --- Gemischt: Wenn Mitarbeiter in mehreren Monaten eingespielt sind, zuerst mit jenen im älteren Monat anfangen, wenns passt
                var gruppen = MaListe.GroupBy(x => x.PlusMinusKorrDatum.AddDays(1).GetMonth()).OrderBy(x => x.Key).ToList();
                if (gruppen.Count() > 1)
                {
                    if (Cliver.Message.YesNo("Der letzte Stundenübertrag der Mitarbeiter fand in unterschiedlichen Monaten statt.\nWollen Sie zuerst jene übertragen, bei denen der Übertrag am längsten her ist? (Empfohlen)"))
                    {
                        MaListe = gruppen.First().ToList();
                    }
                }
            }

            // This guard is needed because Min throws on an empty list.
            if (MaListe.Count() >= 1)
            {   // höchstens 1 Monat auf einmal
                // The earliest pending month across the list decides the limit. For example, if
                // the earliest last transfer is Jan 31, the limit is the end of February, so a
                // cutoff of Mar 31 triggers the offer to move it to Feb 28.
                var letztenUebertrag = MaListe.Min(x => x.PlusMinusKorrDatum).AddDays(1).GetMonth();
                if (stichtag > letztenUebertrag.StopOfMonth)
                {
                    if (!VermutlichWochenweiseUebertraegeStattMonatlich() || stichtag.DayOfWeek != DayOfWeek.Sunday)
                    {
                        if (Cliver.Message.YesNo($"Der ausgewählte Zeitraum erstreckt sich über mehr als ein Monat.\nMöchten Sie den Stichtag auf {letztenUebertrag.StopOfMonth:d} vorverlegen? (Empfohlen)"))
                        {
                            stichtag = letztenUebertrag.StopOfMonth;
                        }
                    }
                }
            }

            // There is no prompt when the date is already a month end, or when every listed
            // employee has a saved Normalstunden entry ending exactly on that date. All returns
            // true for an empty list, so an empty selection also skips it. For example, Feb 14
            // offers the last day of February.
            if (stichtag.GetMonth().StopOfMonth != stichtag && !MaListe.All(x => x.GetNormalStunden(Program.Stamm).Any(z => z.DatenbankStatus == BOStatus.saved && z.DatumStop == stichtag)))
            {
                if (!VermutlichWochenweiseUebertraegeStattMonatlich() || stichtag.DayOfWeek != DayOfWeek.Sunday)
                {
                    if (Cliver.Message.YesNo($"Stichtag {stichtag:d} ist kein Monatsletzter.\nStichtag ändern auf Monatsletzten ({stichtag.GetMonth().StopOfMonth:d})? (Empfohlen)"))
                    {
                        stichtag = stichtag.GetMonth().StopOfMonth;
                    }

                }
            }
            // The possibly adjusted cutoff is written back so the picker shows the date the
            // calculation used.
            this.dateTimePicker1.Value = stichtag;

            zuletztGeladen = new StundenuebertragCalc(stichtag, MaListe);

            // The tree is re-synced to the employees the calculation actually kept, which can be
            // fewer than were checked.
            controllStammdatenTree1.setCheckedObjekte(zuletztGeladen.Data.Values.Select(x => x.Mitarbeiter));

            if (zuletztGeladen.Data.Count == 0)
            {
                MessageBox.Show("Keine Mitarbeiter ausgewählt");
            }

            // Transferring is only possible when the calculation produced at least one row.
            buttonEinspielen.Enabled = zuletztGeladen.Data.Count > 0;

            zeichnen(false);
            UpdateMaInfo();

            WochenSpaltenAusblendenBeiBedarf();

            this.DatenGeaendertSeitLaden = false;
        }

        private static bool VermutlichWochenweiseUebertraegeStattMonatlich()
        {
            // Weekly mode is inferred from two database names only, compared in lower case. This
            // check is repeated in the constructor and at each cutoff prompt.
            return Program.Stamm.DBName.ToLower() == "telbefen"
                || Program.Stamm.DBName.ToLower() == "belletor";
        }

        private void WochenSpaltenAusblendenBeiBedarf()
        {
            bool pmW_vorherige_ohneWochenstundenzahl = this.zuletztGeladen.Data.Values.Any(x => x.Wochenstunden == null);
            bool DBhatWochenstunden = Program.Stamm.DBName.ToLower().StartsWith("dip");
            bool UrlaubinWochenstundenHash = Tools.Security.MD5.HashString(Program.Stamm.DBName.ToLower()) == "b288552a5a8629d2c06256f81fb5f3ba";

            // The week columns are hidden only when all three conditions hold: a row lacks a
            // weekly hours value, the lower-case database name starts with "dip", and its MD5 hash
            // matches the fixed value. In every other case they stay visible.
            bool sichtbar = !(pmW_vorherige_ohneWochenstundenzahl && DBhatWochenstunden && UrlaubinWochenstundenHash);

            ColumnWochenStunden.Visible = sichtbar;
            ColumnUrlaubNeuWochen.Visible = sichtbar;
        }


        #region Zeichnen
        /// <summary>
        /// The Tick handler is attached in the constructor.
        /// </summary>
        private Timer GridNeuZeichnenTimer = new Timer()
        {
            Interval = 100
        };
        #endregion
    }
}
