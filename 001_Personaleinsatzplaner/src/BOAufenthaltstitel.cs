/*
 * Describes a residence-title master-data record whose own data are a display name of at most 80
 * characters and an active flag, both edited through property-grid attributes. The record is
 * stored in table tbl_stamm_aufenthaltstitel and belongs to the Aufenthaltstitel container of a
 * DatenZentrum. Selecting a title yields a context menu that merges in the no-selection actions of
 * a BOAufenthaltsgenehmigung template already bound to this title. GUIErstelleStandardwerte seeds
 * one inactive, region-specific title for DE, AT or CH and adds nothing for any other region.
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
    [TypeConverter(typeof(DatenbankKlassenConverter<BOAufenthaltstitel>))]
    [Category("Was")]
    [DisplayName("Aufenthaltstitel")]
    [DefaultProperty("Bezeichnung")]
    [BeiProgrammstartLaden()]
    public class BOAufenthaltstitel : datenbankKlasse_Stammdaten1, IStammdatenEintragPflicht, IDatenfeldBezeichnung, IDatenfeldAktiv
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
                return "Aufenthaltstitel";
            }
        }


        /// <summary>
        /// Built anew on each read: it takes the base selection menu, appends a separator, then
        /// merges in the menu that a freshly cloned BOAufenthaltsgenehmigung template offers when
        /// nothing is selected.
        /// </summary>
        public override System.Windows.Forms.ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                ContextMenuStrip kmTmp = base.GUIKontextmenueBeiAuswahl;
                
                //Trenner
                kmTmp.Items.Add(new System.Windows.Forms.ToolStripSeparator());


                BOAufenthaltsgenehmigung b = (BOAufenthaltsgenehmigung)Program.Stamm.Aufenthaltsgenehmigungen.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                // Set before the template's menu is read, so the merged entries act on a permit
                // that is already linked to this title.
                b.Aufenthaltstitel = this;//takeOver
                ToolStripManager.Merge(b.GUIKontextmenueOhneAuswahl, kmTmp);

                return kmTmp;
            }
        }
        public override  IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Aufenthaltstitel;
        }

        [Browsable(false)]
        public BOAufenthaltstitel Self { get { return this; } }

        public override string TabellenName
        {
            get
            {
            return "tbl_stamm_aufenthaltstitel";
            }
        }


        /// <summary>
        /// Only DE, AT and CH get an entry, and every other region returns before anything reaches
        /// the container. The seeded entry is created inactive.
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            BOAufenthaltstitel entry = new BOAufenthaltstitel () { Aktiv = false };

            if (region.IsDE)
            {
                entry.Bezeichnung = "Aufenthaltserlaubnis";
            }
            else if (region.IsAT)
            {
                entry.Bezeichnung = "Rot-Weiß-Rot Karte";
            }
            else if (region.IsCH)
            {
                entry.Bezeichnung = "Aufenthaltsbewilligung";
            }
            else
            {
                return;
            }
            datenZentrum.Aufenthaltstitel.AddInklInDBNeuAnlegen(entry);
            }

        #endregion


        /// <summary>
        /// Yields the name followed by the ID in brackets, e.g. name "Aufenthaltserlaubnis" and ID
        /// 4 give "Aufenthaltserlaubnis (4)".
        /// </summary>
        public override string ToStringUserReadable()
        {
            return string.Format("{0} ({1})", this.Bezeichnung,this.ID);
        }
    }
}
