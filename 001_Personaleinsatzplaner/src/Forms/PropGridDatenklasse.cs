using System;
using System.Windows.Forms;
using Personaleinsatzplaner.Presentation;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Generic editor for one business object. The grid edits a copy, so Abbrechen leaves the
    /// object as it was; what happens on OK depends on the Rueckgabemodus.
    /// </summary>
    public partial class PropGridDatenklasse : StandardVorlage
    {
        public enum Rueckgabemodus
        {
            /// <summary>The changes go into the object itself, which is saved and returned.</summary>
            SpeichernUndOriginalAusgeben,
            /// <summary>Nothing is saved; the edited copy is returned and the object stays as it was.</summary>
            NichtSpeichernUndKopieAusgeben,
            /// <summary>The changes go into the object itself, which is returned unsaved.</summary>
            NichtSpeichernUndOriginalAusgeben
        }

        private Rueckgabemodus modus;
        private datenbankKlasse original;
        protected datenbankKlasse Kopie { get; private set; }

        public PropGridDatenklasse()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when the user cancels (or closes the window).
        /// </summary>
        public static datenbankKlasse ShowDialog(Rueckgabemodus modus, datenbankKlasse objekt)
        {
            return ShowDialog(new PropGridDatenklasse(), modus, objekt);
        }

        protected static datenbankKlasse ShowDialog(PropGridDatenklasse f, Rueckgabemodus modus, datenbankKlasse objekt)
        {
            using (f)
            {
                f.modus = modus;
                f.original = objekt;
                f.Kopie = (datenbankKlasse)objekt.Clone();
                f.Text = objekt.ID == -1 ? $"Neuer {objekt.GruppenName} Eintrag" : $"{objekt.GruppenName}: {objekt.ToStringUserReadable()}";
                f.buttonSpeichern.Text = modus == Rueckgabemodus.SpeichernUndOriginalAusgeben ? "Speichern" : "Übernehmen";
                f.propertyGrid1.SelectedObject = f.Kopie;
                ReadOnlyPropGrid.CollapseAndExpandDefault(f.propertyGrid1);
                f.Geladen();
                if (f.ShowDialog(Program.Hauptfenster != null && Program.Hauptfenster.Visible ? Program.Hauptfenster : null) != DialogResult.OK)
                {
                    return null;
                }
                return modus == Rueckgabemodus.NichtSpeichernUndKopieAusgeben ? f.Kopie : f.original;
            }
        }

        /// <summary>
        /// Hook for derived editors, called once the copy is in the grid.
        /// </summary>
        protected virtual void Geladen()
        {
        }

        private void buttonSpeichern_Click(object sender, EventArgs e)
        {
            if (modus == Rueckgabemodus.SpeichernUndOriginalAusgeben)
            {
                // Saving can fail (incomplete data, missing permission, database). The object is
                // then put back as it was and the window stays open for corrections.
                datenbankKlasse sicherung = (datenbankKlasse)original.Clone();
                var status = original.DatenbankStatus;
                original.UebernehmenVon(Kopie, true);
                try
                {
                    original.Speichern();
                }
                catch (Exception ex)
                {
                    original.UebernehmenVon(sicherung, true);
                    original.DatenbankStatus = status;
                    Cliver.Message.Error(ex.Message);
                    return;
                }
            }
            else if (modus == Rueckgabemodus.NichtSpeichernUndOriginalAusgeben)
            {
                original.UebernehmenVon(Kopie, true);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonAbbrechen_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
