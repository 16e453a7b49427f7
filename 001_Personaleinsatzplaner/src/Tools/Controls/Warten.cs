using System.Drawing;
using System.Windows.Forms;

namespace Tools.Controls
{
    /// <summary>
    /// Wait window without close button; the caller closes it. The bar runs as marquee until the
    /// caller switches it to Continuous and sets values; label1 takes the current step.
    /// </summary>
    public class Warten : Form
    {
        public Label label1 = new Label { Dock = DockStyle.Fill, Text = "Bitte warten...", Padding = new Padding(0, 8, 0, 0) };
        public ProgressBar progressBar1 = new ProgressBar { Dock = DockStyle.Top, Height = 24, Style = ProgressBarStyle.Marquee };

        public Warten()
        {
            Text = "Bitte warten";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(460, 90);
            Padding = new Padding(12);
            Controls.Add(label1);
            Controls.Add(progressBar1);
        }
    }
}
