using System;
using System.Linq;
using System.Windows.Forms;

namespace Tools.Controls
{
    public static class MultiLineEditor
    {
        /// <summary>
        /// Lets the user edit the lines in a dialog. Returns the same array when the dialog is
        /// cancelled or nothing was changed, else a new array with the edited lines.
        /// </summary>
        public static string[] EditText(string[] zeilen)
        {
            string bisher = string.Join(Environment.NewLine, zeilen ?? new string[0]);
            using (var form = new Form { Text = "Text bearbeiten", Width = 640, Height = 480, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, ShowInTaskbar = false })
            using (var box = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsReturn = true, AcceptsTab = true, Dock = DockStyle.Fill, Text = bisher })
            using (var leiste = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true })
            using (var abbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel })
            using (var ok = new Button { Text = "OK", DialogResult = DialogResult.OK })
            {
                leiste.Controls.Add(abbrechen);
                leiste.Controls.Add(ok);
                form.Controls.Add(box);
                form.Controls.Add(leiste);
                form.CancelButton = abbrechen;
                if (form.ShowDialog() != DialogResult.OK || box.Text == bisher)
                    return zeilen;
                return box.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).ToArray();
            }
        }
    }
}
