/*
 * Applies break-check corrections to planned allocations. Each non-empty correction list is cast
 * to Param and run as one ModifyAllocation action against Program.Stamm, and any resulting error
 * message is shown in a message box.
 */
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using System.Linq;
using Personaleinsatzplaner.BusinessModell.Interfaces;
using System.Windows.Forms;
using Personaleinsatzplaner.Aktionen;

namespace Personaleinsatzplaner.Berechnungen {
    public class PausenpruefungKorrekturEinteilungen : PausenpruefungKorrektur {

        public PausenpruefungKorrekturEinteilungen(Pausenpruefung parent, IPauseneinstellungen pauseneinstellungen) : base(parent, pauseneinstellungen) { }

        public override void KorrekturLaengeDurchfuehren() {
            if (EinfuegenNoetigKorrekturenCount > 0) {
                // Cast<Param> throws InvalidCastException during ToList if any correction is not a
                // Param.
                ModifyAllocation newAction = new ModifyAllocation(EinfuegenNoetigKorrekturen.Cast<Param>().ToList(), Program.Stamm);
                newAction.ausfuehren();
                if (newAction.Fehler != null) {
                    MessageBox.Show(newAction.Fehler.Message);
                }
            }
        }

        public override void KorrekturLagerungDurchfuehren() {
            if (VerschiebenNoetigKorrekturenCount > 0) {
                ModifyAllocation newAction = new ModifyAllocation(VerschiebenNoetigKorrekturen.Cast<Param>().ToList(), Program.Stamm);
                newAction.ausfuehren();
                // A failure is read from Fehler after ausfuehren; its message is shown, and the
                // method still returns normally.
                if (newAction.Fehler != null) {
                    MessageBox.Show(newAction.Fehler.Message);
                }
            }
        }
    }
}
