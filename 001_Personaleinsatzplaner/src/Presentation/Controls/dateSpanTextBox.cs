/*
 * Turns free text into a whole-day date range held in DateStart and DateStop. On Enter or
 * validation the text is parsed, the dates are clamped and cut to days, and the box is redrawn in
 * a fixed format, so after editing the text shows the stored range. Accepted input is two dates
 * joined by '-', a keyword from DateSpanShortcutDic, a month or weekday name of the current
 * culture, a four-digit year, a holiday name of the current year, or a single value for
 * DateConverter.parseString. Most of these words also feed the Suggest autocomplete list built in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Tools.Time;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Presentation.Controls;

public class DateSpanTextBox : TextBox
{
    public DateSpanTextBox()
    {
        this.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
        this.AutoCompleteSource = AutoCompleteSource.CustomSource;

        if (Program.DesignMode == false)
        {
            // Only holidays of the year current at construction are loaded, keyed by lower-case
            // name to match the lowered input; two holidays whose lower-cased names coincide make
            // ToDictionary throw.
            feiertage = Program.Stamm.Feiertage.Values.Where(x => x.Datum.Year == DateTime.Now.Year).ToDictionary(x => x.Bezeichnung.ToLower(), y => y.Datum);


            AutoCompleteCustomSource.AddRange(feiertage.Keys.ToArray());
            AutoCompleteCustomSource.AddRange(DateConverter.DateShortcutDic.Keys.ToArray());
            AutoCompleteCustomSource.AddRange(DateSpanShortcutDic.Keys.ToArray());
            AutoCompleteCustomSource.AddRange(DateTimeFormatInfo.CurrentInfo.MonthNames);
            AutoCompleteCustomSource.AddRange(DateTimeFormatInfo.CurrentInfo.DayNames);
        }
    }

    public void drawDateSelectionTextBox(DateTime dateStart, DateTime dateStop)
    {
        this.DateStart = dateStart;
        this.DateStop = dateStop;

        // The comparison uses the clamped, day-truncated values: a start of 5 Jan 14:00 and a stop
        // of 5 Jan 09:00 both become 5 Jan and are drawn as a single date.
        if (this.DateStart < this.DateStop)
        {
            this.Text = string.Format("{0:ddd dd.MM.yy} - {1:ddd dd.MM.yy}", this.DateStart, this.DateStop);
        }
        else if (this.DateStart == this.DateStop)
        {
            this.Text = this.DateStart.ToString("ddd dd.MM.yy");
        }
        else
        {
            throw new InvalidOperationException("Stop darf nicht kleiner als Start sein");
        }
    }
    private void parseDateSelectionTextBox()
    {
        DateTime? dt1 = null, dt2 = null;

        var txt = this.Text.ToLower().Trim();

        // Input like '01.01.24 - 31.01.24' splits into two parts; text with two or more dashes
        // gives three or more parts and nothing is parsed.
        var packets = txt.Split('-');

        if (!string.IsNullOrEmpty(txt) && packets.Length.IsBetweenII(1, 2))
        {
            if (packets.Length == 2)
            {
                dt1 = DateConverter.parseString(packets[0]);
                dt2 = DateConverter.parseString(packets[1]);
            }
            else
            {
                DateSpanShortcut shortcut;
                // Keywords are tried before any other reading of the text, and the dictionary keys
                // must be lower case because txt has been lowered.
                if (DateSpanShortcutDic.TryGetValue(txt, out shortcut))
                {
                    if (shortcut == DateSpanShortcut.woche)
                    {
                        dt1 = DateTime.Now.Date.GetWeek().StartOfWeek;
                        dt2 = DateTime.Now.Date.GetWeek().StopOfWeek;
                    }
                    else if (shortcut == DateSpanShortcut.vorwoche)
                    {
                        dt1 = DateTime.Now.Date.GetWeek().AddWeeks(-1).StartOfWeek;
                        dt2 = DateTime.Now.Date.GetWeek().AddWeeks(-1).StopOfWeek;
                    }
                    else if (shortcut == DateSpanShortcut.folgewoche)
                    {
                        dt1 = DateTime.Now.Date.GetWeek().AddWeeks(1).StartOfWeek;
                        dt2 = DateTime.Now.Date.GetWeek().AddWeeks(1).StopOfWeek;
                    }
                    else if (shortcut == DateSpanShortcut.monat)
                    {
                        dt1 = DateTime.Now.GetMonth().StartOfMonth;
                        dt2 = DateTime.Now.GetMonth().StopOfMonth;
                    }
                    else if (shortcut == DateSpanShortcut.vormonat)
                    {
                        dt1 = DateTime.Now.GetMonth().AddMonths(-1).StartOfMonth;
                        dt2 = DateTime.Now.GetMonth().AddMonths(-1).StopOfMonth;
                    }
                    else if (shortcut == DateSpanShortcut.folgemonat)
                    {
                        dt1 = DateTime.Now.GetMonth().AddMonths(1).StartOfMonth;
                        dt2 = DateTime.Now.GetMonth().AddMonths(1).StopOfMonth;
                    }
                    else if (shortcut == DateSpanShortcut.jahr)
                    {
                        dt1 = new DateTime(DateTime.Now.Year, 1, 1);
                        dt2 = new DateTime(DateTime.Now.Year, 12, 31);
                    }
                    else
                    {
                        throw new InvalidOperationException("unbehandelter Fall: " + shortcut.ToString());
                    }
                }
                else if (DateTimeFormatInfo.CurrentInfo.MonthNames.Contains(txt, StringComparer.OrdinalIgnoreCase))
                {
                    // Example: the name of February in 2024 gives 01.02.24 to 01.03.24 minus one
                    // day, which is 29.02.24.
                    int monat = DateTime.ParseExact(txt, "MMMM", CultureInfo.CurrentCulture).Month;
                    dt1 = new DateTime(DateTime.Now.Year, monat, 1);
                    var dt = new DateTime(DateTime.Now.Year, monat, 1).AddMonths(1);
                    dt2 = dt.AddDays(-1);
                }
                else if (DateTimeFormatInfo.CurrentInfo.DayNames.Contains(txt, StringComparer.OrdinalIgnoreCase))
                {
                    // A weekday name picks that day in the current week and leaves dt2 null, so
                    // the range becomes one day.
                    dt1 = DateTime.Now.GetWeek()[Tools.Time.Day.convertGermanToDayOfWeek(txt, StringComparison.OrdinalIgnoreCase)];
                }
                else if (txt.Length == 4 && txt.All(char.IsDigit) && txt.Substring(0, 2) == "20" && int.Parse(txt.Substring(2, 2)) > 12)
                {
                    dt1 = new DateTime(int.Parse(txt), 1, 1);
                    dt2 = new DateTime(int.Parse(txt), 12, 31);
                }
                else if (feiertage.ContainsKey(txt))
                {
                    dt1 = feiertage[txt];
                }
                else
                {
                    dt1 = DateConverter.parseString(packets[0]);
                }
            }
        }

        // A missing or out-of-range start empties the text; OnValidating then redraws the previous
        // DateStart and DateStop, so bad input puts the old range back instead of changing it.
        if (dt1.HasValue && dt1.HasValue && dt1.Value.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
        {
            this.DateStart = dt1.Value;

            // A missing or out-of-range stop, or one before the start, collapses the range to the
            // start day.
            if (dt2.HasValue && dt2.HasValue && dt2.Value.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX) && dt2 >= dt1)
            {
                this.DateStop = dt2.Value;
            }
            else
            {
                this.DateStop = this.DateStart;
            }
        }
        else
        {
            this.Text = string.Empty;
        }
    }

    /// <summary>
    /// Shared by parsing and autocomplete; each DateSpanShortcut found here needs its own branch in
    /// parseDateSelectionTextBox, or parsing throws InvalidOperationException.
    /// </summary>
    public static Dictionary<string, DateSpanShortcut> DateSpanShortcutDic = new() { { "woche", DateSpanShortcut.woche }, { "vorwoche", DateSpanShortcut.vorwoche }, { "folgewoche", DateSpanShortcut.folgewoche }, { "monat", DateSpanShortcut.monat }, { "vormonat", DateSpanShortcut.vormonat }, { "folgemonat", DateSpanShortcut.folgemonat }, { "jahr", DateSpanShortcut.jahr } };

    private Dictionary<string, DateTime> feiertage;

    private DateTime dateStart;

    public DateTime DateStart
    {
        get { return this.dateStart; }
        // Clamps to the supported range instead of throwing; a clamped value is stored as the
        // bound itself, and only in-range values are cut to their date.
        private set
        {
            if (value < statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                this.dateStart = statischeVariablen.SUPPORTED_DATETIME_MIN;
                return;
            }

            if (value > statischeVariablen.SUPPORTED_DATETIME_MAX)
            {
                this.dateStart = statischeVariablen.SUPPORTED_DATETIME_MAX;
                return;
            }

            this.dateStart = value.Date;
        }
    }

    private DateTime dateStop;

    public DateTime DateStop
    {
        get { return this.dateStop; }
        private set
        {
            if (value < statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                this.dateStop = statischeVariablen.SUPPORTED_DATETIME_MIN;
                return;
            }

            if (value > statischeVariablen.SUPPORTED_DATETIME_MAX)
            {
                this.dateStop = statischeVariablen.SUPPORTED_DATETIME_MAX;
                return;
            }

            this.dateStop = value.Date;
        }
    }

    public enum DateSpanShortcut
    {
        woche,
        vorwoche,
        folgewoche,
        monat,
        vormonat,
        folgemonat,
        jahr
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            // Enter runs the same parse and redraw as leaving the field, without moving focus, and
            // base.OnValidating also raises Validating for subscribers.
            OnValidating(new System.ComponentModel.CancelEventArgs());
        }

        base.OnKeyDown(e);
    }
    protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
    {
        // Parsing only updates the two dates, so the draw after it writes the normalised text
        // back.
        this.parseDateSelectionTextBox();
        this.drawDateSelectionTextBox(this.DateStart, this.DateStop);

        base.OnValidating(e);
    }
}
