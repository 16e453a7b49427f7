/*
 * Describes a mail subscription record: a required, format-checked mail address plus a set of
 * boolean flags, each shown through the German boolean converter in the property grid. The record
 * is stored in the table named by TabellenName and belongs to the subscription container that
 * GetGetParentListe takes from the given DatenZentrum.
 */
using System.ComponentModel;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;
using System.ComponentModel.DataAnnotations;
using System.Windows.Forms;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    [BeiProgrammstartLaden]
    public class BOAbonnement : datenbankKlasse
    {
        public override string ToStringUserReadable()
        {
            // The user-facing text is the mail address alone, whereas ToString also appends the
            // ID.
            return string.Format("{0}", Mailadresse);
        }

        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Einsatzplanausdrucke { get; set; }

        public override string GruppenName => "Abonnements";

        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Krankmeldungen { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Freizeitantrag { get; set; }

        [Required(ErrorMessage = "Auswahl erforderlich")]
        [EmailAddress]
        public string Mailadresse { get; set; }

        /// <summary>
        /// Browsable(false) hides this flag from the property grid, although it stays a normal
        /// settable property; the same holds for Monats_Stundenubertrag.
        /// </summary>
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("Stundenübertrag Einteilungs-Übersicht")]
        [Browsable(false)]
        public bool Monats_Einsatzplanzusammenfassung { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("Stundenübertrag Stundenblätter")]
        [Description("mit Zusatz-Info")]
        public bool Monats_StundenblaetterMitExtraInfo { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("Stundenübertrag Übersicht")]
        [Browsable(false)]
        public bool Monats_Stundenubertrag { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("Log von Autoimport")]
        public bool Log_Autoimport { get; set; }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.BenachrichtigungsAbonnements;
        }

        [Browsable(false)]
        public BOAbonnement Self => this;

        public override string TabellenName => "tbl_stamm_abonnement";

        public override string ToString()
        {
            // Combines address and ID, so two subscriptions with the same address can still be
            // told apart.
            return $"{Mailadresse} ({ID})";
        }
    }
}
