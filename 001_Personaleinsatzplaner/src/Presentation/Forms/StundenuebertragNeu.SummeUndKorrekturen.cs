/*
 * Builds bold summary rows for the carry-over grid and drives the detail panel where the selected
 * employee's correction entry is shown and edited. Employee rows carry one StundenuebertragZeile
 * in their Tag, and summary rows carry the list of their children; UpdateMaInfo uses that
 * difference to choose between the edit view and the read-only summary view. The hour-correction,
 * leave-correction and remark boxes each show their save button only when their TextChanged check
 * finds a difference from the stored BOUebertragKorrektur. Saving either creates an entry with
 * AddInklInDBNeuAnlegen or marks the existing one geaendert and calls Speichern, then redraws with
 * zeichnen(true). Load subscribes to Program.Stamm.DataChanged and FormClosing unsubscribes, so
 * the two must stay paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation.Forms
{
    public partial class StundenuebertragNeu : Personaleinsatzplaner.Forms.StandardVorlage
    {
        /// <summary>
        /// Appends one summary row and fills it with column totals over childs. Each total is
        /// rounded to a whole number with AwayFromZero, so 12.5 becomes 13 and -12.5 becomes -13,
        /// where default banker's rounding would give 12 and -12.
        /// </summary>
        private void zeichneSumme(string Bez, string id, System.Drawing.Color col, List<Berechnungen.StundenuebertragZeile> childs, BOFiliale fil, BOAbteilung abt)
        {
            var rIndex = dataGridView1.Rows.Add();
            DataGridViewRow dr = dataGridView1.Rows[rIndex];

            // Keeping the list in Tag makes getMitarbeiterAusGrid return null for this row, so the
            // edit boxes hide, while UpdateMaInfo still reads the list to show the combined
            // correction texts.
            dr.Tag = childs;

            // Mono leaves the row's inherited font empty; the grid's font is the same there.
            dr.DefaultCellStyle.Font = new System.Drawing.Font(dr.InheritedStyle.Font ?? dataGridView1.Font, System.Drawing.FontStyle.Bold);
            dr.DefaultCellStyle.BackColor = col;
            // On a black background the default text colour would not be readable, so the text is
            // switched to white.
            if (col == System.Drawing.Color.Black)
            {
                dr.DefaultCellStyle.ForeColor = System.Drawing.Color.White;
            }

            // The sort key is the branch ID and department ID, each padded to six digits, followed
            // by "000". A missing branch or department becomes 999999, so that total sorts after
            // the real IDs. Example: branch 12 with no department gives "000012999999000".
            dr.Cells[ColumnSortierspalte.Name].Value = string.Format("{0:000000}{1:000000}000", fil?.ID ?? 999999, abt?.ID ?? 999999);
            dr.Cells[ColumnMitarbeiter.Name].Value = Bez;
            // Shows "f" plus the branch ID, or nothing when there is no branch; the cell Tag keeps
            // the BOFiliale object itself.
            dr.Cells[ColumnFiliale.Name].Value = (fil != null ? string.Format("f{0}", fil.ID) : string.Empty);
            dr.Cells[ColumnFiliale.Name].Tag = fil;
            dr.Cells[ColumnID.Name].Value = id;


            // Weekly totals are shown only when every child has Wochenstunden. Otherwise the first
            // child without a value is named in the tooltip instead. With an empty list nothing is
            // found, and every Sum yields 0.
            Berechnungen.StundenuebertragZeile ersterNichtSummierbarer = childs.FirstOrDefault(x => !x.Wochenstunden.HasValue);
            if (ersterNichtSummierbarer == null)
            {
                // In WO alles drin

                var WochenstundenSumme = childs.Sum(x => x.Wochenstunden.Value);
                dr.Cells[ColumnWochenStunden.Name].Value = Math.Round(WochenstundenSumme, 0, MidpointRounding.AwayFromZero);
                // The tooltip lists the distinct end dates of the children in ascending order, in
                // the current culture's short date format.
                dr.Cells[ColumnWochenStunden.Name].ToolTipText = "Per " + string.Join(", ", childs.Select(x => x.stop).Distinct().OrderBy(x => x).Select(x => x.ToString("d")));
                dr.Cells[ColumnWochenStunden.Name].Style.Format = "N0";
            }
            else
            {
                dr.Cells[ColumnWochenStunden.Name].ToolTipText = "Summe nicht angezeigt, da zB " + ersterNichtSummierbarer.Mitarbeiter.ToStringUserReadable() + " im Zeitraum unterschiedliche Arbeitsvereinbarungen hat.";
            }

            var PMZuletztSumme = childs.Sum(x => x.StundenZuletzt);
            dr.Cells[ColumnPMZuletzt.Name].Value = Math.Round(PMZuletztSumme, 0, MidpointRounding.AwayFromZero);
            dr.Cells[ColumnPMZuletzt.Name].Style.Format = "N0";

            // Consumed hours are summed with the sign flipped, so a child with Normalstunden 160
            // adds -160 to this column.
            var PMVerbrauchtSumme = childs.Sum(x => x.Normalstunden * -1);
            dr.Cells[ColumnPMVerrechnet.Name].Value = Math.Round(PMVerbrauchtSumme, 0, MidpointRounding.AwayFromZero);
            dr.Cells[ColumnPMVerrechnet.Name].Style.Format = "N0";

            var PMStundenkorrSumme = childs.Sum(x => x.KorrekturStundenSumme);
            dr.Cells[ColumnPMKorrektur.Name].Value = Math.Round(PMStundenkorrSumme, 0, MidpointRounding.AwayFromZero);
            dr.Cells[ColumnPMKorrektur.Name].Style.Format = "N0";

            var PMAngerechnetSumme = childs.Sum(x => x.Angerechnet);
            dr.Cells[ColumnPMAngerechnet.Name].Value = Math.Round(PMAngerechnetSumme, 0, MidpointRounding.AwayFromZero);
            dr.Cells[ColumnPMAngerechnet.Name].Style.Format = "N0";

            var PMNeuSumme = childs.Sum(x => x.StundenNeu);
            dr.Cells[ColumnPMNeu.Name].Value = Math.Round(PMNeuSumme, 0, MidpointRounding.AwayFromZero);
            dr.Cells[ColumnPMNeu.Name].Style.Format = "N0";
            // The new-balance total on a summary row cannot be edited in the grid.
            dr.Cells[ColumnPMNeu.Name].ReadOnly = true;


            // UrlaubInStunden selects which set of leave columns is filled: hours here, days in
            // the else branch. Both branches write ColumnUrlaubNeuWochen.
            if (Program.ConfigServer.UrlaubInStunden)
            {
                var UrlZuletztSumme = childs.Sum(x => x.UrlaubStundenZuletzt);
                dr.Cells[ColumnUrlaubZuletzt.Name].Value = Math.Round(UrlZuletztSumme, 0, MidpointRounding.AwayFromZero);
                dr.Cells[ColumnUrlaubZuletzt.Name].Style.Format = "N0";

                var UrlVerbrauchtSumme = childs.Sum(x => x.UrlaubVerbraucht * -1);
                dr.Cells[ColumnUrlaubVerbraucht.Name].Value = Math.Round(UrlVerbrauchtSumme, 0, MidpointRounding.AwayFromZero);
                dr.Cells[ColumnUrlaubVerbraucht.Name].Style.Format = "N0";

                var UrlaubKorrektSumme = childs.Sum(x => x.KorrekturUrlaubSumme);
                dr.Cells[ColumnUrlaubKorrektur.Name].Value = Math.Round(UrlaubKorrektSumme, 0, MidpointRounding.AwayFromZero);
                dr.Cells[ColumnUrlaubKorrektur.Name].Style.Format = "N0";

                var UrlNeuSumme = childs.Sum(x => x.UrlaubStundenNeu);
                dr.Cells[ColumnUrlaubNeu.Name].Value = Math.Round(UrlNeuSumme, 0, MidpointRounding.AwayFromZero);
                dr.Cells[ColumnUrlaubNeu.Name].Style.Format = "N0";

                if (ersterNichtSummierbarer == null)
                {
                    // This sits behind the same check as the weekly hours column, so the
                    // leave-in-weeks total appears only when every child has Wochenstunden.
                    var UrlWOSumme = childs.Sum(x => x.UrlaubStundenNeuInWochen.Value);
                    dr.Cells[ColumnUrlaubNeuWochen.Name].Value = Math.Round(UrlWOSumme, 0, MidpointRounding.AwayFromZero);
                    dr.Cells[ColumnUrlaubNeuWochen.Name].Style.Format = "N0";
                }
            }
            else
            {
                var UrlZuletztSumme = childs.Sum(x => x.UrlaubTageZuletzt);
                dr.Cells[ColumnUrlZuletztTage.Name].Value = Math.Round(UrlZuletztSumme, 0, MidpointRounding.AwayFromZero);
                dr.Cells[ColumnUrlZuletztTage.Name].Style.Format = "N0";

                // Consumed leave days get the same sign flip as consumed hours.
                var UrlVerbrauchtSumme = childs.Sum(x => x.UrlaubTageVerbraucht * -1);
                dr.Cells[ColumnUrlKonsumTage.Name].Value = Math.Round(UrlVerbrauchtSumme, 0, MidpointRounding.AwayFromZero);
                dr.Cells[ColumnUrlKonsumTage.Name].Style.Format = "N0";

                var UrlaubKorrektSumme = childs.Sum(x => x.KorrekturUrlaubTageSumme);
                dr.Cells[ColumnUrlKorrekturTage.Name].Value = Math.Round(UrlaubKorrektSumme, 0, MidpointRounding.AwayFromZero);
                dr.Cells[ColumnUrlKorrekturTage.Name].Style.Format = "N0";

                var UrlNeuSumme = childs.Sum(x => x.UrlaubTageNeu);
                dr.Cells[ColumnUrlNeuTage.Name].Value = Math.Round(UrlNeuSumme, 0, MidpointRounding.AwayFromZero);
                dr.Cells[ColumnUrlNeuTage.Name].Style.Format = "N0";

                if (ersterNichtSummierbarer == null)
                {
                    var UrlWOSumme = childs.Sum(x => x.UrlaubTageNeuInWochen.Value);
                    dr.Cells[ColumnUrlaubNeuWochen.Name].Value = Math.Round(UrlWOSumme, 0, MidpointRounding.AwayFromZero);
                    dr.Cells[ColumnUrlaubNeuWochen.Name].Style.Format = "N0";
                }
            }
        }

        /// <summary>
        /// Pre-checks in the tree those active employees who share the earliest PlusMinusKorrDatum.
        /// First() throws when there is no active employee at all.
        /// </summary>
        private void StundenuebertragNeu_Load(object sender, EventArgs e)
        {
            controllStammdatenTree1.setCheckedObjekte(Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).GroupBy(x => x.PlusMinusKorrDatum).OrderBy(x => x.Key).First().Cast<datenbankKlasse>().ToList());
            // Opens the date node and its first child node; Nodes[0] requires at least one child.
            controllStammdatenTree1.TN_Datums.Expand();
            controllStammdatenTree1.TN_Datums.Nodes[0].Expand();

            // Redraws triggered by master-data changes depend on this subscription, which
            // FormClosing removes.
            Program.Stamm.DataChanged += Stamm_DataChanged;


            // Bemerkungenliste erstellen
            System.Text.RegularExpressions.Regex rgxAnmerkungOhneZahlen = new System.Text.RegularExpressions.Regex("[^a-zA-ZüäöÜÄÖß ,;]");
            // Builds the autocomplete list from existing remarks. Every character other than
            // letters, umlauts, ß, space, comma and semicolon is stripped. Remarks that are
            // identical after stripping and occur at least three times are kept once, trimmed,
            // emptied ones dropped, and the rest sorted. Example: "Korrektur 3,5 Std" becomes
            // "Korrektur , Std". Grouping happens before trimming, so values differing only in
            // outer spaces are counted separately.
            IEnumerable<string> bemerkungList = Program.Stamm.UebertragKorrekturen.SelectE(true, true).Select(x => rgxAnmerkungOhneZahlen.Replace(x.Anmerkung ?? string.Empty, "")).GroupBy(x => x).Where(x => x.Count() >= 3).Select(x => x.First().Trim()).Where(x => !string.IsNullOrEmpty(x)).OrderBy(x => x).ToList();
            textBoxAnmerkung.AutoCompleteCustomSource.AddRange(bemerkungList.ToArray());
            textBoxAnmerkung.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            textBoxAnmerkung.AutoCompleteSource = AutoCompleteSource.CustomSource;

        }

        private void StundenuebertragNeu_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Without this the closed form would keep receiving DataChanged calls from
            // Program.Stamm.
            Program.Stamm.DataChanged -= Stamm_DataChanged;

        }

        /// <summary>
        /// Parses the box with the current culture. On any failure the box is cleared and 0 is
        /// returned. A lone "-" is left in place so a negative number can still be typed.
        /// </summary>
        private decimal txtToDecimal(TextBox txt)
        {
            try
            {
                return decimal.Parse(txt.Text);
            }
            catch
            {
                if (txt.Text != "-")
                {
                    txt.Text = string.Empty;
                }
                return decimal.Zero;
            }
        }

        private void dataGridView1_CurrentCellChanged(object sender, EventArgs e)
        {
            // Each change of the current cell refreshes the detail panel for the new row.
            UpdateMaInfo();
        }

        /// <summary>
        /// The save button is hidden first. Setting Text then raises TextChanged, whose check
        /// compares against the stored value, so the button stays hidden until the user changes
        /// something. With no entry, "0" is shown, which the check also treats as unchanged.
        /// </summary>
        private void UpdateMaInfo_StdKorr(Berechnungen.StundenuebertragZeile m)
        {
            buttonSaveKorrektur.Visible = false;
            textBoxKorrektur.Visible = (m != null);

            if (m != null)
            {
                textBoxKorrektur.Text = (m.UebertragKorrekturEintrag != null ? m.UebertragKorrekturEintrag.KorrekturStunden.ToString() : "0");
                labelKorrekturBerechnung.Text = string.Join(" ", Berechnungen.StundenuebertragZeile.StundenKorrekturenToString(new List<Berechnungen.StundenuebertragZeile>() { m }, false));
            }


        }
        /// <summary>
        /// The stored value shown depends on UrlaubInStunden: hours or days, matching the columns
        /// the grid fills.
        /// </summary>
        private void UpdateMaInfo_UrlKorr(Berechnungen.StundenuebertragZeile m)
        {
            buttonSaveUrlKorr.Visible = false;
            textBoxUrlaubKorr.Visible = (m != null);

            if (m != null)
            {
                if (m.UebertragKorrekturEintrag == null)
                {
                    textBoxUrlaubKorr.Text = "0";
                }
                else
                {
                    if (Program.ConfigServer.UrlaubInStunden)
                    {
                        textBoxUrlaubKorr.Text = m.UebertragKorrekturEintrag.KorrekturUrlaubStunden.ToString();
                    }
                    else
                    {
                        textBoxUrlaubKorr.Text = m.UebertragKorrekturEintrag.KorrekturUrlaubTage.ToString();
                    }
                }

                labelUrlKorrBerechnung.Text = Berechnungen.StundenuebertragZeile.UrlaubKorrekturenToString(new List<Berechnungen.StundenuebertragZeile>() { m });
            }
        }
        /// <summary>
        /// A missing entry and a null remark are both shown as an empty box.
        /// </summary>
        private void UpdateMaInfo_Anmerk(Berechnungen.StundenuebertragZeile m)
        {
            buttonSaveAnmerkung.Visible = false;
            textBoxAnmerkung.Visible = (m != null);

            if (m != null)
            {
                textBoxAnmerkung.Text = (m.UebertragKorrekturEintrag != null && m.UebertragKorrekturEintrag.Anmerkung != null ? m.UebertragKorrekturEintrag.Anmerkung : string.Empty);
            }
        }
        /// <summary>
        /// Shows the panel for an employee row (m set) or a summary row (ListC set), and hides it
        /// otherwise. For a summary row m is null, so the three edit boxes hide, but the
        /// calculation labels show the combined text of all children.
        /// </summary>
        private void UpdateMaInfo()
        {
            var m = getMitarbeiterAusGrid();
            var ListC = (dataGridView1.CurrentRow == null ? null : dataGridView1.CurrentRow.Tag as List<Berechnungen.StundenuebertragZeile>);
            tableLayoutPanelMaInfo.Visible = m != null || ListC != null;


            UpdateMaInfo_StdKorr(m);
            UpdateMaInfo_UrlKorr(m);
            UpdateMaInfo_Anmerk(m);

            if (m != null)
            {
                pictureBoxMitarbeiter.Image = BOMitarbeiterFoto.GetFoto(m.Mitarbeiter);
                // The overtime-supplement button appears only when the employee's
                // DauerUeberstunden add up to a non-zero amount.
                buttonUeberstundenzuschlagInfo.Visible = (m.Ueberstunden.Sum(x => x.DauerUeberstunden) != decimal.Zero);
                buttonShowLog.Visible = true;
            }
            else if (ListC != null)
            {
                pictureBoxMitarbeiter.Image = null;

                labelUrlKorrBerechnung.Text = Berechnungen.StundenuebertragZeile.UrlaubKorrekturenToString(ListC);
                labelKorrekturBerechnung.Text = string.Join(" ", Berechnungen.StundenuebertragZeile.StundenKorrekturenToString(ListC, false));
                buttonUeberstundenzuschlagInfo.Visible = ListC.Any(x => x.Ueberstunden.Sum(y => y.DauerUeberstunden) != decimal.Zero);
                // The log button is shown for a summary only when it contains exactly one child.
                buttonShowLog.Visible = ListC.Count == 1;
            }
        }
        public Berechnungen.StundenuebertragZeile getMitarbeiterAusGrid()
        {
            if (dataGridView1.CurrentRow != null)
            {
                return getMitarbeiterAusGrid(dataGridView1.CurrentRow);
            }
            return null;
        }
        /// <summary>
        /// Returns the row's Tag only when it is a single StundenuebertragZeile. Summary rows,
        /// whose Tag is a list, and untagged rows yield null.
        /// </summary>
        public Berechnungen.StundenuebertragZeile getMitarbeiterAusGrid(DataGridViewRow dr)
        {
            var m = dr.Tag as Berechnungen.StundenuebertragZeile;
            if (m != null)
            {
                return m;
            }
            return null;
        }
        /// <summary>
        /// A right click on a data cell of an employee row opens that employee's context menu. The
        /// menu covers the period from the day after LetzterUebertrag to stop.
        /// </summary>
        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var dgvhti = dataGridView1.HitTest(e.X, e.Y);

                // Clicks on headers or empty grid area give negative indices and are ignored.
                if (dgvhti.ColumnIndex >= 0 && dgvhti.RowIndex >= 0)
                {
                    DataGridViewCell c = dataGridView1[dgvhti.ColumnIndex, dgvhti.RowIndex];

                    var m = getMitarbeiterAusGrid(c.OwningRow);
                    if (m != null)
                    {
                        m.Mitarbeiter.GetGUIKontextmenueBeiAuswahl(m.LetzterUebertrag.AddDays(1).Date, m.stop.Date, ParentForm).Show(dataGridView1, e.X, e.Y);
                    }
                }
            }
        }

        private void buttonSaveKorrektur_Click(object sender, EventArgs e)
        {
            SaveKorrekturStundenAndRefresh();
        }
        /// <summary>
        /// Parses the box, saves the value, then refreshes both the panel and the grid so totals
        /// reflect the new correction. An unparsable entry is saved as 0.
        /// </summary>
        private void SaveKorrekturStundenAndRefresh()
        {
            var m = getMitarbeiterAusGrid();
            decimal neuerWert = txtToDecimal(textBoxKorrektur);

            KorrekturSpeichern(m, neuerWert);

            UpdateMaInfo();
            zeichnen(true);
        }

        /// <summary>
        /// Creates a new correction entry dated at the row's stop date when none exists yet.
        /// Otherwise it overwrites KorrekturStunden, marks the entry geaendert and saves it. m must
        /// not be null; the save button is only visible while an employee row is selected.
        /// </summary>
        private void KorrekturSpeichern(Berechnungen.StundenuebertragZeile m, decimal neuerWert)
        {

            if (m.UebertragKorrekturEintrag == null)
            {
                Program.Stamm.UebertragKorrekturen.AddInklInDBNeuAnlegen(new BOUebertragKorrektur()
                {
                    Mitarbeiter = m.Mitarbeiter,
                    Datum = m.stop,
                    KorrekturStunden = neuerWert,
                });
            }
            else
            {
                m.UebertragKorrekturEintrag.KorrekturStunden = neuerWert;
                m.UebertragKorrekturEintrag.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                m.UebertragKorrekturEintrag.Speichern();
            }
        }

        private void buttonSaveUrlKorr_Click(object sender, EventArgs e)
        {
            SaveUrlKorrektur();
        }

        /// <summary>
        /// Writes the leave correction in hours or in days, following UrlaubInStunden; the other
        /// unit's field is not touched. Like the hour correction, it creates an entry dated at stop
        /// or updates the existing one.
        /// </summary>
        private void SaveUrlKorrektur()
        {
            var m = getMitarbeiterAusGrid();
            if (m.UebertragKorrekturEintrag == null)
            {
                var neuerEintrag = new BOUebertragKorrektur()
                {
                    Mitarbeiter = m.Mitarbeiter,
                    Datum = m.stop,
                };
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    neuerEintrag.KorrekturUrlaubStunden = txtToDecimal(textBoxUrlaubKorr);
                }
                else
                {
                    neuerEintrag.KorrekturUrlaubTage = txtToDecimal(textBoxUrlaubKorr);
                }

                Program.Stamm.UebertragKorrekturen.AddInklInDBNeuAnlegen(neuerEintrag);
            }
            else
            {
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    m.UebertragKorrekturEintrag.KorrekturUrlaubStunden = txtToDecimal(textBoxUrlaubKorr);
                }
                else
                {
                    m.UebertragKorrekturEintrag.KorrekturUrlaubTage = txtToDecimal(textBoxUrlaubKorr);
                }

                m.UebertragKorrekturEintrag.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                m.UebertragKorrekturEintrag.Speichern();
            }

            UpdateMaInfo();
            zeichnen(true);
        }

        private void buttonSaveAnmerkung_Click(object sender, EventArgs e)
        {
            SaveAnmerkung();
        }

        /// <summary>
        /// Saves the remark text as typed, an empty text included, and then redraws the grid.
        /// </summary>
        private void SaveAnmerkung()
        {
            var m = getMitarbeiterAusGrid();
            if (m.UebertragKorrekturEintrag == null)
            {
                Program.Stamm.UebertragKorrekturen.AddInklInDBNeuAnlegen(new BOUebertragKorrektur()
                {
                    Mitarbeiter = m.Mitarbeiter,
                    Datum = m.stop,
                    Anmerkung = textBoxAnmerkung.Text,

                });
            }
            else
            {
                m.UebertragKorrekturEintrag.Anmerkung = textBoxAnmerkung.Text;
                m.UebertragKorrekturEintrag.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                m.UebertragKorrekturEintrag.Speichern();
            }

            zeichnen(true);
        }

        private void textBoxKorrektur_TextChanged(object sender, EventArgs e)
        {
            var m = getMitarbeiterAusGrid();
            var d = txtToDecimal(textBoxKorrektur);
            buttonSaveKorrektur.Visible = isKorrChanged(m, d);
        }

        /// <summary>
        /// True when there is an entry or the box holds a non-zero value, and also either no entry
        /// exists or the value differs from the stored one. Examples: no entry with "0" gives
        /// false; no entry with "2" gives true; stored 4 with "4" gives false; stored 4 with an
        /// empty box parses to 0 and gives true.
        /// </summary>
        private bool isKorrChanged(Berechnungen.StundenuebertragZeile maz, decimal d)
        {
            return ((maz.UebertragKorrekturEintrag != null || (!string.IsNullOrEmpty(textBoxKorrektur.Text) && d != decimal.Zero)) &&
                (maz.UebertragKorrekturEintrag == null || d != maz.UebertragKorrekturEintrag.KorrekturStunden));
        }

        private void textBoxUrlaubKorr_TextChanged(object sender, EventArgs e)
        {
            var m = getMitarbeiterAusGrid();
            var d = txtToDecimal(textBoxUrlaubKorr);
            buttonSaveUrlKorr.Visible = isUrlChanged(m, d);
        }
        /// <summary>
        /// Same rule as isKorrChanged, compared against the hours or the days field according to
        /// UrlaubInStunden.
        /// </summary>
        private bool isUrlChanged(Berechnungen.StundenuebertragZeile maz, decimal d)
        {
            if (maz.UebertragKorrekturEintrag != null || (!string.IsNullOrEmpty(textBoxUrlaubKorr.Text) && d != decimal.Zero))
            {
                if (maz.UebertragKorrekturEintrag != null)
                {
                    if (Program.ConfigServer.UrlaubInStunden)
                    {
                        return d != maz.UebertragKorrekturEintrag.KorrekturUrlaubStunden;
                    }
                    else
                    {
                        return d != maz.UebertragKorrekturEintrag.KorrekturUrlaubTage;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        private void textBoxAnmerkung_TextChanged(object sender, EventArgs e)
        {
            var m = getMitarbeiterAusGrid();
            buttonSaveAnmerkung.Visible = isAnmerkChanged(m);
        }

        /// <summary>
        /// True when the stored remark or the box is non-empty and the texts differ. An entry with
        /// a null remark and an empty box counts as unchanged.
        /// </summary>
        private bool isAnmerkChanged(Berechnungen.StundenuebertragZeile maz)
        {
            return (((maz.UebertragKorrekturEintrag != null && !string.IsNullOrEmpty(maz.UebertragKorrekturEintrag.Anmerkung)) || !string.IsNullOrEmpty(textBoxAnmerkung.Text)) &&
                (maz.UebertragKorrekturEintrag == null || textBoxAnmerkung.Text != maz.UebertragKorrekturEintrag.Anmerkung));
        }
    }
}
