/*
 * A base form that shows a short description in a tool strip at the top, shortened to fit the
 * strip's width. The strip starts hidden; when it has been made visible, Load puts the description
 * into its label once. Each resize trims the text again and shows the window icon only while the
 * form is maximized. Clicking the label shows the full description in a message.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Personaleinsatzplaner.Forms
{
    public class StandardVorlage : Form
    {
        public StandardVorlage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Description for the tool strip; while empty, the label is neither filled nor trimmed and
        /// a click does nothing.
        /// </summary>
        string kurzbeschreibung = string.Empty;
        public string Kurzbeschreibung { 
            get { return kurzbeschreibung; } 
            set { kurzbeschreibung = value; } 
        }

        public System.Windows.Forms.ToolStrip toolStripBeschreibung;
        private System.Windows.Forms.ToolStripLabel toolStripBeschreibungLabel1;
        private ToolStripStatusLabel toolStripStatusLabel1;


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StandardVorlage));
            this.toolStripBeschreibung = new System.Windows.Forms.ToolStrip();
            this.toolStripBeschreibungLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripBeschreibung.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripBeschreibung
            // 
            this.toolStripBeschreibung.BackColor = System.Drawing.Color.Khaki;
            this.toolStripBeschreibung.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBeschreibung.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBeschreibungLabel1});
            this.toolStripBeschreibung.Location = new System.Drawing.Point(0, 0);
            this.toolStripBeschreibung.Name = "toolStripBeschreibung";
            this.toolStripBeschreibung.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripBeschreibung.Size = new System.Drawing.Size(385, 25);
            this.toolStripBeschreibung.TabIndex = 10;
            this.toolStripBeschreibung.Text = "toolStripBeschreibung";
            this.toolStripBeschreibung.Visible = false;
            // 
            // toolStripBeschreibungLabel1
            // 
            this.toolStripBeschreibungLabel1.Name = "toolStripBeschreibungLabel1";
            this.toolStripBeschreibungLabel1.Size = new System.Drawing.Size(0, 22);
            this.toolStripBeschreibungLabel1.Click += new System.EventHandler(this.toolStripBeschreibungLabel1_Click);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(23, 23);
            //
            // StandardVorlage
            //
            this.ClientSize = new System.Drawing.Size(385, 289);
            this.Controls.Add(this.toolStripBeschreibung);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "StandardVorlage";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.standardVorlage_Load);
            this.Resize += new System.EventHandler(standardVorlage_Resize);
            this.toolStripBeschreibung.ResumeLayout(false);
            this.toolStripBeschreibung.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void standardVorlage_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.Kurzbeschreibung))
            {
                if (this.toolStripBeschreibung.Visible == true)
                {
                    this.toolStripBeschreibungLabel1.Text = this.Kurzbeschreibung;
                    this.TrimBeschreibungWennNoetig();
                }
            }
        }

        private void standardVorlage_Resize(object sender, EventArgs e)
        {
            // The sender is this form, so the icon is shown only while the window is maximized.
            if (((Form)sender).WindowState == FormWindowState.Maximized)
            {
                ((Form)sender).ShowIcon = true;
            }
            else
            {
                ((Form)sender).ShowIcon = false;
            }
            this.TrimBeschreibungWennNoetig();
        }

        private void TrimBeschreibungWennNoetig()
        {
            if (this.toolStripBeschreibung.Visible == true)
            {
                if (!String.IsNullOrEmpty(Kurzbeschreibung))
                {
                    this.toolStripBeschreibungLabel1.Text = TrimTextToFit(this.toolStripBeschreibungLabel1, Kurzbeschreibung, this.toolStripBeschreibung);
                }
            }
        }

        /// <summary>
        /// Returns the text unchanged if it fits; otherwise it removes one character at a time from
        /// the end until the text plus "..." fits. For example, if "abcdef..." is too wide,
        /// "abcde..." is measured next. If even "..." alone is too wide, it returns an empty
        /// string.
        /// </summary>
        private static string TrimTextToFit(ToolStripLabel toolStripLabel, string text, ToolStrip parentMenu)
        {
            // Room for the text is the strip's width minus the horizontal margin and padding of
            // both the label and the strip.
            int maxWidth = parentMenu.Width -
                    (toolStripLabel.Margin.Horizontal + toolStripLabel.Padding.Horizontal +
                    parentMenu.Padding.Horizontal
                    + parentMenu.Margin.Horizontal);
            Size textSize = TextRenderer.MeasureText(text, toolStripLabel.Font);
            if (textSize.Width <= maxWidth)
                return text;
            toolStripLabel.ToolTipText = text; // The Tooltip needs the full text.

            string shorterText = text;
            string trailing = "...";
                for (; shorterText.Length > 0; shorterText = shorterText.Substring(0, shorterText.Length - 1))
                {
                    if (TextRenderer.MeasureText(shorterText + trailing, toolStripLabel.Font).Width <= maxWidth)
                        return (shorterText + trailing);
                }

            textSize = TextRenderer.MeasureText(trailing, toolStripLabel.Font);
            if (textSize.Width > maxWidth)
            {
                return string.Empty;
            }

            return trailing;
        }

        private void toolStripBeschreibungLabel1_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Kurzbeschreibung))
            {
                Cliver.Message.Inform(Kurzbeschreibung);
            }
        }
    }
}
