/*
 * Links a superior branch (FilialeUebergeordnet) to a subordinate branch (FilialeUntergeordnet) as
 * one row of a fixed table. Static helpers load every link through
 * Program.Stamm.Filialemitverwaltungen with FilterByAll and then filter the result in memory.
 * Together they give the branches below a given one, the branch above it, or the whole group
 * around it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Personaleinsatzplaner
{
    [BeiProgrammstartLaden]
    public class BOFilialeMitverwaltung : datenbankKlasse
    {

        [DisplayName("Filiale übergeordnet")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOFiliale FilialeUebergeordnet { get; set; }

        [DisplayName("Filiale untergeordnet")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOFiliale FilialeUntergeordnet { get; set; }

        public override string GruppenName
        {
            get { return "Filialen-Mitverwaltung"; }
        }

        /// <summary>
        /// Hands back the container that caches every link object, so generic code can reach the
        /// list this type belongs to.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Filialemitverwaltungen;
        }

        [Browsable(false)]
        public BOFilialeMitverwaltung Self
        {
            get { return this; }
        }


        public override string TabellenName
        {
            get
            {
                return "tbl_stamm2_filialenMitverwaltung";

            }
        }

        /// <summary>
        /// Scans all links and keeps the subordinate of each link whose superior equals _fil by ==.
        /// The list is empty if nothing matches.
        /// </summary>
        public static List<BOFiliale> getZuVerwaltendeFilialen(BOFiliale _fil)
        {
            var lret = new List<BOFiliale>();
            // After the first full load, FilterByAll is answered from the cache because
            // everythingChached stays set until the container is cleared.
            foreach (var filmit in Program.Stamm.Filialemitverwaltungen.get(new FilterByAll<BOFilialeMitverwaltung>()).Values)
            {
                if (filmit.FilialeUebergeordnet == _fil)
                {
                    lret.Add(filmit.FilialeUntergeordnet);
                }
            }
            return lret;
        }


        public static List<BOFiliale> getZuVerwaltendeFilialenInklSelf(BOFiliale _fil, bool nurAktive, bool nurBerechtigte)
        {
            var lret = BOFilialeMitverwaltung.getZuVerwaltendeFilialen(_fil);
            // _fil is added after its subordinates, so both filters below also apply to _fil
            // itself: an inactive or non-permitted _fil is dropped too.
            lret.Add(_fil);
            if (nurAktive)
            {
                lret = lret.Where(x => x.Aktiv).ToList();
            }
            if (nurBerechtigte)
            {
                // A branch counts as permitted when the check returns an empty or null message.
                lret = lret.Where(x => string.IsNullOrEmpty(Berechnungen.BerechtigungsCheck.IsBerechtigtFilialeEinzusehen(Program.BenutzerAktuell, x, Program.Stamm))).ToList();
            }
            return lret;
        }

        public override string ToString()
        {
            return string.Format("{0} bei {1}", this.FilialeUntergeordnet.ID, this.FilialeUebergeordnet.ID);
        }

        public static BOFiliale getVerwaltendeFiliale(BOFiliale _fil)
        {
            // Takes only the first link that names _fil as subordinate. Returns null when no link
            // names it.
            var fil = Program.Stamm.Filialemitverwaltungen.get(new FilterByAll<BOFilialeMitverwaltung>()).Values.FirstOrDefault(x => x.FilialeUntergeordnet == _fil);
            if (fil != null)
            {
                return fil.FilialeUebergeordnet;
            }
            return null;
        }

        /// <summary>
        /// Suppose A manages B and C and B is passed in. The result holds B's own subordinates,
        /// then A, then A's subordinates B and C, so B itself and repeated entries can appear.
        /// </summary>
        internal static List<BOFiliale> getConnectedFilialen(BOFiliale bOFiliale)
        {
            var lret = getZuVerwaltendeFilialen(bOFiliale);
            var ueber = getVerwaltendeFiliale(bOFiliale);
            if (ueber != null)
            {
                lret.Add(ueber);
                lret.AddRange(getZuVerwaltendeFilialen(ueber));
            }
            return lret;
        }
    }
}
