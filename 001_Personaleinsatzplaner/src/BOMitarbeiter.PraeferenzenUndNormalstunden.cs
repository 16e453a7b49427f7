/*
 * Adds to the employee business object the creation of the first default records, weekday
 * preference lookups, ordering, checks of activity in the normal-hours plan, proposals for
 * additional departments and the plus/minus hours balance. The preference methods all end in the
 * fourteen stored ratings wiegerne11 to wiegerne72, one pair of morning and afternoon values per
 * weekday, split at noon or at a later split point. The activity and normal-hours methods each
 * resolve the BONormalstunden entry valid on a date. The balance methods start from
 * PlusMinusStundenKorrektur, the balance stored for PlusMinusKorrDatum, and move it forward or
 * back by recorded hours minus normal hours. Where no DatenZentrum is passed in, the code reads
 * from the global Program.Stamm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Cliver;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Helper;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Enumeration;

namespace Personaleinsatzplaner
{
    // Beziehung
    // Von:	Mitarbeiter 1 *--- 1 Abteilung
    // Zu:	Abteilung 1 ------o *  Mitarbeiter
    // Beziehung
    // Von:	Mitarbeiter 1 *--- 1 Rolle Innerhalb Abteilung
    // Zu:	Rolle Innerhalb Abteilung 1 ------o *  Mitarbeiter
    public partial class BOMitarbeiter : datenbankKlasse_Stammdaten1, IComparable<BOMitarbeiter>, IDatenfeldBezeichnung, IIDAenderbar, IDatenfeldGeburtstag, IDatenfeldAktiv, IDatenfeldAbteilung, IDatenfeldSozialversicherungsnummer, IStammdatenEintragPflicht
    {
        #region Standardwerte

        /// <summary>
        /// Seeds a new data set with two employees built from the first entries of the department,
        /// employment type, company and region caches. It writes both to the database in one
        /// AddRangeInklInDBNeuAnlegen call. The first is an active user with a leading role whose
        /// mail fields come from mailInfo.AntwortMail. The second is an inactive record named
        /// Zeiterfassung.
        /// </summary>
        public void GUIErstelleStandardwerte(Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            // The search for a free ID starts at 1 for the visible first user, and no IDs are
            // excluded.
            int newID = datenZentrum.Mitarbeiter.GetNextFreieIDInCache(1, Enumerable.Empty<int>());
            // PlusMinusKorrDatum is the day before the current month starts, so 31 March when run
            // in April, with a zero balance, and later balance calculations start from that date.
            // Standardstatus takes the first status whose lowercased name contains "verkauf" and
            // otherwise the first status. Ordering ZeitstempelRegelungen by Aktiv descending puts
            // active rules first, and the value is null when there are none.
            var ersterBenutzer = new BOMitarbeiter()
            {
                Abteilung = datenZentrum.Abteilungen.ErstesElement,
                Aktiv = true,
                Beschaeftigungstyp = datenZentrum.Beschaeftigungstypen.ErstesElement,
                Eintrittinfirma = new DateTime(DateTime.Now.Year - 1, 1, 1),
                ID = newID,
                Bezeichnung = StandardBezeichnungErsterBenutzer,
                Email = mailInfo.AntwortMail,
                EmailPrivat = mailInfo.AntwortMail,
                IstStundenleistung = 0,
                MaxStundenJeTag = 24,
                Nachname = "Muster",
                PlusMinusKorrDatum = DateTime.Now.GetMonth().StartOfMonth.AddDays(-1),
                PlusMinusStundenKorrektur = 0,
                PlusMinusUrlaubKorrektur = 0,
                Standardstatus = datenZentrum.Statusse.Values.FirstOrDefault(x => x.Bezeichnung.ToLower().Contains("verkauf")) ?? datenZentrum.Statusse.ErstesElement,
                UrlaubsanspruchBis = new DateTime(DateTime.Now.Year, 12, 31),
                Vorname = "Max",
                Aufgabengebietbeschreibung = string.Empty,
                Bearbeitungsvermerk = string.Empty,
                Geburtstag = DateTime.Now.Date.AddYears(-30),
                MinStundenJeTag = 0,
                ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.Values.OrderByDescending(x => x.Aktiv).FirstOrDefault(),
                Sozialversicherungsnummer = -1,
                PraemieBerechnen = true,
                SamstageHintereinanderMax = 0,
                ArbeitstageJeWocheMax = 6,
                Region = datenZentrum.Regionen.SelectEFirst(true, true, false),
                SuperLangeWochenendeStartMonat = -1,
                Firma = datenZentrum.Firmen.ErstesElement,
                AbteilungsRolle = RolleInnerhalbAbteilung.Fuehrung,
            };
            // No other employee exists yet, so the new user is set as their own supervisor.
            ersterBenutzer.VorgesetzterMa = ersterBenutzer;

            // This search starts at 9999 and passes newID as excluded, because the first user has
            // not been added to the cache yet.
            int newID2 = datenZentrum.Mitarbeiter.GetNextFreieIDInCache(9999, new int[] { newID });
            // The Zeiterfassung record is inactive, with no mail address, no bonus calculation and
            // no fixed department role.
            var zeiterfassung = new BOMitarbeiter()
            {
                Abteilung = datenZentrum.Abteilungen.ErstesElement,
                Aktiv = false,
                Beschaeftigungstyp = datenZentrum.Beschaeftigungstypen.ErstesElement,
                Eintrittinfirma = DateTime.Now.Date,
                ID = newID2,
                Bezeichnung = "Zeiterfassung",
                Email = string.Empty,
                EmailPrivat = string.Empty,
                IstStundenleistung = 0,
                MaxStundenJeTag = 24,
                Nachname = "Zeiterfassung",
                PlusMinusKorrDatum = DateTime.Now.Date.AddDays(-1),
                PlusMinusStundenKorrektur = 0,
                PlusMinusUrlaubKorrektur = 0,
                Standardstatus = datenZentrum.Statusse.ErstesElement,
                UrlaubsanspruchBis = DateTime.Now.AddYears(1).AddDays(-1),
                Vorname = "Zeiterfassung",
                Aufgabengebietbeschreibung = string.Empty,
                Bearbeitungsvermerk = string.Empty,
                Geburtstag = DateTime.Now.Date,
                MinStundenJeTag = 0,
                ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.Values.OrderByDescending(x => x.Aktiv).FirstOrDefault(),
                Sozialversicherungsnummer = -1,
                PraemieBerechnen = false,
                SamstageHintereinanderMax = 0,
                ArbeitstageJeWocheMax = 6,
                Region = datenZentrum.Regionen.ErstesElement,
                SuperLangeWochenendeStartMonat = -1,
                Firma = datenZentrum.Firmen.ErstesElement,
                AbteilungsRolle = RolleInnerhalbAbteilung.NichtFestgelegt,
            };
            // The Zeiterfassung record is also its own supervisor, so both records are complete
            // before they are stored.
            zeiterfassung.VorgesetzterMa = zeiterfassung;

            // Both records are saved together, after the self-references have been set.
            datenZentrum.Mitarbeiter.AddRangeInklInDBNeuAnlegen(new List<BOMitarbeiter> { ersterBenutzer, zeiterfassung });
        }
        #endregion

        #region wieGerneAmTagX
        /// <summary>
        /// Rates how much the employee likes to work a shift on a weekday by choosing morning,
        /// afternoon or the combined weekday rating. For the combined rating,
        /// beliebtPraeferiertAusgeben selects the better half and otherwise the worse half.
        /// Example: opening at 8 with MinStundenJeTag 6 moves the split to 14. A 10–16 shift then
        /// uses the combined rating, 8–13 uses the morning value and 14–20 uses the afternoon
        /// value.
        /// </summary>
        public Enumeration.Praeferenz GetKommeGerneGradFuerSchicht(DayOfWeek _wochentag, StundeStartStop schichtZeit, decimal oeffnungszeitStart, bool beliebtPraeferiertAusgeben = false)
        {
            // Noon (12.0) is the default split between morning and afternoon.
            decimal oeffnungszeitTeil = new decimal(12);

            decimal oeffnungsZeitMitMindStunden = oeffnungszeitStart + MinStundenJeTag;
            // With minimum daily hours set, the split moves later only when opening time plus
            // those hours passes noon. Opening 8 with 6 hours gives 14. Opening 5 with 6 hours
            // gives 11, so 12 stays.
            if (MinStundenJeTag > 0 && oeffnungsZeitMitMindStunden > oeffnungszeitTeil)
                oeffnungszeitTeil = oeffnungsZeitMitMindStunden;

            // A shift that starts before the split and ends after it belongs to neither half, so
            // the combined weekday rating is used instead.
            if (schichtZeit.Startzeit < oeffnungszeitTeil && schichtZeit.Stopzeit > oeffnungszeitTeil)
                return GetKommeGerneGradAusWochentag(_wochentag, beliebtPraeferiertAusgeben);

            // Otherwise a shift ending at or before the split counts as morning and every other
            // shift as afternoon. A shift that starts exactly at the split is therefore afternoon.
            return GetKommeGerneGrad(_wochentag, schichtZeit.Stopzeit <= oeffnungszeitTeil);
        }

        /// <summary>
        /// Any time strictly before 12 is morning, and 12.0 itself already rates as afternoon.
        /// </summary>
        public Enumeration.Praeferenz GetKommeGerneGradAusWochentag(System.DayOfWeek _wochentag, decimal pUhrzeit)
        {
            bool vm = pUhrzeit < new decimal(12);

            return GetKommeGerneGrad(_wochentag, vm);
        }

        /// <summary>
        /// Each weekday has two stored ratings, numbered Monday 1 to Sunday 7, with suffix 1 for
        /// morning and 2 for afternoon. A value outside the seven DayOfWeek members throws.
        /// </summary>
        public Enumeration.Praeferenz GetKommeGerneGrad(System.DayOfWeek _wochentag, bool vormittag)
        {
            switch (_wochentag)
            {
                case System.DayOfWeek.Monday:
                    if (vormittag)
                        return this.wiegerne11;
                    else
                        return this.wiegerne12;
                case System.DayOfWeek.Tuesday:
                    if (vormittag)
                        return this.wiegerne21;
                    else
                        return this.wiegerne22;
                case System.DayOfWeek.Wednesday:
                    if (vormittag)
                        return this.wiegerne31;
                    else
                        return this.wiegerne32;
                case System.DayOfWeek.Thursday:
                    if (vormittag)
                        return this.wiegerne41;
                    else
                        return this.wiegerne42;
                case System.DayOfWeek.Friday:
                    if (vormittag)
                        return this.wiegerne51;
                    else
                        return this.wiegerne52;
                case System.DayOfWeek.Saturday:
                    if (vormittag)
                        return this.wiegerne61;
                    else
                        return this.wiegerne62;
                case System.DayOfWeek.Sunday:
                    if (vormittag)
                        return this.wiegerne71;
                    else
                        return this.wiegerne72;
                default:
                    throw new Exception("Wochentag nicht gefunden: " + _wochentag.ToString());
            }
        }

        /// <summary>
        /// Samples 11 and 13 o'clock to read the morning and afternoon ratings on either side of
        /// the noon split.
        /// </summary>
        public string GetKommeGerneTextFuerWochentag(DayOfWeek dow)
        {
            var vm = GetKommeGerneGradAusWochentag(dow, new decimal(11));
            var nm = GetKommeGerneGradAusWochentag(dow, new decimal(13));

            // Equal halves give one label, and a null label becomes empty text. Different halves
            // are listed as VM and NM.
            if(vm == nm)
            {
                return Enumeration.PraeferenzHelper.GetString(vm) ?? string.Empty;
            }

            return "VM: " + Enumeration.PraeferenzHelper.GetString(vm) + " / NM: " + Enumeration.PraeferenzHelper.GetString(nm);
        }

        /// <summary>
        /// Compares the two halves of the weekday by the enum's underlying values. With the flag
        /// set the higher one is returned, otherwise the lower one. On a tie the afternoon value is
        /// returned, which equals the morning value anyway.
        /// </summary>
        public Enumeration.Praeferenz GetKommeGerneGradAusWochentag(System.DayOfWeek _wochentag, bool beliebtPraeferiertAusgeben)
        {
            if (beliebtPraeferiertAusgeben)
            {
                // Es werden nun die beliebtesten Arbeitszeiten ermittelt.
                switch (_wochentag)
                {
                    case System.DayOfWeek.Monday:
                        if (this.wiegerne11 > this.wiegerne12) return this.wiegerne11; else return this.wiegerne12;

                    case System.DayOfWeek.Tuesday:
                        if (this.wiegerne21 > this.wiegerne22) return this.wiegerne21; else return this.wiegerne22;

                    case System.DayOfWeek.Wednesday:
                        if (this.wiegerne31 > this.wiegerne32) return this.wiegerne31; else return this.wiegerne32;

                    case System.DayOfWeek.Thursday:
                        if (this.wiegerne41 > this.wiegerne42) return this.wiegerne41; else return this.wiegerne42;

                    case System.DayOfWeek.Friday:
                        if (this.wiegerne51 > this.wiegerne52) return this.wiegerne51; else return this.wiegerne52;

                    case System.DayOfWeek.Saturday:
                        if (this.wiegerne61 > this.wiegerne62) return this.wiegerne61; else return this.wiegerne62;

                    case System.DayOfWeek.Sunday:
                        if (this.wiegerne71 > this.wiegerne72) return this.wiegerne71; else return this.wiegerne72;

                    default:
                        throw new Exception("Wochentag nicht gefunden: " + _wochentag.ToString());
                }
            }

            // Es werden die weniger beliebten Zeiten ermittelt.
            switch (_wochentag)
            {
                case System.DayOfWeek.Monday:
                    if (this.wiegerne11 < this.wiegerne12) return this.wiegerne11;
                    else return this.wiegerne12;

                case System.DayOfWeek.Tuesday:
                    if (this.wiegerne21 < this.wiegerne22) return this.wiegerne21;
                    else return this.wiegerne22;

                case System.DayOfWeek.Wednesday:
                    if (this.wiegerne31 < this.wiegerne32) return this.wiegerne31;
                    else return this.wiegerne32;

                case System.DayOfWeek.Thursday:
                    if (this.wiegerne41 < this.wiegerne42) return this.wiegerne41;
                    else return this.wiegerne42;

                case System.DayOfWeek.Friday:
                    if (this.wiegerne51 < this.wiegerne52) return this.wiegerne51;
                    else return this.wiegerne52;

                case System.DayOfWeek.Saturday:
                    if (this.wiegerne61 < this.wiegerne62) return this.wiegerne61;
                    else return this.wiegerne62;

                case System.DayOfWeek.Sunday:
                    if (this.wiegerne71 < this.wiegerne72) return this.wiegerne71;
                    else return this.wiegerne72;

                default:
                    throw new Exception("Wochentag nicht gefunden: " + _wochentag.ToString());
            }
        }

        #endregion

        public override string GruppenName
        {
            get { return "Mitarbeiter"; }
        }

        /// <summary>
        /// Orders a null argument before any employee, then compares by Bezeichnung, then by ID.
        /// Two employees with the same name, for example IDs 3 and 7, still get a fixed order, with
        /// 3 first.
        /// </summary>
        public static int Compare(BOMitarbeiter main, BOMitarbeiter other)
        {
            if (main == other) { return 0; }
            if (null == main) { return -1; }
            if (null == other) { return 1; }

            if (main.Bezeichnung != other.Bezeichnung)
            {
                return main.Bezeichnung.CompareTo(other.Bezeichnung);
            }

            return main.ID.CompareTo(other.ID);
        }
        /// <summary>
        /// Delegates to the static comparison, so sorting a list of employees and calling Compare
        /// directly give the same order.
        /// </summary>
        public int CompareTo(BOMitarbeiter other)
        {
            return Compare(this, other);
        }

        //Ermittelt ob ein Mitarbeiter an einem gegebenen Datum in der NSL in seiner aktuellen Filiale / Abteilung / etc arbeitet
        public bool isNslAktiv(DateTime _datum)
        {
            // Uses the global Program.Stamm data center.
            return isNslAktiv(_datum, Program.Stamm);
        }
        
        //Ermittelt ob ein Mitarbeiter an einem gegebenen Datum in der NSL in seiner aktuellen Filiale / Abteilung / etc arbeitet
        public bool isNslAktiv(DateTime _datum, DatenZentrum datenzentrum)
        {
            // The answer comes from the normal-hours entry valid on the date, after the time of
            // day has been dropped.
            BONormalstunden ns = BONormalstunden.getAusMitarbeiterFuerDatum(this, _datum.Date, datenzentrum);
            return ns.MitarbeiterAktiv;
        }

        //Ermittelt ob ein Mitarbeiter im gesamten Zeitraum von Start bis Stop Nsl-Aktiv war
        public bool isNslAktivImZeitraumDurchgehend(DateTime pDateStart, DateTime pDateStop)
        {
            // The loop moves from entry to entry rather than day by day. After an entry is
            // checked, the counter is set to its DatumStop, and the loop's AddDays(1) moves to the
            // first day after it. Example: entries for 1–15 and 16–31 of a month need two lookups
            // for the whole month.
            for (var _curDate = pDateStart.Date; _curDate <= pDateStop.Date; _curDate = _curDate.AddDays(1))
            {
                var ns = BONormalstunden.getAusMitarbeiterFuerDatum(this, _curDate);
                // One inactive entry in the range is enough to return false. A start date after
                // the stop date returns true without any lookup.
                if (!ns.MitarbeiterAktiv) { return false; }
                _curDate = ns.DatumStop;
            }
            return true;
        }

        //Ermittelt ob ein Mitarbeiter im gesamten Zeitraum von Start bis Stop mal Nsl-Aktiv war
        public bool isNslAktivImZeitraumIrgendwann(DateTime pDateStart, DateTime pDateStop)
        {
            // Walks the entries in the same way as the continuous check but returns true at the
            // first active entry. A start date after the stop date returns false here.
            for (var _curDate = pDateStart.Date; _curDate <= pDateStop.Date; _curDate = _curDate.AddDays(1))
            {
                var ns = BONormalstunden.getAusMitarbeiterFuerDatum(this, _curDate);
                if (ns.MitarbeiterAktiv) { return true; }
                _curDate = ns.DatumStop;
            }
            return false;
        }

        #region Mitarbeiter-ID ändern

        /// <summary>
        /// Event handler for the ID change command: it asks for the new ID in a dialog and passes
        /// it to IDAendern(int).
        /// </summary>
        public void IDAendern(object sender, EventArgs e)
        {
            ParameterNeueID<BOMitarbeiter> eingabeParameter = new ParameterNeueID<BOMitarbeiter>();
            // A null dialog result ends the handler with no change.
            if (AktionParameters.ShowDialog(eingabeParameter, "Neue ID", "Geben Sie die neue ID ein") == null)
            {
                return;
            }
            
            IDAendern(eingabeParameter.NeueID);
        }

        #endregion

        #region Abteilungszuordnungen

        /// <summary>
        /// Durchläuft alle Einteilungen im angegebenen Zeitraum, schaut dabei auf die eingeteilte Abteilung des Mitarbeiters. Danach wird erfasst in welchen anderen Abteilungen dieser Mitarbeiter noch arbeite
        /// Wenn die Soll-Anzahl an Stunden zuUnrecht mit der Haupt-Abteilung abgerechnet wird (da diese nicht danach Arbeiten kann) erfolgt ein Anteilsvorschlag für eine Zusatzabteilung.
        /// 
        /// Vorgehensweise des Algorithmus:
        /// 1. Alle anderen Abteilungen erfassen in denen der Mitarbeiter noch Stunden eingeteilt hatte
        /// 2. Schauen in wievielen unterschiedlichen Abteilungen er noch Eingeteilt war
        /// 3. Errechnen der Zeiten die er in dieser anderen Abteilung gearbeitet hatte
        /// </summary>
        /// <param name="_start"></param>
        /// <param name="_stop"></param>
        /// <param name="_ignoreAnteileUnter"></param>
        internal static void abteilungAnteilErrechnen(DateTime _start, DateTime _stop, int _ignoreAnteileUnter, bool _dbEinlesen)
        {
            // Collects warnings for all employees, which are shown together in the confirmation
            // question at the end.
            string message = string.Empty;

            // Loads every hour assignment in the period and passes _dbEinlesen on to the cache
            // query.
            var einteilungMaStunde = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(_start, _stop), false, _dbEinlesen).Values.ToList();

            var maZusatzabteilung = new List<BOMitarbeiterZusatzabteilung>();
            // Assignments are grouped per employee, and each employee's total hours in the period
            // are the 100% base for that employee's shares.
            foreach (var maStunde in einteilungMaStunde.GroupBy(x => x.Mitarbeiter))
            {
                var ma = maStunde.Key;

                // Ist der Mitarbeiter bereits ein Springer für andere Abteilungen? Wenn ja, dann muss er auch im Zeitraum in der Springer-Abt eingetragen sein.
                var newList = Program.Stamm.MitarbeiterZusatzabteilungen.Values.Where(x => x.Mitarbeiter == ma).ToList();

                // Example: 100 hours in total, 15 of them in department B, give B a share of 15%.
                decimal myMaStunden = maStunde.Sum(x => x.StundenWert);

                #region Überprüfen in wie vielen anderen Abteilungen der MA noch eingeteilt war und anschliessend in wieviele Abteilungen der MA noch eingeteil wurde
                foreach (var maAbtStd in maStunde.GroupBy(x => x.Abteilung))
                {
                    var findAbt = maAbtStd.Key;

                    // Only departments that are neither the main department nor already set up as
                    // an additional department for this employee become proposals.
                    if (findAbt != ma.Abteilung && !newList.Any(x => x.Abteilung == findAbt))
                    {
                        // Convert.ToInt16 rounds the percentage to a whole number, with halves
                        // going to the even neighbour: 12.5 becomes 12 and 13.5 becomes 14.
                        var tmp = Convert.ToInt16(maAbtStd.Sum(x => x.StundenWert) / myMaStunden * 100);

                        // Shares below _ignoreAnteileUnter are dropped, so 4% with a limit of 5
                        // gives no proposal.
                        if (tmp >= _ignoreAnteileUnter)
                        {
                            // bereits erfasste Zusatzabteilungen mit einrechnen
                            if (newList.Sum(x => x.AnteilProzent) + maZusatzabteilung.Where(x => x.Mitarbeiter == ma).Sum(x => x.AnteilProzent) + tmp >= 100)
                            {
                                // When existing shares plus the shares already proposed in this
                                // run plus the new one reach 100, for example 60 + 25 + 15, the
                                // proposal is kept at 0% and a warning asks for a manual check.
                                message += string.Format("{0} würde wegen bestehenden Springerabteilungen 100% oder mehr seiner Zeit springen -> bitte Anteile manuell überprüfen\n", ma);
                                tmp = 0;
                            }

                            // Proposals are only collected here, and nothing is stored before the
                            // user answers.
                            maZusatzabteilung.Add(new BOMitarbeiterZusatzabteilung { Abteilung = maAbtStd.Key, AnteilProzent = tmp, Mitarbeiter = ma });
                        }
                    }
                }
                #endregion
            }

            // With no proposals, only an information box appears and nothing is saved.
            if (maZusatzabteilung.Count == 0)
            {
                MessageBox.Show("Derzeit keine Vorschläge für Zusatzabteilungen vorhanden.");
            }
            else
            {
                var neueAbt = string.Join("\n", maZusatzabteilung.Select(x => x.ToStringUserReadable()).ToArray());
                // All proposals are stored together when Ask returns 0, which the code treats as
                // accepting. Any other answer discards all of them.
                if (Cliver.Message.Ask(string.Format("Sollen folgende Zusatzabteilungen angelegt werden?\n{0}\n\nWarnungen:\n{1}", neueAbt, message), 0, "Ja, übernehmen", "Nein, nicht übernehmen") == 0)
                {
                    Program.Stamm.MitarbeiterZusatzabteilungen.AddRangeInklInDBNeuAnlegen(maZusatzabteilung);
                }
            }
        }
        #endregion

        #region Benutzer

        public BOBenutzer GetBenutzer(DatenZentrum datenZentrum)
        {
            // SingleOrDefault gives null when no user is linked to this employee and throws when
            // more than one user is linked.
            var gefundenerBenutzer = datenZentrum.Benutzer.Values.SingleOrDefault(x => x.Mitarbeiter == this);

            return gefundenerBenutzer;
        }

        #endregion

        #region Normalstunden / Plusminus

        public BONormalstunden GetNormalStundenEintragFuerTag(DateTime _datum)
        {
            return BONormalstunden.getAusMitarbeiterFuerDatum(this, _datum);
        }

        /// <summary>
        /// Holt die Normalstunden für einen betimmten Zeitpunkt
        /// </summary>
        /// <param name="_datum"></param>
        /// <returns></returns>
        public decimal GetNormalStundenFuerTag(DateTime _datum)
        {
            // Picks the entry valid on the date and reads from it the hours for that date's
            // weekday.
            BONormalstunden ns = BONormalstunden.getAusMitarbeiterFuerDatum(this, _datum);
            return ns[_datum.DayOfWeek];
        }

        /// <summary>
        /// gibt einen Zeitraum die Stunden des zuständigen Mitarbeiternormalstundeneintrags errechnet
        /// </summary>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        /// <param name="MonatsFixstundenWennVorhandenBevorzugen"></param>
        /// <returns></returns>
        public decimal GetNormalStundenFuerZeitraum(DateTime start, DateTime stop, bool MonatsFixstundenWennVorhandenBevorzugen = false)
        {
            return BONormalstunden.GetNormalstundenFuerZeitraum(this, start, stop, MonatsFixstundenWennVorhandenBevorzugen);
        }

        public static decimal? ConvertStundenToWochen(decimal plusMinusStunden, decimal normalwochenstunden, decimal monatstunden)
        {
            // Monthly hours take precedence and are turned into weekly hours by dividing by
            // 4.348125. Example: 173.925 monthly hours give 40 weekly hours, so a balance of 20
            // hours is 0.5 weeks.
            var useWochenstunden = monatstunden > 0 ? monatstunden / 4.348125m : normalwochenstunden;

            if (useWochenstunden > 0)
            {
                return plusMinusStunden / useWochenstunden;
            }

            // Without positive monthly or weekly hours no conversion is possible, and null is
            // returned.
            return null;
        }

        public static decimal? ConvertStundenToTage(decimal plusMinusStunden, decimal normalwochenstunden, decimal monatstunden, decimal tageProWoche)
        {
            // Example: 0.5 weeks at 5 days per week give 2.5 days. A null week value stays null.
            var wochen = ConvertStundenToWochen(plusMinusStunden, normalwochenstunden, monatstunden);

            if (wochen == null) { return null; }
            return wochen.Value * tageProWoche;
        }

        /// <summary>
        /// Diese Funktion wird in der Summenauswertung benutzt. Da aber die Korrektur und die Übertragung entfallen könnte, hat diese Funktion nur eine sehr begrenzte Lebensdauer wegen der erheblichen Tempoverschlechterung. Dafür spart man sich einen Sicherungsschritt
        /// </summary>
        /// <param name="_datum"></param>
        /// <param name="_vonDBNeuEinlesen"></param>
        /// <returns></returns>
        public decimal GetPlusMinusStunden2(DateTime _datum, bool _vonDBNeuEinlesen)
        {
            decimal korrekturStunden;
            // For an earlier date, the day, hour and transfer-correction entries run from the day
            // after _datum up to and including the correction date. For example, correction date
            // 31 January and target 20 January load 21–31 January.
            if (_datum < PlusMinusKorrDatum)
            {
                var aL = Program.Stamm.EinteilungMitarbeiterTag.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(_datum.AddDays(1), PlusMinusKorrDatum, this), false, _vonDBNeuEinlesen).Values.ToList();
                var eL = Program.Stamm.EinteilungMitarbeiterStunde.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(_datum.AddDays(1), PlusMinusKorrDatum, this), false, _vonDBNeuEinlesen).Values.ToList();
                var uL = Program.Stamm.UebertragKorrekturen.@get(new FilterBetweenDateEmployee<BOUebertragKorrektur>(_datum.AddDays(1), PlusMinusKorrDatum, this), false, _vonDBNeuEinlesen).Values.ToList();
                korrekturStunden = GetPlusMinusStunden2(_datum, aL, eL, uL);
            }
            else if (_datum > PlusMinusKorrDatum)
            {
                // For a later date the range runs from the day after the correction date up to and
                // including _datum, so correction date 31 January and target 10 February load 1–10
                // February.
                var aL = Program.Stamm.EinteilungMitarbeiterTag.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(PlusMinusKorrDatum.AddDays(1), _datum, this), false, _vonDBNeuEinlesen).Values.ToList();
                var eL = Program.Stamm.EinteilungMitarbeiterStunde.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(PlusMinusKorrDatum.AddDays(1), _datum, this), false, _vonDBNeuEinlesen).Values.ToList();
                var uL = Program.Stamm.UebertragKorrekturen.@get(new FilterBetweenDateEmployee<BOUebertragKorrektur>(PlusMinusKorrDatum.AddDays(1), _datum, this), false, _vonDBNeuEinlesen).Values.ToList();
                korrekturStunden = GetPlusMinusStunden2(_datum, aL, eL, uL);
            }
            else
            {
                // On the correction date itself the stored correction is the balance.
                korrekturStunden = PlusMinusStundenKorrektur;
            }

            // The balance is also computed with GetPlusMinusStunden, and any difference is written
            // to the console. The value returned stays the one computed above.
            var other = GetPlusMinusStunden(_datum, true, false);
            if (other != korrekturStunden) { Console.WriteLine("diff: {0}", other - korrekturStunden); }

            return korrekturStunden;
        }

        public decimal GetPlusMinusStunden2(DateTime _datum, IEnumerable<BOEinteilungMitarbeiterTag> aL, IEnumerable<BOEinteilungMitarbeiterStunde> eL, IEnumerable<BOUebertragKorrektur> uL)
        {
            // Starts from the stored balance and moves it to _datum using the sums of the passed
            // lists, which must cover the range between the two dates.
            decimal korrekturStunden = PlusMinusStundenKorrektur;

            var eS = eL.Sum(x => x.StundenAngerechnet);
            var aS = aL.Sum(x => x.StundenAngerechnet);
            var uS = uL.Sum(x => x.KorrekturStunden);
            // Recorded hours are the credited hours of hour and day assignments plus the transfer
            // corrections.
            decimal geleisteteStundenBisNeuerZeitpunkt = eS + aS + uS;

            if (_datum < PlusMinusKorrDatum)
            {
                // Going back removes what was recorded after the target date and adds back the
                // normal hours owed for those days. Example: balance 10, 60 hours recorded and 64
                // normal hours for 21–31 January give 10 − 60 + 64 = 14.
                korrekturStunden -= geleisteteStundenBisNeuerZeitpunkt;
                korrekturStunden += GetNormalStundenFuerZeitraum(_datum.AddDays(1), PlusMinusKorrDatum, false);
            }
            else if (_datum > PlusMinusKorrDatum)
            {
                // Going forward adds the recorded hours and subtracts the normal hours. Example:
                // balance 10, 70 hours recorded and 64 normal hours for 1–10 February give 10 + 70
                // − 64 = 16.
                korrekturStunden += geleisteteStundenBisNeuerZeitpunkt;
                korrekturStunden -= GetNormalStundenFuerZeitraum(PlusMinusKorrDatum.AddDays(1), _datum, false);
            }

            // Writes the stored balance and each sum to the console so that the parts of the
            // calculation can be compared.
            Console.WriteLine("+-: {0}", PlusMinusStundenKorrektur);
            Console.WriteLine("std: {0}", eS);
            Console.WriteLine("tag: {0}", aS);
            Console.WriteLine("std+tag: {0}", aS + eS);
            Console.WriteLine("ueb: {0}", uS);

            return korrekturStunden;
        }

        public decimal GetPlusMinusStunden(DateTime _datum, bool _vonDBNeuEinlesen, bool MonatsFixstundenWennVorhandenBevorzugen = false)
        {
            // Before the date of joining, with no stored correction, the balance is 0.
            if (Eintrittinfirma > _datum && PlusMinusStundenKorrektur == 0) { return 0; } // eigentlich ist der Mitarbeiter da noch gar nicht existent!

            if (_datum < PlusMinusKorrDatum)
            {
                // The earlier-date branch starts the day after _datum, so the hours of _datum
                // itself stay in the balance.
                var aL = Program.Stamm.EinteilungMitarbeiterTag.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(_datum.AddDays(1), PlusMinusKorrDatum, this)).Values.ToList();
                // Unlike GetPlusMinusStunden2, this path loads no transfer corrections, and the
                // queries run with their default loading options.
                var eL = Program.Stamm.EinteilungMitarbeiterStunde.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(_datum.AddDays(1), PlusMinusKorrDatum, this)).Values.ToList();
                return GetPlusMinusStunden(_datum, aL, eL, MonatsFixstundenWennVorhandenBevorzugen);
            }
            else if (_datum > PlusMinusKorrDatum)
            {
                // The later-date range runs from the day after the correction date up to and
                // including _datum.
                var aL = Program.Stamm.EinteilungMitarbeiterTag.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(PlusMinusKorrDatum.AddDays(1), _datum, this)).Values.ToList();
                var eL = Program.Stamm.EinteilungMitarbeiterStunde.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(PlusMinusKorrDatum.AddDays(1), _datum, this)).Values.ToList();
                return GetPlusMinusStunden(_datum, aL, eL, MonatsFixstundenWennVorhandenBevorzugen);
            }
            else
            {
                // Only on the correction date itself is the stored value returned unchanged.
                return PlusMinusStundenKorrektur;
            }
        }

        #endregion

    }
}
