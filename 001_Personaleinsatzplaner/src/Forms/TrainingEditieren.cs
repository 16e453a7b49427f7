using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Editor for a training: the property grid of PropGridDatenklasse plus the list of the
    /// assignments to it, newest first.
    /// </summary>
    public class TrainingEditieren : PropGridDatenklasse
    {
        private ListView listViewTeilnehmer;

        public TrainingEditieren()
        {
            listViewTeilnehmer = new ListView
            {
                Dock = DockStyle.Bottom,
                Height = 160,
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                Name = "listViewTeilnehmer",
            };
            listViewTeilnehmer.Columns.Add("Datum", 80);
            listViewTeilnehmer.Columns.Add("Mitarbeiter", 200);
            listViewTeilnehmer.Columns.Add("Filiale", 120);
            Controls.Add(listViewTeilnehmer);
            Controls.SetChildIndex(listViewTeilnehmer, 1);
            Height += listViewTeilnehmer.Height;
        }

        /// <summary>
        /// Saves on OK and returns the training, or null when cancelled.
        /// </summary>
        public static BOTraining ShowDialog(BOTraining training)
        {
            return (BOTraining)ShowDialog(new TrainingEditieren(), Rueckgabemodus.SpeichernUndOriginalAusgeben, training);
        }

        protected override void Geladen()
        {
            BOTraining training = (BOTraining)Kopie;
            // A new training (ID -1) has no assignments yet.
            var zuteilungen = Program.Stamm.EinteilungMitarbeiterTraining.Values
                .Where(x => x.Training != null && training.ID != -1 && x.Training.ID == training.ID)
                .OrderByDescending(x => x.Datum).ThenBy(x => x.Mitarbeiter.Bezeichnung);
            foreach (BOEinteilung_mitarbeiter_training z in zuteilungen)
            {
                listViewTeilnehmer.Items.Add(new ListViewItem(new[] { z.Datum.ToString("d"), z.Mitarbeiter.Bezeichnung, z.Mitarbeiter.ParentFiliale?.Bezeichnung }) { Tag = z });
            }
            listViewTeilnehmer.Visible = listViewTeilnehmer.Items.Count > 0;
        }
    }
}
