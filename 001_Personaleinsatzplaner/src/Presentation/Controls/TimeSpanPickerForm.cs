/*
 * Provides a reusable pop-up with a two-month calendar and an OK button: Show sets the range, and
 * DialogResult records whether the user accepted or discarded it when the form hides.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation.Controls;

/// <summary>
/// Pop-up calendar for picking a date range. Like ExplorerForm it is hidden, not closed, so the
/// same instance is shown again. OK or leaving the pop-up accepts the range (DialogResult OK),
/// Escape discards it (Cancel); the owner reads mc.SelectionStart/SelectionEnd in its Deactivate
/// handler, which runs after the one registered here.
/// </summary>
public class TimeSpanPickerForm : Form
{
    public MonthCalendar mc;
    private Button buttonOk;

    public TimeSpanPickerForm()
    {
        InitializeComponent();
    }

    public void Show(DateTime start, DateTime stop)
    {
        // None marks that no choice has been made yet, so Deactivate can tell leaving the pop-up
        // apart from Escape.
        this.DialogResult = DialogResult.None;
        // The limit is never lowered: a range from the 1st to the 10th needs 10 days, below the
        // default 3700, so only longer ranges raise it.
        this.mc.MaxSelectionCount = Math.Max(this.mc.MaxSelectionCount, (stop.Date - start.Date).Days + 1);
        this.mc.SetSelectionRange(start.Date, stop.Date);
        Show();
    }

    private void buttonOk_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;
        Hide();
    }

    private void TimeSpanPickerForm_Deactivate(object sender, EventArgs e)
    {
        if (this.DialogResult == DialogResult.None)
            this.DialogResult = DialogResult.OK;
        Hide();
    }

    private void TimeSpanPickerForm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Escape)
        {
            this.DialogResult = DialogResult.Cancel;
            Hide();
        }
        else if (e.KeyCode == Keys.Return)
        {
            buttonOk_Click(sender, e);
        }
    }

    private void InitializeComponent()
    {
        mc = new MonthCalendar();
        buttonOk = new Button();
        SuspendLayout();
        // 
        // mc
        // 
        mc.CalendarDimensions = new Size(2, 1);
        mc.Dock = DockStyle.Fill;
        mc.Location = new Point(0, 0);
        mc.MaxSelectionCount = 3700;
        mc.Name = "mc";
        mc.ShowWeekNumbers = true;
        mc.TabIndex = 0;
        // 
        // buttonOk
        // 
        buttonOk.Dock = DockStyle.Bottom;
        buttonOk.Image = Properties.Resources.hackerl;
        buttonOk.ImageAlign = ContentAlignment.MiddleLeft;
        buttonOk.Location = new Point(0, 162);
        buttonOk.Name = "buttonOk";
        buttonOk.Size = new Size(420, 30);
        buttonOk.TabIndex = 1;
        buttonOk.Text = "OK";
        buttonOk.UseVisualStyleBackColor = true;
        buttonOk.Click += buttonOk_Click;
        // 
        // TimeSpanPickerForm
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(420, 192);
        ControlBox = false;
        Controls.Add(mc);
        Controls.Add(buttonOk);
        FormBorderStyle = FormBorderStyle.SizableToolWindow;
        KeyPreview = true;
        Name = "TimeSpanPickerForm";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.Manual;
        Text = "Zeitraum auswählen";
        TopMost = true;
        Deactivate += TimeSpanPickerForm_Deactivate;
        KeyDown += TimeSpanPickerForm_KeyDown;
        ResumeLayout(false);
    }
}
