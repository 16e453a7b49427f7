using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tools.Controls
{
    /// <summary>
    /// Starts the worker when shown, shows its reported percentage and text, and closes when the
    /// worker completes. An error from the work is shown before closing. The handlers are removed
    /// again, so the same worker can be run by a new dialog.
    /// </summary>
    public class ProgressDialog : Form
    {
        private readonly BackgroundWorker worker;
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 24 };
        private readonly Label label = new Label { Dock = DockStyle.Fill, Text = "Bitte warten...", Padding = new Padding(0, 8, 0, 0) };

        public ProgressDialog(BackgroundWorker worker)
        {
            this.worker = worker;
            Text = "Bitte warten";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(460, 90);
            Padding = new Padding(12);
            Controls.Add(label);
            Controls.Add(progressBar);
            worker.ProgressChanged += Worker_ProgressChanged;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!worker.IsBusy)
                worker.RunWorkerAsync();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing is only allowed once the work has ended.
            if (worker.IsBusy)
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, e.ProgressPercentage));
            if (e.UserState != null)
                label.Text = e.UserState.ToString();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            worker.ProgressChanged -= Worker_ProgressChanged;
            worker.RunWorkerCompleted -= Worker_RunWorkerCompleted;
            if (e.Error != null)
                MessageBox.Show(this, e.Error.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Close();
        }
    }
}
