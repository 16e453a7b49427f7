/*
 * Holds a vacation correction for one employee and date in a property grid. Korrektur and
 * ResturlaubNachher are two views of one value, with ResturlaubVorher fixed. RefreshProperties.All
 * makes the grid reread every property after either one changes.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsKorrekturEditor
    {
        [RefreshProperties(RefreshProperties.All)]
        [Category("3. Was")]
        public decimal Korrektur { get; set; }

        [ReadOnly(true)]
        [Category("4. Resturlaub")]
        [DisplayName("4.1. Vorher")]
        public decimal ResturlaubVorher { get; set; }

        [Category("4. Resturlaub")]
        [DisplayName("4.2. Nachher")]
        [RefreshProperties(RefreshProperties.All)]
        public decimal ResturlaubNachher
        {
            get
            {
                return ResturlaubVorher + Korrektur;
            }
            set
            {
                // Storing only the difference keeps both fields consistent: Vorher 10 and Nachher
                // 7 give Korrektur -3.
                Korrektur = value - ResturlaubVorher;
            }
        }


        [ReadOnly(true)]
        [Category("Wann")]
        [DisplayName("Stichtag")]
        public DateTime Datum { get; set; }

        [ReadOnly(true)]
        public BOMitarbeiter Mitarbeiter { get; set; }
    }
}
