using System;
using System.Collections.Generic;

namespace Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung
{
    /// <summary>
    /// Rows for each day. Columns for each object id.
    /// </summary>
    public class DatumMulticolumnCompareLayer : DatumMulticolumnLayer
    {
        /// <summary>
        /// Planvergleich-Modus.
        /// </summary>
        public PlanVergleichMode Mode { get; private set; }

		/// <summary>
		/// Rows, columns and caption are set up by the base layer; this class only adds the
		/// comparison mode.
		/// </summary>
		public DatumMulticolumnCompareLayer(DateTime pStart, DateTime pStop, IEnumerable<int> pColumnObjects, string pCaption, PlanVergleichMode pMode)
			: base(pStart, pStop, pColumnObjects, pCaption)
		{
            Mode = pMode;
		}
	}
}
