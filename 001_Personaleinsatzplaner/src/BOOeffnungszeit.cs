/*
 * Models one opening-time span, a start and stop decimal hour value under an opening-time rule,
 * with validation, text output and default seeding. isEigenschaftenKomplett adds its own error
 * lines to the base class result. One check compares this span against other spans of the same
 * rule in the shared data center, and a second check runs without the data center. The formatting
 * helpers render single spans or merge touching spans of a list. GUIErstelleStandardwerte finds
 * rules by name and stores four default spans.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Parameter;

using System.ComponentModel.DataAnnotations;
using System.Drawing.Design;
using Tools.UITypeEditors;
using Personaleinsatzplaner.Interface;

namespace Personaleinsatzplaner
{
    [TypeConverter(
        typeof(DatenbankKlassenConverter<BOOeffnungszeit>)
    )]
    [Category("Wann")]
    [BeiProgrammstartLaden]
    public class BOOeffnungszeit : datenbankKlasse_Stammdaten1, IStammdatenEintragPflicht
    {

        [DisplayName("Öffnungszeit-Regel")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOOeffnungszeitRegel OeffnungszeitRegel { get; set; }

        [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [DisplayName("Start")]
        public decimal Startzeit { get; set; }


        [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [DisplayName("Stop")]
        public decimal Stopzeit { get; set; }

        [DisplayName("Dauer")]
        public decimal Duration
        {
            // Uses the same decimal units as the times, so 9 to 18 gives 9. It turns negative when
            // Stop lies before Start, which validation reports but does not block.
            get { return Stopzeit - Startzeit; }
        }

        #region ispruefbare-members

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string result = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            // The overlap check reads every stored span, so it runs only when the caller allows
            // data center access.
            if (pChecksWithDbGetsAllowed)
            {
                // Spans are treated as half-open [Start, Stop). Adjacent spans such as 9–13 and
                // 13–17 pass, while 9–13 and 12–14 match the first clause. The ID test keeps the
                // span from matching itself, and only the first conflict found is reported.
                BOOeffnungszeit doppelterEintrag =
                  datenZentrum.Oeffnungszeiten.Values
                  .Where(x => x.OeffnungszeitRegel == OeffnungszeitRegel)
                  .Where(x => 
                    x.ID != this.ID
                    &&
                    (
                      (x.Startzeit >= this.Startzeit && x.Startzeit < this.Stopzeit)
                      ||
                      (x.Stopzeit > this.Startzeit && x.Stopzeit <= this.Stopzeit)
                      ||
                      (this.Startzeit >= x.Startzeit && this.Startzeit < x.Stopzeit)
                      ||
                      (this.Stopzeit > x.Startzeit && this.Stopzeit <= x.Stopzeit)
                    )
                  )
                  .FirstOrDefault();

                if (doppelterEintrag != null)
                { result += string.Format("Überschneidung mit {0}\n", doppelterEintrag.ToStringUserReadable()); }

            }

            // Equal start and stop also fail, so a zero-length span is rejected.
            if (Stopzeit <= Startzeit)
            { result += "Stop muss nach Start liegen\n"; }
            

            return result;
        }

        #endregion ispruefbare-members

        /// <summary>
        /// Contains only the times, so two spans of different rules give the same string.
        /// </summary>
        public string ToDupFinderDataString()
        {
            return string.Format("{0}-{1};", Startzeit, Stopzeit);
        }

        public static string ToStringKomprimierteUhrzeitenOnly(IEnumerable<BOOeffnungszeit> bs)
        {
            // Sorts by start and then joins each run where a span starts exactly at the previous
            // stop. For example, 9–13 and 13–18 become one entry from 9 to 18. An empty input
            // yields an empty string.
            return string.Join(", ",
                bs.OrderBy(x => x.Startzeit).GroupAdjacentBy((x, y) => y.Startzeit == x.Stopzeit).Select(v => v.First().Startzeit.ToTimeStringRoundedHHmm() + "-" + v.Last().Stopzeit.ToTimeStringRoundedHHmm()).ToArray());
        }

        public override string ToString()
        {
            return string.Format("{0}-{1} [{2}] ({3})", this.Startzeit.ToTimeStringRoundedHmm(), this.Stopzeit.ToTimeStringRoundedHmm(), this.OeffnungszeitRegel.ID, this.ID);
        }

        public override string ToStringUserReadable()
        {
            return this.Startzeit.ToTimeStringRoundedHmm() + "-" + this.Stopzeit.ToTimeStringRoundedHmm() + " [" + this.OeffnungszeitRegel.Bezeichnung + "]";
        }

        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            // Each rule is found by its Bezeichnung, and FirstOrDefault leaves OeffnungszeitRegel
            // null when no rule has that name.
            datenZentrum.Oeffnungszeiten.AddRangeInklInDBNeuAnlegen(new List<BOOeffnungszeit>
            {
                new BOOeffnungszeit { OeffnungszeitRegel = datenZentrum.OeffnungszeitRegeln.Values.Where(x => x.Bezeichnung == BOOeffnungszeitRegel.StandardNameMoBisFreitagRegel).FirstOrDefault() , Startzeit = 9, Stopzeit = 18  }
                , new BOOeffnungszeit { OeffnungszeitRegel = datenZentrum.OeffnungszeitRegeln.Values.Where(x => x.Bezeichnung == BOOeffnungszeitRegel.StandardNameSaRegel).FirstOrDefault(), Startzeit = 9, Stopzeit = 17  }
                , new BOOeffnungszeit { OeffnungszeitRegel = datenZentrum.OeffnungszeitRegeln.Values.Where(x => x.Bezeichnung == BOOeffnungszeitRegel.StandardNameWeihnachtenRegel).FirstOrDefault() , Startzeit = 9, Stopzeit = 13 }
                , new BOOeffnungszeit { OeffnungszeitRegel = datenZentrum.OeffnungszeitRegeln.Values.Where(x => x.Bezeichnung == BOOeffnungszeitRegel.StandardNameSilvesterRegel).FirstOrDefault(), Startzeit = 9, Stopzeit = 13 }
            });
        }



        [Browsable(false)]
        public override string GruppenName
        {
            get { return "Öffnungszeit-Zeitspanne"; }
        }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            // Gives the container that the overlap check also reads from.
            return datenZentrum.Oeffnungszeiten;
        }

        [Browsable(false)]
        public override string TabellenName
        {
            get { return "tbl_oeffnungszeiten"; }
        }

    }
}
