/*
 * Models a daily-rate rule that decides how many hours a full-day assignment counts for an
 * employee. Each rule carries optional criteria (employment type, assignment status, home branch
 * and number of normal working days), a validity period and a priority. It pays either the
 * employee's normal hours for that weekday or a fraction of the weekly hours.
 * GetStundenDauerTageseinteilung filters the rules against a normal-hours record, a status and a
 * date, takes the highest-priority match and returns the hours together with the chosen rule.
 * isEigenschaftenKomplett keeps priorities unique and the payment modes exclusive, and creating,
 * editing or deleting a rule asks the user to rerun a plausibility check for the current year.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Personaleinsatzplaner.Enumeration;
using Cliver;
using Message = Cliver.Message;
using System.ComponentModel.DataAnnotations;
using Personaleinsatzplaner.Presentation.Forms;
using Personaleinsatzplaner.Presentation.Helper;
using System.Linq;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Aktionen;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Validation;
using System.Transactions;
using Personaleinsatzplaner.Parameter;

namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(DatenbankKlassenConverter<BOTagessatz>))]
    [Category("Wie")]
    [BeiProgrammstartLaden()]
    [TypeDescriptionProvider(typeof(MyTypeDescriptionProvider))]

    public class BOTagessatz : datenbankKlasse_Stammdaten1, IStammdatenEintragPflicht
    {

        private int? mitarbeiterStammFilialeId;
        /// <summary>
        /// The raw key columns can be read or written only while Program.StammIsNull is true. Once
        /// master data is loaded every access throws, so client code must go through the
        /// MitarbeiterStammFiliale object property instead.
        /// </summary>
        [Column("MitarbeiterStammFiliale")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? MitarbeiterStammFilialeId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return mitarbeiterStammFilialeId;
            }
            set
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                mitarbeiterStammFilialeId = value;
            }
        }
        /// <summary>
        /// Null disables this criterion. Otherwise a rule matches only employees whose department
        /// belongs to this branch.
        /// </summary>
        [Category("Auswahlkriterien")]
        [DisplayName("Mitarbeiter Stammfiliale")]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOFiliale>))]
        public BOFiliale MitarbeiterStammFiliale { get; set; }

        /// <summary>
        /// Must differ from every other rule's priority, as checked in isEigenschaftenKomplett.
        /// Among matching rules the highest value wins.
        /// </summary>
        [Category("Auswahlkriterien")]
        [DisplayName("Priorität")]
        [Description("Der höchste Wert hat die höchste Priorität - wird bevorzugt herangezogen sofern Auswahlkriterien erfüllt sind.")]
        public int Prioritaet { get; set; }

        /// <summary>
        /// Null disables the criterion. A set value must equal the normal-hours record's
        /// TageMitNormalStunden, and validation accepts only values passing IsBetweenII(0, 7).
        /// </summary>
        [Category("Auswahlkriterien")]
        [DisplayName("Normalarbeitstage")]
        [Description("LEER = Deaktiviertes Kriterium. An wie vielen Tagen sind laut Arbeitsvereinbarung Normalstunden verteilt. zB 5 oder 6")]
        public int? Normalarbeitstage { get; set; }

        private int? beschaeftigungstypId;
        /// <summary>
        /// Same rule as the other key columns: usable only while Program.StammIsNull is true,
        /// otherwise it throws; client code uses Beschaeftigungstyp.
        /// </summary>
        [Browsable(false)]
        [Column("Beschaeftigungstyp")]
        [EntityFrameworkPropOnly()]
        public int? BeschaeftigungstypId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return beschaeftigungstypId;
            }
            set
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                beschaeftigungstypId = value;
            }
        }
        [Category("Auswahlkriterien")]
        [DisplayName("Beschäftigungstyp")]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOBeschaeftigungstyp>))]
        public BOBeschaeftigungstyp Beschaeftigungstyp { get; set; }

        private int? statusId;
        /// <summary>
        /// Also usable only while Program.StammIsNull is true; client code uses Status.
        /// </summary>
        [Browsable(false)]
        [Column("Status")]
        [EntityFrameworkPropOnly()]
        public int? StatusId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return statusId;
            }
            set
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                statusId = value;
            }
        }
        [Category("Auswahlkriterien")]
        [DisplayName("Einteilung-Status")]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOEinteilungStatus>))]
        public BOEinteilungStatus Status { get; set; }

        /// <summary>
        /// Exactly one payment mode must be active: either this flag or a non-zero
        /// VerguetWochenstundenBruchteil, never both.
        /// </summary>
        [Category("Vergütung")]
        [DisplayName("Laut Arbeitsvereinbarung")]
        [Description("Vergütung laut Arbeitsvereinbarung. Dies ist auch die Standard-Bewertung, wenn keine passende Regel für eine Einteilung gefunden wird.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool VerguetNormalstunden { get; set; }

        //Zwangsweise DB Mapping. Die Prop die das handelt muss aber NotMapped verwenden damit mit der Stringdarstellung wie sie der User sieht keine Verwirrung entsteht
        [Browsable(false)]
        public decimal VerguetWochenstundenBruchteil { get; set; }

        /// <summary>
        /// Text front end for VerguetWochenstundenBruchteil: 5 is shown as "¹/5" and zero as an
        /// empty string. Input "1/5", "¹/5" or "5" all store 5, because the two-character prefix is
        /// cut off before parsing with the current culture. The catch swallows failures, so empty
        /// or null text leaves 0 and unparsable text keeps the previous value.
        /// </summary>
        [NotMapped]
        [Category("Vergütung")]
        [DisplayName("Wochenstunden-Bruchteil")]
        [Description("zB 5 ≙ 1/5 der hinterlegen Wochenstunden laut Arbeitsvereinbarung. Es wird immer auf 2 Dezimalstellen aufgerundet")]
        public string VerguetWochenstundenBruchteilEingabe
        {
            get
            {
                if (VerguetWochenstundenBruchteil != 0M)
                    return $"¹/{VerguetWochenstundenBruchteil:0.##}";
                return String.Empty;
            }
            set
            {
                try
                {
                    if (String.IsNullOrEmpty(value))
                        VerguetWochenstundenBruchteil = 0M;

                    if (value.StartsWith("1/") || value.StartsWith("¹/"))
                        this.VerguetWochenstundenBruchteil = decimal.Parse(value.Substring(2));
                    else
                        this.VerguetWochenstundenBruchteil = decimal.Parse(value);
                }
                catch
                {

                }
            }
        }


        [Category("Wann")]
        [DisplayName("Gültig ab")]
        [TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
        public DateTime GueltigAb { get; set; }

        [Category("Wann")]
        [DisplayName("Gültig bis")]
        [TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
        public DateTime GueltigBis { get; set; }
        /// <summary>
        /// Opens the validity to the full supported date range, so a new rule applies to every date
        /// until someone narrows it.
        /// </summary>
        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            this.GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN;
            this.GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX;
        }

        /// <summary>
        /// The base result is computed first but returned only once every check of this class
        /// passes; the first failing check decides the message. Example: fraction 5 with
        /// Normalarbeitstage 4 fails the fraction-versus-days check. With VerguetNormalstunden also
        /// set, that message still wins because its check comes earlier.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            string baseCheck = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            //andere Sätze mit selber Priorität?
            if (datenZentrum.Tagessaetze.Values.Any(x => x.Prioritaet == this.Prioritaet && x.ID != this.ID))
                return "Es gibt bereits eine andere Regel mit der selben Priorität.";

            //datumsreihenfolge?
            if (this.GueltigAb > GueltigBis)
                return "Zeitraum ungültig.";

            // Zero means no fraction. A value such as 0.5 is rejected because dividing the weekly
            // hours by it would pay double the week.
            if (this.VerguetWochenstundenBruchteil != 0M && VerguetWochenstundenBruchteil < 1M)
                return "Wochenstunden-Bruchteil muss 0 oder >= 1 sein.";

            // A fraction needs the days criterion to be set: fraction 5 passes with 5 or 6 normal
            // days but fails with 4 or with the criterion left empty.
            if (VerguetWochenstundenBruchteil > 0M
                && (!this.Normalarbeitstage.HasValue || Normalarbeitstage.Value < VerguetWochenstundenBruchteil)
                )
                return "Wochenstunden-Bruchteil muss <= Anzahl der Normalarbeitstage sein.";

            if (Normalarbeitstage.HasValue && Normalarbeitstage.Value.IsBetweenII(0, 7) == false)
                return "Normalarbeitstage muss leer sein, oder zwischen 0 und 7";

            if (this.VerguetNormalstunden && this.VerguetWochenstundenBruchteil > 0M)
                return "Es können nicht sowohl Normalstunden vergütet werden, als auch ein Wochenstunden-Bruchteil.";

            // Together with the previous check, this makes one of the two payment modes mandatory.
            if (VerguetNormalstunden == false && VerguetWochenstundenBruchteil == 0M)
                return "Es müssen entweder Normalstunden vergütet werden, oder ein Wochenstunden-Bruchteil.";

            return baseCheck;
        }

        /// <summary>
        /// New templates get the current highest priority plus one, e.g. existing priorities 0, 1
        /// and 4 give 5, so they pass the unique-priority check. With no rules loaded, the value
        /// from the base clone is kept.
        /// </summary>
        public override datenbankKlasse CloneAndPrepareForCreateNewTemplate()
        {
            BOTagessatz clone = (BOTagessatz)base.CloneAndPrepareForCreateNewTemplate();

            if (Program.Stamm.Tagessaetze.Values.Any())
                clone.Prioritaet = Program.Stamm.Tagessaetze.Values.Max(x => x.Prioritaet) + 1;
            return clone;
        }

        /// <summary>
        /// Appends the ID, e.g. "2/5 NormTage/Fil 3 (7)".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} ({1})", this.ToStringUserReadable(), this.ID);
        }

        /// <summary>
        /// Lists the priority, then each set criterion, all joined by slashes. For example,
        /// priority 2 with five normal days and branch 3 gives "2/5 NormTage/Fil 3", and a rule
        /// without criteria gives "2/".
        /// </summary>
        public override string ToStringUserReadable()
        {
            List<String> rules = new List<string>();

            if (Beschaeftigungstyp != null)
                rules.Add(Beschaeftigungstyp.Bezeichnung);

            if (Status != null)
                rules.Add(Status.Bezeichnung);

            if (Normalarbeitstage.HasValue)
                rules.Add(String.Format("{0} NormTage", Normalarbeitstage));

            if (MitarbeiterStammFiliale != null)
                rules.Add(String.Format("Fil {0}", this.MitarbeiterStammFiliale.ID));

            return String.Format("{0}/{1}", this.Prioritaet, String.Join("/", rules));
        }

        [Browsable(false)]
        public override string GruppenName
        {
            get
            {
                return "Tagessätze";
            }
        }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Tagessaetze;
        }

        [Browsable(false)]
        public override string TabellenName
        {
            get
            {
                return "Tagessatz";
            }
        }

        internal override bool isManualyInsertable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Creates the catch-all rule: no criteria, the full validity range, priority 0 and
        /// normal-hours pay. Any date inside the supported range therefore has at least this match.
        /// It is marked notSaved before being handed to the container.
        /// </summary>
        public static BOTagessatz AddDefaultEntry(DatenZentrum dz)
        {
            BOTagessatz e = new BOTagessatz();
            e.StandardWerteVorausfuellen(dz);
            e.DatenbankStatus = Tools.Database.BOStatus.notSaved;
            e.VerguetNormalstunden = true;
            e.Prioritaet = 0;
            dz.Tagessaetze.AddInklInDBNeuAnlegen(e);
            return e;
        }


        /// <summary>
        /// Evaluates the request against all rules currently held in Program.Stamm.Tagessaetze.
        /// </summary>
        public static TagessatzStundenBerechnungsErgebnis GetStundenDauerTageseinteilung(BONormalstunden ns, BOEinteilungStatus es, DateTime d)
        {
            return GetStundenDauerTageseinteilung(ns, es, d, Program.Stamm.Tagessaetze.Values);
        }

        /// <summary>
        /// Shows an error message and throws TagessatzNotFoundException when no rule matches. It
        /// throws InvalidOperationException when the chosen rule has no payment mode. Callers must
        /// handle both.
        /// </summary>
        public static TagessatzStundenBerechnungsErgebnis GetStundenDauerTageseinteilung(BONormalstunden ns, BOEinteilungStatus es, DateTime d, IEnumerable<BOTagessatz> tagesSatze)
        {
            // A null criterion on a rule matches anything. Each set criterion must equal the
            // employee's employment type, the given status, the branch of the employee's
            // department or the record's TageMitNormalStunden. The date must also pass IsBetweenII
            // over the validity period.
            var matchingRuleSubset = (from rule in tagesSatze
                                      where
                                       (rule.Beschaeftigungstyp == null || rule.Beschaeftigungstyp == ns.Mitarbeiter.Beschaeftigungstyp)
                                       && (rule.Status == null || rule.Status == es) //der mitarbeiter-stamm(verlinkt, also immer das aktuelle) kann auch leer sein -> muss dann nix widersprechen
                                      && (rule.MitarbeiterStammFiliale == null || rule.MitarbeiterStammFiliale == ns.Mitarbeiter.Abteilung.Filiale)
                                       && (rule.Normalarbeitstage == null || rule.Normalarbeitstage == ns.TageMitNormalStunden)
                                       && d.IsBetweenII(rule.GueltigAb, rule.GueltigBis)
                                      select rule);
            if (matchingRuleSubset.Any())
            {
                // Sorting ascending and taking Last picks the highest priority, e.g. matches with
                // priorities 0 and 3 select the rule with 3.
                BOTagessatz gefundenerTagessatz = matchingRuleSubset.OrderBy(x => x.Prioritaet).Last();

                // Indexes the normal-hours record by weekday. A zero there, such as on a free
                // weekday, yields a duration of 0 whatever the rule pays.
                decimal stundenAnNormTagen = ns[d.DayOfWeek];

                if (stundenAnNormTagen == 0M)//ganz normale Eintragung offebar, zB am Wochenende
                    return new TagessatzStundenBerechnungsErgebnis() { StundenDauer = 0, Tagessatz = gefundenerTagessatz };

                if (gefundenerTagessatz.VerguetNormalstunden == true)
                {
                    // With a fixed number of working days per week, the fixed-day hour value
                    // replaces that weekday's hours. Value throws if that figure is unset while
                    // ArbeitsTageProWocheFix is above 0.
                    if (ns.ArbeitsTageProWocheFix > 0)
                        return new TagessatzStundenBerechnungsErgebnis() { StundenDauer = ns.StundenFuerTagesEinteilung_FixeArbeitstage.Value, Tagessatz = gefundenerTagessatz };
                    else
                        return new TagessatzStundenBerechnungsErgebnis() { StundenDauer = stundenAnNormTagen, Tagessatz = gefundenerTagessatz };
                }

                if (gefundenerTagessatz.VerguetWochenstundenBruchteil > 0M)
                {
                    // Divides the weekly control hours by the fraction and passes the result to
                    // RoundUpTo2Digits, e.g. 38.5 / 5 = 7.7.
                    return new TagessatzStundenBerechnungsErgebnis() { StundenDauer = (ns.WochenStundenKontrollzahl / gefundenerTagessatz.VerguetWochenstundenBruchteil).RoundUpTo2Digits(), Tagessatz = gefundenerTagessatz };
                }

                // Reached only for a rule with neither payment mode, a state that
                // isEigenschaftenKomplett rejects when a rule is checked.
                throw new InvalidOperationException();
            }
            // No rule matched: the user sees the error with a hint to complete the rules, and the
            // exception then carries the message without that hint.
            string msg = $"Es wurde keine passende Bewertung für Tageseinteilung für {ns.ToStringUserReadable()} am {d:d} mit Status {es.Bezeichnung} gefunden.";
            Message.Error(msg + " Bitte in Stammdaten Tagessätze vervollständigen.");

            throw new TagessatzNotFoundException(msg);
        }

        /// <summary>
        /// Only a non-null result, meaning a saved entry, triggers the recalculation prompt;
        /// editing behaves the same way.
        /// </summary>
        public override object GUINeuMitRueckgabewert(object sender, EventArgs e)
        {
            var savedEntry = base.GUINeuMitRueckgabewert(sender, e);
            if (savedEntry != null)
                EinteilungenImZeitraumNeuZeichnen();
            return savedEntry;
        }

        public override void GUIEditieren(object sender, EventArgs e)
        {
            var savedEntry = base.GUIEditierenMitRueckgabe(sender, e);
            if (savedEntry != null)
                EinteilungenImZeitraumNeuZeichnen();
        }

        /// <summary>
        /// Deleting always prompts, after the base deletion has run.
        /// </summary>
        public override void Loeschen(bool _force)
        {
            base.Loeschen(_force);
            EinteilungenImZeitraumNeuZeichnen();
        }

        /// <summary>
        /// Shows a notice, then opens a plausibility check as an MDI child of the main window. The
        /// check is preset to 1 January through 31 December of the current year with both
        /// fixed-assignment options enabled.
        /// </summary>
        static void EinteilungenImZeitraumNeuZeichnen()
        {
            System.Windows.Forms.MessageBox.Show("Führen Sie nun eine Plausibilitätsprüfung durch, um bestehende Einteilungen im Zeitraum neu zu berechnen.");

            var newParam = Plausibilitaetspruefung.GetEmptyparam();
            newParam.DatumStart = new DateTime(DateTime.Now.Year, 1, 1);
            newParam.DatumStop = new DateTime(DateTime.Now.Year, 12, 31);
            newParam.FixTageseinteilungenAnrechnung = true;
            newParam.FixStundeneinteilungenAnrechnung = true;

            new Plausibilitaetspruefung() { MdiParent = Program.Hauptfenster, Param = newParam }.Show();
        }
        #region IStammdatenEintragPflicht Member

        /// <summary>
        /// Seeds the same catch-all rule as AddDefaultEntry, whatever region or industry is passed
        /// in.
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            AddDefaultEntry(datenZentrum);
        }
        #endregion

    }


    /// <summary>
    /// Carries the chosen rule together with the hours it yields.
    /// </summary>
    public class TagessatzStundenBerechnungsErgebnis
    {
        public BOTagessatz Tagessatz { get; set; }
        public decimal StundenDauer { get; set; }
    }

    /// <summary>
    /// Signals that no daily-rate rule matched; GetStundenDauerTageseinteilung throws it.
    /// </summary>
    public class TagessatzNotFoundException : Exception
    {
        public TagessatzNotFoundException(string msg) : base(msg)
        { }
    }
}
