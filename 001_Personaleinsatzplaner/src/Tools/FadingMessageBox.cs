/*
 * Shows a modal, topmost message window that closes itself after a delay and fades out during its
 * last second. The delay is measured from when the window first appears: the Shown handler sets a
 * deadline and starts a 50 ms timer. Each tick compares the current time with that deadline,
 * lowers Opacity once less than a second is left and closes the form when none is left. The using
 * blocks dispose the form and the timer once ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tools
{
    /// <summary>
    /// Message window that stays for the given seconds and then fades out within one more second.
    /// Show blocks until the window is gone; a click on the text closes it earlier.
    /// </summary>
    public static class FadingMessageBox
    {
        public static void Show(string text, string titel, int sekunden)
        {
            using (var f = new Form
            {
                Text = titel,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                TopMost = true,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(20),
            })
            using (var timer = new Timer { Interval = 50 })
            {
                var label = new Label { Text = text, AutoSize = true, MaximumSize = new Size(520, 0), Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 11f) };
                label.Click += (s, e) => f.Close();
                f.Controls.Add(label);
                // The timer only starts in the Shown handler, after ende has been set, so no tick
                // ever compares against this placeholder value.
                DateTime ende = DateTime.MinValue;
                timer.Tick += (s, e) =>
                {
                    // Opacity takes values from 0 to 1, so the remaining seconds can be used
                    // directly. For example, 0.4 seconds left gives 40% opacity.
                    double rest = (ende - DateTime.Now).TotalSeconds;
                    if (rest <= 0)
                    {
                        timer.Stop();
                        f.Close();
                    }
                    else if (rest < 1)
                        f.Opacity = rest;
                };
                f.Shown += (s, e) =>
                {
                    // Negative values count as zero, so the window always lives for at least the
                    // one fading second. For example, sekunden = 3 gives four seconds, and fading
                    // starts after the third.
                    ende = DateTime.Now.AddSeconds(Math.Max(0, sekunden) + 1);
                    timer.Start();
                };
                f.ShowDialog();
            }
        }
    }
}
