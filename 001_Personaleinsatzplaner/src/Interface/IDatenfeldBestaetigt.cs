/*
 * A confirmed flag plus an event-handler-shaped method that switches it from the UI.
 */
using System;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldBestaetigt
    {
        bool Bestaetigt { get; set; }

        void GUISwitchBestaetigtStatus(object sender, EventArgs e);
    }
}
