using System.Drawing;
using System.Windows.Forms;

namespace Tools.Screen
{
    public static class Capture
    {
        /// <summary>
        /// Screenshot of all screens together (the virtual screen).
        /// </summary>
        public static Bitmap CaptureFullScreen()
        {
            Rectangle r = SystemInformation.VirtualScreen;
            var bmp = new Bitmap(r.Width, r.Height);
            using (var g = Graphics.FromImage(bmp))
                g.CopyFromScreen(r.Left, r.Top, 0, 0, r.Size);
            return bmp;
        }
    }
}
