/*
 * Links a user group to an employee that the group may plan, as one master-data row in table
 * BenutzerT_Mitarbeiter_Planen held in the DatenZentrum container BenutzerTyp_MitarbeiterPlanbar.
 * Group and employee are both required object references, and their raw key columns can be used
 * only while no master data is loaded. The two text forms differ in how they treat a missing
 * group.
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
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Validation;
using System.Transactions;

namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(DatenbankKlassenConverter<BenutzerTyp_MitarbeiterPlanbar>))]
    [Category("Wen")]
    [BeiProgrammstartLaden()]
    public class BenutzerTyp_MitarbeiterPlanbar : datenbankKlasse_Stammdaten1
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

        private int? mitarbeiterId;
        /// <summary>
        /// Same restriction as BenutzerGruppeId; client code uses Mitarbeiter instead.
        /// </summary>
        [Column("Mitarbeiter")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? MitarbeiterId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return mitarbeiterId;
            }
            set
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                mitarbeiterId = value;
            }
        }
        /// <summary>
        /// Required by validation and, unlike the department in the viewing assignment, editable in
        /// the grid under Zuordnung.
        /// </summary>
        [Category("Zuordnung")]
        [DisplayName("Mitarbeiter")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOMitarbeiter Mitarbeiter { get; set; }
        /// <summary>
        /// Formats group, employee and ID; an unassigned group is shown as empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1} planbar ({2})", BenutzerGruppe?.Bezeichnung, Mitarbeiter, ID);
        }

        /// <summary>
        /// Unlike ToString, this reads BenutzerGruppe.Bezeichnung without a null check, so a group
        /// must be assigned. For example, group G, employee M and ID 9 give "G darf M planen (9)".
        /// </summary>
        public override string ToStringUserReadable()
        {
            return string.Format("{0} darf {1} planen ({2})", BenutzerGruppe.Bezeichnung, Mitarbeiter, ID);
        }
        [Browsable(false)]
        public override string GruppenName
        {
            get
            {
                return "Planbare Mitarbeiter Zuordnung";
            }
        }

        /// <summary>
        /// Returns the container in which all such planning assignments are kept.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.BenutzerTyp_MitarbeiterPlanbar;
        }

        [Browsable(false)]
        public override string TabellenName
        {
            get
            {
                return "BenutzerT_Mitarbeiter_Planen";
            }
        }
    }

}
