/*
 * Models one employee's whole-day allocation (for example an absence or vacation status on a
 * date), computes its credited hours, costs and vacation days, and drives the sick-report
 * workflow. Hours come from the employee's standard-hours entry valid on the date, passed with the
 * status and date to BOTagessatz. UpdateStundenAngerechnet stores the result in
 * StundenAngerechnet, and checkStundenAngerechnetIsOK and isEigenschaftenKomplett compare it with
 * a fresh calculation. Edits and new entries go through ModifyAllocation rather than saving
 * directly. A second class links task types to branches with weekday flags, and a helper class
 * splits a day across departments by share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ToolSammlung;
using Tools.UITypeEditors;
using Tools.Database;
using Personaleinsatzplaner.Forms;
using System.Windows.Forms;
using Personaleinsatzplaner.Berechnungen;
using System.Linq;
using Tools;
using Personaleinsatzplaner;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Toolsammlung;
using Personaleinsatzplaner.Presentation.Helper;

namespace Personaleinsatzplaner
{
    [TypeDescriptionProvider(typeof(MyTypeDescriptionProvider))]
    public class BOEinteilungMitarbeiterTag : datenbankKlasse, IComparable<BOEinteilungMitarbeiterTag>, Interface.IDatenfeldDatum, Interface.IDatenfeldMitarbeiter, Interface.IDatenfeldBestaetigt, Interface.IDatenfeldStatus, Interface.IDatenfelderUrlaubsEinteilung, Interface.IDatenfeldDatumZuletztBearbeitet, Interface.IDatenfeldDatumZuerstVonMitarbeiterGesehen, Interface.IDatenfeldZuletztBearbeitetVon, Interface.IStundendauer, Interface.IGetAbteilung, Interface.IDatenfeldDatumMitarbeiter
    {
        /// <summary>
        /// Backing fields for the raw foreign-key columns; the matching properties reject both get
        /// and set unless Program.StammIsNull is true, so inside the loaded client only the object
        /// references are used.
        /// </summary>
        private int? zuletztBearbeitetVonId = null;
        [System.ComponentModel.DataAnnotations.Schema.Column("ZuletztBearbeitetVon")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? ZuletztBearbeitetVonId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return zuletztBearbeitetVonId;
            }
            set
            {
                if (Program.StammIsNull)
                    zuletztBearbeitetVonId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? mitarbeiterId = null;
        [System.ComponentModel.DataAnnotations.Schema.Column("Mitarbeiter")]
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
                if (Program.StammIsNull)
                    mitarbeiterId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? statusId = null;
        [System.ComponentModel.DataAnnotations.Schema.Column("Status")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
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
                if (Program.StammIsNull)
                    statusId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        /// <summary>
        /// Read-only in the property grid; it is changed through the context menu toggle, which
        /// calls StapelBestaetigung.Bestaetigen.
        /// </summary>
        [Category("Eigenschaften")]
        [ReadOnly(true)]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("Bestätigt")]
        public bool Bestaetigt { get; set; }

        [Category("Wann")]
        [ReadOnly(true)]
        public DateTime Datum { get; set; }

        public override String GruppenName
        {
            get
            {
                return "Abwesenheiten";
            }
        }

        /// <summary>
        /// Extends the base menu on each access with a "Bestätigt" item whose check mark mirrors
        /// the current value; clicking it calls GUISwitchBestaetigtStatus, which passes the negated
        /// value.
        /// </summary>
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                ContextMenuStrip kmenue = base.GUIKontextmenueBeiAuswahl;

                ToolStripMenuItem bestaetigt = new ToolStripMenuItem("Bestätigt");
                bestaetigt.Checked = this.Bestaetigt;
                bestaetigt.Click += GUISwitchBestaetigtStatus;
                kmenue.Items.Add(bestaetigt);

                return kmenue;
            }
        }

        public BOMitarbeiter Mitarbeiter { get; set; }

        /// <summary>
        /// Goes through Mitarbeiter, so a null Mitarbeiter throws NullReferenceException here.
        /// </summary>
        public BOAbteilung Abteilung { get { return this.Mitarbeiter.Abteilung; } }

        /// <summary>
        /// Returns the data centre's container of all day allocations, which the base class uses as
        /// the owning list for this entry.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.EinteilungMitarbeiterTag;
        }

        [Browsable(false)]
        public BOEinteilungMitarbeiterTag Self { get { return this; } }

        private BOEinteilungStatus status;
        /// <summary>
        /// Only statuses flagged Tageweise are accepted; other statuses throw before the field
        /// changes, and a null value throws NullReferenceException when Tageweise is read.
        /// </summary>
        public BOEinteilungStatus Status
        {
            get { return status; }
            set
            {
                if (!value.Tageweise)
                    throw new Exception("Auswahl steht für Ganztags-Einteilungen nicht zur Verfügung");
                status = value;
            }
        }

        /// <summary>
        /// Stored credited hours; UpdateStundenAngerechnet keeps it equal to GetStundenDauer when
        /// the status credits hours and to 0 otherwise, and checkStundenAngerechnetIsOK verifies
        /// this.
        /// </summary>
        [ReadOnly(true)]
        [Category("Wann")]
        [DisplayName("Stunden angerechnet")]
        [Description("Basierend auf Regeln für Tagessätze (Standardmäßig Normalstunden laut Arbeitsvereinbarung)")]
        public decimal StundenAngerechnet
        {
            get; set;
        }

        /// <summary>
        /// Recalculated on each call from the standard-hours entry valid on Datum, so it can differ
        /// from the stored StundenAngerechnet after standard hours change.
        /// </summary>
        public decimal GetStundenDauer()
        {
            return this.GetTagessatz().StundenDauer;
        }

        /// <summary>
        /// The shared entry point for the day rate; GetStundenDauer, GetStundenWert and the cost
        /// methods all build on its result.
        /// </summary>
        public TagessatzStundenBerechnungsErgebnis GetTagessatz()
        {
            return BOTagessatz.GetStundenDauerTageseinteilung(this.GetNormalstundeneintrag(), this.Status, this.Datum);
        }

        public decimal GetStundenWert()
        {
            return this.GetStundenDauer();
        }

        /// <summary>
        /// Hours times the hourly wage of the standard-hours entry for the date, e.g. 8 hours at 15
        /// gives 120.
        /// </summary>
        public decimal GetStundenWertKosten()
        {
            return this.GetStundenWert() * this.GetNormalstundeneintrag().Stundenlohn;
        }

        /// <summary>
        /// Divides the cost by the configured benchmark factor, e.g. 120 / 0.8 = 150; a factor of
        /// zero throws DivideByZeroException.
        /// </summary>
        public decimal GetStundenWertZuVollKosten()
        {
            return this.GetStundenWertKosten() / Program.ConfigServer.BenchmarkAnwensenheitsFaktor;
        }

        /// <summary>
        /// Returns 0 or 1 vacation day. With a status that reduces the vacation entitlement, a day
        /// with credited hours counts as 1.
        /// </summary>
        public decimal GetUrlaubsTageVerbraucht(IEnumerable<BOEinteilungMitarbeiterStunde> alleEinteilungenMitarbeiterTag)
        {
            if (!this.Status.ReduziertUrlaubsanspruch)
                return 0;


            if (this.StundenAngerechnet > 0)
                return 1;

            // A vacation day with no credited hours on a weekday where the employee has standard
            // hours, is active, and the date is on or after PlusMinusKorrDatum means the stored
            // value is stale: it is recalculated and saved first, then the exception reports it,
            // so the caller does not get a count built on old data.
            if (this.GetNormalstundeneintrag()[this.Datum.DayOfWeek] > 0 && this.Mitarbeiter.Aktiv && this.Datum >= this.Mitarbeiter.PlusMinusKorrDatum)
            {
                this.UpdateStundenAngerechnet(true);
                throw new InvalidOperationException("Vergütung für Urlaub an Tag mit Normalstunden wurde (noch) nicht errechnet. Fehler bei " + this.ToStringUserReadable());
            }
            // Vacation on a day with no standard hours, for an inactive employee or before
            // PlusMinusKorrDatum uses up no vacation.
            return 0;
        }

        public override String TabellenName
        {
            get
            {
                return "tbl_einteilung_mitarbeiter_datum";
            }
        }

        /// <summary>
        /// NotMapped keeps this out of the entity mapping, so its value lives only on the in-memory
        /// object.
        /// </summary>
        [DisplayName("Anlegen bis")]
        [Description("Legt beim Speichern für jeden auf das Feld 'Datum' folgenden Tag bis zum hier ausgewählten ein Dupplikat dieses Eintrags an. VORSICHTIG einsetzen, da bestehnde Einteilungen in diesem Zeitraum bei Bedarf überschrieben werden!")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DateTime TempUrlaubEndetAm
        {
            get;
            set;
        }

        /// <summary>
        /// 0 unless the status is a main status; otherwise the weekday's standard hours times
        /// PraemieStundenleistungMinExkl, e.g. 8 × 50 = 400.
        /// </summary>
        [Category("Umsatzprognose")]
        [DisplayName("Umsatz bei Soll-Leistung")]
        [Browsable(false)]
        public decimal UmsatzFuerPraemie
        {
            get
            {
                if (!this.Status.Hauptstatus)
                    return 0;

                BONormalstunden normalstundeneintrag = this.GetNormalstundeneintrag();
                return (normalstundeneintrag[this.Datum.DayOfWeek] * normalstundeneintrag.PraemieStundenleistungMinExkl);
            }
        }

        [ReadOnly(true)]
        [Category("Verlauf")]
        [DisplayName("Letzte Bearbeitung")]
        public DateTime DatumZuletztBearbeitet { get; set; }
        [ReadOnly(true)]
        [Category("Verlauf")]
        [DisplayName("Mitarbeiter gesehen")]
        [Description("Mitarbeiter hat über die Ellemex2go App Einteilung als 'gesehen' markiert")]
        [Ellemex2Go]
        public DateTime? DatumGesehenMitarbeiter { get; set; }
        [ReadOnly(true)]
        [Category("Verlauf")]
        [DisplayName("Letzter Bearbeiter")]
        public BOMitarbeiter ZuletztBearbeitetVon { get; set; }

        /// <summary>
        /// Builds day parameters carrying status s for each date from start to stop inclusive (time
        /// parts stripped) on which employee m has no day allocation yet. For example, with start
        /// Monday, stop Wednesday and an existing Tuesday entry, only Monday and Wednesday are
        /// returned. When stop is before start the list is empty.
        /// </summary>
        public static List<ModifyAllocation.Param> CreateParamsFuerTageOhneEinteilungTag(DateTime start, DateTime stop, BOMitarbeiter m, BOEinteilungStatus s)
        {
            var alle = Program.Stamm.EinteilungMitarbeiterTag.SelectE(start.Date, stop.Date, m, true, true);
            List<ModifyAllocation.Param> ret = new List<ModifyAllocation.Param>();
            for (DateTime tl = start.Date; tl <= stop.Date; tl = tl.AddDays(1))
            {
                if (alle.FirstOrDefault(x => x.Datum == tl) == null)
                    ret.Add(new ModifyAllocation.ParamDay(tl, m) { Status = s });
            }

            return ret;
        }
        /// <summary>
        /// Pre-fills the sick report with today as both start and expected end; a time-tracking
        /// user gets no reporting person, any other user is entered as the person reported to.
        /// </summary>
        public static void KrankmeldungMachen()
        {
            Parameter.ParameterKrankmeldung parameterKrankmeldung = new Parameter.ParameterKrankmeldung();
            parameterKrankmeldung.BisVoraussichtlich = DateTime.Now.Date;
            parameterKrankmeldung.Seit = DateTime.Now.Date;
            parameterKrankmeldung.KrankgemeldetBei = (Program.BenutzerAktuell.IsZeiterfassungsUser) ? null : Program.BenutzerAktuell.Mitarbeiter;
            KrankmeldungMachen(parameterKrankmeldung);
        }

        /// <summary>
        /// Cancelling the dialog ends here, before any mail is sent or allocation is written.
        /// </summary>
        public static void KrankmeldungMachen(Parameter.ParameterKrankmeldung parameter)
        {
            // Without an active sick-report status in the server configuration, the user is only
            // told where to set one and nothing else happens.
            if (Program.ConfigServer.StatusKrankmeldung?.Aktiv != true)
            {
                Cliver.Message.Inform("Es gibt derzeit in den Einstellungen keinen aktiven Status für Krankmeldungen.\nSiehe: Extras -> Einstellungen -> Standard Vorlagen -> Krankmeldung");
                return;
            }

            var ausgef = Forms.AktionParameters.ShowDialog(parameter, "Krankmeldung", "Geben Sie die Daten für Krankmeldung bekannt");
            if (ausgef == null)
                return;

            // The link opens the configured timesheet view for this employee only, covering ten
            // days before the start through ten days after the expected end.
            var _ankommensdatum = parameter.Seit.AddDays(-10);
            var _gehsdatum = parameter.BisVoraussichtlich.AddDays(10);
            var m = parameter.Mitarbeiter;
            var link = StartParams.htmlLinkErzeugen(StartParams.erzeugen(Program.ConfigServer.StandardAnsichtStundenblattPAM, 
                new List<BOFiliale>(),
                new List<BOAbteilung>(),
                new List<BOMitarbeiter>() { m }, 
                _ankommensdatum, _gehsdatum, " "));
            var betreff = $"Krankmeldung {m.ToStringUserReadable()}, {parameter.Seit:d}";
            var htmlBody = new System.Text.StringBuilder();
            
            var infoBody = new System.Text.StringBuilder();
            infoBody.Append("Krankmeldung");
            infoBody.Append("<br/>");
            infoBody.Append("~~~~~~~~~~~~~");
            infoBody.Append("<br/>");
            infoBody.Append($"Mitarbeiter: {m.ToStringUserReadable()}");
            infoBody.Append("<br/>");
            infoBody.Append($"Grund: {parameter.Grund}");
            infoBody.Append("<br/>");
            infoBody.Append($"Seit: {parameter.Seit:d}");
            infoBody.Append("<br/>");
            infoBody.Append($"Bis voraussichtlich: {parameter.BisVoraussichtlich:d}");
            infoBody.Append("<br/>");
            infoBody.Append("~~~~~~~~~~~~~");
            infoBody.Append("<br/>");
            infoBody.Append($"Gemeldet bei: {parameter.KrankgemeldetBei.ToStringUserReadable()}");

            infoBody.Append("<br/>");
            infoBody.Append("~~~~~~~~~~~~~");
            infoBody.Append("<br/>");
            infoBody.Append($"Weitergeleitet durch: {Program.BenutzerAktuell.ToStringUserReadable()}");
            infoBody.Append("<br/>");
            infoBody.Append($"Weitergeleitet am: {DateTime.Now:d}");
            infoBody.Append("<br/>");
            infoBody.Append("~~~~~~~~~~~~~");
            infoBody.Append("<br/>");

            // The nested tags wrap the info text and link in html and body elements, with the
            // branch's colour name as the body background.
            using (new Tools.Html.Tag(htmlBody, "html"))
            using (var t = new Tools.Html.Tag(htmlBody, "body bgcolor=" + m.ParentFiliale.Farbe.Name))
            {
                htmlBody.Append(infoBody);
                htmlBody.Append("Gehe zu: " + link);
            }

            //Mailempfänger
            //-------------
            var mailempfaenger = Program.Stamm.BenachrichtigungsAbonnements.Values.Where(x => x.Krankmeldungen).Select(x => x.Mailadresse).ToHashSet();
            
            
            // The supervisor's address is added only when the configuration asks for it and the
            // address is not null or empty.
            if(Program.ConfigServer.KrankmeldungenAnVorgesetzten)
            {
                if(!string.IsNullOrEmpty(m.VorgesetzterMa?.Email))
                    mailempfaenger.Add(m.VorgesetzterMa.Email);
            }

            // No mail is sent when the set is empty, and the user then gets no recipient notice.
            if (mailempfaenger.Count > 0)
            {
                var mail = new Mailer(htmlBody.ToString(), $"Pep: {betreff}", mailempfaenger, true);
                mail.Senden();
                Cliver.Message.Inform("Die Info wurde an folgende Empfänger gemailt:\n" + String.Join("\n", mailempfaenger));
            }

            //Einsatzplaner
            //-------------
            if (Program.ConfigServer.StatusKrankmeldung != null 
                && !Program.ConfigServer.StatusKrankmeldung.StundenWerdenAngerechnet 
                && Program.ConfigServer.StatusKrankmeldung.Tageweise)
            {
                var e = CreateParamsFuerTageOhneEinteilungTag(parameter.Seit, parameter.BisVoraussichtlich, parameter.Mitarbeiter, Program.ConfigServer.StatusKrankmeldung);

                // An empty list means every day in the range already has an allocation, so nothing
                // is written and the user is asked to inform the planner.
                if (e.Count > 0)
                {
                    // The flags make ModifyAllocation ask before deleting hour or day entries and
                    // show its warnings.
                    var am = new ModifyAllocation(e, Program.Stamm) { MsgToConfirmDeleteHour = true, MsgToGiveWarnings = true, MsgToConfirmDeleteDay = true };
                    am.ausfuehren();

                    if (am.Fehler != null)
                        MessageBox.Show(am.Fehler.Message);
                    else
                        MessageBox.Show("Die Krankmeldung wurde in der Einsatzplanung hinterlegt (ohne Angabe des Grundes).");
                }
                else
                {
                    MessageBox.Show("Die Krankmeldung konnte nicht in der Einsatzplanung hinterlegt werden. Bitte stellen Sie sicher, dass der zuständige Einsatzplaner informiert wird (Vorgesetzte(r): " + parameter.Mitarbeiter.VorgesetzterMa?.Bezeichnung + ")");
                }
            }
            else
            {
                MessageBox.Show("Der Versuch eine Krankmeldung im Einsatzplan zu vermerken schlug fehl. Stellen Sie sicher, dass Sie in den Einstellungen einen Wert für Krankmeldungen hinterlegt haben. Eine Krankmeldung muss tagweise vergeben werden können und die Stunden dürfen nicht angerechnet werden (Stunden sollen erst dann angerechnet werden, wenn Einsatzplaner die Krankmeldung mit einem Krankenstandseintrag ersetzt)");
            }

        }

        /// <summary>
        /// Returns an error text when a check fails and falls back to the base checks otherwise;
        /// the credited-hours check runs before the vacation check.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            if (!this.checkStundenAngerechnetIsOK())
                return $"Angerechnete Stunden stimmen nicht bei '{this.ToStringUserReadable()}'! Kann auftreten wenn nach Normalstundenänderung keine Neuberechnung gestartet wurde. Im Zuge der Plausiblitätsprüfung kann eine Neuberechnung gestartet werden. Wenn dieser Fehler danach immer noch angezeigt wird, wenden Sie Sich bitte an den Support.";

            // Vacation-type statuses must land on days that are paid, i.e. with non-zero credited
            // hours.
            if (this.Status.ReduziertUrlaubsanspruch)
            {
                if (this.StundenAngerechnet == 0)
                    return $"Urlaub-Status '{this.Status}' nur an Tagen mit Vergütung eintragen.";
            }

            return base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
        }

        /// <summary>
        /// Expected value is GetStundenDauer when the status credits hours and 0 otherwise. The
        /// decimal comparison is exact, so 7.99 stored against 8 calculated fails.
        /// </summary>
        public bool checkStundenAngerechnetIsOK()
        {
            decimal stundenAngerechnetSollZahl = this.Status.StundenWerdenAngerechnet ? this.GetStundenDauer() : 0;

            return this.StundenAngerechnet - stundenAngerechnetSollZahl == 0;
        }

        /// <summary>
        /// Recalculates every entry without saving it one by one, then writes only those whose
        /// value changed in a single batch update.
        /// </summary>
        public static void UpdateStundenAngerechnetInklDBSave(List<BOEinteilungMitarbeiterTag> aL)
        {
            List<BOEinteilungMitarbeiterTag> updtList = new List<BOEinteilungMitarbeiterTag>();

            foreach (BOEinteilungMitarbeiterTag v in aL)
            {
                decimal alteSaldierung = v.StundenAngerechnet;
                v.UpdateStundenAngerechnet(false);

                if (v.StundenAngerechnet != alteSaldierung)
                {
                    // Marking the entry changed is what lets the batch update pick it up.
                    v.DatenbankStatus = BOStatus.geaendert;
                    updtList.Add(v);
                }
            }

            Program.Stamm.EinteilungMitarbeiterTag.InDBUpdaten(updtList);
        }

        /// <summary>
        /// Sorts by date, then by employee for entries on the same date; a null other throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(BOEinteilungMitarbeiterTag other)
        {
            if (this.Datum != other.Datum)
                return this.Datum.CompareTo(other.Datum);
            else
                return this.Mitarbeiter.CompareTo(other.Mitarbeiter);
        }

        /// <summary>
        /// The dialog returns an unsaved copy, so this entry stays untouched until the edit is
        /// checked and applied.
        /// </summary>
        public override void GUIEditieren(object sender, EventArgs e)
        {
            BOEinteilungMitarbeiterTag param_neu = (BOEinteilungMitarbeiterTag)PropGridDatenklasse.ShowDialog(
                       PropGridDatenklasse.Rueckgabemodus.NichtSpeichernUndKopieAusgeben, this);

            if (param_neu != null)
            {
                ModifyAllocation m = new ModifyAllocation(param_neu, Program.Stamm)
                {
                    MsgToConfirmDeleteHour = true,
                    MsgToGiveWarnings = true,
                    MsgToConfirmDeleteDay = true
                };

                // Parameter and permission checks run first; only after both pass is the old entry
                // deleted, so the copy can be written in its place.
                if (m.CheckParametersOK() && m.isBenutzerBerechtigt())
                {
                    Loeschen(false);

                    // Allocations are cached after the deletion and before the run.
                    m.CacheAllocations();
                    m.ausfuehren();
                    // A run that stops before writing (error or cancelled) puts the old entry back.
                    if (m.Status != Aktion.aktionStatus.ausgefuehrt && DatenbankStatus == BOStatus.deleted)
                        Program.Stamm.EinteilungMitarbeiterTag.AddInklInDBNeuAnlegen(this);

                    if (m.Fehler != null)
                        MessageBox.Show(m.Fehler.Message);
                }
                else if (m.Fehler != null)
                    MessageBox.Show(m.Fehler.Message);
            }
        }

        /// <summary>
        /// Returns true after a successful run and null when the dialog is cancelled or
        /// ModifyAllocation reports an error; the error is not shown here.
        /// </summary>
        public override object GUINeuMitRueckgabewert(object sender, EventArgs e)
        {
            BOEinteilungMitarbeiterTag param_neu = (BOEinteilungMitarbeiterTag)PropGridDatenklasse.ShowDialog(
                       PropGridDatenklasse.Rueckgabemodus.NichtSpeichernUndKopieAusgeben, this);

            if (param_neu != null)
            {
                ModifyAllocation m = new ModifyAllocation(param_neu, Program.Stamm)
                {
                    MsgToConfirmDeleteDay = true,
                    MsgToGiveWarnings = true,
                    MsgToConfirmDeleteHour = true
                };
                m.ausfuehren();

                if (m.Fehler != null)
                    return null;

                return true;
            }

            return null;
        }

        public void GUISwitchBestaetigtStatus(Object sender, EventArgs e)
        {
            // Passes an empty hour-entry list and the negated current value, so each click flips
            // confirmation for this day entry only.
            StapelBestaetigung.Bestaetigen(new List<BOEinteilungMitarbeiterStunde>(), new List<BOEinteilungMitarbeiterTag>() { this }, !this.Bestaetigt);
        }

        /// <summary>
        /// Produces the employee, the date as long weekday name plus dd.MM.yy, the status name and
        /// the credited hours.
        /// </summary>
        public override string ToStringUserReadable()
        {
            return string.Format("{0} am {1:dddd dd.MM.yy}: {2} ({3} Std.)", this.Mitarbeiter.ToStringUserReadable(), this.Datum, this.Status.Bezeichnung, this.StundenAngerechnet);
        }

        /// <summary>
        /// Sets StundenAngerechnet from the status and GetStundenDauer; with _speichern true the
        /// entry is marked changed and saved at once, otherwise the caller saves it, as
        /// UpdateStundenAngerechnetInklDBSave does in a batch.
        /// </summary>
        public void UpdateStundenAngerechnet(bool _speichern)
        {
            if (this.Status.StundenWerdenAngerechnet)
                this.StundenAngerechnet = this.GetStundenDauer();
            else
                this.StundenAngerechnet = 0;

            if (_speichern)
            {
                this.DatenbankStatus = BOStatus.geaendert;
                this.Speichern();
            }
        }

        /// <summary>
        /// Looks up the standard-hours entry that applies to this employee on Datum; hours, wages
        /// and bonus values all come from it.
        /// </summary>
        public BONormalstunden GetNormalstundeneintrag()
        {
            return BONormalstunden.getAusMitarbeiterFuerDatum(this.Mitarbeiter, this.Datum);
        }

        /// <summary>
        /// Creates one calculation row per department-and-share pair of the employee, each pointing
        /// back to this entry.
        /// </summary>
        public IEnumerable<BOEinteilungMitarbeiterTagAbteilungKalk> GetAbteilungsAufteilung()
        {
            List<BOEinteilungMitarbeiterTagAbteilungKalk> ret = new List<BOEinteilungMitarbeiterTagAbteilungKalk>();

            foreach (var v in BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungenMitAnteil(this.Mitarbeiter))
            {
                ret.Add(new BOEinteilungMitarbeiterTagAbteilungKalk() { Abteilung = v.Key, Anteil = v.Value, Parent = this });
            }

            return ret;
        }
    }

    /// <summary>
    /// Splits a day allocation over one department: date, status and employee come from Parent, and
    /// hours and costs are Parent's values scaled by Anteil. Parent must be set before any of these
    /// are read.
    /// </summary>
    public class BOEinteilungMitarbeiterTagAbteilungKalk
    {
        public BOAbteilung Abteilung { get; set; }
        public DateTime Datum { get { return this.Parent.Datum; } }
        public BOEinteilungStatus Status { get { return this.Parent.Status; } }
        public BOMitarbeiter Mitarbeiter { get { return this.Parent.Mitarbeiter; } }

        /// <summary>
        /// For example, 8 hours with Anteil 0.25 gives 2 hours for this department.
        /// </summary>
        public decimal StundenDauer { get { return this.Parent.GetStundenDauer() * this.Anteil; } }

        public decimal StundenWert { get { return this.Parent.GetStundenWert() * this.Anteil; } }
        public decimal StundenWertKosten { get { return this.Parent.GetStundenWertKosten() * this.Anteil; } }

        public decimal Anteil { get; set; }
        public BOEinteilungMitarbeiterTag Parent { get; set; }
    }
    /// <summary>
    /// Links a task type to a branch with one flag per weekday; getAktivAmWochentag reads the flag
    /// for a given day.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DatenbankKlassenConverter<BOAufgabeInFiliale>))]
    [Category("Was")]
    [BeiProgrammstartLaden()]
    [DefaultProperty("Aufgabe")]
    public class BOAufgabeInFiliale : datenbankKlasse, Interface.IDatenfeldFiliale, Interface.IDatenfeldAufgabentyp, Interface.IMultipleWeekdays
    {
        public BOAufgabeInFiliale()
        {
        }

        /// <summary>
        /// Shows task and branch names; ToString below shows the task name with the record ID
        /// instead.
        /// </summary>
        public override String ToStringUserReadable()
        {
            return $"{this.Aufgabe.Bezeichnung} in {this.Filiale.Bezeichnung}";
        }

        public override string ToString()
        {
            return $"{this.Aufgabe.Bezeichnung} ({this.ID})";
        }

        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Auswahl erforderlich")]
        public BOAufgabentyp Aufgabe { get; set; }

        /// <summary>
        /// The numeric prefix in each weekday's display name keeps the days in week order when the
        /// property grid sorts by name.
        /// </summary>
        [Category("Wann")]
        [DisplayName("2. Dienstag")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Dienstags { get; set; }

        [Category("Wann")]
        [DisplayName("4. Donnerstag")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Donnerstags { get; set; }

        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Auswahl erforderlich")]
        public BOFiliale Filiale { get; set; }

        [Category("Wann")]
        [DisplayName("5. Freitag")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Freitags { get; set; }

        public override String GruppenName
        {
            get
            {
                return "Tägliche Aufgaben";
            }
        }

        [Category("Wann")]
        [DisplayName("3. Mittwoch")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Mittwochs { get; set; }

        [Category("Wann")]
        [DisplayName("1. Montag")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Montags { get; set; }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.AufgabenInFilialen;
        }

        [Category("Wann")]
        [DisplayName("6. Samstag")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Samstags { get; set; }

        [Category("Wann")]
        [DisplayName("7. Sonntag")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Sonntags { get; set; }

        [Browsable(false)]
        public BOAufgabeInFiliale Self { get { return this; } }

        public override String TabellenName
        {
            get
            {
                return "tbl_stamm_aufgabe_filiale";
            }
        }

        /// <summary>
        /// Maps the weekday to its flag; values outside the seven DayOfWeek members reach the final
        /// false.
        /// </summary>
        public bool getAktivAmWochentag(DayOfWeek _dow)
        {
            switch (_dow)
            {
                case DayOfWeek.Monday:
                    return this.Montags;

                case DayOfWeek.Tuesday:
                    return this.Dienstags;

                case DayOfWeek.Wednesday:
                    return this.Mittwochs;

                case DayOfWeek.Thursday:
                    return this.Donnerstags;

                case DayOfWeek.Friday:
                    return this.Freitags;

                case DayOfWeek.Saturday:
                    return this.Samstags;

                case DayOfWeek.Sunday:
                    return this.Sonntags;
            }

            return false;
        }

        /// <summary>
        /// Filters the given list to tasks whose branch compares equal to _filiale with ==, keeping
        /// the input order.
        /// </summary>
        public static List<BOAufgabeInFiliale> getAufagenListeInFiliale(List<BOAufgabeInFiliale> _aufgabenAlleFilialenListe, BOFiliale _filiale)
        {
            List<BOAufgabeInFiliale> liste = new List<BOAufgabeInFiliale>();

            foreach (BOAufgabeInFiliale ba in _aufgabenAlleFilialenListe)
            {
                if (ba.Filiale == _filiale)
                {
                    liste.Add(ba);
                }
            }

            return liste;
        }

        /// <summary>
        /// Fills defaults only when the object's status is deleted; otherwise it returns before the
        /// base defaults run. The defaults enable Monday to Saturday and disable Sunday.
        /// </summary>
        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            if (this.DatenbankStatus != BOStatus.deleted)
                return;

            base.StandardWerteVorausfuellen(datenZentrum);

            this.Montags = true;
            this.Dienstags = true;
            this.Mittwochs = true;
            this.Donnerstags = true;
            this.Freitags = true;
            this.Samstags = true;
            this.Sonntags = false;
        }
    }
}
