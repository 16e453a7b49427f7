using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Box with a title bar on top; a click on the title folds the box down to the bar and back.
    /// The title bar is the first child, so the designer code of the derived boxes moves their own
    /// controls in front of it (SetChildIndex 0) and the bar is docked first, at the very top.
    /// </summary>
    public class controllCollapsable : UserControl
    {
        private const int StandardHoeheAusgeklappt = 150;
        private readonly Label labelUeberschrift;
        private bool minimiert;
        private int hoeheAusgeklappt;
        private string ueberschrift = string.Empty;

        public controllCollapsable()
        {
            labelUeberschrift = new Label
            {
                Dock = DockStyle.Top,
                Height = 16,
                Margin = new Padding(0),
                BackColor = SystemColors.InactiveCaption,
                ForeColor = SystemColors.InactiveCaptionText,
                Font = new Font(Control.DefaultFont, FontStyle.Bold),
                TextAlign = ContentAlignment.MiddleLeft,
                Cursor = Cursors.Hand,
                Name = "labelUeberschrift",
            };
            labelUeberschrift.Click += (s, e) => Minimiert = !Minimiert;
            Controls.Add(labelUeberschrift);
        }

        [Category("Darstellung")]
        [Description("Text in der Titelleiste")]
        public string Ueberschrift
        {
            get { return ueberschrift; }
            set { ueberschrift = value ?? string.Empty; labelUeberschrift.Text = (minimiert ? "▸ " : "▾ ") + ueberschrift; }
        }

        /// <summary>
        /// Folded, the box keeps only the title bar (plus border). The unfolded height is kept and
        /// restored; a height set while folded becomes the new unfolded height.
        /// </summary>
        [Category("Darstellung")]
        [DefaultValue(false)]
        public bool Minimiert
        {
            get { return minimiert; }
            set
            {
                if (minimiert == value) return;
                if (value) hoeheAusgeklappt = Height;
                minimiert = value;
                Ueberschrift = ueberschrift;
                Height = minimiert ? MinimiertHoehe : (hoeheAusgeklappt > MinimiertHoehe * 2 ? hoeheAusgeklappt : StandardHoeheAusgeklappt);
            }
        }

        private int MinimiertHoehe => labelUeberschrift.Height + (Height - ClientSize.Height);

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (minimiert && Dock != DockStyle.Fill && (specified & BoundsSpecified.Height) != 0 && height != MinimiertHoehe)
            {
                hoeheAusgeklappt = height;
                height = MinimiertHoehe;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }
    }
}
