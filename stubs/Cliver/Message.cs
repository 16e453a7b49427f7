// Stand-in for Cliver.Message, the dialog helpers of the outside Cliver library, which no package
// registry serves. Only the members the program calls, over plain WinForms dialogs.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Cliver
{
    public static class Message
    {
        public enum MessageFormat { DEFAULT }

        /// <summary>
        /// Back colors for the buttons of the next Ask/Show dialog, in button order. The next dialog
        /// uses them once.
        /// </summary>
        public static Color[] NextTime_ButtonColors { get; set; }

        static string Caption => Application.ProductName;

        public static void Inform(string message)
        {
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void Error(string message)
        {
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// True when the user answers Yes. With dangerButton false, No gets the focus so that Enter
        /// does not confirm; addCancelButton adds a Cancel button, which counts as No.
        /// </summary>
        public static bool YesNo(string question, bool dangerButton = true, bool addCancelButton = false)
        {
            return YesNo(Caption, question, dangerButton, addCancelButton);
        }

        public static bool YesNo(string caption, string question, bool dangerButton = true)
        {
            return YesNo(caption, question, dangerButton, false);
        }

        static bool YesNo(string caption, string question, bool dangerButton, bool addCancelButton)
        {
            var r = MessageBox.Show(question, caption, addCancelButton ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, dangerButton ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
            return r == DialogResult.Yes;
        }

        /// <summary>
        /// Shows one button per answer and returns the index of the chosen one, or -1 when the dialog
        /// is closed without a choice. defaultButton is the index that Enter picks (-1: none).
        /// </summary>
        public static int Ask(string question, int defaultButton = 0, params string[] buttons)
        {
            return ShowDialog(SystemIcons.Question, question, defaultButton, buttons);
        }

        public static int Ask(string question, MessageFormat format, params string[] buttons)
        {
            return ShowDialog(SystemIcons.Question, question, 0, buttons);
        }

        /// <summary>As Ask; cancel tells that the user closed the dialog without choosing.</summary>
        public static int Ask(out bool cancel, string question, int defaultButton, params string[] buttons)
        {
            int r = ShowDialog(SystemIcons.Question, question, defaultButton, buttons);
            cancel = r < 0;
            return r;
        }

        public static int Show(Icon icon, string message, int? defaultButton, params string[] buttons)
        {
            return ShowDialog(icon, message, defaultButton ?? 0, buttons);
        }

        public static int Show(Icon icon, string message, params string[] buttons)
        {
            return ShowDialog(icon, message, 0, buttons);
        }

        static int ShowDialog(Icon icon, string message, int defaultButton, string[] buttons)
        {
            Color[] colors = NextTime_ButtonColors;
            NextTime_ButtonColors = null;
            using (var dialog = new AskForm(icon, message ?? string.Empty, buttons ?? new string[0], defaultButton, colors))
            {
                dialog.Text = Caption;
                dialog.ShowDialog();
                return dialog.Answer;
            }
        }

        /// <summary>The message with an icon on the left and one button per answer below.</summary>
        sealed class AskForm : Form
        {
            public int Answer { get; private set; } = -1;

            public AskForm(Icon icon, string message, string[] buttons, int defaultButton, Color[] colors)
            {
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterScreen;
                MinimizeBox = MaximizeBox = ShowInTaskbar = false;
                AutoSize = true;
                AutoSizeMode = AutoSizeMode.GrowAndShrink;
                KeyPreview = true;
                KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) Close(); };

                var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
                var picture = new PictureBox { Image = icon?.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Margin = new Padding(0, 0, 10, 0) };
                Size textSize = TextRenderer.MeasureText(message, Font, new Size(560, 0), TextFormatFlags.WordBreak);
                var text = new TextBox
                {
                    Text = message.Replace("\r\n", "\n").Replace("\n", Environment.NewLine),
                    Multiline = true,
                    ReadOnly = true,
                    BorderStyle = BorderStyle.None,
                    BackColor = BackColor,
                    TabStop = false,
                    Size = new Size(Math.Max(textSize.Width + 20, 300), Math.Min(textSize.Height + 10, 400)),
                    ScrollBars = textSize.Height + 10 > 400 ? ScrollBars.Vertical : ScrollBars.None,
                };
                var buttonPanel = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0, 10, 0, 0) };
                for (int i = 0; i < buttons.Length; i++)
                {
                    int index = i;
                    var button = new Button { Text = buttons[i], AutoSize = true, MinimumSize = new Size(80, 26) };
                    if (colors != null && i < colors.Length)
                        button.BackColor = colors[i];
                    button.Click += (s, e) => { Answer = index; Close(); };
                    buttonPanel.Controls.Add(button);
                    if (i == defaultButton)
                    {
                        AcceptButton = button;
                        Shown += (s, e) => button.Focus();
                    }
                }
                // Side by side when they fit in 640 pixels, otherwise one below the other.
                if (buttonPanel.Controls.Cast<Control>().Sum(b => b.GetPreferredSize(Size.Empty).Width + 6) > 640)
                {
                    buttonPanel.FlowDirection = FlowDirection.TopDown;
                    int width = buttonPanel.Controls.Cast<Control>().Max(b => b.GetPreferredSize(Size.Empty).Width);
                    foreach (Control b in buttonPanel.Controls)
                        b.MinimumSize = new Size(width, 26);
                }
                layout.Controls.Add(picture, 0, 0);
                layout.Controls.Add(text, 1, 0);
                layout.Controls.Add(buttonPanel, 1, 1);
                Controls.Add(layout);
            }
        }
    }
}
