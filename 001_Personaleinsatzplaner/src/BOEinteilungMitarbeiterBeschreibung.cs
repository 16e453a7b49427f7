/*
 * Models a note for one employee on one day. It holds a short comment of at most 30 characters, a
 * longer multiline text, and morning and afternoon preferences that can override the employee's
 * weekday default. The two preferences are split at noon: SetPraeferenz and GetPraeferenz route
 * any time below 12 to the morning field and every other time to the afternoon field. The static
 * GetPraeferenz falls back to the employee's weekday value when no note exists or when its
 * preference is Standard. New records get both preferences reset to Standard, and validation
 * rejects Unbekannt in either slot. PraeferenzAuswahl carries a chosen preference together with a
 * flag telling whether it came from the day note.
 */
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing.Design;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    [DefaultProperty(nameof(Bezeichnung))]
    public class BOEinteilungMitarbeiterBeschreibung : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, IDatenfeldBezeichnung
    {
        /// <summary>
        /// Leaves every field at its default; the second constructor fills them from an employee
        /// and a day.
        /// </summary>
        public BOEinteilungMitarbeiterBeschreibung()
        {
        }

        /// <summary>
        /// erleichtert das Voinitialisieren einer Tagesbeschreibung direkt aus der Einsatzplanung von Mitarbeiter und Datum heraus.
        /// </summary>
        public BOEinteilungMitarbeiterBeschreibung(BOMitarbeiter m, DateTime d)
        {
            Datum = d;
            Mitarbeiter = m;
            // Samples the employee's weekday preference at 9 and 15 o'clock, one time on each side
            // of the noon split, so the morning and afternoon slots start with the weekday
            // defaults; m is dereferenced, so it must not be null.
            PraeferenzVormittag = m.GetKommeGerneGradAusWochentag(d.DayOfWeek, 9);
            PraeferenzNachmittag = m.GetKommeGerneGradAusWochentag(d.DayOfWeek, 15);
        }
        /// <summary>
        /// Used by the StringLength check on Bezeichnung; the error message spells out the 30 as
        /// text, so both must change together.
        /// </summary>
        public const int BezeichnungMaxLength = 30;
        /// <summary>
        /// Backing field for MitarbeiterId, reachable only while Program.StammIsNull is true.
        /// </summary>
        private int? mitarbeiterId;

        /// <summary>
        /// NotMapped keeps this flag out of the database mapping, so it is not stored with the
        /// record and starts as false.
        /// </summary>
        [Category("3. Aktion")]
        [DefaultValue(false)]
        [DisplayName("3.1. Kalendereintrag erzeugen?")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description("Öffnet einen neuen Kalendereintrag in Ihrer Standard-Kalender-Software")]
        [NotMapped]
        public bool CreateICal { get; set; }

        [Category("2. Mitarbeiter Präferenz")]
        [DisplayName("2.1. Präferenz Vormittag")]
        public Personaleinsatzplaner.Enumeration.Praeferenz PraeferenzVormittag { get; set; }

        [Category("2. Mitarbeiter Präferenz")]
        [DisplayName("2.2. Präferenz Nachmittag")]
        public Personaleinsatzplaner.Enumeration.Praeferenz PraeferenzNachmittag { get; set; }

        [Category("1. Besonderheiten")]
        [Description("Kurzer Hinweis [max. 30 Zeichen], der Umsatz oder Einsatzplanung erklärt.\n" +
            "zB 'Einkauf in München'")]
        [DisplayName("1.1. Kommentar")]
        [StringLength(BezeichnungMaxLength, ErrorMessage = "Max. 30 Zeichen. Längere Texte im Beschreibungsfeld erfassen.")]
        public String Bezeichnung { get; set; }

        [Editor(
            "System.ComponentModel.Design.MultilineStringEditor",
            typeof(System.Drawing.Design.UITypeEditor))]
        [Category("1. Besonderheiten")]
        [DisplayName("1.2. Beschreibung")]
        [Description("Ausführliche Beschreibung (zB Arbeitslog) möglich")]
        public string Beschreibung { get; set; }

        [ReadOnly(true)]
        [Category("Wann")]
        public DateTime Datum { get; set; }

        [NotMapped]
        public override string GruppenName => "Beschreibungen";

        /// <summary>
        /// Raw key column named Mitarbeiter, hidden from the grid. Getter and setter both throw
        /// unless Program.StammIsNull is true, so this id works only in that state; otherwise code
        /// must go through the Mitarbeiter object.
        /// </summary>
        [Column("Mitarbeiter")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? MitarbeiterId
        {
            get
            {
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return mitarbeiterId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    mitarbeiterId = value;
                    return;
                }
                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        [ReadOnly(true)]
        public BOMitarbeiter Mitarbeiter { get; set; }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.EinteilungMitarbeiterBeschreibung;
        }

        [Browsable(false)]
        [NotMapped]
        public BOEinteilungMitarbeiterBeschreibung Self => this;

        [NotMapped]
        public override string TabellenName
        {
            get { return "tbl_einteilung_mitarbeiter_beschreibung"; }
        }

        public override string ToString()
        {
            return "Beschreibung " + ID;
        }

        public override string ToStringUserReadable()
        {
            // Mitarbeiter is dereferenced, so this throws if no employee is set; the long
            // description follows on its own line.
            return $"{Mitarbeiter.Bezeichnung} am {Datum:d}: {Bezeichnung}\n{Beschreibung}";
        }

        /// <summary>
        /// Resolves the preference that applies to employee m on day d at time uhrzeit. For
        /// example, take a note whose afternoon slot is Standard: uhrzeit 15 falls through to m's
        /// weekday value, with Tagspezifisch false. If that slot held any other value, that value
        /// is returned with Tagspezifisch true. Without a note, the weekday value is always used.
        /// </summary>
        public static PraeferenzAuswahl GetPraeferenz(BOMitarbeiter m, DateTime d, BOEinteilungMitarbeiterBeschreibung tagbeschreibung, decimal uhrzeit)
        {
            if (tagbeschreibung != null)
            {
                Praeferenz tagPraeferenz = tagbeschreibung.GetPraeferenz(uhrzeit);
                if (tagPraeferenz == Praeferenz.Standard)
                {
                    return new PraeferenzAuswahl() { Praeferenz = m.GetKommeGerneGradAusWochentag(d.DayOfWeek, uhrzeit), Tagspezifisch = false };
                }
                else
                {
                    return new PraeferenzAuswahl() { Praeferenz = tagPraeferenz, Tagspezifisch = true };
                }
            }
            else
            {
                return new PraeferenzAuswahl() { Praeferenz = m.GetKommeGerneGradAusWochentag(d.DayOfWeek, uhrzeit), Tagspezifisch = false };
            }
        }

        public void SetPraeferenz(Personaleinsatzplaner.Enumeration.Praeferenz pPraeferenz, decimal pUhrzeit)
        {
            // The split is strict: 11.99 goes to the morning, while 12 already counts as
            // afternoon.
            if (pUhrzeit < 12)
            {
                PraeferenzVormittag = pPraeferenz;
            }
            else
            {
                PraeferenzNachmittag = pPraeferenz;
            }
        }
        public Personaleinsatzplaner.Enumeration.Praeferenz GetPraeferenz(decimal pUhrzeit)
        {
            if (pUhrzeit < 12)
            {
                return PraeferenzVormittag;
            }
            else
            {
                return PraeferenzNachmittag;
            }
        }

        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            // Only records not yet saved get defaults, so reopening a stored note never overwrites
            // its chosen preferences.
            if (DatenbankStatus != BOStatus.notSaved)
            {
                return;
            }
            base.StandardWerteVorausfuellen(datenZentrum);
            // Both slots become Standard after the base defaults run, so a new note defers to the
            // employee's weekday preferences in the static GetPraeferenz until changed.
            PraeferenzVormittag = Personaleinsatzplaner.Enumeration.Praeferenz.Standard;
            PraeferenzNachmittag = Personaleinsatzplaner.Enumeration.Praeferenz.Standard;
        }
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            // Each failing check appends its text to the messages from the base class, and the
            // combined string is returned.
            string meldung = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            if (this.PraeferenzVormittag == Personaleinsatzplaner.Enumeration.Praeferenz.Unbekannt)
            {
                meldung += "Präferenz für Vormittag 'unbekannt' kann nicht gespeichert werden";
            }
            if (this.PraeferenzNachmittag == Personaleinsatzplaner.Enumeration.Praeferenz.Unbekannt)
            {
                meldung += "Präferenz für Nachmittag 'unbekannt' kann nicht gespeichert werden";
            }
            return meldung;
        }

    }
    /// <summary>
    /// Result of the static GetPraeferenz: the preference, plus whether it came from the day note
    /// (true) or from the weekday default (false).
    /// </summary>
    public class PraeferenzAuswahl
    {
        public Personaleinsatzplaner.Enumeration.Praeferenz Praeferenz { get; set; }
        public bool Tagspezifisch { get; set; }
    }
}
