/*
 * A combo box of BOFiliale entries that pass FilterByActive(true), loaded at construction and
 * refilled whenever Program.Stamm reports a change that includes a BOFiliale. During a refill,
 * selection events are held back. The previous choice is then found again by its ID, and if it no
 * longer exists the user is told and the form is closed.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    public class ComboBoxErweitertFiliale : ComboBoxErweitert<BOFiliale>
    {
        /// <summary>
        /// True only while Stamm_DataChanged refills the list, so the clear and reselect raise no
        /// selection events.
        /// </summary>
        private bool supressEvent;
        public ComboBoxErweitertFiliale() : base()
        {
            // In design mode nothing is loaded and no handler is attached.
            if (!Program.DesignMode)
            {
                Befuellen(Program.Stamm.Filialen.get(new FilterByActive<BOFiliale>(true)).Values.ToList());
                Program.Stamm.DataChanged += Stamm_DataChanged;
            }
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The check avoids removing a handler that was never attached, as when the control was
            // built in design mode.
            if (Program.Stamm.IsRegistered(this, nameof(Stamm_DataChanged)))
            {
                Program.Stamm.DataChanged -= Stamm_DataChanged;
            }
        }
        protected override void OnSelectedItemChanged(EventArgs e)
        {
            if (!supressEvent)
            {
                base.OnSelectedItemChanged(e);
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!supressEvent)
            {
                base.OnSelectedIndexChanged(e);
            }
        }
        void Stamm_DataChanged(object sender, DatenZentrum.DatenChangedEventArgs e)
        {
            if (e.AllChanged.Exists(x => x is BOFiliale))
            {
                supressEvent = true;
                // Saved before Befuellen, because refilling clears both the items and the
                // selection.
                var selectedFiliale = SelectedWert;
                Befuellen(Program.Stamm.Filialen.get(new FilterByActive<BOFiliale>(true)).Values.ToList());
                if (selectedFiliale != null)
                {
                    // Looks the entry up again by ID so that the fresh instance is selected. If
                    // the lookup yields null, the setter clears the selection and the check below
                    // applies.
                    SelectedWert = Program.Stamm.Filialen[selectedFiliale.ID];
                    if (SelectedWert == null)
                    {
                        var Frm = FindForm();
                        MessageBox.Show($"Stammdaten haben sich geändert. Filiale mit ID {selectedFiliale.ID} ist nicht mehr auffindbar. Fenster {Frm.Text} muss geschlossen werden.");
                        Frm.Close();
                    }
                }
                supressEvent = false;
            }
        }
    }
}
