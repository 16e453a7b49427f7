/*
 * Describes a citizenship master-data record holding a display name of at most 80 characters and
 * an active flag, both edited through property-grid attributes. It is stored in table
 * tbl_stamm_staatsbuergerschaft and belongs to the Staatsbuergerschaften container of a
 * DatenZentrum. GUIErstelleStandardwerte seeds the region's home country as one entry and adds
 * nothing for regions other than DE, AT and CH.
 */
using System.Windows.Forms;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Personaleinsatzplaner.Presentation.Helper;
using Personaleinsatzplaner.Presentation.Forms;
using Cliver;
using System.Data.Entity;
using Personaleinsatzplaner.Aktionen;
using System.Data.Entity.Validation;
using System.Transactions;

namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(DatenbankKlassenConverter<BOStaatsbuergerschaft>))]
    [Category("Was")]
    [DisplayName("Staatsbürgerschaft")]
    [DefaultProperty("Bezeichnung")]
    [BeiProgrammstartLaden()]
    public class BOStaatsbuergerschaft : datenbankKlasse_Stammdaten1, IStammdatenEintragPflicht, IDatenfeldBezeichnung, IDatenfeldAktiv
    {
        [Category("Eigenschaften")]
        [Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DefaultValue(true)]
        public bool Aktiv { get; set; }

        [Category("Eigenschaften")]
        [Description("Eindeutige Bezeichnung (max. 80 Zeichen)")]
        [StringLength(80, ErrorMessage = "Max. 80 Zeichen.")]
        [Required(ErrorMessage = "Bezeichnung erforderlich")]
        public string Bezeichnung { get; set; }
        #region IStammdatenEintragPflicht Member
        

        public override string GruppenName
        {
            get
            {
                return "Staatsbürgerschaften";
            }
        }

       
        /// <summary>
        /// The container returned here is the same one that GUIErstelleStandardwerte adds its seed
        /// entry to.
        /// </summary>
        public override  IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Staatsbuergerschaften;
            }

        /// <summary>
        /// Hidden from the property grid; it returns the instance itself.
        /// </summary>
        [Browsable(false)]
        public BOStaatsbuergerschaft Self { get { return this; } }

        public override string TabellenName
        {
            get
            {
                return "tbl_stamm_staatsbuergerschaft";
            }
        }


        /// <summary>
        /// Unlike the residence-title seed, this entry is created active. Regions other than DE, AT
        /// and CH return before anything is added.
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            BOStaatsbuergerschaft entry = new BOStaatsbuergerschaft () { Aktiv = true };

            if (region.IsDE)
            {
                entry.Bezeichnung = "Deutschland";
            }
            else if (region.IsAT)
            {
                entry.Bezeichnung = "Österreich";
            }
            else if (region.IsCH)
            {
                entry.Bezeichnung = "Schweiz";
            }
            else
            {
                return;
            }
            datenZentrum.Staatsbuergerschaften.AddInklInDBNeuAnlegen(entry);
            }

        #endregion


        /// <summary>
        /// Formats as the name plus the ID in brackets, e.g. "Schweiz (2)".
        /// </summary>
        public override string ToStringUserReadable()
        {
            return string.Format("{0} ({1})", this.Bezeichnung,this.ID);
        }
    }
}
