using System;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Helpers for DataGridView display settings.
    /// </summary>
    public static class DataGridViewExtensions
    {
        /// <summary>
        /// Das hier ist die eigentlich Lösung ein DataGridView Flickerfrei zu bekommen.
        /// </summary>
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            // DoubleBuffered is a non-public instance property of Control, so it can only be set
            // through reflection.
            Type dgvType = dgv.GetType();
            var pi = dgvType.GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // If the property is not found, the call does nothing instead of throwing.
            pi?.SetValue(dgv, setting, null);
        }
    }
}
