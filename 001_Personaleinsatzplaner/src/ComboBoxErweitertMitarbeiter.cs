/*
 * Lists the BOMitarbeiter entries that pass FilterByActive(true), loaded once in the constructor
 * unless in design mode.
 */
using System.Linq;

namespace Personaleinsatzplaner
{
    public class ComboBoxErweitertMitarbeiter : ComboBoxErweitert<BOMitarbeiter>
    {
        public ComboBoxErweitertMitarbeiter() : base()
        {
            if (!Program.DesignMode)
            {
                Befuellen(Program.Stamm.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.ToList());
            }
        }
    }
}
