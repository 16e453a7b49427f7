/*
 * Builds a window with a vertical column of fixed-size buttons, each forwarding its click to a
 * handler or the help method of the main window. Knopf creates and adds one button and binds the
 * given action, so adding an entry needs only one more call in the constructor.
 */
using System;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Schnellstart-Fenster im Hauptfenster: je eine Schaltfläche für die häufigsten Aufgaben. Jede
    /// ruft denselben Menüpunkt des Hauptfensters auf, samt dessen Berechtigungsprüfung.
    /// </summary>
    public class Schnellstart : Form
    {
        public Schnellstart()
        {
            Text = "Schnellstart";
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            // GrowOnly lets the form grow to fit the button panel but never shrink below its
            // starting size.
            AutoSizeMode = AutoSizeMode.GrowOnly;

            var knoepfe = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
            // The handlers receive this form as sender, not the clicked button.
            Knopf(knoepfe, "Tagesplanung", (h, e) => h.toolStripMenuItemPersonaleinsatz_Click(this, e));
            Knopf(knoepfe, "Wochen-/Monatsplanung", (h, e) => h.toolStripMenuItemUrlaubsplanung_Click(this, e));
            Knopf(knoepfe, "Stundenblatt", (h, e) => h.stundenblattToolStripMenuItem_Click(this, e));
            Knopf(knoepfe, "Stammdaten", (h, e) => h.anzeigenToolStripMenuItem_Click(this, e));
            Knopf(knoepfe, "Auswertungen", (h, e) => h.toolStripMenuItemAuswertungen_Click(this, e));
            Knopf(knoepfe, "Aufräumen und Fehler finden", (h, e) => h.AufraeumenUndFehlerFindenToolStripMenuItem_Click(this, e));
            Knopf(knoepfe, "Hilfe", (h, e) => h.user_hilfeAnzeigen());
            Controls.Add(knoepfe);
        }

        private static void Knopf(FlowLayoutPanel panel, string text, Action<MdiHost, EventArgs> aktion)
        {
            var knopf = new Button { Text = text, Width = 240, Height = 36 };
            // Program.Hauptfenster is read when the button is clicked, not when it is built, so
            // the action goes to whatever main window is set at that moment.
            knopf.Click += (s, e) => aktion(Program.Hauptfenster, e);
            panel.Controls.Add(knopf);
        }
    }
}
