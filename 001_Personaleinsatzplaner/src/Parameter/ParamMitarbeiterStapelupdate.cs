/*
 * Holds the employees for a batch update, chosen through an editor that filters by department,
 * employment and company, plus an optional vacation-entitlement filter. isValid only ensures the
 * employee list is non-null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Tools.UITypeEditors;
using Personaleinsatzplaner.Presentation.Dialoge;
using Tools;

namespace Personaleinsatzplaner.Parameter
{
    public class ParamMitarbeiterStapelupdate : IParameterValidierung
    {
        [TypeConverter(typeof(MitarbeiterListConverter))]
        [Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungUndFirmaAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Wer")]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }

        /// <summary>
        /// Nullable, so leaving it empty means the filter is unset, as its description says.
        /// </summary>
        [DisplayName("Urlaubsanspruch Tage")]
        [Description("Optional. Innerhalb der ausgewählten Mitarbeiter nach diesem Kriterium filtern.")]
        [Category("Filter")]
        public int? FilterByUrlaubsanspruch { get; set; }


        public string isValid()
        {
            if (this.Mitarbeiter == null)
                this.Mitarbeiter = new List<BOMitarbeiter>();

            return string.Empty;
        }

    }
}
