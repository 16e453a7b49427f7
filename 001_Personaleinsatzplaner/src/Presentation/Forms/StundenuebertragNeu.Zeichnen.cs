/*
 * Rebuilds the transfer grid from the run held in zuletztGeladen. For each branch it adds a sum
 * row through zeichneSumme. When a branch has more than one department, each department gets a
 * second sum row. Each employee then gets a row with the values, tooltips and warning texts; the
 * warnings are appended to the ErrorText of that employee's cell. A grand total over all employees
 * follows. The grid's sort column and order, the current cell and the first visible row are saved
 * before clearing, so that when rememberPosition is true the sort and position can be put back at
 * the end.
 */
using Personaleinsatzplaner.Berechnungen;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tools;

namespace Personaleinsatzplaner.Presentation.Forms
{
    public partial class StundenuebertragNeu : Personaleinsatzplaner.Forms.StandardVorlage
    {
        /// <summary>
        /// Clears the grid and refills it on every call. If zuletztGeladen is null, the grid stays
        /// empty and no sorting or repositioning happens.
        /// </summary>
        public void zeichnen(bool rememberPosition)
        {
            // Stays -1 for the whole method and is used only as a sign factor when the consumed
            // vacation is turned into days.
            int abt = -1;

            // Read before Rows.Clear, because clearing the rows drops the current cell. Without a
            // current cell, both row and column become -1.
            var ca = dataGridView1.CurrentCell?.RowIndex ?? -1;
            int rowIndex = ca;

            var cb = dataGridView1.CurrentCell?.ColumnIndex ?? -1;
            int colIndex = cb;
            // Compared with the new row count further down. The old cell indices are reused only
            // when the number of rows is unchanged.
            int prevRowCount = dataGridView1.Rows.Count;
            DataGridViewColumn sortspalte = dataGridView1.SortedColumn;
            SortOrder sortorder = dataGridView1.SortOrder;
            // Index of the topmost visible row, kept so the scroll position can be restored. It is
            // -1 when no cell is displayed.
            int vsrow = dataGridView1.FirstDisplayedCell?.RowIndex ?? -1;
            // Clearing happens before the null check, so a form with nothing loaded shows an empty
            // grid.
            dataGridView1.Rows.Clear();
            if (zuletztGeladen == null) return;

            // Groups by the ParentFiliale object itself. Branches are ordered by AnzeigeRang, then
            // by name, and each branch's sum row is written before its employees.
            foreach (var filigroup in zuletztGeladen.Data.Values.GroupBy(x => x.Mitarbeiter.ParentFiliale).OrderBy(x => x.Key.AnzeigeRang).ThenBy(x => x.Key.Bezeichnung))
            {
                string filialenbezeichnung = filigroup.Key.Bezeichnung;
                int filialenid = filigroup.Key.ID;
                Color filzeilenmarkierung = filigroup.Key.Farbe;

                var filtot = filigroup.ToList();
                // Branch sum row; passing null as the department marks it as a branch-level total.
                zeichneSumme(filialenbezeichnung, filialenid.ToString(), filzeilenmarkierung, filtot, filigroup.Key, null);

                // Abteilungsgruppe auflisten (Zweite Summenzeile)
                var abtgroups = filigroup.GroupBy(x => x.Mitarbeiter.Abteilung).OrderBy(x => x.Key.AnzeigeRang).ThenBy(x => x.Key.Bezeichnung);
                // Departments within a branch use the same ordering as branches: AnzeigeRang
                // first, then name.
                foreach (var abtgroup in abtgroups)
                {
                    // 2. Summenzeile (nur bei mehreren Abteilungen)
                    if (abtgroups.Count() > 1)
                    {
                        // A department sum row is drawn only when the branch has two or more
                        // departments. With a single department it would repeat the branch sum. It
                        // uses the branch colour.
                        string abteilungsbezeichnung = abtgroup.Key.Bezeichnung;
                        int abteilungsid = abtgroup.Key.ID;

                        var groupliste = abtgroup.ToList();
                        zeichneSumme(abteilungsbezeichnung, abteilungsid.ToString(), filzeilenmarkierung, groupliste, filigroup.Key, abtgroup.Key);
                    }

                    // Mitarbeiter
                    foreach (var maz in abtgroup.ToList().OrderBy(x => x.Mitarbeiter.Bezeichnung))
                    {
                        // Working agreement valid on the employee's cutoff date maz.stop. It
                        // supplies the average hours per working day and days per week shown in
                        // every days tooltip, and the hour-to-day conversions below.
                        BONormalstunden stdinfo = maz.Mitarbeiter.GetNormalStundenEintragFuerTag(maz.stop);
                        string durchschnittstunden = $"Ø {stdinfo.DurchschnittStundenJeArbeitstag:0.####} Std. / Arbeitstag; {stdinfo.ArbeitsTageProWoche} Arbeitstage / Woche";

                        // Rows.Add() returns the index of the new row. The row's Tag keeps the
                        // transfer line so it stays tied to the row after sorting.
                        DataGridViewRow row = dataGridView1.Rows[dataGridView1.Rows.Add()];
                        row.Tag = maz;
                        row.DefaultCellStyle.BackColor = maz.Mitarbeiter.ParentFiliale.Farbe;
                        // Hidden sort key: branch ID and department ID, each padded to six digits,
                        // then "000", then the employee name. Example: branch 12, department 3,
                        // name "Muster" gives "000012000003000Muster". Sorting this text keeps the
                        // grid grouped by branch and department, then ordered by name.
                        row.Cells[ColumnSortierspalte.Name].Value = $"{maz.Mitarbeiter.ParentFiliale.ID:000000}{abtgroup.Key.ID:000000}000{maz.Mitarbeiter.Bezeichnung}";
                        row.Cells[ColumnWochenStunden.Name].Value = maz.Wochenstunden;
                        // A null Wochenstunden leaves the cell empty, and the tooltip explains
                        // that different agreements applied within the period.
                        if (maz.Wochenstunden != null)
                            row.Cells[ColumnWochenStunden.Name].ToolTipText = $"Per {maz.stop:d}";
                        else
                            row.Cells[ColumnWochenStunden.Name].ToolTipText = "nicht angezeigt, da im Zeitraum unterschiedliche Arbeitsvereinbarungen gelten. Empfehlung: Zum Ende jeder Arbeitsvereinbarung einen Stundenübertrag machen.";

                        #region Gewarnt werden bei verdächtigen Konstellationen

                        // Warns when hours are credited but no normal hours are deducted and no
                        // correction was entered.
                        if (maz.KorrekturStundenSumme == 0 && maz.Normalstunden == 0 && maz.Angerechnet != 0)
                            row.Cells[ColumnMitarbeiter.Name].ErrorText += "Achtung, bei diesem Mitarbeiter werden keine Normalstunden abgezogen und es gibt auch keine Korrektur.\n\n";

                        // The period starts on the day after the last plus/minus correction date.
                        // endeInMonat is true only if mStart through stop covers exactly one whole
                        // month. gleicheVereinbarung compares the agreement entries valid on the
                        // first and the last day.
                        DateTime mStart = maz.Mitarbeiter.PlusMinusKorrDatum.AddDays(1);
                        bool endeInMonat = Tools.Time.Month.IsExactlyOneWholeMonth(startDate: mStart, stopDate: maz.stop);
                        bool gleicheVereinbarung = maz.Mitarbeiter.GetNormalStundenEintragFuerTag(mStart) == maz.Mitarbeiter.GetNormalStundenEintragFuerTag(maz.stop);
                        if (!endeInMonat || !gleicheVereinbarung)
                        {
                            // Agreements that overlap the period mStart..stop, ordered by start
                            // date.
                            List<BONormalstunden> normalStundenImZeitraum = [.. maz.Mitarbeiter.NormalStunden.Where(x => x.DatumStop >= mStart && x.DatumStart <= maz.stop).OrderBy(x => x.DatumStart)];

                            // The employee's cutoff date differs from the cutoff of the whole run.
                            if (maz.stop != zuletztGeladen.uebertragslaufStop)
                                row.Cells[ColumnMitarbeiter.Name].ErrorText += $"Abweichender Stichtag: {maz.stop:d}\n\n";

                            // Flat-rate agreements need whole-month periods without a change of
                            // agreement inside the month.
                            if (normalStundenImZeitraum.Any(x => x.IsPauschaliert))
                                row.Cells[ColumnMitarbeiter.Name].ErrorText += $"Stundenübertrag für {maz.Mitarbeiter} sollte normal monatsweise erfolgen und Arbeitsvereinbarungen sollten sich nicht innerhalb eines Monats ändern, damit monatliche Pauschalierung von Mehr-/Minderstunden berücksichtigt werden. Wenn Sie den Zeitraum nicht ändern können, nehmen Sie gegebenenfalls manuelle Korrekturen vor.\n";

                            // With fixed monthly hours the checks run in a fixed order, and only
                            // the first one that fails adds text. First, are the fixed hours the
                            // same throughout? Then, are the variable monthly hours the same
                            // throughout? Finally, does the period end on a month boundary?
                            if (normalStundenImZeitraum.Any(x => x.MonatsStundenFix != 0))
                            {
                                if (!StundenuebertragZeile.IsDurchgehendGleicheFixeNormalstunden(maz.Mitarbeiter, maz.stop))
                                    row.Cells[ColumnMitarbeiter.Name].ErrorText += $"Arbeitsvereinbarungen sollten sich bei hinterlegten fixen Monatstunden nicht innerhalb eines Monats ändern. Wenn es sich nicht vermeiden lässt, erfassen Sie hier in der Korrekturspalte, wie viele Stunden abgezogen werden sollen.\n";
                                else if (!StundenuebertragZeile.IsDurchgehendGleicheVariablenMonatstunden(maz.Mitarbeiter, maz.stop))
                                    row.Cells[ColumnMitarbeiter.Name].ErrorText += $"Arbeitsvereinbarungen sollten sich bei hinterlegten maximalen Monatstunden nicht innerhalb eines Monats ändern. Wenn es sich nicht vermeiden lässt, erfassen Sie hier in der Korrekturspalte, wie viele Stunden abgezogen werden sollen.\n";
                                else if (!endeInMonat)
                                    row.Cells[ColumnMitarbeiter.Name].ErrorText += $"Stundenübertrag für {maz.Mitarbeiter} sollte normal monatsweise erfolgen, damit {(normalStundenImZeitraum.Count == 1 ? $"{normalStundenImZeitraum.First().MonatsStundenFix} " : string.Empty)}monatliche Fixstunden berücksichtigt werden. Wenn Sie den Zeitraum nicht ändern können, nehmen Sie gegebenenfalls manuelle Korrekturen vor.\n";
                            }
                        }

                        // Changing agreements get a general warning about remaining vacation. When
                        // vacation is kept in hours, a worked recalculation may be added.
                        if (maz.WarneWegenWechselndenNormalstunden)
                        {
                            row.Cells[ColumnMitarbeiter.Name].ErrorText += "Achtung, bei diesem Mitarbeiter ändert sich etwas bei der Arbeitsvereinbarung. Achten Sie insbesondere auf richtigen Resturlaubsanspruch.\n\n";

                            if (Program.ConfigServer.UrlaubInStunden)
                            {
                                // Agreement on the last correction day and the one on the
                                // following day. They differ only when an agreement boundary falls
                                // exactly at the correction date.
                                BONormalstunden normstdAlt = maz.Mitarbeiter.GetNormalStundenEintragFuerTag(maz.Mitarbeiter.PlusMinusKorrDatum);
                                BONormalstunden normstdNeu = maz.Mitarbeiter.GetNormalStundenEintragFuerTag(maz.Mitarbeiter.PlusMinusKorrDatum.AddDays(1));
                                if (normstdAlt != normstdNeu)
                                {
                                    // Both day figures come from the same vacation hours,
                                    // converted under the old and the new agreement and rounded to
                                    // two digits.
                                    decimal? tageAlt = normstdAlt.ConvertStundenToArbeitsTage(maz.Mitarbeiter.PlusMinusUrlaubKorrektur)?.RoundTo2Digits();
                                    decimal? tageNeu = normstdNeu.ConvertStundenToArbeitsTage(maz.Mitarbeiter.PlusMinusUrlaubKorrektur)?.RoundTo2Digits();
                                    decimal? arbeitstundenAlt = normstdAlt.DurchschnittStundenJeArbeitstag?.RoundTo2Digits();
                                    decimal? arbeitstundenNeu = normstdNeu.DurchschnittStundenJeArbeitstag?.RoundTo2Digits();
                                    // The hint is added only when all needed values exist and the
                                    // day figures differ. Example: tageAlt 5 and arbeitstundenNeu
                                    // 6 give alteStunden 30. With 40 old vacation hours,
                                    // abweichung is 30 - 40 = -10 hours of correction.
                                    if (tageAlt != null && tageNeu != null && arbeitstundenNeu != null && tageAlt != tageNeu)
                                    {
                                        // Both factors were checked for null above, so .Value has
                                        // a product to read.
                                        decimal alteStunden = (tageAlt * arbeitstundenNeu).Value.RoundTo2Digits();
                                        decimal abweichung = alteStunden - maz.Mitarbeiter.PlusMinusUrlaubKorrektur;
                                        row.Cells[ColumnMitarbeiter.Name].ErrorText += $"Urlaub per {maz.Mitarbeiter.PlusMinusKorrDatum:d} 24:00: {maz.Mitarbeiter.PlusMinusUrlaubKorrektur} (alte Urlaub Std.) / {arbeitstundenAlt:0.##} (alte Ø Std./Arbeitstag) ≈ {tageAlt:0.##} (alte Urlaub Tage)\r\n\r\nWenn Anzahl Urlaubstage gleich bleiben soll:\r\n   Urlaub per {maz.Mitarbeiter.PlusMinusKorrDatum.AddDays(1):d} 00:00: {tageAlt.Value:0.##} (alte Urlaub Tage) * {arbeitstundenNeu:0.##} (neue Ø Std./Arbeitstag) = {alteStunden:0.##} (neue Urlaub Std.) --> Urlaubskorrektur: {alteStunden} (neue Urlaub Std.) - {maz.Mitarbeiter.PlusMinusUrlaubKorrektur} (alte Urlaub Std.) = {abweichung} Stunden Korrektur\r\n\r\n{urlaubsberechnungrechtshinweis}";
                                    }
                                }
                            }
                        }

                        if (maz.WarneWegenUneinheitlicherUrlaubsjahrBerechnung)
                            row.Cells[ColumnMitarbeiter.Name].ErrorText += "Achtung, bei der Berechnung des neuen Urlaubs-Anspruches gibt es Besonderheiten aufgrund geänderter Arbeitsvereinbarungen innerhalb des Urlaubsjahres.\n\n";

                        #endregion

                        row.Cells[ColumnMitarbeiter.Name].Value = maz.Mitarbeiter.Bezeichnung;
                        row.Cells[ColumnMitarbeiter.Name].Tag = maz.Mitarbeiter;
                        row.Cells[ColumnFiliale.Name].Value = maz.Mitarbeiter.ParentFiliale.ID;
                        row.Cells[ColumnFiliale.Name].Tag = maz.Mitarbeiter.ParentFiliale;
                        row.Cells[ColumnDatum.Name].Value = maz.LetzterUebertrag;
                        row.Cells[ColumnID.Name].Value = maz.Mitarbeiter.ID.ToString().PadLeft(4, Convert.ToChar("0"));

                        row.Cells[ColumnPMZuletzt.Name].Value = maz.StundenZuletzt;

                        // The configuration chooses between the hours columns (with approximate
                        // day equivalents) and the days columns. Only one set is filled for each
                        // row.
                        if (Program.ConfigServer.UrlaubInStunden)
                        {
                            row.Cells[ColumnUrlaubZuletzt.Name].Value = maz.UrlaubStundenZuletzt;
                            // Day equivalents carry a "~" prefix and show one decimal, because
                            // they are derived from average hours per working day.
                            row.Cells[ColumnUrlaubZuletztInTage.Name].Value = $"~{stdinfo.ConvertStundenToArbeitsTageGerundet1Digits(maz.UrlaubStundenZuletzt):0.0}";
                            row.Cells[ColumnUrlaubZuletztInTage.Name].ToolTipText = durchschnittstunden;

                            // Consumed vacation is shown negative, as a deduction.
                            row.Cells[ColumnUrlaubVerbraucht.Name].Value = maz.UrlaubVerbraucht * -1;
                            // Multiplying by abt (-1) gives the day figure the same sign as the
                            // negated hours column.
                            row.Cells[ColumnUrlaubVerbrauchtInTage.Name].Value = $"~{stdinfo.ConvertStundenToArbeitsTageGerundet1Digits(maz.UrlaubVerbraucht) * abt:0.0}";
                            row.Cells[ColumnUrlaubVerbrauchtInTage.Name].ToolTipText = durchschnittstunden;

                            row.Cells[ColumnUrlaubKorrektur.Name].Value = maz.KorrekturUrlaubSumme;
                            row.Cells[ColumnUrlaubKorrekturInTage.Name].Value = $"~{stdinfo.ConvertStundenToArbeitsTageGerundet1Digits(maz.KorrekturUrlaubSumme):0.0}";
                            row.Cells[ColumnUrlaubKorrekturInTage.Name].ToolTipText = durchschnittstunden;

                            row.Cells[ColumnUrlaubNeu.Name].Value = maz.UrlaubStundenNeu;
                            row.Cells[ColumnUrlaubNeuInTage.Name].Value = $"~{stdinfo.ConvertStundenToArbeitsTageGerundet1Digits(maz.UrlaubStundenNeu):0.0}";
                            row.Cells[ColumnUrlaubNeuInTage.Name].ToolTipText = durchschnittstunden;
                            row.Cells[ColumnUrlaubNeuWochen.Name].Value = maz.UrlaubStundenNeuInWochen;
                            // A positive new-entitlement correction is converted to days under the
                            // agreement valid from the day after UrlaubsanspruchBis. If this
                            // differs from that agreement's annual days, the entitlement changed
                            // within the working year.
                            if (maz.KorrekturUrlaubNeuanspruch > 0)
                            {
                                BONormalstunden normstdNeu = maz.Mitarbeiter.GetNormalStundenEintragFuerTag(maz.Mitarbeiter.UrlaubsanspruchBis.AddDays(1));
                                if (normstdNeu.ConvertStundenToArbeitsTage(maz.KorrekturUrlaubNeuanspruch) != normstdNeu.UrlaubJaehrlichStundenInTagen)
                                {
                                    row.Cells[ColumnMitarbeiter.Name].ErrorText += $"Achtung, innerhalb dieses Arbeitsjahres ändert sich Urlaubsanspruch. Das Programm berechnet Urlaubsanspruch in Stunden aliquot nach Dauer der Arbeitsvereinbahrung um. Wenn für Sie der Resturlaub in Tagen entscheidend ist, benötigen Sie vermutlich eine manuelle Korrektur. Laut Arbeitsvereinbarung vom {maz.Mitarbeiter.UrlaubsanspruchBis.AddDays(1):d} besteht ein Jahresanspruch von {normstdNeu.UrlaubJaehrlichStunden} Stunden ({normstdNeu.UrlaubJaehrlichStundenInTagen} Tage).\n\n";
                                }
                            }
                        }
                        else
                        {
                            // Day mode: values come straight from the day-based fields, and each
                            // cell's tooltip still shows the average hours.
                            row.Cells[ColumnUrlZuletztTage.Name].Value = maz.UrlaubTageZuletzt;
                            row.Cells[ColumnUrlZuletztTage.Name].ToolTipText = durchschnittstunden;
                            row.Cells[ColumnUrlKonsumTage.Name].Value = maz.UrlaubTageVerbraucht * -1;
                            row.Cells[ColumnUrlKonsumTage.Name].ToolTipText = durchschnittstunden;

                            row.Cells[ColumnUrlKorrekturTage.Name].Value = maz.KorrekturUrlaubTageSumme;
                            row.Cells[ColumnUrlKorrekturTage.Name].ToolTipText = durchschnittstunden;

                            row.Cells[ColumnUrlNeuTage.Name].Value = maz.UrlaubTageNeu;
                            row.Cells[ColumnUrlNeuTage.Name].ToolTipText = durchschnittstunden;
                            row.Cells[ColumnUrlaubNeuWochen.Name].Value = maz.UrlaubTageNeuInWochen;
                            // Same entitlement check as in hour mode, but it compares days
                            // directly with the agreement's annual vacation days.
                            if (maz.KorrekturUrlaubNeuanspruchTage > 0)
                            {
                                BONormalstunden normstdNeu = maz.Mitarbeiter.GetNormalStundenEintragFuerTag(maz.Mitarbeiter.UrlaubsanspruchBis.AddDays(1));
                                if (maz.KorrekturUrlaubNeuanspruchTage != normstdNeu.UrlaubJaehrlichTage)
                                {
                                    row.Cells[ColumnMitarbeiter.Name].ErrorText += $"Achtung, innerhalb dieses Arbeitsjahres ändert sich Urlaubsanspruch. Laut Arbeitsvereinbarung vom {maz.Mitarbeiter.UrlaubsanspruchBis.AddDays(1):d} besteht ein Jahresanspruch von {normstdNeu.UrlaubJaehrlichTage} Tagen.\n\n";
                                }
                            }
                        }

                        // The new vacation-until date is stored as both the shown value and the
                        // Tag.
                        row.Cells[ColumnUrlaubBis.Name].Value = maz.NeuesUrlBisDatum;
                        row.Cells[ColumnUrlaubBis.Name].Tag = maz.NeuesUrlBisDatum;

                        // Normal hours are shown negative because they are deducted from the
                        // plus/minus balance.
                        row.Cells[ColumnPMVerrechnet.Name].Value = maz.Normalstunden * -1;
                        row.Cells[ColumnPMKorrektur.Name].Value = maz.KorrekturStundenSumme;
                        row.Cells[ColumnPMAngerechnet.Name].Value = maz.Angerechnet;
                        row.Cells[ColumnPMNeu.Name].Value = maz.StundenNeu;
                        // Repeats the differing cutoff date in the tooltip of the new balance,
                        // next to the run's regular cutoff.
                        if (maz.stop != zuletztGeladen.uebertragslaufStop)
                            row.Cells[ColumnPMNeu.Name].ToolTipText = $"Abweichender Stichtag: {maz.stop:d} (nicht: {zuletztGeladen.uebertragslaufStop:d})";
                    }
                }
            }

            // Grand total over all transfer lines, drawn in black with no branch and no
            // department.
            zeichneSumme("Summe", string.Empty, Color.Black, [.. zuletztGeladen.Data.Values], null, null);

            // Letzte Position wiederherstellen
            if (rememberPosition && sortspalte != null)
            {
                // Any sort order other than Ascending is mapped to Descending.
                ListSortDirection richtung = sortorder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                dataGridView1.Sort(sortspalte, richtung);
            }
            else
            {
                // Sorting by the hidden key restores the grouping by branch, department and name.
                dataGridView1.Sort(ColumnSortierspalte, ListSortDirection.Ascending);
            }

            // The old cell indices are reused only if the row count is unchanged; otherwise they
            // could point at other rows or beyond the grid.
            if (rememberPosition && rowIndex > -1 && dataGridView1.Rows.Count == prevRowCount)
            {
                dataGridView1.CurrentCell = dataGridView1[colIndex, rowIndex];
                // The first visible row is restored using column 1.
                dataGridView1.FirstDisplayedCell = dataGridView1[1, vsrow];
            }
            else
            {
                // Otherwise the first row is selected and scrolled into view, if there is one.
                if (dataGridView1.Rows.Count > 0)
                {
                    dataGridView1.CurrentCell = dataGridView1[1, 0];
                    dataGridView1.FirstDisplayedCell = dataGridView1[1, 0];
                }
            }
        }
    }
}
