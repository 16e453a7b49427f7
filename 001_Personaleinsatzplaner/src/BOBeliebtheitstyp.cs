/*
 * Defines a master-data record for a weekday popularity level, with a name, a colour, an active
 * flag and a numeric value read back within 0 to 5. Records live in the Beliebtheitstypen
 * container of a DatenZentrum. GUIErstelleStandardwerte seeds that container with four default
 * levels, and getByWert maps any integer to the active level with the highest value not above it.
 * Sorting compares value, then name, then ID, and validation rejects colours that have no name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;

using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(DatenbankKlassenConverter<BOBeliebtheitstyp>))]
    [Category("Was")]
    [BeiProgrammstartLaden]
    public class BOBeliebtheitstyp : datenbankKlasse_Stammdaten1, System.IComparable<BOBeliebtheitstyp>, IDatenfeldAktiv, IStammdatenEintragPflicht, IDatenfeldBezeichnung
    {
        #region Fields

        /// <summary>
        /// Holds the raw assigned number; it is limited only when read through Wert.
        /// </summary>
        private int wert;

        #endregion

        #region Constructors

        public BOBeliebtheitstyp()
            : base()
        { }

        #endregion

        #region Properties

        [Category("Eigenschaften")]
        [Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DefaultValue(true)]
        public bool Aktiv { get; set; }

        [Category("Eigenschaften")]
        [Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)")]
        [StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
        public string Bezeichnung { get; set; }

        public System.Drawing.Color Farbe { get; set; }

        public override string GruppenName => "Wochentagbeliebtheitsgrade";

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum) { return datenZentrum.Beliebtheitstypen; }

        public BOBeliebtheitstyp Self => this;

        public override string TabellenName => "tbl_stamm1_wiegernetyp";

        /// <summary>
        /// Reading clamps to 0..5, so a stored 7 reads as 5 and a stored -2 reads as 0; the setter
        /// stores the value unchanged.
        /// </summary>
        public int Wert { get => wert > 5 ? 5 : (wert < 0 ? 0 : wert); set => wert = value; }

        #endregion

        #region Methods

        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            // Seeds values 5, 4, 2 and 1, so no default level has the value 3 or 0.
            datenZentrum.Beliebtheitstypen.AddRangeInklInDBNeuAnlegen(new List<BOBeliebtheitstyp>()
                {
                    new BOBeliebtheitstyp()
                    {
                        Aktiv = true,
                        Bezeichnung = "Sehr gerne",
                        Farbe = System.Drawing.Color.Green,
                        Wert = 5
                    },
                    new BOBeliebtheitstyp()
                    {
                        Aktiv = true,
                        Bezeichnung = "Gerne",
                        Farbe = System.Drawing.Color.GreenYellow,
                        Wert = 4
                    },
                    new BOBeliebtheitstyp()
                    {
                        Aktiv = true,
                        Bezeichnung = "Wenn notwendig",
                        Farbe = System.Drawing.Color.Yellow,
                        Wert = 2
                    },
                    new BOBeliebtheitstyp()
                    {
                        Aktiv = true,
                        Bezeichnung = "Nicht gerne",
                        Farbe = System.Drawing.Color.Orange,
                        Wert = 1
                    }
                });
        }

        public static BOBeliebtheitstyp getByWert(int _wert)
        {
            // Only active entries are used, sorted ascending by Wert, so scanning from the end
            // finds the largest value that does not exceed _wert.
            List<BOBeliebtheitstyp> alle = Program.Stamm.Beliebtheitstypen.get(new FilterByActive<BOBeliebtheitstyp>(true)).Values.OrderBy(x => x.Wert).ToList();
            for (int i = alle.Count - 1; i >= 0; i--)
            {
                // With the defaults 1, 2, 4 and 5, an input of 3 skips 5 and 4 and returns the
                // level valued 2.
                if (_wert >= alle[i].Wert)
                {
                    return alle[i];
                }
            }
            // If _wert is below every value, for example 0 with the defaults, the lowest level is
            // returned; null only when no active entry exists.
            return alle.Count > 0 ? alle[0] : null;
        }

        public int CompareTo(BOBeliebtheitstyp other)
        {
            // Uses the clamped Wert, so stored values 6 and 9 compare equal and fall through to
            // the name.
            if (Wert != other.Wert)
            {
                return Wert.CompareTo(other.Wert);
            }
            else if (Bezeichnung != other.Bezeichnung)
            {
                return Bezeichnung.CompareTo(other.Bezeichnung);
            }
            // The ID breaks the remaining ties, so two records with equal value and name still get
            // a fixed order.
            return ID.CompareTo(other.ID);
        }

        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            // Defaults apply only to records not yet saved, so loaded records keep their stored
            // colour.
            if (DatenbankStatus != Tools.Database.BOStatus.notSaved)
            {
                return;
            }
            base.StandardWerteVorausfuellen(datenZentrum);

            Farbe = System.Drawing.Color.White;
        }

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string strMeldung = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            // Colours built from hex or RGB values are not named colours; the newline-terminated
            // message is appended to the base result.
            if (!Farbe.IsNamedColor)
            {
                strMeldung += "Farbe muss Namen haben (Hex/rgb Angabe nicht möglich)\n";
            }
            return strMeldung;
        }

        #endregion
    }
}
