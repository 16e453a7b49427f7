using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung
{
    /// <summary>
    /// Reports a change of a BOMitarbeiterumsatz.
    /// </summary>
    public class ChangeReporter
    {
        /// <summary>
        /// Value befor change. Can be compared with BOMitarbeiterumsatz.Wert.
        /// </summary>
        public decimal WertVorChange { get; set; }
        /// <summary>
        /// The one that got changed.
        /// </summary>
        public PlanEinheit MainChange { get; set; }
        /// <summary>
        /// Following changes. One change leads to one(!) other change.
        /// </summary>
        public IEnumerable<PlanEinheit> FollowingChanges { get; set; }
        /// <summary>
        /// Error text or null if no error occured.
        /// </summary>
        public string ErrorText { get; set; }

        /// <summary>
        /// FollowingChanges starts as an empty sequence rather than null, so callers can enumerate
        /// it without a check; MainChange and ErrorText stay null until set.
        /// </summary>
        public ChangeReporter(decimal pWertVorChange)
        {
            this.WertVorChange = pWertVorChange;
            this.FollowingChanges = Enumerable.Empty<PlanEinheit>();
        }
    }
}
