/*
 * Lists the BOPlanansichtmodus entries that pass FilterByActive(true), loaded once unless in
 * design mode.
 */
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class ComboBoxErweitertPlanAnsichtModus : ComboBoxErweitert<BOPlanansichtmodus>
    {
        public ComboBoxErweitertPlanAnsichtModus() : base()
        {
            if (!Program.DesignMode)
            {
                Befuellen(Program.Stamm.Plantoolansichtmodi.get(new FilterByActive<BOPlanansichtmodus>(true)).Values.ToList());
            }
        }
        public override void Befuellen(List<BOPlanansichtmodus> _liste)
        {
            // The constructor's call also reaches this override, so every fill is sorted by Rang,
            // and entries with the same Rang are sorted by Bezeichnung.
            base.Befuellen(_liste.OrderBy(x => x.Rang).ThenBy(x => x.Bezeichnung).ToList());
        }

    }
}
