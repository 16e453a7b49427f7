/*
 * Links a user group to a department that the group may view, as one master-data row in table
 * BenutzerT_Abteilung_Einsehen held in the DatenZentrum container BenutzerTyp_AbteilungEinsehbar.
 * Both object references are required, and the department is read-only in the property grid. The
 * raw key columns behind them can be used only while no master data is loaded.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Presentation.Forms;
using Personaleinsatzplaner.Presentation.Helper;
using System.Data.Entity;
using Cliver;
using System.Windows.Forms;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Parameter;
using System.Data.Entity.Validation;
using System.Transactions;
using System.ComponentModel.DataAnnotations.Schema;

namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(DatenbankKlassenConverter<BenutzerTyp_MitarbeiterPlanbar>))]
    [Category("Wen")]
    [BeiProgrammstartLaden()]
    public class BenutzerTyp_AbteilungEinsehbar : datenbankKlasse_Stammdaten1
    {
        private int? benutzerGruppeId;
        /// <summary>
        /// Reading or writing this key throws unless Program.StammIsNull is true; once master data
        /// is loaded, use BenutzerGruppe.
        /// </summary>
        [Browsable(false)]
        [Column("BenutzerGruppe")]
        [EntityFrameworkPropOnly]
        public int? BenutzerGruppeId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return benutzerGruppeId;
            }
            set
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                benutzerGruppeId = value;
            }
        }

        [Category("Zuordnung")]
        [DisplayName("Benutzergruppe")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOBenutzertyp BenutzerGruppe { get; set; }

        private int? abteilungId;
        /// <summary>
        /// Same restriction as BenutzerGruppeId; client code uses Abteilung.
        /// </summary>
        [Browsable(false)]
        [Column("Abteilung")]
        [EntityFrameworkPropOnly]
        public int? AbteilungId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return abteilungId;
            }
            set
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                abteilungId = value;
            }
        }

        /// <summary>
        /// Read-only in the property grid yet still required by validation, so code has to set it
        /// rather than the grid.
        /// </summary>
        [ReadOnly(true)]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOAbteilung Abteilung { get; set; }
        /// <summary>
        /// Formats the row; an unassigned BenutzerGruppe is shown as empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1} einsehbar ({2})", BenutzerGruppe?.Bezeichnung, Abteilung, ID);
        }

        /// <summary>
        /// Unlike ToString, this reads BenutzerGruppe.Bezeichnung without a null check, so a group
        /// must be assigned. For example, group G, department D and ID 9 give "G darf D einsehen
        /// (9)".
        /// </summary>
        public override string ToStringUserReadable()
        {
            return string.Format("{0} darf {1} einsehen ({2})", BenutzerGruppe.Bezeichnung, Abteilung, ID);
        }
        [Browsable(false)]
        public override string GruppenName
        {
            get
            {
                return "Einsehbare Abteilungen Zuordnung";
            }
        }
        /// <summary>
        /// Returns the container in which all such viewing assignments are kept.
        /// </summary>
        public override  IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.BenutzerTyp_AbteilungEinsehbar;
        }

        [Browsable(false)]
        public override string TabellenName
        {
            get
            {
                return "BenutzerT_Abteilung_Einsehen";
            }
        }


    }

}
